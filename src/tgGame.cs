/*
 * Menu and level controller. On Awake it seeds default PlayerPrefs keys, syncs the sound state and
 * unlocks bought lines, then it drives popups, scene loads, purchases and the win and lose flow.
 * Progress is kept in PlayerPrefs under keys such as levelCurrent, levelOpened, levelMax and
 * levelStarsN. In levelStarsN, -1 marks a locked level, 0 an opened one with no stars, and 1 to 3
 * earned stars. Several popups set Time.timeScale to 0, and Update skips its work at that scale.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class tgGame : MonoBehaviour
{
	#region Public Fields

	/// <summary>
	/// When set, DebugUpd lets the 1, 2 and 3 keys force a win with that many stars and the 0 key
	/// force a loss during a level.
	/// </summary>
	[Header ("For Debug")]
	public bool 		isDebugMode;

	[Header ("Scenes Name")]
	public string		strSceneMainMenu;
	public string		strSceneGame;

	[Header ("Game Params")]
	[Tooltip("Количество уровней")]
	public int			levelMax = 6;
	[Tooltip("Количество очков в текущей сцене")]
	public int		scoresOnCurrentLevel;

	public tgBar 	healthBar;

	[Tooltip("Текущее время в сцене")]
	public float	ftimer;

	[Header ("Popups Menu")]
	public GameObject 	popupMainMenu;
	public GameObject 	popupLevels;
	public GameObject 	popupOptions;
	public GameObject 	popupShop;
    public GameObject popupLocation;

	[Header ("Popups Game")]
	public GameObject 	popupPause;
	public GameObject 	popupWin;
	public GameObject 	popupLose;

	[Header ("Sound Button Image")]
	public Image 		imgSoundBtn;
	public Sprite		spSoundOn;
	public Sprite		spSoundOff;
    public Slider 		sliderSound;

	[Header ("Level Buttons")]
	public tgLevelBtn[] levelBtns;
    public GameObject FilyovskayaLineButton;
    public GameObject KalininskayLineButton;

	[Header ("Stars")]
	public GameObject[] starsOn;
	public GameObject[] starsOff;
    private bool isMainMenu;
    public TrainSelect Market;
    #endregion
    [SerializeField]
    private GameObject loadingCanvas;
    public GameObject LocationLoading;
    #region Methods

    public void PlayerLoadPrefs()
    {
        // Only the main menu scene writes levelMax, so other scenes read whatever value was stored
        // last.
        if (Application.loadedLevelName == strSceneMainMenu)
        {
            isMainMenu = true;
            PlayerPrefs.SetInt("levelMax", levelMax);
        }
        if (!PlayerPrefs.HasKey("sound"))
            PlayerPrefs.SetInt("sound", 1);
        if (!PlayerPrefs.HasKey("scores"))
            PlayerPrefs.SetInt("scores", 0);
        if (!PlayerPrefs.HasKey("levelCurrent"))
            PlayerPrefs.SetInt("levelCurrent", 0);
        if (!PlayerPrefs.HasKey("levelOpened"))
            PlayerPrefs.SetInt("levelOpened", 1);
        // Level 1 starts at 0, meaning opened. It is seeded before the loop, so the loop's -1
        // default passes it over.
        if (!PlayerPrefs.HasKey("levelStars1"))
            PlayerPrefs.SetInt("levelStars1", 0);
        // Any level key still missing gets -1, which tgLevelBtn.SetStars shows as a locked button.
        for (int i = 1; i <= PlayerPrefs.GetInt("levelMax"); i++)
        {
            if (!PlayerPrefs.HasKey("levelStars" + i.ToString()))
            {
                PlayerPrefs.SetInt("levelStars" + i.ToString(), -1);
            }
        }
        
        // On the main menu both branches re-apply the stored flag through btnSoundSet, which also
        // sets the button sprite. In other scenes only the listener volume changes.
        if (PlayerPrefs.GetInt("sound") == 1)
        {
            AudioListener.volume = 1;
            if (Application.loadedLevelName == strSceneMainMenu)
                btnSoundSet(PlayerPrefs.GetInt("sound"));
        }
        else
        {
            AudioListener.volume = 0;
            if (Application.loadedLevelName == strSceneMainMenu)
                btnSoundSet(PlayerPrefs.GetInt("sound"));
        }
        // Opens level i+1 when level i has at least one star. Example: levelStars2 = 3 and
        // levelStars3 = -1 turn levelStars3 into 0. A newly opened level holds 0 stars, so it does
        // not open the next one in the same pass.
        for (int i = 0; i < levelMax; i++)
        {
            if (PlayerPrefs.GetInt("levelStars" + (i + 1).ToString()) < 0)
            {
                if (PlayerPrefs.GetInt("levelStars" + (i).ToString()) > 0)
                {
                    PlayerPrefs.SetInt("levelStars" + (i + 1), 0);
                }
            }
        }
        // Lines bought through LocationBuy keep a pref of 1. Their button then hides its Locked
        // and ButtonBuy children, which must exist under those names, and becomes clickable.
        if(PlayerPrefs.GetInt("Filyovskaya") == 1)
        {
            FilyovskayaLineButton.transform.FindChild("Locked").gameObject.SetActive(false);
            FilyovskayaLineButton.transform.FindChild("ButtonBuy").gameObject.SetActive(false);
            FilyovskayaLineButton.GetComponent<Button>().interactable = true;
        }
        if(PlayerPrefs.GetInt("Kalininskaya") == 1)
        {
            KalininskayLineButton.transform.FindChild("Locked").gameObject.SetActive(false);
            KalininskayLineButton.transform.FindChild("ButtonBuy").gameObject.SetActive(false);
            KalininskayLineButton.GetComponent<Button>().interactable = true;
        }
        LoadL();
    }

	public void LoadL()
	{
        if (!isMainMenu)
			Debug.Log("<color=yellow><b>Level " + PlayerPrefs.GetInt("levelCurrent") + " is Loaded</b></color>");
	}

    public void LoadLevelButtons()
    {
        for (int i = 0; i < levelMax; i++)
        {
            // Buttons are indexed from 0 while star keys start at 1, so button i shows
            // levelStars(i+1).
            levelBtns[i].SetStars(PlayerPrefs.GetInt("levelStars" + (i + 1).ToString()));
        }
    }

    public void OpenGameURL(string sURL)
    {
        Application.OpenURL(sURL);
    }

    public void soundPlay(string s)
    {
        GameObject.Find(s).GetComponent<AudioSource>().Play();
    }

    #region Buttons on/off

    public void btnQuit()
    {
        Application.Quit();
    }

    public void btnStart()
    {
        Time.timeScale = 1.0f;
        // With a stored levelMax of 1 the game starts directly on level 1; otherwise the shop
        // replaces the main menu.
        if (PlayerPrefs.GetInt("levelMax") == 1)
        {
            PlayerPrefs.SetInt("levelCurrent", 1);
            Application.LoadLevel(strSceneGame);
        }
        else
        {
            btnShopOnOff(true);
            btnMainMenuOnOff(false);
        }
    }

    public void ShopNext()
    {
        Time.timeScale = 1.0f;
        // If the selected train or wagon is not owned (its value is not 1), the code scans from
        // the end and writes the highest-index owned one to Global. Example: trainmass {1, 1, 0}
        // with indexTrain 2 sets Global.TrainSelect to 1. mag and SaveLocalData run only on this
        // path.
        if (TrainSelect.Instance.trainmass[TrainSelect.Instance.indexTrain] != 1 || TrainSelect.Instance.vagonMass[TrainSelect.Instance.indexVagon] != 1)
        {
            if (TrainSelect.Instance.trainmass[TrainSelect.Instance.indexTrain] != 1)
            {
                for (int i = TrainSelect.Instance.trainmass.Length - 1; i > -1; i--)
                {
                    if (TrainSelect.Instance.trainmass[i] == 1)
                    {
                        Global.TrainSelect = i;
                        break;
                    }
                }
            }
            if (TrainSelect.Instance.vagonMass[TrainSelect.Instance.indexVagon] != 1)
            {
                for (int i = TrainSelect.Instance.vagonMass.Length - 1; i > -1; i--)
                {
                    if (TrainSelect.Instance.vagonMass[i] == 1)
                    {
                        Global.VagonSelect = i;
                        break;
                    }
                }
            }
            TrainSelect.Instance.mag();
            TrainSelect.Instance.SaveLocalData();
            btnShopOnOff(false);
        }
        else
            btnShopOnOff(false);
    }
    public void ShopBack()
    {
        Time.timeScale = 1.0f;
        btnShopOnOff(true);
        btnMainMenuOnOff(false);
    }
    public void LocationBack()
    {
        Time.timeScale = 1.0f;
        btnLocationsOnOff(false);
        btnShopOnOff(true);
    }

    public void LocationNext()
    {
        // LocationLoading is activated first. StartLevel then waits for the end of the frame, so
        // that frame finishes rendering with it visible before the blocking LoadLevel.
        LocationLoading.SetActive(true);
        Time.timeScale = 1.0f;
        btnLocationsOnOff(false);
        StartCoroutine(StartLevel());
    }

    public IEnumerator StartLevel()
    {
        Debug.Log("Corout start");
        yield return new WaitForEndOfFrame();
        Debug.Log("Ready to loadLevel");
        Application.LoadLevel("Game");
    }

    public void LocationBuy(int i)
    {
        // Case 0 costs 5000 and case 1 costs 15000 from the Score pref, which is a different key
        // from the scores total that wins add to. Example: buying case 0 with Score 6000 leaves
        // 1000. With too little Score, or any other i, only the label below is refreshed.
        switch(i)
        {
            case 0:
                if (PlayerPrefs.GetInt("Score") >= 5000)
                {
                    PlayerPrefs.SetInt("Filyovskaya", 1);
                    PlayerPrefs.SetInt("Score", (PlayerPrefs.GetInt("Score") - 5000));
                    FilyovskayaLineButton.transform.FindChild("Locked").gameObject.SetActive(false);
                    FilyovskayaLineButton.transform.FindChild("ButtonBuy").gameObject.SetActive(false);
                    FilyovskayaLineButton.GetComponent<Button>().interactable = true;
                }
            break;
            case 1:
                if (PlayerPrefs.GetInt("Score") >= 15000)
                {
                    PlayerPrefs.SetInt("Kalininskaya", 1);
                    PlayerPrefs.SetInt("Score", (PlayerPrefs.GetInt("Score") - 15000));
                    KalininskayLineButton.transform.FindChild("Locked").gameObject.SetActive(false);
                    KalininskayLineButton.transform.FindChild("ButtonBuy").gameObject.SetActive(false);
                    KalininskayLineButton.GetComponent<Button>().interactable = true;
                }
            break;
        }
        Market.Score.text = PlayerPrefs.GetInt("Score").ToString();
    }

    public void LevelsBack()
    {
        Time.timeScale = 1.0f;
        btnLevelsOnOff(false);
        btnLocationsOnOff(true);
    }

    public void btnRestart()
    {
        Time.timeScale = 1.0f;
        Application.LoadLevel(strSceneGame);
    }

    public void btnNextLevel()
    {
        Time.timeScale = 1.0f;
        // Capped by the levelMax field: with levelMax 6 and levelCurrent 6, the same level
        // reloads.
        if (PlayerPrefs.GetInt("levelCurrent") < levelMax)
            PlayerPrefs.SetInt("levelCurrent", PlayerPrefs.GetInt("levelCurrent") + 1);
        Application.LoadLevel(strSceneGame);
    }

	public void btnLevel(int n)
	{
			Debug.Log("<color=yellow><b>Level " + n + " is Loaded</b></color>");

		Time.timeScale = 1.0f;
		// LoadL and the win methods in the next scene read levelCurrent, so it is stored before
		// LoadLevel.
		PlayerPrefs.SetInt("levelCurrent", n);
		Application.LoadLevel(strSceneGame);
	}

    public void btnMainMenu()
    {
        Time.timeScale = 1.0f;
        Application.LoadLevel(strSceneMainMenu);
    }

    public void btnMainMenuOnOff(bool b)
    {
        if (b)
        {
            popupMainMenu.SetActive (true);
        }
        else
        {
            popupMainMenu.SetActive (false);
        }
    }

    public void btnOptionsOnOff(bool b)
    {
        if (b)
        {
            popupMainMenu.SetActive (false);
            popupOptions.SetActive (true);
        }
        else
        {
            popupMainMenu.SetActive (true);
            popupOptions.SetActive (false);
        }
    }

    public void btnLevelsOnOff(bool b)
    {
        if (b)
        {
            popupMainMenu.SetActive (false);
            popupLevels.SetActive (true);
        }
        else
        {
            popupMainMenu.SetActive (true);
            popupLevels.SetActive (false);
        }
    }

    public void btnPauseOnOff(bool b)
    {
        if (b)
        {
            // A zero time scale also stops Update's timer and debug keys until the popup closes.
            Time.timeScale = 0.0f;
            popupPause.SetActive (true);
        }
        else
        {
            Time.timeScale = 1.0f;
            popupPause.SetActive (false);
        }
    }

    public void btnShopOnOff(bool b)
    {
        if (b)
        {
            
            Time.timeScale = 1.0f;
            popupShop.SetActive (true);
        }
        else
        {
            Time.timeScale = 1.0f;
            popupShop.SetActive (false);
        }
    }

    public void btnLocationsOnOff(bool b)
    {
        if (b)
        {
            // Time stays frozen while the location popup is open; LocationBack and LocationNext
            // restore it by closing the popup.
            Time.timeScale = 0.0f;
            popupLocation.SetActive(true);
        }
        else
        {
            Time.timeScale = 1.0f;
            popupLocation.SetActive(false);
        }
    }

    public void SetLocation(int i)
    {
        PlayerPrefs.SetInt("Line", i);   
    }

    public void WinWithStars(int stars)
    {
        
        Time.timeScale = 0.0f;

        // Clamps to the range 1 to 3, so WinWithStars(0) still records one star.
        if (stars > 3)
            stars = 3;
        else if (stars < 1)
            stars = 1;
        Debug.Log("Stars" + stars);
		PlayerPrefs.SetInt("scores", PlayerPrefs.GetInt("scores") + scoresOnCurrentLevel);
        popupWin.SetActive(true);
        // All six star objects are turned on first. Then the unlit ones for earned slots and the
        // lit ones for the remaining slots are hidden. Example: stars = 2 leaves starsOn 0 and 1
        // and starsOff 2 visible.
        for (int i = 0; i < 3; i++)
        {
            starsOff[i].SetActive(true);
        }
        for (int i = 0; i < 3; i++)
        {
            starsOn[i].SetActive(true);
        }
        for (int i = 0; i < stars; i++)
        {
            starsOff[i].SetActive(false);
        }
        for (int i = stars; i < 3; i++)
        {
            starsOn[i].SetActive(false);
        }
		// Overwrites whatever count was stored for the current level.
		PlayerPrefs.SetInt("levelStars" + PlayerPrefs.GetInt("levelCurrent").ToString(), stars);

		// Advances levelOpened only when the won level is the newest opened one and it is below
		// the stored levelMax. Example: opened 3, current 3 and max 6 give 4, while replaying
		// level 2 changes nothing.
		if (PlayerPrefs.GetInt("levelCurrent") == PlayerPrefs.GetInt("levelOpened") && PlayerPrefs.GetInt("levelOpened") < PlayerPrefs.GetInt("levelMax"))
			PlayerPrefs.SetInt("levelOpened", PlayerPrefs.GetInt("levelOpened") + 1);

		Save ();
    }

    public void Win()
    {
        Time.timeScale = 0.0f;
        int stars = 0;
		PlayerPrefs.SetInt("scores", PlayerPrefs.GetInt("scores") + scoresOnCurrentLevel);
        popupWin.SetActive (true);

        // Example: 250 points give 2 stars, and anything below 200, including 0, still gives 1.
        if (scoresOnCurrentLevel >= 300)
        {
            stars = 3;
        }
        else if (scoresOnCurrentLevel >= 200)
        {
            stars = 2;
        }
        else
        {
            stars = 1;
        }
        for (int i = 0; i < 3; i++)
        {
            starsOff[i].SetActive(true);
        }
        for (int i = 0; i < 3; i++)
        {
            starsOn[i].SetActive(true);
        }
        for (int i = 0; i < stars; i++)
        {
            starsOff[i].SetActive(false);
        }
        for (int i = stars; i < 3; i++)
        {
            starsOn[i].SetActive(false);
        }
        PlayerPrefs.SetInt("levelStars" + PlayerPrefs.GetInt("levelCurrent").ToString(), stars);

		if (PlayerPrefs.GetInt("levelCurrent") == PlayerPrefs.GetInt("levelOpened") && PlayerPrefs.GetInt("levelOpened") < PlayerPrefs.GetInt("levelMax"))
			PlayerPrefs.SetInt("levelOpened", PlayerPrefs.GetInt("levelOpened") + 1);

		Save ();

    }

    public void Lose()
    {
        Time.timeScale = 0.0f;
        popupLose.SetActive (true);
    }

    public void Save()
    {
		PlayerPrefs.Save();
    }

    public void btnSoundOnOff()
    {
        // Toggles the stored flag. On the main menu the slider then jumps to the new volume, 0 or
        // 1.
        if (PlayerPrefs.GetInt("sound") == 0)
        {
            PlayerPrefs.SetInt("sound", 1);
            imgSoundBtn.sprite = spSoundOn;
            AudioListener.volume = 1;
            
        }
        else
        {
            PlayerPrefs.SetInt("sound", 0);
            imgSoundBtn.sprite = spSoundOff;
            AudioListener.volume = 0;
        }
        if (isMainMenu) sliderSound.value = AudioListener.volume;
    }

    public void btnSoundSet(int x)
    {
        // Any value other than 1 counts as off.
        if (x == 1)
        {
            PlayerPrefs.SetInt("sound", 1);
            imgSoundBtn.sprite = spSoundOn;
            AudioListener.volume = 1;
        }
        else
        {
            PlayerPrefs.SetInt("sound", 0);
            imgSoundBtn.sprite = spSoundOff;
            AudioListener.volume = 0;
        }
    }

    #endregion

    #endregion

    public void MainMenuUpd()
    {
        if (isMainMenu)
        {
            // The slider sets the volume on every frame, and the stored flag and sprite flip only
            // when the volume crosses zero. btnSoundSet also forces the volume to 0 or 1, but the
            // next frame sets it back from the slider. Example: slider 0.4 with sound 0 stores 1.
            AudioListener.volume = sliderSound.value;
            if (AudioListener.volume == 0 && PlayerPrefs.GetInt("sound") == 1)
            {
                btnSoundSet(0);
            }
            else if(AudioListener.volume > 0 && PlayerPrefs.GetInt("sound") == 0)
            {
                btnSoundSet(1);
            }
        }
    }

    private void DebugUpd()
    {
        if(isDebugMode)
        {
            // Because of the else-if chain, only one key is handled per frame, checked in the
            // order 1, 2, 3, 0.
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                WinWithStars(1);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                WinWithStars(2);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                WinWithStars(3);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha0))
            {
                Lose();
            }
        }
    }

	void Awake()
	{
        if (loadingCanvas != null)
            loadingCanvas.SetActive(true);
        // The canvas stays up until OnCloudLoad fires, whatever its success flag.
        GBNHZinit.AddOnLoadListener(OnCloudLoad);

		if(Application.loadedLevelName == strSceneMainMenu)
		{
			// A missing sound key defaults to 1, so the slider starts at the listener volume.
			sliderSound.value = AudioListener.volume * PlayerPrefs.GetInt("sound", 1);
			MainMenuUpd();
		}

		scoresOnCurrentLevel = 0;
		PlayerLoadPrefs ();
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

    void OnCloudLoad(bool success)
    {
        if (loadingCanvas != null)
            loadingCanvas.SetActive(false);
    }

    void OnDestroy()
    {
        GBNHZinit.RemoveOnLoadListener(OnCloudLoad);
    }

	void Start()
	{
		
	}

	void Update()
	{
		// A zero time scale stops the timer and both update passes.
		if (Time.timeScale != 0.0f)
		{
			ftimer += Time.deltaTime;

			MainMenuUpd ();

			GameUpd ();
		}
	}

    public void GameUpd()
    {
        // Debug keys work only outside the main menu.
        if (!isMainMenu)
        {
            DebugUpd();
        }
    }
}
