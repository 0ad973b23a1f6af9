/*
 * Moves one car of a train along a waypoint array shared with Train. An engine car eases
 * speedLerpN toward Control.Instance.accelerationT, steps toward path[i] and turns toward each
 * waypoint's rotation; a trailing car follows its target at a fixed distance. InitNewTrain places
 * follower cars at the end marker published by the car ahead in InitScript.Instance.endTrain and
 * asks InitScript to set up the next one. Junction triggers call Train.MadeNewPath to choose the
 * next track.
 */
using UnityEngine;

public class trainCar : MonoBehaviour
{

	public GameObject target;
	public Train trainScr;
	public bool engine;

	public bool MainEngine;
	bool oneshot;
	public float distanceMin;
	public GameObject TrainObj;
	public AudioSource audiobrakes;
	public AudioSource audiost;
	/// <summary>
	/// Cooldown in engine ticks: decremented every tick, the brake clip may play only while it is
	/// negative, and playing it sets 1000.
	/// </summary>
	int timesnd;
	bool sndbrk;
	bool playsndst = true;
	public float enginepower;
	public float acceleration;
	public float capacity;
	public float breaker;
	public float disctance;
	public GameObject[] trains;
	public GameObject[] fullTrains;
	public GameObject[] emptyTrains;
	public bool bot;
	/// <summary>
	/// Place in the car chain: the car sits at endTrain[indexer] and publishes its own end marker
	/// at endTrain[indexer + 1].
	/// </summary>
	public int indexer;
	public bool end;
	Transform myTr;
	/// <summary>
	/// Junction choice: when true and the waypoint has two branches, Wpnext[1] with RightDir is
	/// taken.
	/// </summary>
	public bool LeftOrRight;
	public GameObject FirstPoint;
	public bool FrontOrBack;
	public bool FrontOrBackC;
	public GameObject selectpath;
	
	SemaforManager semaforManager;
	ControlAddon contrAddon;
	int sempenalty = 100;
	


	public float wantedangle;
	public Quaternion BufferRotation;

	public GameObject bonustranform;
	public bool IsBonusTrain;
	public Transform[] path;
	public GameObject RightGlow;
	public GameObject LeftGlow;
	static trainCar tc;

	Transform endOfTrain;

	void Start()
	{
		transform.parent = null;
		TrainObj.transform.parent = null;

		// Needs trainScr.path already filled; each waypoint is aimed at the next before this car
		// shares the same array.
		for (int i=0;i< trainScr.path.Length - 1;i++)
			{
				trainScr.path[i].LookAt(trainScr.path[i + 1]);
			}
			path = trainScr.path;
		myTr = transform;
		InitNewTrain();
    }
	public float smoothRot=2f;
	public float rotCorrector=1;
	public float trainDistCorrector=3;
	public int i = 1;
	public void CorrectPos()
	{
		transform.position=InitScript.Instance.endTrain[indexer].position;
	}
	public void InitNewTrain()
	{
		if (!bot)
		{
			i = 40;

			
			tc = this;


				myTr = transform;


				if (MainEngine)
				{
					for (int i = 0; i < trains.Length; i++)
					{
						// Only the model at Global.TrainSelect stays active; its first enddistance
						// child becomes this car's end marker.
						if (i == Global.TrainSelect)
						{
							trains[i].SetActive(true);
							endOfTrain = trains[i].GetComponentsInChildren<enddistance>()[0].transform;

						}
						else
						{
							trains[i].SetActive(false);
						}
					}
					transform.position = trainScr.path[i].position;
					InitScript.Instance.endTrain[indexer + 1] = endOfTrain;
					transform.LookAt(trainScr.path[i + 1]);
					TrainObj.transform.position = transform.position;
					// The body looks back along the path: with i at 40 and indexer 0 it faces
					// path[34]; followers step back 4 per car, so indexer 2 faces path[28].
					TrainObj.transform.LookAt(path[i-(indexer + 1)*6]);
					InitScript.Instance.InitNextBonusTrain(indexer);
				}
				else
				{
					if (!end)
					{
						if (!IsBonusTrain)
						{

							// Cars up to CarriedgeCountS get a random full model, later ones a
							// random empty one.
							if (indexer <= MissionManager.Instance.CarriedgeCountS)
							{
								OnRandomFullTrain();
							}
							else
							{
								OnRandomEmptyTrain();
							}
								
							transform.position =InitScript.Instance.endTrain[indexer].position;
								InitScript.Instance.endTrain[indexer + 1] =endOfTrain;

							transform.LookAt(trainScr.path[i +1]);
							TrainObj.transform.position = transform.position;
							TrainObj.transform.LookAt(path[i-(indexer + 1)*4]);
							InitScript.Instance.InitNextBonusTrain(indexer);
						}
						else
						{
							// Bonus cars publish no end marker; they request the next car while
							// indexer is below both endTrain.Length - 1 and the selected train's
							// vagoncount, otherwise they set end.
							transform.position = InitScript.Instance.endTrain[indexer].position;
							trainScr.path[trainScr.path.Length-1].LookAt(trainScr.path[0]);
							transform.LookAt(trainScr.path[i +1]);
							TrainObj.transform.position = transform.position;
							
							TrainObj.transform.LookAt(path[i-(indexer + 1) * 4]);
							if ((InitScript.Instance.endTrain.Length - 1)>indexer&&indexer<Global.train[Global.TrainSelect].vagoncount)
							{
								InitScript.Instance.InitNextTrain(indexer);
							}
							else
							{
								end = true;
							}
						}

					}
				}

	
			semaforManager = FindObjectOfType<SemaforManager>();
			contrAddon=FindObjectOfType<ControlAddon>();
			speedLerpN = -2.5f;

			transform.LookAt(trainScr.path[1]);

			wantedangle = transform.eulerAngles.y;

			trainScr.path[trainScr.path.Length-1].LookAt(trainScr.path[0]);

		}
	}

