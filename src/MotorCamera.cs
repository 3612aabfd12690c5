using UnityEngine;

/// <summary>
/// The race camera: follows the bike from its first view, or from the second one while
/// isChangeView is set; with target or player cleared it stays where it is.
/// </summary>
public class MotorCamera : MonoBehaviour {
    public Transform target;
    public Transform player;
    public Transform[] cameraSwitchView = new Transform[2];
    public bool isChangeView;

    public void OnStart() {
        isChangeView = false;
    }

    void LateUpdate() {
        if (target == null || player == null) {
            return;
        }
        Transform view = isChangeView ? cameraSwitchView[1] : player;
        transform.position = view.position;
        transform.rotation = view.rotation;
    }
}
