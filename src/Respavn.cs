/*
 * Each frame measures the distance to the object named PLAYER; beyond 100 units it spawns the
 * Resources prefab named objname at reP with angles reR, gives its AI the exit object and destroys
 * itself.
 */
using UnityEngine;

public class Respavn : MonoBehaviour {
	public Vector3 reP;
	public Vector3 reR;
	float distanceMin;
	GameObject target;
	public Transform tempExitObj;
	public string objname;
	void Start () {
		distanceMin=100;
		target=GameObject.Find("PLAYER");
	}
	void Update () {
		float distance = Vector3.Distance(target.transform.position, transform.position);
		if(distance > distanceMin)
		{
			GameObject Inst =(GameObject)Instantiate(Resources.Load(objname, typeof(GameObject)));
			Inst.transform.position=new Vector3(reP.x,reP.y,reP.z);
			Inst.transform.eulerAngles=new Vector3(reR.x,reR.y,reR.z);
			Inst.name=objname;
			Inst.GetComponent<AI>().exitObj=tempExitObj.gameObject;
			Destroy(gameObject);
		}	
	}
}
