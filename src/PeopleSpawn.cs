/*
 * Gathers every AI component under this object in Awake and, unless firstStation is set,
 * deactivates them all through Off.
 */
using UnityEngine;

public class PeopleSpawn : MonoBehaviour {
 public bool firstStation;
	public AI[]peopleScr;
	Transform camTr;
	// Use this for initialization
	void Awake () {
	  camTr=Camera.main.transform;
		peopleScr=transform.GetComponentsInChildren<AI>();
		if(!firstStation){Off();}
	}
	public void On()
	{
	}
	public void Off()
	{
		for(int i=0;i<peopleScr.Length;i++)
		{
			peopleScr[i].DeActivate();
		}
	}
}
