/*
 * Wraps one shop product as a skin. Instantiate stores the product and starts loading the matching
 * asset, the sprite and the achievement threshold, and IsReady checks these. Select asks
 * ShopController to activate the product. Activate then marks the skin selected on the ShopManager
 * singleton and calls the subclass hook, using a coroutine on that manager to wait until product
 * and asset are set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Shell;
using AlreNor.Services.MetaGame.Shop;
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using AlreNor.Services.DevTools;
using AlreNor.Services.ExternalServices.Ads;
using AlreNor.Services.MetaGame.Achievements.Model;
using AlreNor.Services.MetaGame.Achievements;
using AlreNor.Libs.JSON;
using AlreNor.Services.Security;
using RSG;

namespace Shop {
	[System.Serializable]
	public abstract class Skin<TCell, TSkin> : IComparable<Skin<TCell, TSkin>> where TCell : PlayerCell<TCell, TSkin> where TSkin : Skin<TCell, TSkin>, new() {
		public string name;
		public ShopProduct product;
		public Sprite img;

		public PlayerCell<TCell, TSkin> cell;
		public AchievementThreshold achievement { get; private set; }

		PlayerSkinScriptable scriptable;
		bool achievementFetched;

		public Skin() { }
		public Skin(ShopProduct p) {
			Instantiate(p);
		}

		public void Instantiate(ShopProduct p) {
			product = p;
			name = p.ProductId;
			Init();
		}

		/// <summary>
		/// The lookup counts as done even on failure, so a skin without an achievement still
		/// becomes ready, with achievement left null.
		/// </summary>
		public void Init() {
			SetScriptable();
			
			GetImage();

			product.GetAchievementThreshold(false).Then(a => {
				achievementFetched = true;
				achievement = a;
			}).Catch(err => {
				achievementFetched = true;
			});
		}

		public bool IsReady() {
			if (product == null) {
				Debug.LogWarning("Product null for "+name);
			}
			if (scriptable == null) {
				Debug.LogWarning("Scriptable null for "+name);
			}
			return product != null && scriptable != null && achievementFetched;
		}

		public PlayerSkinScriptable GetScriptable() {
			return scriptable;
		}

		/// <summary>
		/// Resolves true only after ShopController.ActivateProduct succeeds and OnActivate calls
		/// back. It rejects on a missing asset or an activation error, and never resolves false.
		/// </summary>
		public IPromise<bool> Select() {
			var prm = new Promise<bool>();
			// Init found no matching scriptable, and the wait below would never end.
			if (scriptable == null) {
				prm.Reject(new Exception("Scriptable not ready for " + product.ProductId));
				return prm;
			}
			WaitForInit(() => {
				if (scriptable == null) {
					prm.Reject(new Exception("Scriptable not ready for " + product.ProductId));
					return;
				}
				ShopController.ActivateProduct(product).Then(p => {
					Activate(() => {
						SerializedSingleton<ShopManager<TCell, TSkin>>.Instance.SetSelected(this);
						prm.Resolve(true);
					});
				}).Catch(err => {
					Debug.LogError("Skin select error: "+err);
					prm.Reject(err);
				});
			});
			return prm;
		}

		/// <summary>
		/// Selection is recorded before OnActivate runs. Without an asset the hook runs at once,
		/// since WaitForInit would never finish.
		/// </summary>
		public void Activate(Action a = null) {
			SerializedSingleton<ShopManager<TCell, TSkin>>.Instance.SetSelected(this);
			if (scriptable == null) {
				OnActivate(a);
				return;
			}
			WaitForInit(() => {
				OnActivate(a);
			});
		}
		public abstract void OnActivate(Action a = null);
		public abstract SkinType GetType();
		public abstract int GetPageIndex();

		/// <summary>
		/// After the first successful download, later calls resolve at once with the same sprite;
		/// failures are not cached.
		/// </summary>
		public IPromise<Sprite> GetImage() {
			if (img != null) return Promise<Sprite>.Resolved(img);
			var prm = new Promise<Sprite>();
			Media.GetSprite(product.IconURL).Then(s => {
				img = s;
				prm.Resolve(s);
			}).Catch(err => {
				prm.Reject(err);
			});
			return prm;
		}

		public string GetDescription() {
			if (achievement == null) {
				if (product.ProductId == SerializedSingleton<ShopManager<TCell, TSkin>>.Instance.DefaultSkinName) return "The original";
				return string.Empty;
			}
			return achievement.Description;
		}

		public int GetThreshold() {
			if (achievement == null) {
				return -1;
			}
			return achievement.ThresholdValue;
		}

		public int GetThresholdUserValue() {
			if (achievement == null) {
				return -1;
			}
			return achievement.Achievement.UserValue;
		}

		/// <summary>
		/// For example, threshold 10 and user value 3 give 7, and -1 means there is no achievement.
		/// </summary>
		public int GetRemainingThreshold() {
			if (achievement == null) {
				return -1;
			}
			return achievement.ThresholdValue - achievement.Achievement.UserValue;
		}

		/// <summary>
		/// Rejects skins with no achievement or with the levels achievement. Otherwise it adds 1 to
		/// that achievement's user value and claims, using the product id when the achievement id
		/// is null.
		/// </summary>
		public IPromise<AchievementReward> MarkRewardedWatched() {
			Debug.Log(achievement);
			if (achievement != null) Debug.Log(achievement.Achievement);
			if (achievement == null || achievement.Achievement == null || achievement.Achievement.Id == "levels") { // Not supported yet
				return Promise<AchievementReward>.Rejected(new Exception("Not a rewarded skin"));
			}
			return AchievementsController.IncrementUserValueAndClaim(achievement.Achievement.Id ?? product.ProductId, 1);
		}

		void WaitForInit(Action a) {
			SerializedSingleton<ShopManager<TCell, TSkin>>.Instance.StartCoroutine(SubWaitForInit(a));
		}

		/// <summary>
		/// Checks once per frame and never stops if either value stays null.
		/// </summary>
		IEnumerator SubWaitForInit(Action a) {
			while (product == null || scriptable == null) {
				yield return null;
			}
			a();
		}

		/// <summary>
		/// The first asset whose name matches the product id, ignoring case, wins. If none matches,
		/// scriptable stays null and the skin is never ready.
		/// </summary>
		void SetScriptable() {
			var inst = SerializedSingleton<ShopManager<TCell, TSkin>>.Instance;
			foreach (var s in inst.SkinScriptables) {
				if (s.name.ToLower() == product.ProductId.ToLower()) {
					scriptable = s;
					return;
				}
			}
		}

		#region IComparable

		/// <summary>
		/// Orders by product Order ascending, which FillShop's sort uses.
		/// </summary>
		public int CompareTo(Skin<TCell, TSkin> other) {
			return product.Order.CompareTo(other.product.Order);
		}
		
		#endregion
	}
}
