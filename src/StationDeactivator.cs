/*
 * Deactivates CurrentStation when a collider enters whose name matches the object holding
 * enddistance. It also clears Control.Instance.spawnp and restores Time.timeScale to 1.
 */
using UnityEngine;

public class StationDeactivator : MonoBehaviour {
    GameObject trainStart;
    public GameObject CurrentStation;

    void Start() {
        trainStart = FindObjectOfType<enddistance>().gameObject;
    }

    void OnTriggerEnter(Collider other) {
        if(other.name == trainStart.name) {
            CurrentStation.SetActive(false);
            Control.Instance.spawnp = false;
            Time.timeScale = 1;
        }
    }

}
