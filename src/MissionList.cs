/*
 * One row in the mission table. When the row is clickable, OnClick shows the return button and
 * rechecks every row in MissionManager.MissList against the selected train's vagoncount. Rows
 * whose cargo count exceeds vagoncount-1 become blocked; the rest alternate On/Off by position. It
 * then highlights this row and selects its station through Indexer.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionList : MonoBehaviour {
	public Text Name;
	public Text CargoName;
	public Text CountCargo;
	public Text Time;
	public Text Reward;

	public float reward;
	public float time;
	public string name;
	public int countl;

	public int Indexer;

	public Image fon;
	public bool CanClick;

	public void OnClick() {
		if(CanClick) {
			Control.Instance.ReturnButton.SetActive(true);
			for(int i = 0; i < MissionManager.Instance.MissList.Count; i++) {
				if(MissionManager.Instance.MissList[i].countl > Global.train[Global.TrainSelect].vagoncount - 1) {
					MissionManager.Instance.MissList[i].fon.sprite = MissionManager.Instance.Block;
					MissionManager.Instance.MissList[i].CanClick = false;
				} else {
					// Odd positions get On and even positions get Off, matching the parity
					// InitTableMissions uses, since it tests Count after adding each row.
					if(i % 2 == 1) {
						MissionManager.Instance.MissList[i].fon.sprite = MissionManager.Instance.On;
					} else {
						MissionManager.Instance.MissList[i].fon.sprite = MissionManager.Instance.Off;
					}
					MissionManager.Instance.MissList[i].CanClick = true;
				}
			}
			fon.sprite = MissionManager.Instance.SelectSprite;
			MissionManager.Instance.Select(Indexer);
		}
	}
}
