/*
 * At Start, sends the NavMesh agent to exitObj if set; DeActivate hides the object.
 */
using UnityEngine;
using UnityEngine.AI;

public class AI : MonoBehaviour {
	public GameObject exitObj;

	void Start () {
		if(exitObj!=null){GetComponent<NavMeshAgent>().SetDestination(exitObj.transform.position);}
	}
	public void DeActivate()
	{
		gameObject.SetActive(false);
	}
}
