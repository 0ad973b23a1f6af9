/*
 * Activates CurrentStation when a collider enters whose name matches the object named "PLAYER".
 * The comparison is by name only.
 */
using UnityEngine;

public class StationActivator : MonoBehaviour {
    GameObject trainStart;
    public GameObject CurrentStation;
    // Use this for initialization
    void Start() {
        trainStart = GameObject.Find("PLAYER");
    }

    void OnTriggerEnter(Collider other) {
        if(other.name == trainStart.name)
            CurrentStation.SetActive(true);
    }

}
