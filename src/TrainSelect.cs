/*
 * Drives the shop screen for trains and wagons: browsing with Next and Prev, buying with the saved
 * score, and upgrading stats whose levels appear on the sliders. Prices and names come from fixed
 * arrays set in Start. Ownership, score and stat levels live in PlayerPrefs under keys built from
 * the selected index. play reloads ownership, sets the Buy and Play buttons, restores the sliders
 * and rebuilds the wagon rows, and mag recomputes upgrade prices; most actions end by calling
 * both, and Global.TrainSelect and Global.VagonSelect carry the selection.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
public class TrainSelect : MonoBehaviour
{
	/// <summary>
	/// Mirrors the saved Score value shown in the Score text; Start replaces this initializer.
	/// </summary>
	public int scoreadd = 1000000;
    private static TrainSelect _instance;
    public GameObject TrainMarket;
    public GameObject VagonMarket;
    public Text Score;
    public GameObject[] trains;
    public GameObject[] Vagons;
    public GameObject[] panels;
    public GameObject[] title;
    public Text TrainNameText;
    public Text TrainCost;
    public GameObject buttonNext;
    public GameObject buttonPrev;
    public GameObject Play;
    public GameObject Buy;
    public Text PlayText;
    /// <summary>
    /// These arrays are filled in Start and indexed by indexTrain and indexVagon, so they need an
    /// entry for every element of trains and Vagons.
    /// </summary>
    private int[] trainCosts;
    private string[] trainNames;
    private int[] vagonCosts;
    private string[] vagonNames;
    /// <summary>
    /// Chooses between train mode and wagon mode; ChangeModeBuy sets it.
    /// </summary>
    public bool IsTrain;
    public bool IsAmazon;
    [SerializeField]
    public int indexTrain;
    [SerializeField]
    public int indexVagon;
    /// <summary>
    /// Holds 1 for an owned item and 0 otherwise; LoadData rebuilds both arrays from PlayerPrefs.
    /// </summary>
    public int[] trainmass;
    public int[] vagonMass;
    public UnityEngine.UI.Slider[] sliders;
    public UnityEngine.UI.Text[] money;
    /// <summary>
    /// Price of the next level of each stat, computed in mag from the saved level and
    /// coastModificator.
    /// </summary>
    public float[] cost;
    public float[] coastModificator;
    public GameObject[] buybutton;
    public int shipspent;
    public UnityEngine.UI.Slider Health;
    public UnityEngine.UI.Slider Speed;
    public UnityEngine.UI.Slider CountGun;
    public UnityEngine.UI.Slider Agility;

    [Header("Магазин вагонов")]
    public Transform Tartgetparent;
    public List<TrainList> TrainsList;
    public GameObject TVagonPrefab;
    void Awake()
    {

    }

    void Start()
    {
        vagonCosts = new int[5] { 0, 1000, 2000, 5000, 10000 };
        vagonNames = new string[5] { "Pacer", "Pendolino", "Superliner", "Comet", "Steel" };
        trainCosts = new int[8] { 0, 3000, 4000, 5000, 6000, 7000, 8000, 9000 };
        trainNames = new string[8] {"Chaplain", "Dust Devil", "Bullhead", "Liberty", "Destrier", "Valor", "Predator", "Windstorm" };
        // cost, trainmass and vagonMass are sized here, so play and mag can run only after Start.
        cost = new float[money.Length];
        trainmass = new int[trains.Length];
		vagonMass = new int[Vagons.Length];
		// The saved Train key is reset to 0 on each start, while the shown selection comes from
		// Global.TrainSelect.
		PlayerPrefs.SetInt("Train", 0);
        scoreadd = PlayerPrefs.GetInt("Score", 0);
        Score.text = scoreadd.ToString();

        for (int i = 0; i < sliders.Length; i++)
        {
            // Every slider change calls ValueChangeCheck, which has an empty body.
            sliders[i].onValueChanged.AddListener((a) => { ValueChangeCheck(); });
			
        }
        indexTrain = Global.TrainSelect;
        indexVagon = Global.VagonSelect;
        // Only the current train is activated here; the other trains keep the active state the
        // scene gives them.
        trains[indexTrain].SetActive(true);
        if (IsTrain)
        {
            TrainCost.text = trainCosts[indexTrain].ToString();
            TrainNameText.text = trainNames[indexTrain];
        }
        else
        {
            TrainCost.text = vagonCosts[indexVagon].ToString();
            TrainNameText.text = vagonNames[indexVagon];
        }
        play();
        mag();
    }

public static TrainSelect Instance
    {
        get
        {
            // The instance is found on first access and cached.
            if (_instance == null) _instance = FindObjectOfType<TrainSelect>();
            return _instance;
        }
    }
    private bool move = false;
    public Transform cam;
    public Transform pos1;
    public Transform pos2;
    private int countBuy;
   
    /// <summary>
    /// Steps the camera toward pos at 15 units a second while keeping it aimed at look. MoveTowards
    /// lands exactly on pos, which lets the != loop end, and clearing move then lets ChangeModeBuy
    /// accept the next switch.
    /// </summary>
    private IEnumerator MoveCam(Vector3 pos, Transform look)
    {
        while (cam.position != pos)
        {
            yield return new WaitForSeconds(0.01f);
            cam.position = Vector3.MoveTowards(cam.position, pos, Time.deltaTime * 15);
            cam.LookAt(look);
        }
        if (cam.position == pos) move = false;
    }
    public void ChangeModeBuy(bool on)
    {
        // Calls are ignored while a camera move is running, so mode switches cannot overlap.
        if (!move)
        {
            move = true;
            IsTrain = on;
            // Both arrows are shown first; then the arrow at the end of the current list is
            // hidden, and Prev is hidden at index 0.
            buttonNext.SetActive(true);
            buttonPrev.SetActive(true);
            TrainMarket.SetActive(on);
            VagonMarket.SetActive(!on);
            if (on)
            {
                if (indexTrain == trains.Length - 1)
                {
                    buttonNext.SetActive(false);
                }
                if (indexTrain == 0)
                {
                    buttonPrev.SetActive(false);
                }
                StartCoroutine(MoveCam(pos1.position, trains[indexTrain].transform));
            }
            else
            {
                if (indexVagon == Vagons.Length - 1)
                {
                    buttonNext.SetActive(false);
                }
                if (indexVagon == 0)
                {
                    buttonPrev.SetActive(false);
                }
                StartCoroutine(MoveCam(pos2.position, Vagons[indexVagon].transform));
            }
            play();
        }
    }
	
	/// <summary>
	/// Copies saved values into Global: four values per ship from PlayerPrefs, then the first four
	/// slider values into the Global.train entry of every train. Keys join the index and the slot
	/// as text, so ship 1, slot 2 reads Svalue12. It needs at least four sliders and a Global.train
	/// entry for each train.
	/// </summary>
	public void SaveLocalData()
    {
        for (int i = 0; i < Global.ships.Length; i++)
        {
            Global.ships[i].boom = PlayerPrefs.GetFloat("Svalue" + i + 0, 0);
            Global.ships[i].damage = PlayerPrefs.GetFloat("Svalue" + i + 1, 0);
            Global.ships[i].range = PlayerPrefs.GetFloat("Svalue" + i + 2, 0);
            Global.ships[i].bullettime = PlayerPrefs.GetFloat("Svalue" + i + 3, 0);
        }
        for (int i = 0; i < trainmass.Length; i++)
        {
            Global.train[i].speed = sliders[0].value;
            Global.train[i].engine = sliders[1].value;
            Global.train[i].breakes = sliders[2].value;
            Global.train[i].vagoncount = (int)sliders[3].value;
        }
    }

    /// <summary>
    /// Ownership flags come from the store and storeV keys, and index 0 of each array is always
    /// treated as owned.
    /// </summary>
    private void LoadData()
    {
        for (int i = 1; i < trainmass.Length; i++)
        {
            trainmass[i] = PlayerPrefs.GetInt("store" + i, 0);
        }
        trainmass[0] = 1;
        for (int i = 1; i < vagonMass.Length; i++)
        {
            vagonMass[i] = PlayerPrefs.GetInt("storeV" + i, 0);
        }
        vagonMass[0] = 1;
    }
    /// <summary>
    /// Charges the price of the shown item against the saved score and marks the item owned; when
    /// the score is too low nothing happens. The owned flag is keyed by Global.TrainSelect or
    /// Global.VagonSelect, which Next and Prev keep equal to the shown index.
    /// </summary>
    public void BuyShip()
    {
        if (IsTrain)
        {
            if (PlayerPrefs.GetInt("Score", 0) >= trainCosts[indexTrain])
            {
                GBNHZshow.Instance.Show("buyitem");

                // A score of 5000 buying train 2 at 4000 leaves 1000, which is read back into
                // scoreadd and shown.
                PlayerPrefs.SetInt("Score", PlayerPrefs.GetInt("Score", 0) - trainCosts[indexTrain]);
                scoreadd = PlayerPrefs.GetInt("Score", 0);
                Score.text = scoreadd.ToString();
                // Logs the purchase event together with the train index.
                LANRIDORFlurry.Instance.pSetEventKeyVal("Buy Train", indexTrain.ToString());
                PlayerPrefs.SetInt("store" + Global.TrainSelect, 1);
                play();
                mag();
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("Score", 0) >= vagonCosts[indexVagon])
            {
                PlayerPrefs.SetInt("Score", PlayerPrefs.GetInt("Score", 0) - vagonCosts[indexVagon]);
                scoreadd = PlayerPrefs.GetInt("Score", 0);
                Score.text = scoreadd.ToString();
                PlayerPrefs.SetInt("storeV" + Global.VagonSelect, 1);
                play();
                mag();
            }
        }
    }
    /// <summary>
    /// Rebuilds the shop state from PlayerPrefs for the current mode. It reloads ownership and sets
    /// Buy and Play for the selected item. In train mode it also restores slider levels, recreates
    /// the wagon rows and shows the upgrade buttons. It ends by setting the Play label and copying
    /// values into Global through SaveLocalData.
    /// </summary>
    public void play()
    {
        LoadData();

        if (IsTrain)
        {
            if (indexTrain == trains.Length - 1)
            {
                buttonNext.SetActive(false);
            }
            if (indexTrain == 0)
            {
                buttonPrev.SetActive(false);
            }
            // Only the entry equal to Global.TrainSelect changes the buttons and slider
            // interactivity.
            for (int i = 0; i < trains.Length; i++)
            {
                if (trainmass[i] == 1)
                {
                    if (i == Global.TrainSelect)
                    {
                        for (int j = 0; j < sliders.Length; j++)
                        {
                            sliders[j].interactable = true;
                        }
                        Buy.SetActive(false);
                        Play.SetActive(true);
                    }
                }
                else
                {
                    if (i == Global.TrainSelect)
                    {
                        for (int j = 0; j < sliders.Length; j++)
                        {
                            sliders[j].interactable = false;
                        }
                        Buy.SetActive(true);
                        Play.SetActive(false);
                    }
                }
            }

            for (int i = 0; i < sliders.Length; i++)
            {
                // Slider i reads the saved level of the selected train: train 3, stat 1 uses key
                // Svalue31, and a missing key gives 0.
                sliders[i].value = PlayerPrefs.GetFloat("Svalue" + Global.TrainSelect + i, 0);

            }

            if (TrainsList.Count > 0)
            {

                for (int i = 0; i < TrainsList.Count; i++)
                {
                    // Old wagon rows are destroyed before the list is replaced, so repeated calls
                    // do not pile up rows.
                    Destroy(TrainsList[i].gameObject);
                }
            }
            TrainsList = new List<TrainList>();
            // The last slider holds the wagon count, and one row is built per wagon beyond the
            // first: a value of 4 builds 3 rows, and 0 or 1 builds none.
            for (int i = 0; i < sliders[sliders.Length - 1].value - 1; i++)
            {
                TrainsList.Add(Instantiate(TVagonPrefab).GetComponent<TrainList>());
                TrainsList[i].transform.parent = Tartgetparent;
                // Each row's level is keyed by the row index then the train index, so row 2 of
                // train 1 reads Trainlist21.
                TrainsList[i].lvl = PlayerPrefs.GetInt("Trainlist" + i + Global.TrainSelect);
                TrainsList[i].index = i;
                // Row price grows by 250 per level and the shown amount is 15 plus 3 per level:
                // level 2 costs 750 and shows 21, and at level 5 or above the row's buy button is
                // hidden.
                TrainsList[i].cost = 250 * (1 + TrainsList[i].lvl);
                TrainsList[i].Cost.text = TrainsList[i].cost.ToString();
                TrainsList[i].Col.text = (15 + 3 * TrainsList[i].lvl).ToString();
                if (TrainsList[i].lvl >= 5)
                {
                    TrainsList[i].Buybtn.SetActive(false);
                }
                TrainsList[i].gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            }

            // An owned train shows the upgrade button of each stat below its maximum; an unowned
            // train hides every upgrade button and blanks every price.
            if (trainmass[Global.TrainSelect] == 1)
            {
                for (int i = 0; i < sliders.Length; i++)
                {
                    if (sliders[i].value < sliders[i].maxValue)
                    {
                        buybutton[i].SetActive(true);
                    }
                }
            }
            else
            {
                for (int i = 0; i < sliders.Length; i++)
                {
                    buybutton[i].SetActive(false);
                    money[i].text = string.Empty;
                }
            }
        }
        else
        {
            for (int i = 0; i < Vagons.Length; i++)
            {
                if (vagonMass[i] == 1)
                {
                    if (i == Global.VagonSelect)
                    {
                        Buy.SetActive(false);
                        Play.SetActive(true);
                    }
                }
                else
                {
                    if (i == Global.VagonSelect)
                    {
                        
                        Buy.SetActive(true);
                        Play.SetActive(false);
                    }
                }
            }

        }

        // The label reads Play only when both the indexed train and the indexed wagon are owned.
        if (trainmass[indexTrain] == 1 && vagonMass[indexVagon] == 1)
        {
            PlayText.text = "Play";
        }
        else
        {
            PlayText.text = "Purchased";
        }
        SaveLocalData();
    }

    /// <summary>
    /// Advances the train or wagon index, updates the name, price and visible model, makes the new
    /// item the global selection, then refreshes through mag and play. Callers must not step past
    /// the last entry; the Next button is hidden there.
    /// </summary>
    public void Next()
    {
        if (IsTrain)
        {
            indexTrain++;
            TrainCost.text = trainCosts[indexTrain].ToString();
            TrainNameText.text = trainNames[indexTrain];
            PlayerPrefs.SetInt("Train", indexTrain);

            buttonPrev.SetActive(true);

            if (indexTrain == trains.Length - 1)
            {
                buttonNext.SetActive(false);
            }

            for (int i = 0; i < trains.Length; i++)
            {
                trains[i].SetActive(false);
            }
            trains[indexTrain].SetActive(true);
            // Buy is shown and Play hidden first; play then sets both from ownership.
            Play.SetActive(false);
            Buy.SetActive(true);

            Global.TrainSelect = indexTrain;
            Debug.Log(Global.TrainSelect);
            mag();
            play();
            for (int i = 0; i < sliders.Length; i++)
            {
                sliders[i].value = PlayerPrefs.GetFloat("Svalue" + indexTrain + i, 0);
            }
        }
        else
        {
            indexVagon++;
            TrainCost.text = vagonCosts[indexVagon].ToString();
            TrainNameText.text = vagonNames[indexVagon];
            PlayerPrefs.SetInt("Train", indexTrain);

            buttonPrev.SetActive(true);

            if (indexVagon == Vagons.Length - 1)
            {
                buttonNext.SetActive(false);
            }

            for (int i = 0; i < Vagons.Length; i++)
            {
                Vagons[i].SetActive(false);
            }
            Vagons[indexVagon].SetActive(true);
            Play.SetActive(false);
            Buy.SetActive(true);

            Global.VagonSelect = indexVagon;
            mag();
            play();
            // Sliders are read again from PlayerPrefs after play, keyed by the train index in both
            // modes.
            for (int i = 0; i < sliders.Length; i++)
            {
                sliders[i].value = PlayerPrefs.GetFloat("Svalue" + indexTrain + i, 0);
            }
        }
        
    }
    /// <summary>
    /// Buys one level of stat i at the price mag computed, and does nothing when the score is too
    /// low. It deducts cost[i] and stores the slider value plus one; play and mag then reload the
    /// sliders and prices for the new level.
    /// </summary>
    public void buyUP(int i)
    {
        int thecost = (int)cost[i];
        if (PlayerPrefs.GetInt("Score", 0) >= thecost)
        {
            GBNHZshow.Instance.Show("upgrade");
            PlayerPrefs.SetInt("Score", PlayerPrefs.GetInt("Score", 0) - thecost);
            PlayerPrefs.SetFloat("Svalue" + Global.TrainSelect + i, sliders[i].value + 1);
            scoreadd = PlayerPrefs.GetInt("Score", 0);
            Score.text = scoreadd.ToString();
            play();
            mag();
            // This runs after play and mag have reloaded the slider, so it sees the new level.
            if (sliders[i].value == sliders[i].maxValue)
            {
                buybutton[i].SetActive(false);
            }
            LANRIDORFlurry.Instance.pSetEventKeyVal("Upgrade Stat_" + i.ToString(),  sliders[i].value.ToString());
        }
    }
    /// <summary>
    /// Mirrors Next in the other direction; the Prev button is hidden at index 0, which keeps the
    /// index from going negative.
    /// </summary>
    public void Prev()
    {
        if (IsTrain)
        {
            indexTrain--;
            TrainCost.text = trainCosts[indexTrain].ToString();
            TrainNameText.text = trainNames[indexTrain];
            PlayerPrefs.SetInt("Train", indexTrain);

            buttonNext.SetActive(true);
            if (indexTrain == 0)
            {
                buttonPrev.SetActive(false);
            }

            for (int i = 0; i < trains.Length; i++)
            {
                trains[i].SetActive(false);
            }
            trains[indexTrain].SetActive(true);
            Play.SetActive(false);
            Buy.SetActive(true);

            Global.TrainSelect = indexTrain;
            Debug.Log(Global.TrainSelect);
            mag();
            play();
            for (int i = 0; i < sliders.Length; i++)
            {
                sliders[i].value = PlayerPrefs.GetFloat("Svalue" + indexTrain + i, 0);
            }
        }
        else
        {
            indexVagon--;
            TrainCost.text = vagonCosts[indexVagon].ToString();
            TrainNameText.text = vagonNames[indexVagon];
            PlayerPrefs.SetInt("Train", indexTrain);

            buttonNext.SetActive(true);
            if (indexVagon == 0)
            {
                buttonPrev.SetActive(false);
            }

            for (int i = 0; i < Vagons.Length; i++)
            {
                Vagons[i].SetActive(false);
            }
            Vagons[indexVagon].SetActive(true);
            Play.SetActive(false);
            Buy.SetActive(true);

            Global.VagonSelect = indexVagon;
            mag();
            play();
            for (int i = 0; i < sliders.Length; i++)
            {
                sliders[i].value = PlayerPrefs.GetFloat("Svalue" + indexTrain + i, 0);
            }
        }
    }
    /// <summary>
    /// Reloads every slider from the saved levels and prices the next level of each stat.
    /// </summary>
    public void mag()
    {
        for (int index = 0; index < sliders.Length; index++)
        {
            // Setting 0 first makes the next assignment a change, which raises onValueChanged, for
            // any non-zero saved level.
            sliders[index].value = 0;
            sliders[index].value = PlayerPrefs.GetFloat("Svalue" + Global.TrainSelect + index, 0);
        }
        for (int i = 0; i < money.Length; i++)
        {
            // The saved level plus one is the level being priced.
            var level = (int)PlayerPrefs.GetFloat("Svalue" + Global.TrainSelect + i, 0) + 1;
            // Price is round(level^(0.25 * level / 1.5) * modifier): level 3 gives 3^0.5 ≈ 1.73,
            // so a modifier of 100 costs 173, and level 1 costs exactly the modifier.
            cost[i] = Mathf.Round(Mathf.Pow(Mathf.Pow(level, 0.25f), level / 1.5f) * coastModificator[i]);
           if (sliders[i].value < sliders[i].maxValue)
            {
                buybutton[i].SetActive(true);
                money[i].text = cost[i].ToString();
            }
            else
            {
                buybutton[i].SetActive(false);
                money[i].text = string.Empty;
            }
        }

    }

    public void ValueChangeCheck()
    {
    }
    public void CheatMoney()
    {
        // The shown score and the saved score are raised separately, so they stay equal only if
        // scoreadd already matched the saved value.
        scoreadd = scoreadd + 5000;
        PlayerPrefs.SetInt("Score", PlayerPrefs.GetInt("Score", 0) + 5000);
        Score.text = scoreadd.ToString();
    }
    public void CheatReset()
    {
        // Wipes every PlayerPrefs key, including score, ownership and levels, then reloads scene
        // 0.
        PlayerPrefs.DeleteAll();
        Application.LoadLevel(0);
    }
}
