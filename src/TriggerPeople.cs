/*
 * Any trigger entry calls On or Off on the linked PeopleSpawn, chosen by on.
 */
using UnityEngine;

public class TriggerPeople : MonoBehaviour {
 public PeopleSpawn pS;
 public bool on=true;
	void OnTriggerEnter () {
		if(on)
		{
			pS.On();
		}
		else
		{
			pS.Off();
		}
	}
}
