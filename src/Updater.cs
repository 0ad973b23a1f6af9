/*
 * Caches all Station-tagged objects at start and refetches them whenever respawn.update is set,
 * then clears that flag.
 */
using UnityEngine;

public class Updater : MonoBehaviour {
 public GameObject[] station;
 public GameObject train;
	public GameObject[] trainbot;
	int i;
	void Start () {
		station =GameObject.FindGameObjectsWithTag("Station");
	}
	void Update () {
		if(respawn.update)
		{
			station =GameObject.FindGameObjectsWithTag("Station");
			respawn.update=false;
		}
		
	}
}
