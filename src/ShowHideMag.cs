/*
 * Lets a UI event show or hide mag by passing true or false to Mag.
 */
using UnityEngine;

public class ShowHideMag : MonoBehaviour {
    public GameObject mag;

   public void Mag(bool b){mag.SetActive(b);}
}
