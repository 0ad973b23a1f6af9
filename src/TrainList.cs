/*
 * One train upgrade row. If Score covers cost, OnClick deducts it, raises lvl, sets the next cost
 * to 250*(1+lvl), and saves both Score and the level under "Trainlist"+index+Global.TrainSelect.
 * At level 5 it hides the buy button. Example: lvl 1 becomes 2, the cost becomes 750, and the
 * display shows 21.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrainList : MonoBehaviour {

	public Text Col;
	public Text Cost;
	public float cost;
	public int lvl;
	public int index;
   public GameObject Buybtn;


	public void Load() {
	
	}

	public void OnClick() {
		if(PlayerPrefs.GetInt("Score") >= cost) {
			TrainSelect.Instance.scoreadd = PlayerPrefs.GetInt("Score") - (int)cost;
         lvl += 1;
			 cost = 250 * (1 + lvl);
			TrainSelect.Instance.Score.text = TrainSelect.Instance.scoreadd.ToString();
			PlayerPrefs.SetInt("Score", TrainSelect.Instance.scoreadd);
         PlayerPrefs.SetInt("Trainlist" + index + Global.TrainSelect, lvl);
			Col.text = (15 + 3*lvl).ToString();
			Cost.text = cost.ToString();
         if(lvl >= 5) {
            Buybtn.SetActive(false);
          } 
		}
	}
}
