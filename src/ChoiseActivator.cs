/*
 * A button handler that turns toActive on and toDeactive off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChoiseActivator :MonoBehaviour {

	public GameObject toActive;
	public GameObject toDeactive;
	
	public void ActivateChoises()
	{
		toActive.SetActive(true);
		toDeactive.SetActive(false);
	}
}
