/*
 * Cycles a Text through texts, one entry every delta seconds of unscaled time, so it keeps
 * animating while the game is paused.
 */
using UnityEngine;

public class LoadingAnim : MonoBehaviour
{
	public string[] texts;
	public float delta=0.5f;
	private float nextTime=0;
	private int i=0;
	private UnityEngine.UI.Text txt;
	void Awake()
	{
		txt = GetComponent<UnityEngine.UI.Text> ();
		txt.text = texts [i];
		nextTime = Time.unscaledTime + delta;
	}
	
	void Update()
	{
		if (nextTime < Time.unscaledTime) {
			// The index wraps around: with 3 texts it runs 0, 1, 2, 0. The texts array must not be
			// empty.
			i = ++i % texts.Length;
			txt.text = texts [i];
			nextTime = Time.unscaledTime + delta;
		}
	}
}
