/*
 * Every frame, shows all btns while at least one non-null menu object is active, and hides them
 * otherwise.
 */
using UnityEngine;

public class ShowHide : MonoBehaviour {

	public GameObject[] menu;
	public GameObject[] btns;
	private bool b; 

	
	private int i;
	

	void Update()
	{
		
		this.b = false;
		foreach (GameObject g in menu) {
			
			if (g != null)
			if (g.activeSelf) this.b = true;
		}
		
		foreach (GameObject g in btns) {
			
			g.SetActive(b);
		}

	}

}
