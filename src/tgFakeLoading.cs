/*
 * Resets the time scale to 1, then loads MainMenu once timer passes fakeLoadingTime.
 */
using UnityEngine;
using UnityEngine.UI;

public class tgFakeLoading : MonoBehaviour {
	public float fakeLoadingTime;
	public float timer;
	
	void Awake() {
		Time.timeScale = 1;
		timer = 0;
	}

	void Update () {
		timer += Time.deltaTime;
		
		if (timer > fakeLoadingTime)
			Application.LoadLevel("MainMenu");
	}
}
