/*
 * Runs the player's train session. Start loads upgrade values from PlayerPrefs. FixedUpdate eases
 * accelerationT toward the slider target, and Update counts down the mission timer, fades the
 * score and capacity labels, and reacts to the static Stantion flag that Exit sets. At a station,
 * StationActive moves the camera and, once trainCar.speedLerpN falls below -2.44, pays the reward
 * and calls EndMision. That starts a coroutine chain (OffTrain, EndOff, StartMiss) that hides the
 * wagons and ends in MissionCall. GenTrain runs the reverse chain (OnTrain, EndOn, GoNext), which
 * shows the wagons again and clears Stantion.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Control : MonoBehaviour
{
    /// <summary>
    /// Cached by the Instance getter; the static AddScore and ChangeCapacity reach the UI through
    /// it.
    /// </summary>
    private static Control _instance;

    public GameObject GOURL;

    public AudioClip sound_door;
    public AudioClip Butt;
    public AudioClip ad;
    public AudioClip ad1;
    public AudioClip Toot;
    public AudioClip doorclose;

    public Camera GUICam;
    public bool Pause;
    private int doorpenalty = 500;
    private bool Quit;
    public ScreenFader screenFader;
    private bool Butt_acceleration;

    public float acceleration;
    public float accelerationT;
    public GameObject Icon_acceleration;
    /// <summary>
    /// Set by StopButton; while true, FixedUpdate ramps accelerationT twice as fast.
    /// </summary>
    public static bool Butt_stop;
    /// <summary>
    /// Camera preset index; off-station CameraButton cycles it 1→2→3→0→1.
    /// </summary>
    public int camN;

    public Text scoreText;
    public Text Speed;
    /// <summary>
    /// Stays true until the first MissionCall, so GenTrain does nothing before then.
    /// </summary>
    private bool firststation = true;

    /// <summary>
    /// Persisted to PlayerPrefs "Score" on every AddScore and reloaded in Start.
    /// </summary>
    public static int score;
    public static bool Butt_door;

    public GameObject Cabin;

    /// <summary>
    /// Set true by Exit when the player enters a station trigger and cleared by GoNext; Update
    /// checks it every frame.
    /// </summary>
    public static bool Stantion;

    public Image openDoor;

    public GameObject spriteLevelCompl;
    private float trainengine;
    private float trainbrakes;

    public Camera cam;

    public GameObject TrainObj;
    private AudioSource snd;
    public AudioSource snd1;
    public Sprite sprite_open;
    public Sprite sprite_close;

    public GameObject center;

    public Animator[] traindoor;

    public float distance;

    public GameObject dist;

    public GameObject[] camST;
    private bool playsnd;

    public bool doorb;

    public GameObject[] spawn;

    public bool spawnp;

    /// <summary>
    /// Chooses whether station cameras come from objects tagged "camst" or "camstback".
    /// </summary>
    public static bool forward;

    /// <summary>
    /// First-frame latch for StationActive; only DeactivateStation resets it.
    /// </summary>
    public bool oneshot;

    private bool TimeOut;
    public Text scoreTextpenalty;
    public Text scoreTextadd;
    public Text Capacity;
    public Text CapacityChange;
    public Text SemaforAtt;
    public Text SpeedLimit;
    public Text TimeLimit;

    public float enginepower;
    public float accelerationD;
    public float capacity;
    public float breaker;

    /// <summary>
    /// Seconds left for the score label fade; Update uses the remaining value as the alpha.
    /// </summary>
    public static float timeradd;
    public static float timerchange;
    private bool _doorPenaltyGet;
    private bool ADSBoolStation;
    public Slider AccelerationSlider;

    public GameObject PauseScreen;
    public GameObject GameScreen;
    public GameObject SelectScreen;
    public GameObject CameraMapGame;
    public GameObject CameraMapPause;
    public GameObject CameraScreen;
    public GameObject TimeFailScreen;
    public GameObject ReturnButton;

    public GameObject[] VagonsCamera;
    public GameObject ScoreTextprefab;
    public GameObject SmokePrefab;

    /// <summary>
    /// Guards EndMision against re-entry until EndOn clears it at the end of the wagon sequence.
    /// </summary>
    public bool endMiss;
    private int rewardPerTrain;
    public bool Miss_Stop;
    public int missCount;
    public int semCount;

    private bool _onStation;
    private bool _doorsBeenOpened;
    public GameObject Arrow;

    /// <summary>
    /// Countdown in seconds; it only runs while unpaused and away from a station.
    /// </summary>
    public float TimerMiss;
    public GBNHZshow GbnhZshow;

    private float timeToAds = 180f;
    private int adsCountPause;
    public trainCar trainCar;

    /// <summary>
    /// Lazily finds the first Control in the scene when nothing is cached yet.
    /// </summary>
    public static Control Instance
    {
        get
        {
            if (_instance == null) _instance = FindObjectOfType<Control>();

            return _instance;
        }
    }

    private void Start()
    {
        // The listener ignores the passed value; ValueChangeCheck reads the slider itself.
        AccelerationSlider.onValueChanged.AddListener(a => { ValueChangeCheck(); });

        // Stored ints scaled by 0.001, so a stored 250 becomes 0.25.
        trainengine = PlayerPrefs.GetInt("TrainEngine", 0) * 0.001f;
        trainbrakes = PlayerPrefs.GetInt("TrainBrakes", 0) * 0.001f;
        // Keys concatenate as strings, so train 2 slot 0 reads "Svalue20"; with train 0 and a
        // stored 0, enginepower = 0.05 + 0.5/80 = 0.05625.
        enginepower = 0.05f * (Global.TrainSelect + 1) +
                      (0.5f + 0.5f * PlayerPrefs.GetFloat("Svalue" + Global.TrainSelect + 0)) / 80;
        // Per-physics-step ramp rate; with train 0 and a stored 0 it is 0.01, so going from -2.5
        // to 1.5 takes 400 FixedUpdate steps.
        accelerationD = 0.01f * (Global.TrainSelect + 1) + PlayerPrefs.GetFloat("Svalue" + Global.TrainSelect + 1) / 250;
        breaker = 0.4f + PlayerPrefs.GetFloat("Svalue" + Global.TrainSelect + 2) / 20;
        forward = true;
        Stantion = false;
        Butt_door = false;
        score = PlayerPrefs.GetInt("Score");
        scoreText.text = score.ToString();
        camN = 1;
        // -2.5 matches the floor in ValueChangeCheck, so the train starts at the stop value with
        // no ramp pending.
        acceleration = -2.5f;
        accelerationT = -2.5f;
        Cabin.SetActive(false);
        cam.transform.localPosition = new Vector3(0, 0.201f, 0.179f);
        cam.transform.localEulerAngles = new Vector3(10f, 0, 0f);

        Butt_stop = false;
        Butt_acceleration = false;

        // Each object tagged "VagonAnimator" should carry an Animator, since OpenDoor plays
        // "closedoor" on every entry.
        var traindoors = GameObject.FindGameObjectsWithTag("VagonAnimator");
        traindoor = new Animator[traindoors.Length];
        for (var i = 0; i < traindoor.Length; i++)
            traindoor[i] = traindoors[i].GetComponent<Animator>();
        snd = GetComponent<AudioSource>();

        spawn = GameObject.FindGameObjectsWithTag("spawn");
        // Zero-value calls only refresh the labels; AddScore(0) also shows "+0" and starts its
        // 3-second fade.
        AddScore(0);
        ChangeCapacity(0);
    }

    /// <summary>
    /// Clamps the slider value into [-2.5, 1.5]. For example, 2 becomes 1.5 and releases the stop.
    /// Any value at or below -2.5 engages StopButton, which then replaces the target with the
    /// slider's minValue.
    /// </summary>
    public void ValueChangeCheck()
    {
        acceleration = AccelerationSlider.value;
        if (acceleration <= -2.5f)
        {
            acceleration = -2.5f;
            StopButton(true);
        }
        else
        {
            StopButton(false);
        }

        if (acceleration >= 1.5f) acceleration = 1.5f;
    }

    /// <summary>
    /// Moves accelerationT toward acceleration by accelerationD per step, or by twice that while
    /// stopping. Min and Max keep it from overshooting, so with accelerationD 0.01, from 1.0 toward
    /// -2.5 it reaches the target after 175 stop-mode steps. EndMision scales accelerationD by 100
    /// and EndOff undoes it, so the value snaps during the wagon sequence.
    /// </summary>
    private void FixedUpdate()
    {
        if (!Butt_stop)
        {
            if (accelerationT == acceleration)
            {
            }
            else if (accelerationT < acceleration)
            {
                accelerationT = Mathf.Min(accelerationT + accelerationD, acceleration);
            }
            else if (accelerationT > acceleration)
            {
                accelerationT = Mathf.Max(accelerationT - accelerationD, acceleration);
            }
        }
        else
        {
            if (accelerationT == acceleration)
            {
            }
            else if (accelerationT < acceleration)
            {
                accelerationT = Mathf.Min(accelerationT + accelerationD * 2, acceleration);
            }
            else if (accelerationT > acceleration)
            {
                accelerationT = Mathf.Max(accelerationT - accelerationD * 2, acceleration);
            }
        }
    }

    public void CloseDoor()
    {
        if (Butt_door)
        {
            GetComponent<AudioSource>().PlayOneShot(sound_door);
            Butt_door = false;
        }
    }

    /// <summary>
    /// Adds sc to the static score and clamps it at 0 before saving. With score 100 and sc -300,
    /// the popup reads "penalty" and "-300", and 0 is saved. timeradd = 3 restarts the fade handled
    /// in Update.
    /// </summary>
    public static void AddScore(int sc)
    {
        score = score + sc;

        if (sc < 0)
            Instance.scoreTextpenalty.text = "penalty";
        if (sc < 0)
            Instance.scoreTextadd.text = sc.ToString();
        else
            Instance.scoreTextadd.text = "+" + sc;
        Instance.scoreTextadd.color = new Color(1, 1, 1, 1);
        Instance.scoreTextpenalty.color = new Color(1, 1, 1, 1);
        timeradd = 3;
        if (score < 0)
            score = 0;
        PlayerPrefs.SetInt("Score", score);
        Instance.scoreText.text = "Score: " + score;
    }

    /// <summary>
    /// sc already carries its minus sign, so -5 displays as " out-5". CurrCapacity is clamped at 0
    /// after the change.
    /// </summary>
    public static void ChangeCapacity(int sc)
    {
        Train.Instance.CurrCapacity = Train.Instance.CurrCapacity + sc;

        if (sc < 0)
            Instance.CapacityChange.text = " out" + sc;
        else
            Instance.CapacityChange.text = "+" + sc;
        Instance.CapacityChange.color = new Color(1, 1, 1, 1);
        timerchange = 3;
        if (Train.Instance.CurrCapacity < 0f)
            Train.Instance.CurrCapacity = 0;
        Instance.Capacity.text = "Capacity: " + Train.Instance.CurrCapacity + " / " + Train.Instance.Capacity;
    }

    /// <summary>
    /// timeScale 0 halts FixedUpdate and scaled WaitForSeconds coroutines. Time.deltaTime also
    /// becomes 0, so the Update countdowns stop too.
    /// </summary>
    public void PauseCall()
    {
        Pause = true;
        PauseScreen.SetActive(true);
        GameScreen.SetActive(false);
        TimeFailScreen.SetActive(false);

        var train = FindObjectOfType<Train>();
        train.GetComponent<AudioSource>().enabled = false;
        GBNHZshow.Instance.Show("pause");

        Time.timeScale = 0;
    }

    /// <summary>
    /// Clearing firststation lets GenTrain rebuild the wagons after this first mission selection.
    /// </summary>
    public void MissionCall()
    {
        firststation = false;

        Pause = true;
        var train = FindObjectOfType<Train>();
        train.GetComponent<AudioSource>().enabled = false;
        GameScreen.SetActive(false);
        SelectScreen.SetActive(true);
        TimeFailScreen.SetActive(false);

        Time.timeScale = 0;
        MissionManager.Instance.StartMission(false);
        CameraMapGame.SetActive(false);
        CameraMapPause.SetActive(true);
        missCount++;
    }

    private void Update()
    {
        // With timeScale 0, deltaTime is 0, so this 180-second countdown freezes while paused.
        timeToAds -= Time.deltaTime;
        if (timeToAds <= 0)
        {
            timeToAds = 180;
            GBNHZshow.Instance.Show("ingame");
        }

        if (timeradd > 0)
        {
            timeradd -= Time.deltaTime;
            Instance.scoreTextadd.color = new Color(1, 1, 1, timeradd);
            Instance.scoreTextpenalty.color = new Color(1, 1, 1, timeradd);
        }
        else
        {
            Instance.scoreTextpenalty.text = null;
        }

        if (timerchange > 0)
        {
            timerchange -= Time.deltaTime;
            Instance.CapacityChange.color = new Color(1, 1, 1, timerchange);
        }
        else
        {
            Instance.CapacityChange.text = null;
        }

        if (!Pause)
        {
            // Formats minutes and seconds with zero padding. For example, 125.7 gives "02:05" and
            // 605 gives "10:05".
            if (TimerMiss > 0 && !Stantion)
            {
                TimeOut = false;
                TimerMiss -= Time.deltaTime;
                if ((int) (TimerMiss / 60) < 10)
                {
                    if ((int) (TimerMiss % 60) < 10)
                        TimeLimit.text = "0" + (int) (TimerMiss / 60) + ":0" + (int) (TimerMiss % 60);
                    else
                        TimeLimit.text = "0" + (int) (TimerMiss / 60) + ":" + (int) (TimerMiss % 60);
                }
                else
                {
                    if ((int) (TimerMiss % 60) < 10)
                        TimeLimit.text = "" + (int) (TimerMiss / 60) + ":0" + (int) (TimerMiss % 60);
                    else
                        TimeLimit.text = "" + (int) (TimerMiss / 60) + ":" + (int) (TimerMiss % 60);
                }
            }
            else if (!Stantion)
            {
                TimeLimit.text = "Time failed";
                // TimeOut makes the failure screen open once; it clears when TimerMiss is positive
                // again. PauseScreen is hidden because PauseCall just showed it.
                if (!TimeOut)
                {
                    PauseCall();
                    TimeFailScreen.SetActive(true);
                    PauseScreen.SetActive(false);
                    TimeOut = true;
                }
            }

            // GoNext clears Stantion and enables openDoor, so the next frame calls
            // DeactivateStation once, which disables openDoor again.
            if (Stantion)
                StationActive();
            else if (openDoor.enabled)
                DeactivateStation();
            else
                _doorPenaltyGet = false;
        }
    }

    public void CameraButton()
    {
        if (!Stantion)
        {
            snd.clip = Butt;
            snd.Play();
            // Each branch applies the pose for the next preset and advances camN. camN 0 restores
            // the start-up cab pose.
            if (camN == 0)
            {
                cam.transform.localPosition = new Vector3(0, 0.201f, 0.179f);
                cam.transform.localEulerAngles = new Vector3(10f, 0, 0f);
                cam.nearClipPlane = 0.3f;
                camN = 1;
            }
            else if (camN == 1)
            {
                Cabin.SetActive(false);
                cam.transform.localPosition = new Vector3(-0.21f, 0.39f, 0.68f);
                cam.transform.localEulerAngles = new Vector3(4.94f, 183.76f, 0f);
                cam.nearClipPlane = 0.3f;
                camN = 2;
            }
            else if (camN == 2)
            {
                Cabin.SetActive(false);
                cam.transform.localPosition = new Vector3(0.597f, 0.711f, -1.629f);
                cam.transform.localEulerAngles = new Vector3(26.77f, 349.95f, 0);
                camN = 3;
                cam.nearClipPlane = 0.3f;
            }

            else if (camN == 3)
            {
                Cabin.SetActive(false);
                cam.transform.localPosition = new Vector3(0.597f, 5f, -1.629f);
                cam.transform.localEulerAngles = new Vector3(90, 349.95f);
                camN = 0;
                cam.nearClipPlane = 0.3f;
            }
        }
        else
        {
            snd.clip = Butt;
            snd.Play();

            // At a station the index cycles 0..2 without moving the camera.
            camN = camN + 1;
            if (camN > 2)
                camN = 0;
        }
    }

    public void OpenDoor()
    {
        // With Butt_door false this ends the mission instead of operating the doors.
        if (!Butt_door)
        {
            EndMision();
        }
        else
        {
            doorb = false;
            for (var i = 0; i < traindoor.Length; i++)
                traindoor[i].Play("closedoor");
            snd1.clip = doorclose;
            snd1.Play();
            openDoor.sprite = sprite_close;
            snd.clip = sound_door;
            snd.Play();
            Butt_door = false;
            if (ADSBoolStation)
            {
                Debug.Log("Show");
                ADSBoolStation = false;
            }
        }
    }

    public void TootButton()
    {
        snd.clip = Butt;
        snd.Play();
        snd1.clip = Toot;
        snd1.Play();
    }

    public void StopButton(bool on)
    {
        Butt_stop = on;
        // Stopping forces the target to the slider's minimum; releasing leaves the target
        // unchanged.
        if (Butt_stop)
        {
            acceleration = AccelerationSlider.minValue;
        }
    }

    public void StationActive()
    {
        // Setup runs on the first station frame only. It resets doorb so the arrival reward can be
        // paid, and snaps the camera to camST[0]. At least one object must carry the chosen tag,
        // or that index throws.
        if (!oneshot)
        {
            TimeLimit.text = "Stop";
            TimeLimit.gameObject.transform.parent.gameObject.SetActive(true);
            doorb = false;
            cam.transform.LookAt(center.transform.position);
            _onStation = true;
            _doorsBeenOpened = false;
            camN = 0;
            oneshot = true;
            if (!playsnd)
            {
                // Random.Range(0, 100) returns 0..99, so "> 60" succeeds 39 times in 100.
                if (Random.Range(0, 100) > 60)
                {
                    snd1.clip = ad;
                    snd1.Play();
                    playsnd = true;
                }
                else if (Random.Range(0, 100) > 60)
                {
                    snd1.clip = ad1;
                    snd1.Play();
                    playsnd = true;
                }
            }

            if (forward)
                camST = GameObject.FindGameObjectsWithTag("camst");
            else
                camST = GameObject.FindGameObjectsWithTag("camstback");

            Cabin.SetActive(false);
            cam.transform.position = camST[0].transform.position;
            cam.transform.LookAt(center.transform.position);
        }

        oneshot = true;
        // Setting playsnd unconditionally limits this second roll (19 in 100 each) to one attempt
        // per station until DeactivateStation clears it.
        if (!playsnd)
        {
            if (Random.Range(0, 100) > 80)
            {
                snd1.clip = ad;
                snd1.Play();
                playsnd = true;
            }
            else if (Random.Range(0, 100) > 80)
            {
                snd1.clip = ad1;
                snd1.Play();
                playsnd = true;
            }
            playsnd = true;
        }

        cam.nearClipPlane = 0.3f;


        // A speedLerpN below -2.44 counts as halted. doorb makes the reward and EndMision happen
        // once per arrival.
        if (trainCar.speedLerpN < -2.44 && !doorb)
        {
            if (!doorb)
            {
                AddScore((int)MissionManager.Instance.RewardS);
                doorb = true;
                TimeLimit.gameObject.transform.parent.gameObject.SetActive(false);

                EndMision();
            }
        }
    }

    public void Resume()
    {
        snd.clip = Butt;
        snd.Play();

        PauseScreen.SetActive(false);
        GameScreen.SetActive(true);
        TimeFailScreen.SetActive(false);
        Pause = false;
        Time.timeScale = 1;
        CameraMapGame.SetActive(true);
        CameraMapPause.SetActive(false);
        var train = FindObjectOfType<Train>();
        train.GetComponent<AudioSource>().enabled = true;
    }

    public void QuitButton()
    {
        snd.clip = Butt;
        snd.Play();
        Quit = true;
        // timeScale is global and persists across scene loads, so it is restored before loading.
        Time.timeScale = 1;
        Application.LoadLevel("Menu");
    }

    public void ReplayButton()
    {
        snd.clip = Butt;
        snd.Play();
        Quit = true;
        Time.timeScale = 1;
        Application.LoadLevel(Application.loadedLevelName);
    }

    /// <summary>
    /// Undoes StationActive. It clears oneshot and playsnd for the next station and returns the
    /// camera to cab preset 1. StopAllCoroutines also cancels any pending arrowoff.
    /// </summary>
    public void DeactivateStation()
    {
        oneshot = false;
        openDoor.enabled = false;
        TimeLimit.gameObject.transform.parent.gameObject.SetActive(false);
        StopAllCoroutines();
        _doorsBeenOpened = false;
        _onStation = true;
        cam.transform.localPosition = new Vector3(0, 0.201f, 0.179f);
        cam.transform.localEulerAngles = new Vector3(10f, 0, 0f);
        cam.nearClipPlane = 0.3f;
        camN = 1;
        playsnd = false;
        ADSBoolStation = true;
    }

    public void SetArrow(bool choise)
    {
        Debug.Log(choise + " : SetArrow");
        trainCar.LeftOrRight = choise;
        Debug.Log(choise);
        // The arrow is hidden two seconds later unless DeactivateStation stops the coroutine
        // first.
        StartCoroutine(arrowoff());
    }

    private IEnumerator arrowoff()
    {
        yield return new WaitForSeconds(2);
        Arrow.SetActive(false);
    }

    /// <summary>
    /// Hides the last wagon, then walks the indices down. Integer division splits the reward, so
    /// RewardS 1000 over CarriedgeCountS 3 gives 333 per wagon.
    /// </summary>
    public void EndMision()
    {
        if (!endMiss)
        {
            AccelerationSlider.value = AccelerationSlider.minValue;
            AccelerationSlider.gameObject.SetActive(false);
            Instance.accelerationD = Instance.accelerationD * 100;
            endMiss = true;
            rewardPerTrain = (int)MissionManager.Instance.RewardS /
                             MissionManager.Instance.CarriedgeCountS;
            center = InitScript.Instance.Trains[Global.train[Global.TrainSelect].vagoncount - 1].gameObject;
            StartCoroutine(MoveCam(VagonsCamera[Global.train[Global.TrainSelect].vagoncount - 1].transform.position,
                center.transform));
            InitScript.Instance.Trains[Global.train[Global.TrainSelect].vagoncount - 1]
                .GetComponent<trainCar>().TrainObj.SetActive(false);
            StartCoroutine(OffTrain(Global.train[Global.TrainSelect].vagoncount - 1));
        }
    }

    /// <summary>
    /// Moves 15 units per second toward pos, aiming at look each step. MoveTowards lands exactly on
    /// pos once within one step, so the loop ends.
    /// </summary>
    private IEnumerator MoveCam(Vector3 pos, Transform look)
    {
        while (cam.transform.position != pos)
        {
            yield return new WaitForSeconds(0.001f);
            cam.transform.position = Vector3.MoveTowards(cam.transform.position, pos, Time.deltaTime * 15);
            cam.transform.LookAt(look);
        }
    }

    /// <summary>
    /// With vagoncount 5, the chain runs OffTrain(4), OffTrain(3), OffTrain(2), OffTrain(1), then
    /// EndOff(1). OffTrain(2) hides Trains[3] and OffTrain(1) hides Trains[2]; EndMision already
    /// hid Trains[4].
    /// </summary>
    private IEnumerator OffTrain(int i)
    {
        Instantiate(SmokePrefab, center.transform.position, Quaternion.identity);
        yield return new WaitForSeconds(2);
        if (i + 1 < Global.train[Global.TrainSelect].vagoncount - 1)
        {
            InitScript.Instance.Trains[i + 1].GetComponent<trainCar>()
                .TrainObj.SetActive(false);
        }

        center = InitScript.Instance.Trains[i].gameObject;
        StartCoroutine(MoveCam(VagonsCamera[i].transform.position, center.transform));
        var text = Instantiate(ScoreTextprefab,
            center.transform.position + center.transform.up * 2,
            Quaternion.Euler(0, 320, 0));
        // With CarriedgeCountS 2, indices 3 and up show "+0" and indices 1–2 show the per-wagon
        // reward, matching the full wagons in OnTrain.
        if (i >= MissionManager.Instance.CarriedgeCountS + 1)
        {
            text.GetComponent<Pscore>().shadow.text = "+0";
            text.GetComponent<Pscore>().white.text = "+0";
        }
        else
        {
            text.GetComponent<Pscore>().shadow.text = "+" + rewardPerTrain;
            text.GetComponent<Pscore>().white.text = "+" + rewardPerTrain;
        }

        cam.transform.LookAt(center.transform.position);


        if (i > 1)
            StartCoroutine(OffTrain(i - 1));
        else
            StartCoroutine(EndOff(i));
    }

    /// <summary>
    /// Hides Trains[i] and parks the camera on wagon i-1. Dividing by 100 restores the
    /// accelerationD that EndMision scaled.
    /// </summary>
    public IEnumerator EndOff(int i)
    {
        Instantiate(SmokePrefab, center.transform.position, Quaternion.identity);
        Debug.Log("END_1");

        yield return new WaitForSeconds(2);
        Debug.Log("END_2");
        InitScript.Instance.Trains[i]
            .GetComponent<trainCar>().TrainObj.SetActive(false);
        cam.transform.position = VagonsCamera[i - 1].transform.position;
        center = InitScript.Instance.Trains[i - 1].gameObject;

        StartCoroutine(StartMiss());
        Instance.accelerationD = Instance.accelerationD / 100;
    }

    public IEnumerator StartMiss()
    {
        yield return new WaitForSeconds(2);
        MissionCall();
    }

    /// <summary>
    /// After three seconds the station ends. Re-enabling openDoor is the signal that makes Update
    /// call DeactivateStation.
    /// </summary>
    private IEnumerator GoNext()
    {
        yield return new WaitForSeconds(3);
        Stantion = false;
        openDoor.enabled = true;
    }

    public void GenTrain()
    {
        if (!firststation)
            StartCoroutine(OnTrain(1));
    }

    /// <summary>
    /// Shows wagons upward from index 1 two seconds apart. Indices 1..CarriedgeCountS get
    /// OnRandomFullTrain and the rest OnRandomEmptyTrain. The last index hands off to EndOn.
    /// </summary>
    private IEnumerator OnTrain(int i)
    {
        Instantiate(SmokePrefab, center.transform.position, Quaternion.identity);
        yield return new WaitForSeconds(2);
        InitScript.Instance.Trains[i]
            .GetComponent<trainCar>().TrainObj.SetActive(true);
        if (i < MissionManager.Instance.CarriedgeCountS + 1)
            InitScript.Instance.Trains[i].GetComponent<trainCar>().OnRandomFullTrain();
        else
            InitScript.Instance.Trains[i].GetComponent<trainCar>().OnRandomEmptyTrain();
        InitScript.Instance.Trains[i].GetComponent<trainCar>().CorrectPos();
        InitScript.Instance.BonusTrain[i].GetComponent<trainCar>().CorrectPos();
        center = InitScript.Instance.Trains[i].gameObject;

        if (i + 1 < Global.train[Global.TrainSelect].vagoncount)
        {
            StartCoroutine(MoveCam(VagonsCamera[i].transform.position, center.transform));
            StartCoroutine(OnTrain(i + 1));
        }
        else
        {
            StartCoroutine(MoveCam(VagonsCamera[i].transform.position, center.transform));
            StartCoroutine(EndOn(i));
        }
    }

    /// <summary>
    /// Final step of the rebuild: focuses wagon 0, shows "GO", and re-arms EndMision and the
    /// slider. GoNext then ends the station after three more seconds.
    /// </summary>
    private IEnumerator EndOn(int i)
    {
        Instantiate(SmokePrefab, center.transform.position, Quaternion.identity);
        yield return new WaitForSeconds(2);
        center = InitScript.Instance.Trains[0].gameObject;
        StartCoroutine(MoveCam(VagonsCamera[0].transform.position, center.transform));
        StartCoroutine(GoNext());
        var text = Instantiate(ScoreTextprefab,
            center.transform.position + center.transform.up * 2,
            Quaternion.Euler(0, 320, 0));
        text.GetComponent<Pscore>().shadow.text = "GO";
        text.GetComponent<Pscore>().white.text = "GO";
        endMiss = false;
        AccelerationSlider.gameObject.SetActive(true);
        Instance.Miss_Stop = false;
    }

    /// <summary>
    /// Compares squared distances, so only bots within 100 units (10000 squared) can win; one at 50
    /// units scores 2500. If none is that close, the random starting pick is returned. An empty
    /// array returns null.
    /// </summary>
    public GameObject ClosestBot(GameObject[] bots, GameObject origin)
    {
        var closestdist = 10000.0f;
        if (bots.Length > 0)
        {
            var closest = bots[Random.Range(0, bots.Length)];


            for (var i = 0; i < bots.Length; i++)
            {
                var d = origin.transform.position - bots[i].transform.position;
                if (d.sqrMagnitude < closestdist)
                {
                    closestdist = d.sqrMagnitude;
                    closest = bots[i];
                }
            }


            return closest;
        }
        return null;
    }
}
