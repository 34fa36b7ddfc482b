using System.Collections.Generic;
using SausageFlip;
using Shop;
using UnityEngine;
using UnityEngine.UI;
using RSG;
using System.Collections;
using AlreNor.Services.ExternalServices.Ads;

/// <summary>
/// Offers a random locked rewarded skin for a rewarded ad, every @callAmount calls.
/// </summary>
public class FreeSkinPopUp : MonoBehaviour
{
  #region Constants

  private static readonly int HideHash = Animator.StringToHash("Hide");

  #endregion

  #region References

  private Animator animator;

  public SkinPreview skinPreview;
  public Button getButton;
  public Button rejectButton;

  #endregion

  #region Properties

  public int callAmount = 0;

  private int amountCalled = 0;

  private PhysicsSkin skin;

  private GameController.GameState previousState;

  private Promise<bool> prm;

  #endregion

  #region Unity methods

  public void Awake()
  {
    this.animator = this.GetComponent<Animator>();

    this.getButton.onClick.AddListener(this.OnGetClicked);

    this.rejectButton.onClick.AddListener(() =>
    {
      this.Hide(false);
    });
  }

  #endregion

  #region public methods

  /// <summary>
  /// Shows the pop up with a random locked rewarded skin.
  /// Rejects when not yet due, when every rewarded skin is owned or when no rewarded ad is ready.
  /// </summary>
  /// <returns>A promise resolved on hide, true if the user clicked "Get".</returns>
  public Promise<bool> TryShow()
  {
    this.amountCalled++;

    if (this.amountCalled < this.callAmount)
    {
      return (Promise<bool>.Rejected(new System.Exception("Not ready")) as Promise<bool>);
    }

    if (this.prm != null && this.prm.CurState == PromiseState.Pending)
    {
      return (Promise<bool>.Rejected(new System.Exception("Already showing")) as Promise<bool>);
    }

    var locked = new List<Skin<PhysicsPlayerCell, PhysicsSkin>>();
    foreach (var s in ShopManager<PhysicsPlayerCell, PhysicsSkin>.Instance.skins)
    {
      if (s.GetType() == SkinType.Rewarded && !s.product.IsOwned) locked.Add(s);
    }

    if (locked.Count == 0)
    {
      return (Promise<bool>.Rejected(new System.Exception("No skin left")) as Promise<bool>);
    }

    if (!AdsCenter.Instance.IsRewardedReady)
    {
      return (Promise<bool>.Rejected(new System.Exception("No rewarded ad ready")) as Promise<bool>);
    }

    this.skin = locked[Random.Range(0, locked.Count)] as PhysicsSkin;
    this.skinPreview.InstantiatePreview(this.skin, true);
    this.gameObject.SetActive(true);

    this.previousState = GameController.state;
    GameController.state = GameController.GameState.Paused;

    this.prm = new Promise<bool>();
    this.amountCalled = 0;
    return this.prm;
  }

  /// <summary>
  /// Hides the pop up.
  /// </summary>
  /// <param name="clickedGet">If true, this pop up was hid because user clicked on "Get".</param>
  public void Hide(bool clickedGet)
  {
    GameController.state = this.previousState;

    this.prm.Resolve(clickedGet);
    StartCoroutine(this.HideRoutine());
    this.prm = null;
  }

  #endregion

  /// <summary>
  /// Plays a rewarded ad; once credited, the skin is unlocked and selected.
  /// </summary>
  private void OnGetClicked()
  {
    var offered = this.skin;
    this.Hide(true);

    SausageFlip.Singleton<AdsController>.instance.DisplayRewarded("free skin").Then(actionToken =>
    {
      if (actionToken == null)
      {
        Debug.LogError("No action token for rewarded free skin");
        return;
      }
      offered.MarkRewardedWatched().Then(reward =>
      {
        return offered.Select();
      }).Catch(err =>
      {
        Debug.LogError("Couldn't mark rewarded as watched on skin " + offered.product.Name);
        Debug.LogError(err.Message);
      });
    });
  }

  private IEnumerator HideRoutine()
  {
    this.animator.SetTrigger(HideHash);
    yield return new WaitForSecondsRealtime(0.5f);
    this.gameObject.SetActive(false);
  }
}
