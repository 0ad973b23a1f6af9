/*
 * Star rating panel. A button passes a count, and that many stars light up. A rating of 1 to 3
 * opens a mail draft to the publisher, and 4 or 5 opens the store page.
 */
using UnityEngine;


	public class RateAs : MonoBehaviour {

		public GameObject[] starsOn;
		public GameObject[] starsOff;
		/// <summary>
		/// Replaced in Awake, and RateAsButton calls GetEmail again instead of reading this field.
		/// </summary>
		string email="contact@studio03.example";
		/// <summary>
		/// Resets all five stars when the panel is hidden, so it reopens unrated. Both arrays need
		/// at least 5 entries.
		/// </summary>
		void OnDisable()
		{
			for (int i = 0; i < 5; i++)
			{
				starsOn[i].SetActive(false);
				starsOff[i].SetActive(true);
			}
		}
		
		void Awake()
		{
			email = GetEmail();
		}

		/// <summary>
		/// Maps the company name, lowercased and trimmed, to a contact address. A name that is not
		/// listed gives an empty address.
		/// </summary>
		string GetEmail()
		{
			string tmp = System.String.Empty;
			string company = Application.companyName;
			company = company.ToLower ().Trim();
			switch (company)
			{
			case "dorsatix":
				tmp = "contact@studio01.example";
				break;
			case "talnedex":
				tmp = "contact@studio02.example";
				break;
			case "talnelor":
				tmp = "contact@studio05.example";
				break;
			case "dalbevex":
				tmp = "contact@studio04.example";
				break;
			case "fensazo":
				tmp = "contact@studio06.example";
				break;
			case "zendevex":
				tmp = "contact@studio08.example";
				break;
			case "briberio":
				tmp = "contact@studio07.example";
				break;
			case "lanridor":
				tmp = "contact@studio03.example";
				break;
			case "norrotec":
				tmp = "contact@studio09.example";
				break;
			case "fenvivo":
				tmp = "contact@studio10.example";
				break;
			case "valdatix":
				tmp = "contact@studio11.example";
				break;
			case "galnonor":
				tmp = "contact@studio12.example";
				break;
			case "torsavia":
				tmp = "contact@studio13.example";
				break;
			case "branotor":
				tmp = "contact@studio14.example";
				break;
			case "ixsaro":
				tmp = "contact@studio16.example";
				break;
			case "melleto":
				tmp = "contact@studio15.example";
				break;
			case "calrolor":
				tmp = "contact@studio18.example";
				break;
			default:
				tmp = "";
				break;
			}
			return tmp;
		}

		/// <summary>
		/// n is expected between 0 and 5. For n = 2, stars 0 and 1 turn on and stars 2 to 4 turn
		/// off.
		/// </summary>
		public void RateAsButton(int n)
		{
			for (int i = 0; i < n; i++)
			{
				starsOn[i].SetActive(true);
				starsOff[i].SetActive(false);
			}

			for (int i = n; i < 5; i++)
			{
				starsOn[i].SetActive(false);
				starsOff[i].SetActive(true);
			}
			
			if (Application.companyName != "ValnoNix" && Application.companyName != "ValnoNix")
			{
				// n = 3 opens a mail with the product name as subject and the rating in the body.
				// n = 4 opens the store page.
				if (n < 4)
				{
					Application.OpenURL("mailto:" + GetEmail() + "?subject=" + Application.productName + "&body=I rate this game at " +n.ToString());
				}
				else
				{
					Application.OpenURL("market://details?id="+Application.bundleIdentifier);
				}
			}
			else
			{
				Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p="+Application.bundleIdentifier);
			}
		}		
	}
