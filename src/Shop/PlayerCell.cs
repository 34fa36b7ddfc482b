/*
 * Base shop cell. It shows one status object per Mode, chosen by whether the skin is selected,
 * owned, or locked and of which type. It fills the status texts with achievement progress and
 * loads the skin sprite. Clicks go to Select, which hands off to the subclass hooks.
 */
using System;
using System.Collections.Generic;
using AlreNor.Libs.JSON;
using AlreNor.Services.DevTools.Event;
using AlreNor.Services.ExternalServices.Ads;
using AlreNor.Services.GameTools.FeedbackHaptic;
using AlreNor.Services.MetaGame.Achievements;
using AlreNor.Services.MetaGame.Achievements.Model;
using AlreNor.Services.MetaGame.Shop;
using AlreNor.Services.Security;
using RSG;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using SausageFlip;


namespace Shop {
	public abstract class PlayerCell<TCell, TSkin> : SerializedMonoBehaviour where TCell : PlayerCell<TCell, TSkin> where TSkin : Skin<TCell, TSkin>, new() {

		public class ObjAndTextRefs {
			public GameObject go;
			public Text text;
			public string str;
		}

		/// <summary>
		/// UpdateUI casts SkinType to Mode by number, so each locked entry answers to the SkinType
		/// with the same underlying value.
		/// </summary>
		public enum Mode {
			LockedBasic = 0,
			LockedRewarded = 1,
			LockedSocial = 2,
			LockedPremium = 3,
			LockedCustom1 = 4,
			LockedCustom2 = 5,
			LockedCustom3 = 6,
			LockedCustom4 = 7,
			LockedCustom5 = 8,
			LockedCustom6 = 9,
			LockedCustom7 = 10,
			LockedCustom8 = 11,
			LockedCustom9 = 12,
			Unlocked = 13,
			Selected = 14,
		}

		[Header("Refs")]
		public Dictionary<Mode, ObjAndTextRefs> StatusesAccordingToMode;

		[Header("General")]
		public List<Image> playerImg;

		public Skin<TCell, TSkin> skin;

		bool imageSet;

		public void Start() {
			imageSet = false;
			UpdateUI();
		}

		/// <summary>
		/// Priority runs selected, then owned, then lock type, and a not-owned skin of type None
		/// leaves the mode unchanged. Once GetImage first resolves, imageSet stops later calls from
		/// fetching the sprite again.
		/// </summary>
		public virtual void UpdateUI() {
			if (SerializedSingleton<ShopManager<TCell, TSkin>>.Instance.selected != null && SerializedSingleton<ShopManager<TCell, TSkin>>.Instance.selected.product.ProductId == skin.product.ProductId) {
				SetMode(Mode.Selected);
			} else if (skin.product.IsOwned) {
				SetMode(Mode.Unlocked);
			} else {
				var ct = skin.GetType();
				if (ct != SkinType.None) {
					SetMode((Mode)ct);
				}
			}
			if (imageSet) return;
			if (skin.img == null && skin.GetScriptable() != null) {
				foreach (var image in playerImg) {
					image.sprite = skin.img;
				};
			}
			skin.GetImage().Then(s => {
				foreach (var image in playerImg) {
					image.sprite = s;
				};
				imageSet = true;
			});
		}

		/// <summary>
		/// Routes a click. The current selection goes to OnSelectedClicked and an unowned skin goes
		/// to OnLockedClicked. An owned skin is selected, followed by success or failure haptics,
		/// and then OnSelected receives either the skin or the error message.
		/// </summary>
		public void Select() {
			if (SerializedSingleton<ShopManager<TCell, TSkin>>.Instance.selected.product.ProductId == skin.product.ProductId) {
				OnSelectedClicked();
			} else if (skin.product.IsOwned == false) {
				OnLockedClicked(skin);
			} else {
				skin.Select().Then(b => {
					FeedbackHapticHandler.Trigger(b ? FeedbackHapticType.Success : FeedbackHapticType.Failure);
					OnSelected(skin, null);
				}).Catch(err => {
					Debug.LogError(err);
					FeedbackHapticHandler.Trigger(FeedbackHapticType.Failure);
					OnSelected(null, err.Message);
				});
			}
		}

		public abstract void OnSelectedClicked();
		public abstract void OnSelected(Skin<TCell, TSkin> s, string error);
		public abstract void OnLockedClicked(Skin<TCell, TSkin> s);

		public abstract void UpdateRewardedLoadingUI(bool loading);

		[Button]
		void SetRewardedReady(bool loading) {
			UpdateRewardedLoadingUI(loading);
		}

		/// <summary>
		/// Every mapped mode's object is toggled, and the current mode comes last, so a GameObject
		/// shared by two modes ends up active. Each text fills {0} with the threshold, {1} with the
		/// remaining amount and {2} with the user value. For example, "{2}/{0}" with value 3 and
		/// threshold 10 gives "3/10", and with no achievement all three become -1.
		/// </summary>
		void SetMode(Mode m) {
			Action<Mode> setActive = k => {
				if (!StatusesAccordingToMode.ContainsKey(k)) {
					Debug.LogWarning("Forgot to reference status for "+k);
					return;
				}
				var c = StatusesAccordingToMode[k];
				var b = m == k;
				if (c.go) c.go.SetActive(b);
				if (c.text) {
					c.text.text = c.str.Replace("{0}", skin.GetThreshold().ToString()).
										Replace("{1}", skin.GetRemainingThreshold().ToString()).
										Replace("{2}", skin.GetThresholdUserValue().ToString());
				}
			};

			foreach(var k in StatusesAccordingToMode.Keys) {
				if (k == m) continue;
				setActive(k);
			}
			setActive(m);
		}
	}
}
