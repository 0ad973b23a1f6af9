/*
 * During Awake, deactivates every non-null object in cheats.
 */
using UnityEngine;

public class CheatActivator : MonoBehaviour {

	public GameObject[] cheats;
	
	void Awake()
	{
		for (int i=0; i<cheats.Length; i++)
		{
			if (cheats[i]!=null)
				cheats[i].SetActive(false);
		}
	}
}
