/*
 * At Start, activates every non-null object in ads once; null slots are skipped.
 */
using UnityEngine;

public class AdsActivator : MonoBehaviour {

	public GameObject[] ads;
	
	void Start()
	{
		for (int i=0; i<ads.Length; i++)
		{
			if (ads[i]!=null)
				ads[i].SetActive(true);
		}
	}
	// Update is called once per frame
	void Update () {
	}
	
}
