/*
 * One upgrade row in the shop. Type 1 upgrades "TrainEngine" and type 2 upgrades "TrainBrakes",
 * each stored as 0–100 in PlayerPrefs. Awake loads the level and shows the score in "TextScore".
 * Buy spends Score (100 or 200) to add 10, capped at 100. Update dims the buy button and scales
 * the indicator bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopPanel : MonoBehaviour {
    public Image indicator;
    public int type = 0;
    public int ind = 0;
    public GameObject btnBuy;
    public GameObject TextS;

    void Awake() {
        GameObject.Find("TextScore").GetComponent<Text>().text = "$" + PlayerPrefs.GetInt("Score");
        if(type == 1) {
            // GetInt returns 0 for a missing key, so a fresh install starts with an empty bar.
            ind = PlayerPrefs.GetInt("TrainEngine");
        } else
          if(type == 2) {
            ind = PlayerPrefs.GetInt("TrainBrakes");
        }
    }
    public void Buy() {
        if(type == 1) {
            if(ind < 100 && PlayerPrefs.GetInt("Score") >= 100) {
                PlayerPrefs.SetInt("Score", PlayerPrefs.GetInt("Score") - 100);
                ind += 10;
                if(ind > 100) ind = 100;
                PlayerPrefs.SetInt("TrainEngine", ind);
                GameObject.Find("TextScore").GetComponent<Text>().text = "$" + PlayerPrefs.GetInt("Score");
            }
        } else
          if(type == 2) {
            if(ind < 100 && PlayerPrefs.GetInt("Score") >= 200) {
                PlayerPrefs.SetInt("Score", PlayerPrefs.GetInt("Score") - 200);
                ind += 10;
                if(ind > 100) ind = 100;
                PlayerPrefs.SetInt("TrainBrakes", ind);
                GameObject.Find("TextScore").GetComponent<Text>().text = "$" + PlayerPrefs.GetInt("Score");
            }
        }
    }

    void Update() {
        // The price test 100*type matches the 100 and 200 costs in Buy. The button fades to alpha
        // 0.333 when the upgrade is maxed or unaffordable.
        if(ind >= 100 || PlayerPrefs.GetInt("Score") < 100 * type) {
            btnBuy.GetComponent<Image>().color = new Color(1, 1, 1, 0.333f);
        } else {
            btnBuy.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }
        // The bar's X scale is ind as a fraction, so ind 40 gives a scale of 0.4.
        indicator.transform.localScale = new Vector3(ind/100.0f, 1, 1);
    }
}
