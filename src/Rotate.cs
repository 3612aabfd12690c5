using UnityEngine;

/// <summary>
/// Spins this object about its vertical axis at 50 degrees per second, the same speed whatever the
/// frame rate.
/// </summary>
public class Rotate : MonoBehaviour {

    void Start() {

    }

    // Update is called once per frame
    void Update() {
        transform.Rotate(Vector3.up * Time.deltaTime * 50);
    }
}
