/*
 * Builds the level in Awake by instantiating the first entry of Lines, and lets other code switch
 * on extra and bonus trains. Instance finds the scene's InitScript on first use and caches it.
 */
using UnityEngine;

public class InitScript : MonoBehaviour {
	public GameObject[] Lines;
	public GameObject[] Trains;
    public GameObject[] BonusTrain;
    public Train MainTrain;
	public trainCar MainCar;
	private int line;
	private int level;
	private int train;
	
	private static InitScript _instance;
	
	public static InitScript Instance
	{
	get
	{
	if(_instance == null)
	{
	_instance = GameObject.FindObjectOfType<InitScript>();
	}
	
	return _instance;
	}
	}

	public Transform[] endTrain;
	public int[,] LinesLevelsStarts;

	void Awake()
	{
		Instantiate (Lines [0]);
		// endTrain has one more slot than Trains.
		endTrain = new Transform[Trains.Length + 1];
	}

	public void InitNextTrain(int i)
	{
		Trains[i].SetActive(true);
		// Each added train raises capacity by 15 plus 3 times a saved count, with a missing key
		// counting as 0. Example: index 2 and selection 1 read key Trainlist21; a value of 4 adds
		// 27.
		Train.Instance.Capacity+=15+3*PlayerPrefs.GetInt("Trainlist"+i+Global.TrainSelect);
		Control.ChangeCapacity(0);
	}

    public void InitNextBonusTrain(int i)
    {
        BonusTrain[i].SetActive(true);
    }
}
