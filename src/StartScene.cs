/*
 * Runs the start menu: button handlers swap the main menu and settings panels, and Play hides both
 * before loading the race scene. Toggle clicks only flip the toggles, and the control scheme is
 * written to PlayerPrefs when the settings are confirmed. The share, rate, more-games and
 * leaderboard handlers close the settings panel and hand off to MasterCenter_IOS.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class StartScene : MonoBehaviour {
    [SerializeField]
    private Text loadingText;
    [SerializeField]
    private Toggle toggleAccelation;
    [SerializeField]
    private Toggle toggleSteering;
    [SerializeField]
    private GameObject panelSetting;
    [SerializeField]
    private GameObject panelMainMenu;
    /// <summary>
    /// Instance field; the scheme is saved under "SteerMotorRaceChoice", the key Garage reads.
    /// </summary>
    public int steeringControlIndex;
    /// <summary>
    /// The race scene that PlayClick loads, the one Garage also plays.
    /// </summary>
    public static string gameplayName = "Demo-Motor 1";
    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public void PlayClick() {
        panelSetting.SetActive(false);
        panelMainMenu.SetActive(false);
        StartCoroutine(LoadLevel(StartScene.gameplayName));
    }

    public void SettingClick() {
        panelSetting.SetActive(true);
        panelMainMenu.SetActive(false);
    }

    /// <summary>
    /// Shows the loading text for half a second before starting the load. Activation is not held
    /// back, so the scene switches as soon as it has loaded.
    /// </summary>
    private IEnumerator LoadLevel(string Trackname) {
        loadingText.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        Application.LoadLevelAsync(Trackname);
    }

    /// <summary>
    /// Index 0 flips the steering toggle and any other index flips the acceleration toggle. Nothing
    /// is saved until ChooseOkSetting.
    /// </summary>
    public void ChooseSetting(int index) {
        if (index == 0) {
            toggleSteering.isOn = !toggleSteering.isOn;
        } else {
            toggleAccelation.isOn = !toggleAccelation.isOn;
        }
    }

    /// <summary>
    /// The acceleration toggle alone decides the scheme, 0 if on and 1 otherwise. It is stored
    /// under the key that Garage.Start reads.
    /// </summary>
    public void ChooseOkSetting() {
        if (toggleAccelation.isOn) {
            steeringControlIndex = 0;
            PlayerPrefs.SetInt("SteerMotorRaceChoice", 0);
        } else {
            steeringControlIndex = 1;
            PlayerPrefs.SetInt("SteerMotorRaceChoice", 1);
        }
        panelSetting.SetActive(false);
        panelMainMenu.SetActive(true);
    }

    public void MoreGameClick() {
        panelSetting.SetActive(false);
        MasterCenter_IOS.Instance.ShowMoreGames();
    }

    public void RateGameClick() {
        panelSetting.SetActive(false);
        MasterCenter_IOS.Instance.RateApp();
    }

    public void LeaderBoardClick() {
        panelSetting.SetActive(false);
        MasterCenter_IOS.Instance.Leaderboard_ShowLeaderboard();
    }

    public void FacebookShare() {
        panelSetting.SetActive(false);
        MasterCenter_IOS.Instance.ShareFacebook();
    }
    public void TwitterShare() {
        panelSetting.SetActive(false);
        MasterCenter_IOS.Instance.ShareTwitter();
    }
    public void InstagramShare() {
        panelSetting.SetActive(false);
        MasterCenter_IOS.Instance.ShareInstagram();
    }
}