    /// <summary>
    /// Hides every full and empty model, then shows one random full model; fullTrains needs at
    /// least one entry.
    /// </summary>
    public void OnRandomFullTrain()
    {
        int indx = Random.Range(0, fullTrains.Length);
        for (int i = 0; i < fullTrains.Length; i++)
        {
            fullTrains[i].SetActive(false);
        }
        for (int i = 0; i < emptyTrains.Length; i++)
        {
            emptyTrains[i].SetActive(false);
        }
        fullTrains[indx].SetActive(true);
        endOfTrain = fullTrains[indx].GetComponentsInChildren<enddistance>()[0].transform;
        InitScript.Instance.endTrain[indexer + 1] = endOfTrain;
        
    }
    public void OnRandomEmptyTrain()
    {
        int indx = Random.Range(0, emptyTrains.Length);
        for (int i = 0; i < fullTrains.Length; i++)
        {
            fullTrains[i].SetActive(false);
        }
        for (int i = 0; i < emptyTrains.Length; i++)
        {
            emptyTrains[i].SetActive(false);
        }
        emptyTrains[indx].SetActive(true);
        endOfTrain = emptyTrains[indx].GetComponentsInChildren<enddistance>()[0].transform;
        InitScript.Instance.endTrain[indexer + 1] = endOfTrain;
    }

