using UnityEngine;

public class initiate : MonoBehaviour {
    public GameObject prefab;
	// Use this for initialization
	void Awake () {
        Instantiate(prefab);

	}
}
