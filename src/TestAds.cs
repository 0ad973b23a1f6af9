/*
 * Test screen that shows a loading panel while two loaders report in, then appends their results
 * as rich text to one label. OnEnable subscribes to the GBNHZinit and LANRIDORCloud load events
 * and OnDisable removes them. The GBNHZinit callback hides the panel at once, while the sheet
 * callback hides it only if that callback has already run. The sheet callback reads a "characters"
 * sheet of CharInfo rows from bookId and lists each one as index, name, age and a red health
 * value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TestAds : MonoBehaviour
{
    [Serializable]
    public class CharInfo
    {
        public string name;
        public int age;
        public float health;

    }

    [SerializeField]
    private GameObject loadingPanel;

    [SerializeField]
    private Text charText;

    [SerializeField]
    private string bookId;

    private bool adsLoaded;
    private bool balanceLoaded;

    void Start()
    {
        charText.text = "Загрузка данных..\n";

    }
    void OnEnable()
    {
        loadingPanel.SetActive(true);
        GBNHZinit.AddOnLoadListener(OnAdsLoad);
        LANRIDORCloud.AddOnLoadListener(OnLoad);
    }

    void OnDisable()
    {
        GBNHZinit.RemoveOnLoadListener(OnAdsLoad);
        LANRIDORCloud.RemoveOnLoadListener(OnLoad);
    }


    void OnAdsLoad(bool ok)
    {
        charText.text += ok ? "Загружены данные по Crosspromo и Youtube\n" :
            "Не загружены данные по Crosspromo и Youtube\n";

        adsLoaded = true;
        loadingPanel.SetActive(false);
    }

    void OnLoad(string id, bool succsess)
    {
        // Callbacks for other ids are ignored. The same sheet is read whether the cloud answered
        // or not; the flag only picks the message.
        if (id == bookId)
        {
            CharInfo[] data = LANRIDORCloud.ReadSheet<CharInfo>(bookId, "characters");
            if (data != null)
            {
                charText.text += succsess ? "Облако доступно\nЗагружены данные из <b>облака</b>\n" :
                    "<color=red>Облако недоступно</color>\nЗагружены данные из <b>файла</b>\n";
                for (int i = 0; i < data.Length; i++)
                    charText.text += i + " - " + data[i].name + " (" + data[i].age +") <color=red>" + data[i].health + "</color>\n";
            }
            else
                charText.text += succsess ? "Облако доступно\nДанных нет\n" :
                    "<color=red>Облако недоступно</color>\nДанных в файле нет\n";
            
            balanceLoaded = true;
            if (adsLoaded)
                loadingPanel.SetActive(false);
        }
    }

    public void Restart()
    {
        loadingPanel.SetActive(true);
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }

    public void Reward()
    {
        charText.text = "Reward\n";
    }
}
