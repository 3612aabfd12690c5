/*
 * Drives the garage menu scene. On start it restores the saved control scheme and shows either the
 * name prompt or the menu panels. Car selection slides the cars container to x = index * 10 and
 * keeps the index in the static indexCar. Garage and option views are entered by coroutines that
 * slide the camera, the main panel and three buttons toward marker transforms. Play shows a
 * loading overlay with simulated progress before the race scene may activate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Garage : MonoBehaviour {
    [SerializeField]
    private Transform cars;
    [SerializeField]
    private Transform panelGara;
    [SerializeField]
    private Transform panelMain;
    [SerializeField]
    private Transform pointCameraGara;
    [SerializeField]
    private Transform pointCameraMain;
    [SerializeField]
    private Transform btNextShow;
    [SerializeField]
    private Transform btNextHide;
    [SerializeField]
    private Transform btPreShow;
    [SerializeField]
    private Transform btPreHide;
    [SerializeField]
    private Transform btChoseShow;
    [SerializeField]
    private Transform btChoseHide;
    [SerializeField]
    private Transform btNext;
    [SerializeField]
    private Transform btPre;
    [SerializeField]
    private Transform btChose;
    [SerializeField]
    private Transform imageLoadingScreen;
    [SerializeField]
    private Transform panelOption;
    [SerializeField]
    private Transform pointMoveMainHide;
    [SerializeField]
    private Transform pointMoveMainShow;
    [SerializeField]
    private Transform panelShare;
    [SerializeField]
    private Transform panelInputName;
    [SerializeField]
    private Toggle toggleAccelation;
    [SerializeField]
    private Toggle toggleSteering;
    [SerializeField]
    private Slider sliderLoading;
    [SerializeField]
    private Text textPercentLoading;
    [SerializeField]
    private InputField inputFieldName;
    [SerializeField]
    private Button buttonOkName;
    /// <summary>
    /// Control scheme read by other scenes: 0 when the acceleration toggle is on, otherwise 1. It
    /// is persisted under "SteerMotorRaceChoice".
    /// </summary>
    public static int steeringControlIndex;
    private int maxX;
    /// <summary>
    /// Speed of the garage buttons in MoveButtonInGara, in units per second.
    /// </summary>
    private int speedMove = 200;
    private string userName;

    /// <summary>
    /// Static, so the selected car survives a scene reload. ClickGarage activates the child at this
    /// index, so it has to stay within 0..childCount-1.
    /// </summary>
    public static int indexCar = 0;

    // Use this for initialization
    void Start() {
        MasterCenter_IOS.Instance.ShowBanner();
        steeringControlIndex = PlayerPrefs.GetInt("SteerMotorRaceChoice", 0);
        toggleAccelation.isOn = steeringControlIndex == 0;
        toggleSteering.isOn = !toggleAccelation.isOn;
        userName = PlayerPrefs.GetString("MotorRaceUserName");
        // A missing or whitespace-only saved name counts as no name, and only the name panel is
        // shown. A name typed as spaces in ClickOkName is therefore asked for again on the next
        // launch.
        if (userName != null && userName.Trim() != string.Empty) {
            panelInputName.gameObject.SetActive(false);
            panelShare.gameObject.SetActive(true);
            panelGara.gameObject.SetActive(true);
            panelMain.gameObject.SetActive(true);
        } else {
            panelInputName.gameObject.SetActive(true);
            panelShare.gameObject.SetActive(false);
            panelGara.gameObject.SetActive(false);
            panelMain.gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update() {
    }

    public void NextCar() {
        StartCoroutine(MoveCar(1));
    }

    public void PreCar() {
        StartCoroutine(MoveCar(-1));
    }

    /// <summary>
    /// Steps indexCar by direc and wraps at both ends by first snapping the container one slot past
    /// the far end, so the wrap still looks like a slide. With three cars, going forward from index
    /// 2 reaches 3: the container jumps to x = -10 and slides to 0. Going back from 0 it jumps to
    /// 30 and slides to 20.
    /// </summary>
    private IEnumerator MoveCar(int direc) {
        indexCar %= 3;
        indexCar += direc;
        if (indexCar == -1) {
            //Move nhanh
            cars.position = new Vector3(cars.childCount * 10, cars.position.y, cars.position.z);
            indexCar = cars.childCount - 1;
        }

        if (indexCar == cars.childCount) {
            //Move nhanh
            cars.position = new Vector3(-10, cars.position.y, cars.position.z);
            indexCar = 0;
        }

        indexCar = Mathf.Abs(indexCar);

        if (indexCar >= 0 && indexCar < cars.childCount) {
            maxX = indexCar * 10;
            // MoveTowards lands exactly on maxX, so the exact comparison ends the loop. At 10
            // units per second each step takes about a second.
            while (cars.position.x != maxX) {
                cars.position = Vector3.MoveTowards(cars.position, new Vector3(maxX, cars.position.y, cars.position.z), Time.deltaTime * 10);
                yield return new WaitForEndOfFrame();
            }
        }
        // Keeps the index within 0..childCount-1 for GetChild in ClickGarage.
        indexCar = Mathf.Clamp(indexCar, 0, cars.childCount - 1);
    }

    /// <summary>
    /// Slides obj toward target at speed units per second until the rounded x values match, then
    /// snaps to target exactly. Used at 800 for panelMain and at 5 for the camera.
    /// </summary>
    private IEnumerator MoveCamera(Transform obj, Vector3 target, int speed) {
        while (Mathf.RoundToInt(obj.position.x) != Mathf.RoundToInt(target.x)) {
            obj.position = Vector3.MoveTowards(obj.position, target, Time.deltaTime * speed);
            yield return new WaitForEndOfFrame();
        }
        obj.position = target;
        // The share panel comes back only when the panel and the camera both sit at their
        // main-menu markers, so whichever move ends second turns it on.
        if (panelMain.position == pointMoveMainShow.position && Camera.main.transform.position == pointCameraMain.position) {
            panelShare.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Moves btPre and btNext until their x matches and btChose until its y matches, comparing
    /// truncated ints. Showing swaps the main panel for the garage panel first; hiding swaps them
    /// back only after the buttons are out.
    /// </summary>
    private IEnumerator MoveButtonInGara(bool isShow) {
        if (isShow) {
            panelGara.gameObject.SetActive(true);
            panelMain.gameObject.SetActive(false);
            while ((int)btPre.position.x != (int)btPreShow.position.x || (int)btChose.position.y != (int)btChoseShow.position.y || (int)btNext.position.x != (int)btNextShow.position.x) {
                btPre.position = Vector3.MoveTowards(btPre.position, btPreShow.position, Time.deltaTime * speedMove);
                btChose.position = Vector3.MoveTowards(btChose.position, btChoseShow.position, Time.deltaTime * speedMove);
                btNext.position = Vector3.MoveTowards(btNext.position, btNextShow.position, Time.deltaTime * speedMove);
                yield return new WaitForEndOfFrame();
            }
        } else {
            while ((int)btPre.position.x != (int)btPreHide.position.x || (int)btChose.position.y != (int)btChoseHide.position.y || (int)btNext.position.x != (int)btNextHide.position.x) {
                btPre.position = Vector3.MoveTowards(btPre.position, btPreHide.position, Time.deltaTime * speedMove);
                btChose.position = Vector3.MoveTowards(btChose.position, btChoseHide.position, Time.deltaTime * speedMove);
                btNext.position = Vector3.MoveTowards(btNext.position, btNextHide.position, Time.deltaTime * speedMove);
                yield return new WaitForEndOfFrame();
            }
            panelGara.gameObject.SetActive(false);
            panelMain.gameObject.SetActive(true);
            panelShare.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Progress is simulated. Each pass adds a random 1 to 19 percent and waits 0.1 s per percent,
    /// so 7 adds 0.07 and waits 0.7 s. Activation stays off until the bar reaches 0.95, so the
    /// scene cannot switch before the bar fills.
    /// </summary>
    private IEnumerator LoadLevel(string Trackname) {
        imageLoadingScreen.gameObject.SetActive(true);
        textPercentLoading.gameObject.SetActive(true);
        sliderLoading.gameObject.SetActive(true);
        sliderLoading.value = 0;
        textPercentLoading.text = "0%";
        AsyncOperation async = Application.LoadLevelAsync(Trackname);
        async.allowSceneActivation = false;
        while (sliderLoading.value < 0.95f) {
            int randNum = UnityEngine.Random.Range(1, 20);
            sliderLoading.value += randNum * 0.01f;
            textPercentLoading.text = ((int)(sliderLoading.value * 100)) + "%";
            yield return new WaitForSeconds(randNum * 0.1f);
        }
        async.allowSceneActivation = true;
    }

    public void ClickPlay() {
        StartCoroutine(LoadLevel("Demo-Motor 1"));
    }

    /// <summary>
    /// Hides the share panel. MoveCamera turns it back on only once ClickOkinOption returns
    /// panelMain to pointMoveMainShow.
    /// </summary>
    public void ClickOption() {
        panelShare.gameObject.SetActive(false);
        StartCoroutine(MoveCamera(panelMain, pointMoveMainHide.position, 800));
    }

    public void ClickOkName() {
        PlayerPrefs.SetString("MotorRaceUserName", inputFieldName.text);
        panelInputName.gameObject.SetActive(false);
        panelShare.gameObject.SetActive(true);
        panelGara.gameObject.SetActive(true);
        panelMain.gameObject.SetActive(true);
    }

    public void ClickOkinOption() {
        StartCoroutine(MoveCamera(panelMain, pointMoveMainShow.position, 800));
    }

    public void ClickGarage() {
        panelShare.gameObject.SetActive(false);
        cars.GetChild(indexCar).gameObject.SetActive(true);
        StartCoroutine(MoveCamera(Camera.main.transform, pointCameraGara.transform.position, 5));
        StartCoroutine(MoveButtonInGara(true));
    }

    public void ClickQuit() {
        Application.Quit();
    }

    /// <summary>
    /// Returns the camera to its main marker and slides the buttons out. MoveButtonInGara restores
    /// the main and share panels when the buttons finish.
    /// </summary>
    public void ClickChose() {
        StartCoroutine(MoveCamera(Camera.main.transform, pointCameraMain.transform.position, 5));
        StartCoroutine(MoveButtonInGara(false));
    }

    /// <summary>
    /// Index 0 flips the steering toggle and any other index flips the acceleration toggle. The
    /// scheme then follows the acceleration toggle alone and is saved at once.
    /// </summary>
    public void ChoseSetting(int index) {
        if (index == 0) {
            toggleSteering.isOn = !toggleSteering.isOn;
        } else {
            toggleAccelation.isOn = !toggleAccelation.isOn;
        }
        if (toggleAccelation.isOn) {
            steeringControlIndex = 0;
            PlayerPrefs.SetInt("SteerMotorRaceChoice", 0);
        } else {
            steeringControlIndex = 1;
            PlayerPrefs.SetInt("SteerMotorRaceChoice", 1);
        }
    }

    public void MoreGameClick() {
        MasterCenter_IOS.Instance.ShowMoreGames();
    }

    public void RateGameClick() {
        MasterCenter_IOS.Instance.RateApp();
    }

    public void LeaderBoardClick() {
        MasterCenter_IOS.Instance.Leaderboard_ShowLeaderboard();
    }

    public void FacebookShare() {
        MasterCenter_IOS.Instance.ShareFacebook();
    }
    public void TwitterShare() {
        MasterCenter_IOS.Instance.ShareTwitter();
    }
    public void InstagramShare() {
        MasterCenter_IOS.Instance.ShareInstagram();
    }

    /// <summary>
    /// Turns the OK button component off while the name field is empty. Any non-empty text, even
    /// spaces, turns it back on.
    /// </summary>
    public void EditName() {
        if (inputFieldName.text == string.Empty) {
            buttonOkName.enabled = false;
        } else {
            buttonOkName.enabled = true;
        }
    }
}