    Vector3 pathVect;
	public float speedLerpN = -2.5f;
	public float timeLerp = 0.2f;
	void FixedUpdate()
	{

		if (!Control.Instance.Pause)
		{
			if (engine)
			{
				timesnd--;
				// At the last waypoint the index wraps to 1 and the path built by the latest
				// junction trigger takes over.
				if (i == (path.Length-1))
				{

					i = 1;

                    path = tempPath;

                }
                else
                {
					disctance = (transform.position - path[i].position).magnitude;
					transform.rotation = Quaternion.Slerp(transform.rotation, path[i].rotation, Time.deltaTime * 2);
					if (disctance < 2)
					{

						i++;
					}
				}



			// The brake button swaps the easing rate for Control.Instance.breaker; otherwise it is
			// 0.2, giving a Lerp factor of 0.002 per tick.
			if (Control.Butt_stop)
			{
				timeLerp = Control.Instance.breaker;

			}

			else { timeLerp = 0.2f; }

				// A mission stop forces the target to rest with rate 1000, so the factor 0.01 *
				// 1000 = 10 is clamped by Mathf.Lerp to 1 and speed drops to -2.5 in one tick.
				if (Control.Instance.Miss_Stop)
				{
					timeLerp = 1000;
					Control.Instance.accelerationT = -2.5f;
				}
				
					speedLerpN = Mathf.Lerp(speedLerpN, Control.Instance.accelerationT, 0.01f * timeLerp);
				

				
					// Lerp only approaches its target, so a nearly stopped car is snapped to
					// exactly -2.5.
					if (speedLerpN < -2.48f && Control.Instance.accelerationT < -2.4f)
					{
						speedLerpN = -2.5f;
					}

				if (Control.Instance.cam.fieldOfView > 60 && Control.Instance.accelerationT < 0)
				{
					Control.Instance.cam.fieldOfView = Mathf.Lerp(Control.Instance.cam.fieldOfView, Control.Instance.cam.fieldOfView + Control.Instance.accelerationT, Time.deltaTime);
				}
				if (Control.Instance.cam.fieldOfView < 100 && Control.Instance.accelerationT > 0)
				{
					Control.Instance.cam.fieldOfView = Mathf.Lerp(Control.Instance.cam.fieldOfView, Control.Instance.cam.fieldOfView + Control.Instance.accelerationT, Time.deltaTime * 6);
				}
				TrainObj.transform.position = target.transform.position;
				// The brake clip needs speed above the target, nearly stopped, armed and off
				// cooldown; playing it re-arms the start clip, which needs speed below the target
				// while moving and in turn re-arms the brake clip.
				if (speedLerpN > Control.Instance.accelerationT && !bot && speedLerpN < -2.3f && sndbrk &&
					timesnd < 0)
				{
					Debug.Log("break");
					audiobrakes.Play();
					timesnd = 1000;
					sndbrk = false;
					playsndst = true;

				}
				if (!bot && speedLerpN < Control.Instance.accelerationT && playsndst && speedLerpN > -2.3f)
				{
					sndbrk = true;
					audiost.Play();
					playsndst = false;

				}
				// The car moves only above -2.44; the step per tick is enginepower * (speedLerpN +
				// 2.5), e.g. 0.1 * 2.5 = 0.25 units at speedLerpN 0.
				if (speedLerpN > (-2.44f))
				{
					transform.position = Vector3.MoveTowards(
	transform.position, path[i].position, Control.Instance.enginepower * (speedLerpN + 2.5f));
					TrainObj.transform.localPosition = myTr.localPosition;
					TrainObj.transform.LookAt(bonustranform.transform);
				}
			}
			else
			{
					 // Trailing cars turn toward their target at a rate scaled by the lead car's
					 // speed, so they do not turn at rest, and sit trainDistCorrector units
					 // (default 3) behind it along their own forward.
					 myTr.rotation= Quaternion.Slerp(myTr.rotation, target.transform.rotation, (trainScr.trainCar.speedLerpN+2.5f)* smoothRot);
				
				myTr.position = target.transform.position - myTr.TransformDirection(Vector3.forward * trainDistCorrector);

			}


		}

	}
	void OnTriggerEnter(Collider other)
	{
		// Only the object named PLAYER handles signals, map, doors and activators; other cars
		// react only to direction markers and junctions.
		if (gameObject.name == "PLAYER")
		{
			if (engine)
			{
				if (other.name == "Forward"){FrontOrBack = true;}
				if (other.name == "Back"){ FrontOrBack = false;}
				if (other.name == "ForwardC") { FrontOrBackC = true; }
				if (other.name == "BackC") { FrontOrBackC = false; }
				if (other.tag == "choose"&&FrontOrBackC)
				{
					Control.Instance.Arrow.SetActive(true);
				}
				// At a junction waypoint, while heading forward, the next path is built into
				// tempPath and used once the current path ends.
				if (other.tag == "WP")
				{
					 LeftGlow.SetActive(false);
					 RightGlow.SetActive(false);
					if (FrontOrBack)
					{
						if (LeftOrRight)
						{
							if (other.GetComponent<PathPoint>().Wpnext.Length > 1)
							{
								tempPath = Train.Instance.MadeNewPath(other.GetComponent<PathPoint>().Wpnext[1], other.GetComponent<PathPoint>().RightDir);
							}
							else
							{
								tempPath = Train.Instance.MadeNewPath(other.GetComponent<PathPoint>().Wpnext[0], other.GetComponent<PathPoint>().LeftDir);
							}
						}
						else
						{
							tempPath = Train.Instance.MadeNewPath(other.GetComponent<PathPoint>().Wpnext[0], other.GetComponent<PathPoint>().LeftDir);
						}
						Control.Instance.Arrow.SetActive(false);
					}
				}
			}
			if (other.name == "MapInvertBack")
			{
				Control.forward = false;
				MapStation map = FindObjectOfType<MapStation>();
				if (map!=null)
				{ 
				map.Back();
				}
			}
			// BOOLL and BOOLR set Global.right, flipped by Global.reverse: BOOLL gives false going
			// forward and true in reverse, BOOLR the opposite.
			if (other.name == "BOOLL")
			{
				Debug.Log(other.tag);
				if (!Global.reverse)
				{
					Global.right = false;
					Debug.Log("Лево и едем Вперед");
				}
				else
				{
					Global.right = true;
					Debug.Log("Лево и едем Назад");
				}
			}
			if (other.name == "BOOLR")
			{
				
				Debug.Log(other.tag);
				if (!Global.reverse)
				{
					Global.right = true;
					Debug.Log("Right и едем Вперед");
				}
				else
				{
					Global.right = false;
					Debug.Log("Right и едем Назад");
				}
			}
			if (other.name == "MapInvertForw")
			{
				Control.forward = true;
				MapStation map = FindObjectOfType<MapStation>();
				if (map!=null){
				map.Forw();
				}
			}
			

			// Passing the signal hides the warning and, if the SemaforManager found in
			// InitNewTrain is not green, costs sempenalty / 2 = 50 points.
			if (other.name == "SemaforPref")
			{
				Control.Instance.SemaforAtt.enabled = false;
				if (!semaforManager.isGreen)
				{
	                Control.AddScore(-1 * (sempenalty / 2));
	                Control.Instance.scoreTextpenalty.text = "semafor  penalty";
				}
			}
			
			// semCount alternates 0, 1, 0: the first hit shows the warning, the second only resets
			// the count.
			if (other.tag == "SemaforAtt")
			{
				Control.Instance.semCount = Control.Instance.semCount + 1;
				if(Control.Instance.semCount>1)
				{
					Control.Instance.semCount = 0;
				}
				else if (Control.Instance.semCount == 1)
				{
					Control.Instance.SemaforAtt.enabled = true;
				}
			}
			if (other.CompareTag("Doors"))
			{
				DoorManager.Instance.TrainTrigger(other.gameObject);
			}
			if (other.CompareTag("Activator"))
			{
				other.GetComponent<ChoiseActivator>().ActivateChoises();
			}

		}
		else
		{
			if (!bot)
			{
				if (other.name == "Forward") { FrontOrBack = true; }
				if (other.name == "Back") { FrontOrBack = false; }
				if (other.tag == "WP")
				{
					if (FrontOrBack)
					{
						// Non-player cars follow the branch chosen on Control.Instance.trainCar,
						// so the whole train takes the same track.
						if (Control.Instance.trainCar.LeftOrRight)
						{
							if (other.GetComponent<PathPoint>().Wpnext.Length > 1)
							{
								tempPath = Train.Instance.MadeNewPath(other.GetComponent<PathPoint>().Wpnext[1], other.GetComponent<PathPoint>().RightDir);
							}
							else
							{
								tempPath = Train.Instance.MadeNewPath(other.GetComponent<PathPoint>().Wpnext[0], other.GetComponent<PathPoint>().LeftDir);
							}
						}
						else
						{
							tempPath = Train.Instance.MadeNewPath(other.GetComponent<PathPoint>().Wpnext[0], other.GetComponent<PathPoint>().LeftDir);
						}
					}
				}
			}
            else
            {
                if(other.name == "Forward") { FrontOrBack = true; }
                if (other.name == "Back") { FrontOrBack = false; }
                // Bots pick a branch at random: Random.Range(0, 2) returns 0 or 1, so the right
                // branch is taken half the time when it exists; the path is replaced at once and
                // restarted at index 0.
                if (other.tag == "WP" && FrontOrBack)
                {
                    i = 0;
                    if (Random.Range(0, 2) == 1 && other.GetComponent<PathPoint>().Wpnext.Length > 1)
                    {
                        path = Train.Instance.MadeNewPath(other.GetComponent<PathPoint>().Wpnext[1], other.GetComponent<PathPoint>().RightDir);
                    }
                    else
                    {
                        path = Train.Instance.MadeNewPath(other.GetComponent<PathPoint>().Wpnext[0], other.GetComponent<PathPoint>().LeftDir);
                    }
                }
            }
		}
	}
	public Transform[] tempPath;


}
