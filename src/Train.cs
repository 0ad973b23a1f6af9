/*
 * Owns the player line's waypoint path and turns the lead car's speedLerpN into engine sound, a
 * km/h readout and a speed penalty. Start fills path from Line1WayPointsGroup; MadeNewPath
 * rebuilds it from any waypoint group, forward or reversed, for trainCar to use. MyComparer orders
 * GameObjects by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class MyComparer : IComparer<GameObject>
{ 
    public  int Compare(GameObject x, GameObject y)
        {
            return x.name.CompareTo(y.name);
        }
}
public class Train : MonoBehaviour
{
    private static Train _instance;
    public Control control;
    public Transform[] path;
    private Component[] path4train;
    private int i;
    private GameObject inst;
    public float speedmax;
    public float speed;
    public float Capacity;
    public float CurrCapacity;
    public AudioSource snd;
    public float CollSize;

    public trainCar trainCar;
    public Vector3 vPoint;

    public static Train Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Train>();
            }
            return _instance;
        }
    }

    private void Start()
    {
        snd = GetComponent<AudioSource>();
        speedmax = 300;
        path4train = GameObject.Find("Line1WayPointsGroup").GetComponentsInChildren<Transform>();
        // GetComponentsInChildren includes the group's own Transform at index 0, so path is one
        // shorter and copying starts at index 1.
        path = new Transform[path4train.Length - 1];
        for (int j = 0; j < path4train.Length - 1; j++)
        {
            path[j] = path4train[j + 1].transform;
        }
    }
    public Transform[] MadeNewPath(GameObject PathParent,bool dir)
    {
        path4train = PathParent.GetComponentsInChildren<Transform>();
        path = new Transform[path4train.Length - 1];
        if (dir)
        {
            for (int j = 0; j < path4train.Length - 1; j++)
            {
                path[j] = path4train[j + 1].transform;
            }
            i = 0;
        }
        else
        {
            // The reversed copy skips index 0 too: with the group plus children A, B, C, path
            // becomes C, B, A.
            for (int j = 0; j < path4train.Length - 1; j++)
            {
                path[j] = path4train[path4train.Length - 1 - j].transform;
            }
        }
        // Each waypoint faces the next; trainCar slerps toward these rotations, so this steers the
        // car. The last waypoint keeps its rotation.
        for (int j = 0; j < path.Length - 1; j++)
        {
            path[j].LookAt(path[j+1]);
        }
        return path;
    }
    private void Update()
    {
        if (!Control.Instance.Pause)
        {
            if (trainCar.speedLerpN < (-2.48f))
            {
                snd.volume = Mathf.Lerp(GetComponent<AudioSource>().volume, 0, Time.deltaTime * 2);
            }
            else
            {
                snd.volume = Mathf.Lerp(GetComponent<AudioSource>().volume, 1, Time.deltaTime * 2);
            }

            // At rest (-2.5) pitch is 0.3 and speed 0; at speedLerpN 0 pitch is about 0.88 and
            // speed 50 km/h.
            snd.pitch = 0.3f + ((trainCar.speedLerpN + 2.5f) * 3 / 13);
        speed = (int)((trainCar.speedLerpN + 2.5) * 20);
        if (speed <= speedmax)
            {
                Control.Instance.Speed.text = "Speed: " + speed.ToString() + "km/h";
            }
            else
            {
                Control.Instance.Speed.text = speed.ToString() + "km/h";
                // Over the limit, speedpenalty points are taken once every 400 frames.
                if (Time.frameCount % 400 == 1)
                {
                    Control.AddScore(-1 * speedpenalty);

                }
                Control.Instance.scoreTextpenalty.text = "speed limit penalty";
            }
        }
        else
        {
            snd.volume = 0;
        }
    }
    int speedpenalty = 100;
    

}
