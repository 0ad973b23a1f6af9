/*
 * Every frame, shows all btns while at least one non-null menu object is active, and hides them
 * otherwise.
 */
using UnityEngine;

public class ShowHide : MonoBehaviour {

	public GameObject[] menu;
	public GameObject[] btns;
	private bool anyMenuShown; 

	
	private int i;
	

	void Update()
	{
		
		this.anyMenuShown = false;
		foreach (GameObject g in menu) {
			
			if (g != null)
			if (g.activeSelf) this.anyMenuShown = true;
		}
		
		foreach (GameObject g in btns) {
			
			g.SetActive(anyMenuShown);
		}

	}

}
