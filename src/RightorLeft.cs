/*
 * When a collider tagged "Player" enters, this sets Global.right. In forward runs it is true if an
 * active object named "Right" exists anywhere in the scene; in reverse runs (Global.reverse) the
 * result is inverted. The lookup is scene-wide, not tied to this trigger.
 */
using UnityEngine;

public class RightorLeft : MonoBehaviour {
   public bool reverse;
   void OnTriggerEnter(Collider other){
      Debug.Log(Global.reverse);
      if(other.tag == "Player"){
         Debug.Log(other.tag);
         if(!Global.reverse){
            if(GameObject.Find("Right")){
               Global.right = true;
               Debug.Log("Есть право и едем вперед");
            }
            else{
               Global.right = false;
               Debug.Log("нет право и едем вперед");
            }
         }
         else{
            if(GameObject.Find("Right")){
               Global.right = false;
               Debug.Log("Есть право и едем назад");
            }
            else{
               Global.right = true;
               Debug.Log("нет право и едем назад");
            }
         }
      }
   }
}
