/*
 * Swaps which of two map objects is shown: Forw activates mapForw and deactivates mapBack, and
 * Back does the reverse.
 */
using UnityEngine;

public class MapStation : MonoBehaviour {
	public GameObject mapForw;
	public GameObject mapBack;

	public void Forw()
	{
		mapForw.SetActive(true);
		mapBack.SetActive(false);
	}
	public void Back()
	{
		mapForw.SetActive(false);
		mapBack.SetActive(true);
	}
}
