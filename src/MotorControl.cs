using UnityEngine;

/// <summary>
/// The bike: drives along its forward direction at a fixed speed for each gear, so it stands
/// still in gear 0.
/// </summary>
public class MotorControl : MonoBehaviour {
    public int currentGear;
    public UIController gameController;
    private float speed = 10;

    /// <summary>
    /// Sent by UIController when the bike is put at the start.
    /// </summary>
    public void OnStart() {
        currentGear = 0;
    }

    // Update is called once per frame
    void Update() {
        transform.position += transform.forward * speed * currentGear * Time.deltaTime;
    }
}
