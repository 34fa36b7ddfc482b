/*
 * Shop cell for MySkin. Clicking the selected skin closes the shop, and a locked rewarded skin is
 * unlocked by watching an ad; selection results are only logged.
 */
using Shop;
using UnityEngine;
using SausageFlip;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using AlreNor.Services.MetaGame.Achievements;
using AlreNor.Services.Security;
using AlreNor.Services.ExternalServices.Ads;
using UnityEngine.UI;
using AlreNor.Libs.JSON;

public class MyPlayerCell : PlayerCell<MyPlayerCell, MySkin> {
	public Text skinName;

	public MyPlayerCell() { }

	public override void OnSelectedClicked() {
		SausageFlip.Singleton<UIController>.instance.HideShop();
		Debug.LogWarning("Selected skin clicked");
	}

	public override void OnSelected(Skin<MyPlayerCell, MySkin> s, string error) {
		if (s == null) {
			Debug.LogError(error);
		} else {
			Debug.LogWarning("Selected skin: "+s.name);
		}
	}

	/// <summary>
	/// Only Rewarded skins react. A null action token means nothing is granted. Otherwise the watch
	/// is recorded and Activate marks the skin selected locally, without the
	/// ShopController.ActivateProduct call that Skin.Select makes.
	/// </summary>
	public override void OnLockedClicked(Skin<MyPlayerCell, MySkin> s) {
		if (s.GetType() == SkinType.Rewarded) {
			AdsCenter.Instance.DisplayRewarded("unlock skin shop").Then(actionToken => {
				if (actionToken == null) {
					Debug.LogError("No action token for rewarded unlock skin");
					return;
				} // otherwise action isn't valid
				s.MarkRewardedWatched().Then(reward => {
					s.Activate();
				}).Catch(err => {
					Debug.LogError("Couldn't mark rewarded as watched on skin "+ skin.product.Name);
					Debug.LogError(err.Message);
				});
			});
		}
	}

	public override void UpdateRewardedLoadingUI(bool loading) {

	}

	public override void UpdateUI() {
		base.UpdateUI();
		skinName.text = skin.product.Name;
	}
}
