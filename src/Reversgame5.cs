/*
 * On Start, shows pointZ[0] and hides pointZ[1] when Global.reverse is set, and does the opposite
 * otherwise.
 */
using UnityEngine;

public class Reversgame5 : MonoBehaviour
{

	public GameObject[] pointZ;
	
	void Start()
   {
      if (Global.reverse)
      {
         pointZ[0].SetActive(true);
         pointZ[1].SetActive(false);
	  }
      else
      {
         pointZ[0].SetActive(false);
         pointZ[1].SetActive(true);
	  }
   }
}
