/*
 * Drives a shared traffic-light material from a counter advanced every FixedUpdate: green at
 * targTime1, gray and green blinking just before targTime2, then red with the counter reset to
 * zero.
 */
using UnityEngine;

public class SemaforManager : MonoBehaviour
{
	public Material mat;
	public Texture red;
	public Texture green;
	public Texture gray;
	public int targTime1 = 500;
	public int targTime2 = 1000;
	public int timer    = 0;
	int tickSignGreen   = 0;
	public bool isGreen = true;
	
	void Start()
	{
		targTime1 = Random.Range(500, 800);
		// Example: targTime1 650 gives green at tick 650, blinking on ticks 1451 to 1649 and red
		// at 1650.
		targTime2 = targTime1 + 1000;
	}
	void FixedUpdate()
	{
		if(timer == targTime1)
		{
			mat.mainTexture = green;
			isGreen = true;
		}
		if(timer > targTime2 - 200 && timer < targTime2)
		{
			tickSignGreen++;
			if(tickSignGreen < 25){
				mat.mainTexture = gray;
			}
			if(tickSignGreen > 25){
				mat.mainTexture = green;
			}
			if(tickSignGreen > 50){
				tickSignGreen   = 0;
			}
		}
		if(timer >= targTime2)
		{
			mat.mainTexture = red;
			isGreen     = false;
			timer 		= 0;
			tickSignGreen = 0;
		}
		timer++;
	}
}
