/*
 * Shop cell for PhysicsSkin with a rewarded-ad indicator: a spinner shows until an ad is ready,
 * then an ad icon replaces it. Clicking a locked skin plays an ad, shows a preview or opens the
 * no-ads pop-up, depending on its type. A successful selection also shows a preview through the
 * PhysicsShopManager instance.
 */
using AlreNor.Services.ExternalServices.Ads;
using AlreNor.Services.Security;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using Shop;
using SausageFlip;
using AlreNor.Libs.JSON;
using AlreNor.Services.DevTools.Event;
using AlreNor.Services.MetaGame.Shop;

public class PhysicsPlayerCell : PlayerCell<PhysicsPlayerCell, PhysicsSkin> {
	public Text skinName;
	public GameObject loading;
	public GameObject rewardedIcon;
	public Button button;

	ComponentListenerRef listenerRef;

	public PhysicsPlayerCell() { }

	/// <summary>
	/// Only cells for unowned rewarded skins subscribe to ad availability changes, and listenerRef
	/// ties that subscription to this GameObject.
	/// </summary>
	public void Awake() {
		listenerRef = this.gameObject.AddComponent<ComponentListenerRef>();
		if (skin.GetType() == SkinType.Rewarded && skin.product.IsOwned == false) {
			EventDispatcher.Listen<bool>(listenerRef, "RewardedVideoAvailability", UpdateRewardedLoadingUI);
		}
	}

	/// <summary>
	/// Reads the current ad state on each enable rather than waiting for the next availability
	/// event.
	/// </summary>
	void OnEnable() {
		if (skin.GetType() != SkinType.Rewarded) return;
		UpdateRewardedLoadingUI(AdsCenter.Instance.IsRewardedReady);
	}

	public override void OnSelectedClicked() {
		SausageFlip.Singleton<UIController>.instance.HideShop();
	}

	public override void OnSelected(Skin<PhysicsPlayerCell, PhysicsSkin> s, string error) {
		if (s == null) {
			Debug.LogError(error);
			return;
		}
		var shopManager = SerializedSingleton<ShopManager<PhysicsPlayerCell, PhysicsSkin>>.Instance as PhysicsShopManager;
		
		shopManager.skinPreview.InstantiatePreview(s as PhysicsSkin, s.product.IsOwned);
	}

	/// <summary>
	/// GetType returns a single value, so at most one branch runs. Rewarded: after a completed ad
	/// the watch is recorded and the skin is selected, while a null token grants nothing. None:
	/// shows a preview with the ownership flag. Custom1: opens the no-ads pop-up.
	/// </summary>
	public override void OnLockedClicked(Skin<PhysicsPlayerCell, PhysicsSkin> s) {
		if (s.GetType() == SkinType.Rewarded) {
			SausageFlip.Singleton<AdsController>.instance.DisplayRewarded("unlock skin shop").Then(actionToken => {
				if (actionToken == null) {
					Debug.LogError("No action token for rewarded unlock skin");
					return;
				} // otherwise action isn't valid
				s.MarkRewardedWatched().Then(reward => {
					return s.Select();
				}).Catch(err => {
					Debug.LogError("Couldn't mark rewarded as watched on skin "+ skin.product.Name);
					Debug.LogError(err.Message);
				});
			});
		}
		if (s.GetType() == SkinType.None) {
			var shopManager = SerializedSingleton<ShopManager<PhysicsPlayerCell, PhysicsSkin>>.Instance as PhysicsShopManager;
			shopManager.skinPreview.InstantiatePreview(s as PhysicsSkin, s.product.IsOwned);
		}
		if (s.GetType() == SkinType.Custom1) {
			//show noads pop up
			SausageFlip.Singleton<UIController>.instance.ShowNoAdsPopUp();
		}
	}

	/// <summary>
	/// Passing true hides the spinner and shows the ad icon; passing false does the opposite.
	/// </summary>
	public override void UpdateRewardedLoadingUI(bool loaded) {
		loading.SetActive(!loaded);
		rewardedIcon.SetActive(loaded);
	}

	public override void UpdateUI() {
		base.UpdateUI();
		if (skinName != null) {
			skinName.text = skin.product.Name;
		}
	}
}
