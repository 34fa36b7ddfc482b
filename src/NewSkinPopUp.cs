/*
 * Shows a newly unlocked skin, pauses the game and returns a promise that resolves true if the
 * player equips it and false if they reject it. Show records the prior game state and the skin;
 * Hide restores that state, resolves the promise and plays the hide animation. Equipping also
 * selects the skin in the shop and opens its page.
 */
using SausageFlip;
using UnityEngine;
using UnityEngine.UI;
using RSG;
using System.Collections;
using CleverTap.Utilities;
using AlreNor.Libs;
using AlreNor.Services.Security;
using AlreNor.Services.CustomUserData;

#pragma warning disable 1998

public class NewSkinPopUp : MonoBehaviour
{
  private static readonly int HideHash = Animator.StringToHash("Hide");
  private Promise<bool> prm;

  public SkinPreview skinPreview;
  public Image TVBackground;

  public Button equipButton;
  public Button rejectButton;

  new private Animator animator;

  private PhysicsSkin skin;

  private GameController.GameState previousState;

  public void Awake()
  {
    animator = GetComponent<Animator>();

    rejectButton.onClick.AddListener(() =>
    {
      Hide(false);
    });

    equipButton.onClick.AddListener(OnEquipClicked);
  }

  public Promise<bool> Show(PhysicsSkin skin)
  {
    // Only one pending prompt at a time; a second Show gets a rejected promise and leaves the
    // current one untouched.
    if (prm != null && prm.CurState == PromiseState.Pending)
    {
      return Promise<bool>.Rejected(new System.Exception("Already showing")) as Promise<bool>;
    }

    this.previousState = GameController.state;
    GameController.state = GameController.GameState.Paused;

    this.skin = skin;
    
    this.ShowSkin(skin);

    prm = new Promise<bool>();

    return prm;
  }

  void ShowSkin(PhysicsSkin skin) 
  {
    MyPlayerSkinScriptable scriptable = skin.GetScriptable() as MyPlayerSkinScriptable;
    TVBackground.color = scriptable.packagingColor;

    skinPreview.InstantiatePreview(skin, true);
    gameObject.SetActive(true);
  }

  public void Hide(bool clickedEquip)
  {
    // A second tap during the hide animation finds prm cleared and does nothing.
    if (prm == null) return;

    GameController.state = this.previousState;

    // Resolves before clearing.
    prm.Resolve(clickedEquip);
    StartCoroutine(HideRoutine());
    prm = null;
  }

  public void OnEquipClicked()
  {
    // Hide runs first, so the previous state is back and the promise has resolved true before the
    // skin is selected and the shop opens.
    Hide(true);

    SerializedSingleton<Shop.ShopManager<PhysicsPlayerCell, PhysicsSkin>>.Instance.SelectSkin(skin);

    SausageFlip.Singleton<UIController>.instance.ShowShop(skin.GetPageIndex());
  }

  IEnumerator HideRoutine()
  {
    animator.SetTrigger(HideHash);
    // Realtime wait, so the delay still passes while the time scale is zero.
    yield return new WaitForSecondsRealtime(0.5f);
    gameObject.SetActive(false);
  }
}
