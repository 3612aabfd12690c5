/*
 * Plays each scene through Program.Do as a player would, then checks activity, positions,
 * components and saved values by object name. The helpers read Engine.objects, take the first
 * object with a name, and capture console output for the service requests. PlayerPrefs values and
 * the scripts' statics outlast scene loads, so each test sets the name, scheme or index it relies
 * on before loading. Each "wait" runs frames of 0.02 s, so the times in the asserts count frames:
 * 0.5 s is 25.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's scene, saved values and the scripts' statics are shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds its scene with the example's builders and drives it with typed commands.
/// </summary>
public class GameTests {
    /// <summary>
    /// The saved control-scheme key. Tests read it with default -1, so an unsaved value shows as
    /// -1, distinct from 0 or 1.
    /// </summary>
    private const string SchemeKey = "SteerMotorRaceChoice";
    /// <summary>
    /// Handler names typed as commands. Each one should print its own distinct MasterCenter_IOS
    /// request.
    /// </summary>
    private static readonly string[] Links = { "MoreGameClick", "RateGameClick", "LeaderBoardClick", "FacebookShare", "TwitterShare", "InstagramShare" };

    private static void Do(params string[] commands) {
        foreach (var command in commands) {
            Program.Do(command);
        }
    }

    private static GameObject Find(string name) {
        // Throws InvalidOperationException if no object has the name. With repeated names such as
        // "Rock", the template built first is the one returned.
        return Engine.objects.First(o => o.name == name);
    }

    private static bool Active(string name) {
        return Find(name).activeSelf;
    }

    private static Vector3 At(string name) {
        return Find(name).transform.position;
    }

    private static T Get<T>(string name) {
        return Find(name).GetComponent<T>();
    }

    private static string Output(Action action) {
        var output = new StringWriter();
        var console = Console.Out;
        // Console.Out is swapped only around the action, and finally restores it even if the
        // action throws.
        Console.SetOut(output);
        try {
            action();
        } finally {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    private static void StartGarage(string userName = "Ann", int scheme = 0) {
        PlayerPrefs.SetString("MotorRaceUserName", userName);
        PlayerPrefs.SetInt(SchemeKey, scheme);
        // The saved name, scheme and index are reset before loading, because the first frame's
        // Start reads them.
        Garage.indexCar = 0;
        Scenes.Load("Garage");
    }

    private static MotorControl StartRace() {
        Scenes.Load("Demo-Motor 1");
        // The race places the bike only after half a second (25 frames), so the bike returned here
        // is already at the start.
        Do("wait 0.5");
        return Get<MotorControl>("Motor");
    }

    private static List<GameObject> Rocks() {
        return Engine.objects.Where(o => o.name == "Rock" && o.activeSelf).ToList();
    }

    [Fact]
    public void GarageStartShowsTheMenuForASavedNameWithTheSavedScheme() {
        // Scheme 1 shows as Steering on and Acceleration off. A saved name skips the name panel.
        Assert.Contains("banner", Output(() => StartGarage("Ann", 1)));
        Assert.False(Active("Panel Name"));
        Assert.True(Active("Panel Main") && Active("Panel Garage") && Active("Panel Share"));
        Assert.True(Get<Toggle>("Toggle Steering").isOn);
        Assert.False(Get<Toggle>("Toggle Acceleration").isOn);

        // A name of only spaces counts as no name, so the name panel comes back.
        StartGarage("   ", 0);
        Assert.True(Active("Panel Name"));
        Assert.False(Active("Panel Main") || Active("Panel Garage") || Active("Panel Share"));
        Assert.True(Get<Toggle>("Toggle Acceleration").isOn);
        Assert.False(Get<Toggle>("Toggle Steering").isOn);
    }

    [Fact]
    public void NameEntryEnablesOkForAnyTextAndIsSkippedOnceSaved() {
        StartGarage("");
        Do("type Ann");
        Assert.True(Get<Button>("Button OK Name").enabled);
        // No space, so the typed text is "", and any empty text disables OK again.
        Do("type");
        Assert.False(Get<Button>("Button OK Name").enabled);
        Do("type Ann", "ClickOkName");
        Assert.False(Active("Panel Name"));
        Assert.True(Active("Panel Main"));
        // Reloading shows that OK saved the name: the name panel stays hidden.
        Do("load Garage");
        Assert.False(Active("Panel Name"));
    }

    [Fact]
    public void GarageSlidesTheRowToTheChosenVehicleAndWrapsAtBothEnds() {
        StartGarage();
        // One second (50 frames) is long enough for every move to arrive. Vector3 == allows 1e-4
        // of difference.
        Do("ClickGarage", "wait 1");
        Assert.True(At("Main Camera") == At("Point Camera Garage"));
        Assert.True(At("Previous") == At("Previous Show") && At("Choose") == At("Choose Show") && At("Next") == At("Next Show"));
        Do("NextCar", "wait 1");
        Assert.Equal(1, Garage.indexCar);
        Assert.Equal(10, At("Cars").x);
        // Three Nexts from index 0 wrap it back to 0, and one Pre from 0 wraps to 2, putting Cars
        // at 10 × 2 = 20.
        Do("NextCar", "wait 1", "NextCar", "wait 1");
        Assert.Equal(0, Garage.indexCar);
        Assert.Equal(0, At("Cars").x);
        Do("PreCar", "wait 1");
        Assert.Equal(2, Garage.indexCar);
        Assert.Equal(20, At("Cars").x);

        Do("ClickChose", "wait 1");
        Assert.True(At("Main Camera") == At("Point Camera Main"));
        Assert.True(At("Previous") == At("Previous Hide") && At("Choose") == At("Choose Hide") && At("Next") == At("Next Hide"));
        Assert.True(Active("Panel Main") && Active("Panel Share"));
        Assert.False(Active("Panel Garage"));
        Do("load Garage");
        // indexCar is static, so the choice survives the reload.
        Assert.Equal(2, Garage.indexCar);
    }

    [Fact]
    public void OptionsBringTheShareBackOnlyWithPanelAndCameraAtTheirMainPoints() {
        StartGarage();
        Do("ClickOption", "wait 1");
        Assert.True(At("Panel Main") == At("Main Hide"));
        Assert.False(Active("Panel Share"));
        // After 0.2 s the share panel is still hidden. It comes back only once the panel has
        // reached Main Show, by 0.7 s.
        Do("ClickOkinOption", "wait 0.2");
        Assert.False(Active("Panel Share"));
        Do("wait 0.5");
        Assert.True(At("Panel Main") == At("Main Show"));
        Assert.True(Active("Panel Share"));

        // With the camera left at the garage point, the panel returns to Main Show but the share
        // panel stays hidden.
        Do("ClickGarage", "wait 1", "ClickOption", "wait 1", "ClickOkinOption", "wait 1");
        Assert.True(At("Panel Main") == At("Main Show"));
        Assert.False(Active("Panel Share"));
    }

    [Fact]
    public void ChoseSettingFlipsOneToggleAndSavesTheAccelerationScheme() {
        StartGarage();
        // Starting from scheme 0, ChoseSetting 0 turns Steering on, leaves Acceleration on, and
        // keeps 0 saved.
        Do("ChoseSetting 0");
        Assert.True(Get<Toggle>("Toggle Steering").isOn);
        Assert.True(Get<Toggle>("Toggle Acceleration").isOn);
        Assert.Equal(0, PlayerPrefs.GetInt(SchemeKey, -1));
        Do("ChoseSetting 1");
        Assert.False(Get<Toggle>("Toggle Acceleration").isOn);
        Assert.True(Get<Toggle>("Toggle Steering").isOn);
        Assert.Equal(1, Garage.steeringControlIndex);
        Assert.Equal(1, PlayerPrefs.GetInt(SchemeKey, -1));
    }

    [Fact]
    public void PlayLoadsTheRaceOnceTheBarReaches95Percent() {
        StartGarage();
        Do("ClickPlay");
        Assert.True(Active("Loading Screen"));
        var bar = Get<Slider>("Slider Loading");
        var percent = Get<Text>("Text Percent Loading");
        float last = 0;
        // Each frame the text must equal the bar's whole percent: 0.57 shows "57%". The 2000-frame
        // cap (40 s) ends the loop if the load never happens.
        for (int frame = 0; Engine.scene == "Garage" && frame < 2000; frame++) {
            Assert.Equal((int)(bar.value * 100) + "%", percent.text);
            last = bar.value;
            Engine.Frame();
        }
        Assert.Equal("Demo-Motor 1", Engine.scene);
        // The last bar value before the scene changed was at least 0.95.
        Assert.True(last >= 0.95f);
    }

    [Fact]
    public void QuitEndsTheProgram() {
        StartGarage();
        Do("ClickQuit");
        Assert.True(Engine.quit);
        // quit is static and stops Main's loop and Engine.Run, so it is cleared for later tests.
        Engine.quit = false;
    }

    [Fact]
    public void GarageLinksEachAskTheService() {
        StartGarage();
        var lines = Output(() => Do(Links)).Split('\n', StringSplitOptions.RemoveEmptyEntries);
        // Six different service lines mean each link asked for its own request.
        Assert.Equal(6, lines.Distinct().Count(l => l.StartsWith("MasterCenter_IOS")));
    }

    [Fact]
    public void StartMenuSavesTheSchemeForGarageOnlyOnOk() {
        PlayerPrefs.SetInt(SchemeKey, 0);
        Scenes.Load("Start");
        Do("SettingClick", "ChooseSetting 1");
        Assert.True(Active("Panel Setting"));
        // The toggle changes at once, but the saved scheme stays 0 until OK.
        Assert.False(Get<Toggle>("Toggle Acceleration").isOn);
        Assert.Equal(0, PlayerPrefs.GetInt(SchemeKey, -1));
        Do("ChooseOkSetting");
        Assert.Equal(1, PlayerPrefs.GetInt(SchemeKey, -1));
        Assert.False(Active("Panel Setting"));
        Assert.True(Active("Panel Main Menu"));
        Do("load Garage");
        // The Garage reads the saved scheme 1, so Steering is on there.
        Assert.True(Get<Toggle>("Toggle Steering").isOn);
    }

    [Fact]
    public void StartPlayLoadsTheRaceHalfASecondLater() {
        Scenes.Load("Start");
        Do("PlayClick");
        Assert.False(Active("Panel Setting") || Active("Panel Main Menu"));
        Assert.True(Active("Loading Text"));
        // 0.4 s is 20 frames, still too early. Another 0.1 s reaches 25 frames, and the load is
        // activated at that frame's end.
        Do("wait 0.4");
        Assert.Equal("Start", Engine.scene);
        Do("wait 0.1");
        Assert.Equal("Demo-Motor 1", Engine.scene);
    }

    [Fact]
    public void StartLinksCloseTheSettingsAndAskTheService() {
        Scenes.Load("Start");
        foreach (var link in Links) {
            // Each link closes the settings panel, so it is reopened before every link.
            Do("SettingClick");
            Assert.StartsWith("MasterCenter_IOS", Output(() => Do(link)));
            Assert.False(Active("Panel Setting"));
        }
    }

    [Fact]
    public void RacePutsTheBikeAtTheStartAfterHalfASecondAndAgainOnReplay() {
        Scenes.Load("Demo-Motor 1");
        Do("wait 0.4");
        Assert.False(Active("Motor"));
        Do("wait 0.1");
        var motor = Get<MotorControl>("Motor");
        for (int race = 0; race < 2; race++) {
            Assert.True(Active("Motor"));
            Assert.True(At("Motor") == At("Start Point"));
            Assert.Equal(90, motor.transform.rotation.y);
            Assert.Equal(0, motor.currentGear);
            Assert.Same(Get<UIController>("UIController"), motor.gameController);
            Assert.True(At("Main Camera") == At("View1"));
            // Replay hides the bike at once, and 0.6 s later it is back at the start with gear 0
            // and the camera at View1.
            Do("OnUpPress", "wait 1", "Replay");
            Assert.False(Active("Motor"));
            Do("wait 0.6");
        }
    }

    [Fact]
    public void GearsDriveTheBikeAndDropBackAfterARelease() {
        var motor = StartRace();
        Do("OnUpPress", "wait 1");
        // Gear 1 at speed 10 for 50 frames of 0.02 s moves the bike about 10, from x = 100 to 110.
        Assert.InRange(At("Motor").x, 109.9f, 110.1f);
        // After a release, gear 1 holds for 1.4 s and drops to 0 by 1.5 s. The bike then stays
        // still.
        Do("OnUpRelease", "wait 1.4");
        Assert.Equal(1, motor.currentGear);
        Do("wait 0.1");
        Assert.Equal(0, motor.currentGear);
        var stopped = At("Motor");
        Do("wait 1");
        Assert.True(At("Motor") == stopped);

        // Pressing down while up is held gives gear 0, and releasing down gives gear 1 again.
        Do("OnUpPress", "OnDownPress");
        Assert.Equal(0, motor.currentGear);
        Do("OnDownRelease");
        Assert.Equal(1, motor.currentGear);
    }

    [Fact]
    public void ChangeViewHoldsTheCameraAtView2() {
        StartRace();
        // Five frames give LateUpdate time to copy the view's position.
        Do("OnChangeViewPress", "wait 0.1");
        Assert.True(At("Main Camera") == At("View2"));
        Do("OnChangeViewRelease", "wait 0.1");
        Assert.True(At("Main Camera") == At("View1"));
    }

    [Fact]
    public void GameOverStopsTheCameraOnceAndReplayFollowsAgain() {
        StartRace();
        Do("GameOver", "OnUpPress", "wait 1");
        Assert.True(UIController.gameOver);
        Assert.False(At("Main Camera") == At("View1"));
        var motorCamera = Get<MotorCamera>("Main Camera");
        // Target and player are set by hand. The second GameOver leaves them set, which shows
        // GameOver clears the camera only once.
        motorCamera.target = motorCamera.player = Find("View1").transform;
        Do("GameOver");
        Assert.NotNull(motorCamera.target);

        // Replay clears gameOver, and after 0.6 s the camera follows View1 again.
        Do("Replay", "wait 0.6");
        Assert.False(UIController.gameOver);
        Assert.True(At("Main Camera") == At("View1"));
    }

    [Fact]
    public void RocksFallThreeAtEachPointAndLeaveFifteenSecondsAfterTouchingTheRoad() {
        Scenes.Load("Demo-Motor 1");
        // Right after loading there is one active rock, and a second follows by 0.2 s.
        Assert.Single(Rocks());
        Do("wait 0.2");
        Assert.Equal(2, Rocks().Count);
        Do("wait 2");
        var points = new[] { 1, 1, 1, 2, 2, 2, 3, 3, 3 }.Select(i => At("Rock Point " + i));
        // By 2.2 s there are nine rocks, three at each point, in point order.
        Assert.Equal(points, Rocks().Select(r => r.transform.position));

        // Touching the bike removes nothing. Only touching the road starts the 15 s removal, and
        // the 1e-4 allowance in removal lets 14.9 + 0.1 count as 15.
        Do("collide Rock Motor", "wait 15");
        Assert.Equal(9, Rocks().Count);
        Do("collide Rock Road", "wait 14.9");
        Assert.Equal(9, Rocks().Count);
        Do("wait 0.1");
        Assert.Empty(Rocks());
    }

    [Fact]
    public void TenOfTheTwentyFiveBarriersShow() {
        // The picks are random; several starts make a repeated pick that is not redrawn show.
        for (int start = 0; start < 5; start++) {
            Scenes.Load("Demo-Motor 1");
            // Exactly ten of the 25 barriers stay active on each start.
            Assert.Equal(10, Engine.objects.Count(o => o.name.StartsWith("Barrier ") && o.activeSelf));
        }
    }

    [Fact]
    public void GarageVehiclesTurnFiftyDegreesASecond() {
        StartGarage();
        float before = Find("Vehicle 1").transform.rotation.y;
        Do("wait 1");
        // One second (50 frames) turns a vehicle by 50 degrees, compared to three decimal places.
        Assert.Equal(before + 50, Find("Vehicle 1").transform.rotation.y, 3);
    }

    [Fact]
    public void NullableIsTrueForAnInstanceAndFalseForNull() {
        Nullable none = null;
        // An instance converts to true, and a null reference converts to false.
        Assert.True(new Nullable());
        Assert.False(none);
    }
}
