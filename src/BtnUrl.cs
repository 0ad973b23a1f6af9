/*
 * Opens web pages from UI buttons: the privacy policy page, this game's own store page, or the
 * publisher's catalogue. Which page opens depends on Application.companyName, checked against a
 * fixed list. A name with no match falls back differently in each method.
 */
using UnityEngine;
using System;

public class BtnUrl : MonoBehaviour {
	/// <summary>
	/// Set in the Inspector to choose the OpenGameURL branch. False opens this game's store page;
	/// true opens the publisher's catalogue listing.
	/// </summary>
	public bool isMoreGames=false;

	/// <summary>
	/// Opens the privacy policy page. The URL from GetUrlPolicy comes first, and the company table
	/// is a fallback.
	/// </summary>
	public void OpenPolicy()
	{
		string url = GBNHZinit.GetUrlPolicy ();
		// A result shorter than 10 characters, such as one of 5 characters, counts as no URL and
		// goes to the table. GetUrlPolicy must not return null, because Length is read directly.
		if (url.Length < 10) {
		
			// Spaces are removed so a company name typed with spaces still matches a case label. A
			// name with no case leaves the short URL in place.
			switch (Application.companyName.Replace (" ", String.Empty)) {
			case "DorsaTix":
				url = "https://studio01.example/privacy-policy";
				break;
			case "TalneDex":
				url = "http://studio02.example/privacy-policy";
				break;
			case "LANRIDOR":
				url = "http://studio03.example/privacy-policy";
				break;
			case "DalbeVex":
				url = "http://studio04.example/privacy-policy";
				break;
			case "TalneLor":
				url = "http://studio05.example/privacy-policy";
				break;
			case "FensaZo":
				url = "http://studio06.example/privacy-policy";
				break;
			case "BribeRio":
				url = "https://studio07.example/privacy-policy";
				break;
            case "ZendeVex":
                url = "https://studio08.example/privacy-policy";
                break;
            case "NorroTec":
                url = "https://studio09.example/privacy-policy";
				break;
            case "FenviVo":
                url = "https://studio10.example/privacy-policy";
				break;
            case "ValdaTix":
                url = "https://studio11.example/privacy-policy";
				break;
            case "GalnoNor":
                url = "https://studio12.example/privacy-policy";
				break;
            case "TorsaVia":
                url = "https://studio13.example/privacy-policy";
				break;
			case "BranoTor":
				url = "https://studio14.example/privacy-policy";
				break;
			case "MelleTo":
				url = "https://studio15.example/privacy-policy";
				break;
			case "IxsaRo":
				url = "https://studio16.example/privacy-policy";
				break;
			case "ValreZa":
				url = "https://studio17.example/privacy-policy";
				break;
			case "CalroLor":
				url = "https://studio18.example/privacy-policy";
				break;
			case "TorroVik":
				url = "https://studio19.example/privacy-policy";
				break;
			case "CalmeVex":
				url = "https://studio20.example/privacy-policy";
				break;
			case "EvveNor":
				url = "https://studio21.example/privacy-policy";
				break;
			case "QuasaTo":
				url = "https://studio22.example/privacy-policy";
				break;
			case "MelveVan":
				url = "https://studio23.example/privacy-policy";
				break;
			case "LannoVex":
				url = "https://studio24.example/privacy-policy";
				break;
			case "BranoNex":
				url = "https://studio25.example/privacy-policy";
				break;
			case "DraleVan":
				url = "https://studio26.example/privacy-policy";
				break;
			}
		}
		// Opens whatever url now holds. If no case matched, that is the short value from
		// GetUrlPolicy.
		Application.OpenURL(url);
	}
	public void OpenGameURL()
	{
		// The own-store branch builds its link from Application.bundleIdentifier, so it always
		// points at this build's package.
		if (!isMoreGames)
		{
			// This comparison uses the raw company name, without the space removal used in the
			// other branch. Only an exact spelling selects the alternate store.
			if (Application.companyName != "ValnoNix" && Application.companyName != "ValnoNix")
			{
				Application.OpenURL ("market://details?id="+Application.bundleIdentifier);
			}
			else
			{
				// This is the alternate store's listing for the same bundle id.
				Application.OpenURL ("http://www.amazon.com/gp/mas/dl/android?p="+Application.bundleIdentifier);				
			}
		}
		else
		{
			// Names are compared with spaces removed, and the first match wins. A company with no
			// branch opens nothing, and one branch accepts two names.
			if (Application.companyName.Replace (" ", String.Empty) == "ValnoNix")
				Application.OpenURL ("http://www.amazon.com/s/ref=bl_sr_mobile-apps?_encoding=UTF8&field-brandtextbin=Amazing%203D%20Games&node=2350149011");
			else if (Application.companyName.Replace (" ", String.Empty) == "FensaZo")
				Application.OpenURL ("https://play.google.com/store/apps/developer?id=FensaZo");
			else if (Application.companyName.Replace (" ", String.Empty) == "TalneDex")
				Application.OpenURL ("https://play.google.com/store/apps/developer?id=TalneDex");
			else if (Application.companyName.Replace (" ", String.Empty) == "DalbeVex")
				Application.OpenURL ("https://play.google.com/store/apps/developer?id=Trigger%20Team");
			else if (Application.companyName.Replace (" ", String.Empty) == "LANRIDOR")
				Application.OpenURL ("https://play.google.com/store/apps/developer?id=LANRIDOR,+Llc");
			else if (Application.companyName.Replace (" ", String.Empty) == "DorsaTix")
				Application.OpenURL ("https://play.google.com/store/apps/developer?id=DorsaTix");
			else if (Application.companyName.Replace (" ", String.Empty) == "TalneLor")
				Application.OpenURL ("https://play.google.com/store/apps/developer?id=TalneLor");
			else if (Application.companyName.Replace (" ", String.Empty) == "ZendeVex")
				Application.OpenURL ("https://play.google.com/store/apps/developer?id=ZendeVex");
			else if (Application.companyName.Replace (" ", String.Empty) == "BribeRio" || Application.companyName.Replace(" ", String.Empty)=="ValdaBex")
				Application.OpenURL ("https://play.google.com/store/apps/developer?id=BribeRio");
			else if (Application.companyName.Replace (" ", String.Empty) == "NorroTec")
				Application.OpenURL ("https://play.google.com/store/apps/developer?id=NorroTec");
			else if (Application.companyName.Replace(" ", String.Empty) == "ValdaTix")
				Application.OpenURL("https://play.google.com/store/apps/developer?id=Cartoon+World+Games");
			else if (Application.companyName.Replace(" ", String.Empty) == "FenviVo")
				Application.OpenURL("https://play.google.com/store/apps/developer?id=Big%20Mad%20Games");
			else if (Application.companyName.Replace(" ", String.Empty) == "GalnoNor")
				Application.OpenURL("https://play.google.com/store/apps/developer?id=Pixel%20Island");
			else if (Application.companyName.Replace (" ", String.Empty) == "TorsaVia")
				Application.OpenURL ("https://play.google.com/store/apps/dev?id=7778566107506675825");
			else if (Application.companyName.Replace (" ", String.Empty) == "BranoTor")
				Application.OpenURL ("https://play.google.com/store/apps/dev?id=8085854284522946035");
			else if (Application.companyName.Replace (" ", String.Empty) == "IxdaLix")
				Application.OpenURL ("https://play.google.com/store/apps/developer?id=Fair+Casino+Games");
			else if (Application.companyName.Replace (" ", String.Empty) == "IxsaRo")
				Application.OpenURL ("https://play.google.com/store/apps/developer?id=Wild%20Animals%20Life");
			else if (Application.companyName.Replace (" ", String.Empty) == "CalroLor")
				Application.OpenURL ("https://play.google.com/store/apps/developer?id=Go%20Reality");
			else if (Application.companyName.Replace (" ", String.Empty) == "MelleTo")
				Application.OpenURL ("https://play.google.com/store/apps/developer?id=Life%20Sim%20Games");
			else if (Application.companyName.Replace (" ", String.Empty) == "TorroVik")
				Application.OpenURL ("https://play.google.com/store/apps/developer?id=TorroVik");
		}
	}
}
