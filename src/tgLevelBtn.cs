/*
 * Level-select button that stores its level number and loads the Game scene. SetStars shows a
 * locked, unclickable look for -1 and the level number for any other value.
 */
using UnityEngine;
using UnityEngine.UI;

public class tgLevelBtn : MonoBehaviour 
{
	public int 			nLevel;
	public Text			text;
	public Sprite 		imgBtn;
	public Sprite 		imgBtnLocked;
	public GameObject[] stars;
	public GameObject[] starsLocked;

	public void LoadLevel()
	{
		Time.timeScale = 1.0f;
		PlayerPrefs.SetInt ("levelCurrent", nLevel);
        Application.LoadLevel("Game");
	}

	public void SetStars(int n)
	{
        Debug.Log("Level = " + nLevel);
		// -1 is the locked marker that tgGame seeds for unopened levels.
		if (n == -1)
		{
            GetComponent<Image>().sprite = imgBtnLocked;
			text.text = string.Empty;
            GetComponent<Button>().enabled = false;

		}
		else
		{
            GetComponent<Image>().sprite = imgBtn;
            text.text = nLevel.ToString();
		}
	}
}
