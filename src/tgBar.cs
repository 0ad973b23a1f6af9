/*
 * Image fill bar that clamps current to the range 0 to max on every change.
 */
using UnityEngine;
using UnityEngine.UI;

public class tgBar : MonoBehaviour {
	public int current = 100;
	public int max = 100;

	private	float 	f;
	private Image	img;

	void Awake()
	{
		img = GetComponent<Image>();
	}

	public void Upd() {
		if (current > max) {
			current = max;
		} else if (current < 0) {
			current = 0;
		}
		// Example: current 50 with max 200 gives a fill of 0.25.
		img.fillAmount = (float)current / max;
	}

	public void Set(int x) {
		current = x;
		Upd ();
	}

	public void Add(int x) {
		current += x;
		Upd ();
	}
}
