/*
 * Opens a fixed YouTube channel page when a UI button calls OpenUrlYouTube.
 */
using UnityEngine;

public class ButtonYouTube : MonoBehaviour {

	public void OpenUrlYouTube()
	{
		Application.OpenURL("https://www.youtube.com/channel/UCEzPv5QrIUbaIru7z2ddOsA?sub_confirmation=1");
	}
}
