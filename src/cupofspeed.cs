/*
 * Toggles a speed limit each time the object named PLAYER enters this trigger. The first entry
 * picks a random limit, shows its text and sprite, and starts a five-second countdown in Update
 * that blinks the sprite. When the countdown ends, the train's speedmax is set to the chosen
 * limit. The next entry hides everything, restores speedmax to 300 and resets the countdown.
 */
using UnityEngine;

public class cupofspeed : MonoBehaviour {
    public float[] speedmax;
    public float time = 5;
	float tick;
    public UnityEngine.UI.Image engine;
    public bool first;
    public Train train;
    public bool go;
    public Sprite[] limitimage;

    int random;
	// Use this for initialization
	void Start () {
        first = true;
        train = GameObject.Find("Train").GetComponent<Train>();
    }
	void OnTriggerEnter(Collider other)
    {
        if(other.name == "PLAYER")
        {
            if(first)
            {
                // With a lower bound of 1, index 0 of speedmax and limitimage is never chosen, and
                // speedmax needs at least as many entries as limitimage.
                random = Random.Range(1, limitimage.Length);
                Debug.Log("speedlimitON");
                Control.Instance.SpeedLimit.enabled = true;
                Control.Instance.SpeedLimit.text = "Speedlimit: " + speedmax[random] + "km/h";
                engine.sprite = limitimage[random];
                engine.enabled = true;
                first = false;
                go = true;
            }
            else
            {
				Control.Instance.SpeedLimit.enabled = false;
				Debug.Log("speedlimitOFF");
                engine.enabled = false;
                first = true;
                train.speedmax = 300;
                time = 5;
                go = false;
            }
        }
    }
	// Update is called once per frame
	void Update () {
        if (go)
        {
            time -= Time.deltaTime;
            if (time > 0)
            {
                tick += Time.deltaTime;
                // tick cycles from 0 to 2 seconds: the sprite is on below 1, unchanged between 1
                // and 1.5, and off above 1.5, which makes it blink.
                if (tick < 1)
                {
                    engine.enabled = true;
                }
                if (tick > 1.5f)
                {
                    engine.enabled = false;
                }
                if (tick > 2)
                {
                    tick = 0;
                }
            }
            // Once time is below zero this runs every frame while go holds, so the limit keeps
            // overriding speedmax until the trigger is entered again.
            if (time < 0)
            {
                engine.enabled = true;
                train.speedmax = speedmax[random];
            }
        }       
    }
}
