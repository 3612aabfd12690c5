using UnityEngine;

public class RockRoll : MonoBehaviour {

    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// A rock is removed 15 seconds after it touches an object tagged "road"; later road hits
    /// restart that timer.
    /// </summary>
    void OnCollisionEnter(Collision col) {
        if (col.gameObject.tag == "road") {
            Destroy(gameObject, 15);
        }
    }
}
