/*
 * Runs the menu scene. On Start it sizes playerInfo's per-location progress arrays, fills them
 * from PlayerPrefs, and opens the level menu when the "levels" flag is 1. UI buttons then call
 * SetGameMode, SelectLocation, LoadLevel and LoadSurvival. SelectLocation redraws the level
 * buttons through UpdateStars, and both load methods write state back with SavePlayerData before
 * changing scene. Progress is stored per location index i under "LevelCurrent"+i and
 * "LevelEnded"+i, and star counts are stored per level under "lvl"+location+"_"+level.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour 
{
	//Menu section
	bool isSurvival;
	public RectTransform MainMenu;
	public RectTransform LocationsMenu;
	public RectTransform LevelMenu;
	public Sprite blocked;
	public Sprite unlocked;
	public Sprite[] star;

	//Button arrays
	public GameObject[] lvlButtons;
	public GameObject[] locationButtons;
	public GameObject textLoading;

	//Player info
	public PlayerData playerInfo;

	public const int mainMenuSelector = 0;
	public const int locationsSelector = 1;
	public const int levelsSelector = 2;

	void Start () 
	{

		// One slot per location button; LoadPlayerData and SavePlayerData loop over the same
		// length, so these arrays must exist before either runs.
		playerInfo.LevelsCurrent = new int[locationButtons.Length];
		playerInfo.LevelsEnded = new int[locationButtons.Length];
		LoadPlayerData ();

		// If "levels" has never been written, SelectMenu is not called at all and the panels keep
		// the active state set in the scene.
		if (PlayerPrefs.HasKey ("levels")) {
			if (PlayerPrefs.GetInt ("levels", 0) == 1) {
				SelectMenu (levelsSelector);
				UpdateStars (lvlButtons.Length);
				// Clearing the flag means the next visit to this scene opens the main menu instead
				// of the level menu.
				PlayerPrefs.SetInt ("levels", 0);
			} else {
				SelectMenu (mainMenuSelector);
			}
		}

	}

	/// <summary>
	/// At most one panel ends up active; a value other than the three selector constants hides all
	/// of them.
	/// </summary>
	private void SelectMenu(int i)
	{
		LevelMenu.gameObject.SetActive (i == levelsSelector);
		LocationsMenu.gameObject.SetActive (i == locationsSelector);
		MainMenu.gameObject.SetActive (i == mainMenuSelector);
	}

	private void LoadPlayerData()
	{
		for (int i = 0; i < locationButtons.Length; i++) {
			if (PlayerPrefs.HasKey ("LevelCurrent" + i)) {
				playerInfo.LevelsCurrent [i] = PlayerPrefs.GetInt ("LevelCurrent" + i);
			}

			if (PlayerPrefs.HasKey ("LevelEnded" + i)) {
				playerInfo.LevelsEnded [i] = PlayerPrefs.GetInt ("LevelEnded" + i);
			} else {
				// A missing LevelEnded key resets that location to 0, while a missing LevelCurrent
				// key leaves the array's default value.
				playerInfo.LevelsEnded [i] = 0;
			}
		}
		if (PlayerPrefs.HasKey ("Score")) {
			playerInfo.Score = PlayerPrefs.GetInt ("Score");
		}
		if (PlayerPrefs.HasKey ("GAMEMODE")) {
			playerInfo.GAMEMODE = PlayerPrefs.GetInt ("GAMEMODE");
		}
		if (PlayerPrefs.HasKey ("Location")) {
			playerInfo.Location = PlayerPrefs.GetInt ("Location");
		}
	}

	public void SetGameMode(int mode)
	{
		playerInfo.GAMEMODE = mode;
	}

	public void SelectLocation(int locNum)
	{
		playerInfo.Location = locNum;
		UpdateStars (lvlButtons.Length);
	}

	/// <summary>
	/// Score is only read in LoadPlayerData and is not written here.
	/// </summary>
	private void SavePlayerData()
	{
		for (int i = 0; i < locationButtons.Length; i++) {
			PlayerPrefs.SetInt ("LevelCurrent" + i, playerInfo.LevelsCurrent[i]);
			PlayerPrefs.SetInt ("LevelEnded" + i, playerInfo.LevelsEnded[i]);
		}
		PlayerPrefs.SetInt ("GAMEMODE", playerInfo.GAMEMODE);
		PlayerPrefs.SetInt ("Location", playerInfo.Location);
	}
		
	public void LoadLevel(int levelID)
	{
		int locNum = playerInfo.Location;
		// A level is playable when it is at most one past the last finished level and not above
		// LevelsMax. Example: LevelsEnded 2 and LevelsMax 5 allow levelID 3 but not 4.
		if (levelID <= (playerInfo.LevelsEnded [locNum] + 1) && (levelID <= playerInfo.LevelsMax[locNum])) 
		{
			playerInfo.LevelsCurrent [locNum] = levelID;
			SavePlayerData ();
			textLoading.GetComponent<Text> ().enabled = true;
			textLoading.SetActive (true);
			Debug.Log ("Loading level " + levelID + " in location " + locNum);

			// The scene depends only on the location, so location 0 loads "level1"; the chosen
			// level reaches that scene through the saved LevelsCurrent.
			Application.LoadLevel ("level" + (playerInfo.Location + 1));
		}
	}

	public void SwitchSurvival(bool on)
	{
		isSurvival = on;
	}

	public void LoadSurvival()
	{
		int locNum = playerInfo.Location;
		Debug.Log ("SURVIVAL MODE ACTIVATED");
		// Survival stores 10 as the current level and is saved before loading the
		// "game"+(Location+1) scene.
		playerInfo.LevelsCurrent [locNum] = 10;
		SavePlayerData ();
		textLoading.SetActive (true);

		Application.LoadLevel ("game" + (playerInfo.Location + 1));
	}
		

	/// <summary>
	/// Styles each of the first n level buttons for the current location using three cases.
	/// Example: with LevelsEnded 2 and LevelsMax 5, buttons 0 and 1 show their saved stars, button
	/// 2 is unlocked with star[0], and buttons 3 and up are blocked with star[4].
	/// </summary>
	private void UpdateStars(int n)
	{
		int locNum = playerInfo.Location;

		for (int i = 0; i < n; i++) 
		{
			if (i > playerInfo.LevelsEnded[locNum] || i >= playerInfo.LevelsMax[locNum]) 
			{
				lvlButtons [i].transform.FindChild ("Image").GetComponent<Image> ().sprite = star[4];
				lvlButtons [i].transform.FindChild ("Text").gameObject.SetActive(false);
				lvlButtons [i].GetComponent<Image> ().sprite = blocked;
			} 
			else if(i == playerInfo.LevelsEnded[locNum])
			{
				lvlButtons [i].transform.FindChild ("Image").GetComponent<Image> ().sprite = star[0];
				lvlButtons [i].transform.FindChild ("Text").gameObject.SetActive(true);
				lvlButtons [i].GetComponent<Image> ().sprite = unlocked;
			}
			else
			{
				int starsCount = 0;
				// Button index i is stored under level number i+1, so button 0 reads key "lvl0_1"
				// in location 0.
				string s = "lvl" + locNum + "_" + (i + 1);
				if (PlayerPrefs.HasKey (s)) 
				{
					starsCount = PlayerPrefs.GetInt (s);
				}
				
				// Star counts outside 0–3 leave the button's current star sprite unchanged.
				if (starsCount >= 0 && starsCount < 4)
				{
					lvlButtons [i].transform.FindChild ("Image").GetComponent<Image> ().sprite = star[starsCount];
				}
				lvlButtons [i].transform.FindChild ("Text").gameObject.SetActive(true);
				lvlButtons [i].GetComponent<Image> ().sprite = unlocked;
			}
		}
	}

	/// <summary>
	/// Opens the game URL link which we're passing as param and open it in browser
	/// </summary>
	/// <param name="sURL">String URL.</param>
	public void OpenGameURL(string sURL)
	{
		Application.OpenURL(sURL);
	}
}
