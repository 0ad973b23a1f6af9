/*
 * When the object named PLAYER enters this trigger, destroys the object tagged Stations,
 * instantiates prefab and raises the static update flag for other code to read.
 */
using UnityEngine;

public class respawn : MonoBehaviour {
    public GameObject prefab;
    public GameObject stations;
    /// <summary>
    /// Static, so one flag is shared by every respawn instance; this class never clears it.
    /// </summary>
    public static bool update;
	// Use this for initialization
	void Awake () {
        stations = GameObject.FindGameObjectWithTag("Stations");
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.name == "PLAYER")
        {
            stations = GameObject.FindGameObjectWithTag("Stations");
            Destroy(stations);
            Instantiate(prefab);
            stations = GameObject.FindGameObjectWithTag("Stations");
            update = true;
        }
    }
}
