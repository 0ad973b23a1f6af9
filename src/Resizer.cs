/*
 * Stretches button x positions to the screen aspect. Awake records positions laid out for a w:h
 * design aspect (4:3 by default). ResizeGUI then scales each saved x by current aspect over design
 * aspect. Example: on 16:9, 1.778 / 1.333 = 1.333, so x = 3 moves to 4.
 */
using UnityEngine;

public class Resizer : MonoBehaviour {

	public GameObject[] btn;

	private Vector3[] vbtn;

	private float cw;
	private float ch;
	private float ck;
	public float w=4;
	public float h=3;
	private float k=1;

	public void ResizeGUI()
	{
		k = w / h;

		cw = Screen.width;
		ch = Screen.height;
		ck = cw/ch;
		for (int i = 0; i < btn.Length; i++ ) {
			btn[i].transform.position = new Vector3( vbtn[i].x*ck/k, vbtn[i].y, vbtn[i].z);		
	}
		
	}
	
	public void Awake()
	{
		vbtn = new Vector3[btn.Length];

		for (int i = 0; i < btn.Length; i++ ) {
			vbtn[i] = btn[i].transform.position; 
		}
		ResizeGUI();
	}
	
	public void Update()
	{
		// Pressing U reapplies the scaling from the saved positions, so repeats don't compound.
		if (Input.GetKeyDown (KeyCode.U))
		{
			ResizeGUI();
		}
	}
}
