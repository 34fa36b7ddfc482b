/*
 * Concrete skin shop. Start begins shop loading and achievement loading side by side, then fills
 * and refreshes the shop once both report ready.
 */
using AlreNor.Libs.JSON;
using Shell.Tools.Extensions;
using UnityEngine;
using Sirenix.OdinInspector;
using AlreNor.Services.MetaGame.Shop;
using UnityEngine.UI;
using AlreNor.Services.MetaGame.Achievements;

public class MyShopManager : Shop.ShopManager<MyPlayerCell, MySkin> {
	private void Start() {
		Init(() => {
			Debug.LogWarning("Shop done loading!");
			Debug.Log(selected.GetScriptable().name);
		});
		AchievementManager.Instance.Init();
		this.Wait(() => {
			return IsReady() && AchievementManager.Instance.isReady();
		}, () => {
			FillShop();
			UpdateShopUI();
		});
	}


	public void Test() {

	}

	/// <summary>
	/// Fires one unlock per skin at no currency cost, without waiting on the results or refreshing
	/// the UI.
	/// </summary>
	public void UnlockAllSkins() {
		foreach (var s in skins) {
			ShopController.UnlockShopProduct(CategoryName, s.product.ProductId, 1, CURRENCY.NONE);
		}
	}
}
