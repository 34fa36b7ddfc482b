/*
 * Shows a placeholder price, waits until the purchase manager exists and is initialized, then
 * replaces the placeholder with the store's localized price for inAppBundle; any missing piece
 * leaves the placeholder.
 */
using System.Collections;
using AlreNor.Libs.JSON;
using AlreNor.Services.ExternalServices.IAP;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InAppPurchasePriceTextSetter : MonoBehaviour {

	public string inAppBundle;
	
	IEnumerator Start () {

		SetText ("$...");

		yield return new WaitUntil (() => IAPManager.Instance != null && IAPManager.Instance.IsInitialized());
		
		if (string.IsNullOrEmpty(inAppBundle)) {
			yield break;
		}	
		
		JSONObject json = IAPManager.Instance.GetLocalizedInfos (inAppBundle);
		if (json == null || !json.Has ("localizedPriceString")) {
			yield break;	
		}
		
		var price = json["localizedPriceString"].AsString;
		if (price == null) {
			yield break;
		}
		
		SetText(price);
	}

	/// <summary>
	/// Writes to a legacy Text if one is present, otherwise to a TextMeshProUGUI; with neither,
	/// nothing happens.
	/// </summary>
	public void SetText(string str)
	{
		var t = GetComponent<Text>();
		if(t != null)
		{
			t.text = str;
			return;
		}

		var tmp = GetComponent<TextMeshProUGUI>();
		if(tmp != null)
		{
			tmp.text = str;
		}

	}
}
