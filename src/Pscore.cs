/*
 * Rotates this object every frame so its forward axis points at Control.Instance's camera.
 */
using UnityEngine;

public class Pscore : MonoBehaviour {
    public TextMesh shadow;
    public TextMesh white;

    void Update() {
        transform.LookAt(Control.Instance.cam.transform.position);
    }
}
