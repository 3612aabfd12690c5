/*
 * Runs the race scene's controls. Start and Replay reset the static game flags, then after half a
 * second reset the shared motor object to the start point and aim the camera at it. Button
 * handlers set the motor's currentGear directly, and GameOver detaches the camera once per run.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour {
	public static Transform startPos = null;

	public MotorControl motorCtrl;
    [SerializeField]
    private GameObject MotorPrefab;
    public static GameObject MotorObject;
	
    [SerializeField]
	private MotorCamera cameraCotrol;

    public static bool gameOver;
    public static bool gameStarted;

	private float currentAccel = 0;  
	/// <summary>
	/// Gear saved by OnDownPress and IEOnUpRelease, which OnDownRelease restores.
	/// </summary>
	private int currentGear = 0;

	/// <summary>
	/// 1.5 * 60 gives 90 seconds.
	/// </summary>
	private float GameTime = 1.5f * 60;
    private GUIStyle style = new GUIStyle();

    // Use this for initialization
    void Start() {
        style.fontSize = 28;
        style.fontStyle = FontStyle.Bold;
        style.normal.textColor = Color.red;
        SetControlsScale();
        OnStart();
    }

    public void OnStart() {
        gameOver = false;
        gameStarted = false;
        StartCoroutine(CreateMotor());
    }

	void Update () {
	}

    public void OnPlayClick() {
    }

    /// <summary>
    /// MotorObject and startPos are static and have to be set before the wait ends; only the
    /// deactivation step allows a null MotorObject. The camera's view slot 0 is the child "View1"
    /// and slot 1 is "View2".
    /// </summary>
    private IEnumerator CreateMotor() {
        if (MotorObject != null) {
            MotorObject.SetActive(false);
        }
        yield return new WaitForSeconds(0.5f);
        MotorObject.SetActive(true);
        MotorObject.SendMessage("OnStart");
        MotorObject.transform.position = startPos.transform.position;
        MotorObject.transform.rotation = startPos.transform.rotation;
        motorCtrl = MotorObject.transform.GetComponent<MotorControl>();
        motorCtrl.gameController = this;

        cameraCotrol.target = MotorObject.transform;
        cameraCotrol.player = MotorObject.transform.FindChild("View1");
        cameraCotrol.cameraSwitchView[0] = cameraCotrol.player;
        cameraCotrol.cameraSwitchView[1] = MotorObject.transform.FindChild("View2");
        cameraCotrol.OnStart();
    }

    private void SetControlsScale() {
    }

    /// <summary>
    /// The static flag makes repeated calls do nothing until OnStart clears it.
    /// </summary>
    public void GameOver() {
        if (!gameOver) {
            cameraCotrol.player = null;
            cameraCotrol.target = null;
            gameOver = true;
        }
    }

    public void Replay() {
        OnStart();
    }

	public void OnUpPress(){
		motorCtrl.currentGear = 1;
	}

	public void OnUpRelease(){
		StartCoroutine(IEOnUpRelease());
    }

	/// <summary>
	/// After the up button is released, gear 1 holds for another 1.5 s and then drops to 0.
	/// </summary>
	private IEnumerator IEOnUpRelease(){
		currentGear = motorCtrl.currentGear;
		yield return new WaitForSeconds(1.5f);
		motorCtrl.currentGear = 0;
	}
	
	
	/// <summary>
	/// Down cuts the gear to 0 while held, and release puts back the saved gear, for example 1
	/// after an up press.
	/// </summary>
	public void OnDownPress(){
		currentGear = motorCtrl.currentGear;
		motorCtrl.currentGear = 0;
	}
	
	public void OnDownRelease(){
		motorCtrl.currentGear = currentGear;
	}
	
	
	public void OnChangeViewPress(){
		cameraCotrol.isChangeView = true;
	}
	
	public void OnChangeViewRelease(){
		cameraCotrol.isChangeView = false;
	}
}
