/*
 * Each frame, keeps this object over the train car by copying its x and z while keeping its own
 * height. When type is nonzero it also copies the car's yaw.
 */
using UnityEngine;

public class ChangePos : MonoBehaviour {
	public int type; // type = 0 - only for corutil

	private Transform parent;
	// Use this for initialization
	void Start () 
	{
		// Control.Instance must exist by Start, since the car transform is cached once here.
		parent = Control.Instance.trainCar.gameObject.transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
		gameObject.transform.position = new Vector3 (parent.position.x, gameObject.transform.position.y, parent.position.z);
		if (type != 0)
		{
			gameObject.transform.eulerAngles = new Vector3(gameObject.transform.eulerAngles.x,parent.transform.eulerAngles.y,gameObject.transform.eulerAngles.z);
		}
	}
}
