/*
 * In Awake, when Global.reverse is set, this sets Train's yaw to 0 in scene Game2 or 180 in Game1,
 * keeping its X and Z rotation. Forward runs and other scenes are left untouched.
 */
using UnityEngine;

public class Reversornot : MonoBehaviour{
   public GameObject ReverseTrain;
   public GameObject Train;
   public GameObject[] meshMain;


  void Awake(){
      if (Global.reverse){
         if (Application.loadedLevelName == "Game2") {
			Debug.Log("Обратная карта");
            Train.transform.eulerAngles = new Vector3(Train.transform.eulerAngles.x, 0,Train.transform.eulerAngles.z);
		}
         if (Application.loadedLevelName == "Game1")
		{
			Debug.Log("Обратная карта");
			Train.transform.eulerAngles = new Vector3(Train.transform.eulerAngles.x,180, Train.transform.eulerAngles.z);
		}
	  }
   }
}
