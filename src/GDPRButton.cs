/*
 * Wires its own Button so a click shows the ad service's consent pop-up, then hides the parent
 * object once that promise resolves.
 */
using AlreNor.Services.ExternalServices.Ads;
using UnityEngine;
using UnityEngine.UI;

public class GDPRButton : MonoBehaviour
{
  private Button button;

  private void Start()
  {
    this.button = GetComponent<Button>();

    this.button.onClick.AddListener(() => 
    {
      AdsCenter.Instance.ShowGDPRPopUp (true, "settings").Then(res =>
	  {
        this.transform.parent.gameObject.SetActive(false);
      });
    });
  }
}
