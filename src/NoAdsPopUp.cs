using SausageFlip;
using UnityEngine;
using UnityEngine.UI;
using RSG;
using System.Collections;

/// <summary>
/// Ad-removal offer. It hides the main camera and the game UI while a world scene is shown.
/// </summary>
public class NoAdsPopUp : MonoBehaviour
{
  #region Constants

  private static readonly int HideHash = Animator.StringToHash("Hide");

  #endregion

  #region References

  new private Animator animator;

  public GameObject worldObject;
  private Camera mainCamera;
  public GameObject gameUI;

  #endregion

  #region Properties

  public int callAmount = 0;
  public Button buyButton;
  public Button rejectButton;

  private int amountCalled = 0;

  private GameController.GameState previousState;

  public bool isShown = false;

  private Promise<bool> prm;

  #endregion

  #region Unity methods
  
  public void Awake()
  {
    this.animator = this.GetComponent<Animator>();

    this.buyButton.onClick.AddListener(SausageFlip.Singleton<AdsController>.instance.TryBuyNoAds);

    this.rejectButton.onClick.AddListener(() =>
    {
      this.Hide(false);
    });

    this.mainCamera = Camera.main;
  }

  #endregion

  #region public methods

  /// <summary>
  /// Tries to show the pop up.
  /// Only shows it after @callAmount times called.
  /// </summary>
  /// <returns>A promise</returns>
  public Promise<bool> TryShow()
  {
    // TryShow counts calls: with callAmount 3 the first two calls are rejected and the third
    // shows. Show sets the count back to 0.
    this.amountCalled++;
    
    if (this.amountCalled < this.callAmount)
    {
      return (Promise<bool>.Rejected(new System.Exception("Not ready")) as Promise<bool>);
    }

    return this.Show();
  }

  /// <summary>
  /// Shows the pop up and returns a promise on pop up resolved.
  /// </summary>
  /// <returns>A promise</returns>
  public Promise<bool> Show()
  {
		// Never shown after ad removal has been bought.
		if (AdsController.HasNoAds())
    {
      return (Promise<bool>.Rejected(new System.Exception("Already purchased")) as Promise<bool>);
    }
    
    if (this.prm != null && this.prm.CurState == PromiseState.Pending)
    {
      return (Promise<bool>.Rejected(new System.Exception("Already showing")) as Promise<bool>);
    }

    this.gameObject.SetActive(true);
    
    StartCoroutine(ShowRoutine());
    
    // State is saved after the show routine starts; it runs 0.5 s later, after the state is
    // already Paused.
    this.previousState = GameController.state;
    GameController.state = GameController.GameState.Paused;
    this.isShown = true;

    this.prm = new Promise<bool>();
    this.amountCalled = 0;
    return this.prm;
  }

  /// <summary>
  /// Removes a call to @Show
  /// </summary>
  public void Delay()
  {
    // Cancels one counted call, so the offer comes one call later.
    this.amountCalled--;
  }

  /// <summary>
  /// Shows the pop up without promise.
  /// </summary>
  public void ShowNoPromise()
  {
    if (this.prm != null && this.prm.CurState == PromiseState.Pending)
    {
      return;
    }

    this.gameObject.SetActive(true);
    
    StartCoroutine(ShowRoutine());
    
    this.previousState = GameController.state;
    GameController.state = GameController.GameState.Paused;
    this.isShown = true;

    // Holds a pending promise so later Show calls are refused while it is open, even with no
    // caller waiting.
    this.prm = new Promise<bool>();
  }

  /// <summary>
  /// Coroutine called after showing.
  /// Useful for delayed setup after show animation.
  /// </summary>
  /// <returns>Wait for seconds.</returns>
  private IEnumerator ShowRoutine()
  {
    yield return new WaitForSecondsRealtime(0.5f);
    this.worldObject.SetActive(true);
    this.gameUI.SetActive(false);
    this.mainCamera.gameObject.SetActive(false);
  }

  /// <summary>
  /// Hides the pop up.
  /// </summary>
  /// <param name="clickedBuy">If true, this pop up was hid because user clicked on "Buy".</param>
  public void Hide(bool clickedBuy)
  {
    // Guards against a second Hide, because prm is null after the first one.
    if(!this.isShown)
    {
      return;
    }

    this.isShown = false;

    GameController.state = this.previousState;

    this.prm.Resolve(clickedBuy);
    StartCoroutine(this.HideRoutine());
    this.prm = null;
  }

  /// <summary>
  /// Routine called while hiding.
  /// Coroutine.
  /// </summary>
  /// <returns>Wait for seconds</returns>
  private IEnumerator HideRoutine()
  {
    animator.SetTrigger(HideHash);
    
    // The camera and game UI come back once the hide animation has played, and the object is
    // disabled 0.5 s later.
    yield return new WaitForSecondsRealtime(1f);

    this.worldObject.SetActive(false);
    this.mainCamera.gameObject.SetActive(true);
    this.gameUI.SetActive(true);
    
    yield return new WaitForSecondsRealtime(0.5f);

    this.gameObject.SetActive(false);
  }
  #endregion
}
