/*
 * Builds and tracks delivery missions. StartMission swaps in a fresh StationsPrefab instance,
 * sizes the per-station arrays, fills them in ChangeRewardAndTime, rebuilds the rows in
 * InitTableMissions, and calls Select(0). Select copies one station's values into the *S fields,
 * shows only that station, sets Control's mission timer, and calls
 * InitScript.Instance.InitNextTrain(0). All arrays are indexed by station index, and each row
 * carries that index in Indexer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MissionManager : MonoBehaviour {
	private static MissionManager _instance;
	/// <summary>
	/// Looked up lazily on first access and cached afterwards.
	/// </summary>
	public static MissionManager Instance {
		get {
			if(_instance == null) {
				_instance = FindObjectOfType<MissionManager>();
			}
			return _instance;
		}
	}	

	public StationInfo[] Stations;
	public string[] Name;
	public string[] cargoName;
	public float[] Reward;
	public int[] CargoCount;
	public float[] time;
	public int CurrentMiss;
	public int SelectedMiss;
	public List<MissionList> MissList;
	public GameObject prefabcell;
	public RectTransform parent;

	public Sprite On;
	public Sprite Off;
	public Sprite Block;
	public Sprite SelectSprite;
	public Sprite TempSprite;

	public float RewardS;
	public float TimeS;
	public string NameS;
	public int CarriedgeCountS;

	public GameObject StationsPrefab;

	public float BaseReward;
	public float RewardCoaf;
	public int rewardForCarriege;

	public float BaseTime;
	public float timeCoaf;

	void Start() {
		StartMission(true);
	}

	public void Select(int i) {
		RewardS = Reward[i];
		TimeS = time[i];
		NameS = Name[i];
		CarriedgeCountS = CargoCount[i];
		CurrentMiss = i;
		for(int ii = 0; ii < Stations.Length; ii++) {
			Stations[ii].gameObject.SetActive(false);
		}
		Stations[i].gameObject.SetActive(true);
		Control.Instance.TimerMiss = TimeS;
		InitScript.Instance.InitNextTrain(0);
	}

	public void StartMission(bool fromStart = false) {
		Destroy(GameObject.FindGameObjectWithTag("Stations"));
		Stations = Instantiate(StationsPrefab).GetComponentsInChildren<StationInfo>();
		Stations[CurrentMiss].gameObject.SetActive(true);
		// On the first call from Start, the current station's sprite renderer is hidden.
		Stations[CurrentMiss].GetComponentInChildren<SpriteRenderer>().enabled = !fromStart;

		Name = new string[]{"Altair","Pharos","Banner","Gamma","Sirius","Bulwark"};
		cargoName = new string[] { "Wood", "Oil", "Weapons", "Fuel", "Medicines" };
		CargoCount = new int[Stations.Length];
		Reward = new float[Stations.Length];
		time = new float[Stations.Length];
		
		ChangeRewardAndTime();

		InitTableMissions();

		// The table is built while CurrentMiss still holds its earlier value, so that station is
		// the one left out; Select(0) then resets CurrentMiss to 0.
		Select(0);
	}

	public void ChangeRewardAndTime() {
		int forRemove = 0;
		for(int i = 0; i < Stations.Length; i++) {
			// Random.Range with int arguments excludes the maximum, so the draw is 1..vagoncount.
			// The cap of 5 applies only when vagoncount is above 5.
			CargoCount[i] = Random.Range(1, Global.train[Global.TrainSelect].vagoncount + 1);
			if(Global.train[Global.TrainSelect].vagoncount > 5)
			if(CargoCount[i] > 5)
			CargoCount[i] = 5;
			// forRemove counts stations whose cargo would be blocked. Once more than three are
			// counted, later stations draw from 1..vagoncount-1. Example: with vagoncount 4, every
			// station after the fourth draw of 4 gets 1–3.
			if(CargoCount[i] > Global.train[Global.TrainSelect].vagoncount - 1)
				forRemove++;
			if(forRemove > 3)
				CargoCount[i] = Random.Range(1, Global.train[Global.TrainSelect].vagoncount);
			
			// Reward = BaseReward + distance × random 50–119 × RewardCoaf^14 + cargo ×
			// rewardForCarriege. Example: a distance of 10, a multiplier of 100 and RewardCoaf 1
			// add 1000.
			Reward[i] = BaseReward + ((Control.Instance.trainCar.transform.position - Stations[i].transform.position).magnitude * Random.Range(50,120)) * Mathf.Pow(RewardCoaf, 14) + CargoCount[i] * rewardForCarriege;
			time[i] = 9999;
		}
	}

	/// <summary>
	/// Destroys the previous rows, then adds one row per station except CurrentMiss; Indexer keeps
	/// the station index so a click maps back to the arrays.
	/// </summary>
	private void InitTableMissions() {
		for(int i = 0; i < MissList.Count; i++) {
			Destroy(MissList[i].gameObject);
		}

		MissList.Clear();

		for(int i = 0; i < Stations.Length; i++) {
			if(i != CurrentMiss) {
				MissList.Add(Instantiate(prefabcell).GetComponent<MissionList>());

				MissList[MissList.Count - 1].gameObject.transform.SetParent(parent);
				MissList[MissList.Count - 1].gameObject.transform.localScale = new Vector3(1,1,1);

				MissList[MissList.Count -1].Name.text = Name[i];
				// The cargo name is picked at random per row and is not stored anywhere.
				MissList[MissList.Count -1].CargoName.text = cargoName[Random.Range(0, cargoName.Length)];
				MissList[MissList.Count -1].CountCargo.text = CargoCount[i].ToString();
				MissList[MissList.Count -1].Reward.text = ((int)Reward[i]).ToString();
				MissList[MissList.Count -1].Indexer = i;
				MissList[MissList.Count - 1].countl = CargoCount[i];
				if(MissList[MissList.Count - 1].countl > Global.train[Global.TrainSelect].vagoncount - 1) {
					Instance.MissList[MissList.Count - 1].fon.sprite = Instance.Block;
					Instance.MissList[MissList.Count - 1].CanClick = false;
				} else {
					if(MissList.Count % 2 == 1) {
						MissList[MissList.Count -1].fon.sprite = Off;
					} else {
						MissList[MissList.Count -1].fon.sprite = On;
					}
					Instance.MissList[MissList.Count - 1].CanClick = true;
				}
			}
		}
	}
}
