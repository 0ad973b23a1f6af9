/*
 * On Start, activates the train whose index equals Global.TrainSelect and deactivates the other
 * two. Any value other than 0–2 leaves all three unchanged.
 */
using UnityEngine;

public class Selectedtrain : MonoBehaviour {
   public GameObject[] trains;

   void Start (){
      switch (Global.TrainSelect){
      case 0:
         trains[0].SetActive(true);
         trains[1].SetActive(false);
         trains[2].SetActive(false);
         break;
      case 1:
         trains[0].SetActive(false);
         trains[1].SetActive(true);
         trains[2].SetActive(false);
         break;
      case 2:
         trains[0].SetActive(false);
         trains[1].SetActive(false);
         trains[2].SetActive(true);
         break;

      }
   }
}
