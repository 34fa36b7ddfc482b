/*
 * Generic singleton that loads a shop category, turns its products into skins, tracks the selected
 * skin and builds one cell per skin. Init fetches the category and then the active product, stores
 * the skins, and selects either that product or the default. IsReady turns true once this and each
 * skin's own loading finish, and FillShop needs skins to be set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AlreNor.Libs.JSON;
using AlreNor.Services.MetaGame.Achievements.Model;
using AlreNor.Services.MetaGame.Shop;
using RSG;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;


namespace Shop {
	public abstract partial class ShopManager<TCell, TSkin> : SerializedSingleton<ShopManager<TCell, TSkin>> where TCell : PlayerCell<TCell, TSkin> where TSkin : Skin<TCell, TSkin>, new() {
		[HideInInspector]
		public bool filled;

		[Header("Shop vars")]
		public string CategoryName = "skins";
		public string DefaultSkinName = "basic";

		[Header("Refs")]
		public PlayerCell<TCell, TSkin> playerCellPrefab;
		public Dictionary<SkinType, Transform> playerCellHolder;
		public Text nbUnlockedText;
		public HorizontalScrollSnap shopScrollView;

		[Header("Title")]
		public Text titleText;
		public string[] titleTextValuesPerPage;
		public List<PlayerSkinScriptable> SkinScriptables;

		[Header("MISC")]
		public Text descriptionText;

		[ShowInInspector, ReadOnly]
		public Skin<TCell, TSkin> selected { get; private set; }

		public Skin<TCell, TSkin> previewSkin { get; private set; }

		public ShopCatalogue catalogue { get; private set; }
		public ShopCategory category { get; private set; }

		[ShowInInspector]
		public List<Skin<TCell, TSkin>> skins { get; private set; }

		/// <summary>
		/// Zero also stands for "not counted", so a shop with no owned skins recounts on every
		/// read; UpdateShopUI clears it so each refresh counts later unlocks.
		/// </summary>
		int _nbUnlocked;
		public int nbUnlocked {
			get {
				if (_nbUnlocked == 0) {
					_nbUnlocked = 0;
					foreach (var skin in skins) {
						if (skin.product.IsOwned) {
							_nbUnlocked++;
						}
					}
				}
				return _nbUnlocked;
			}
		}
		public int JumpOnPage { get; set; }

		/// <summary>
		/// The callback a runs after skins are stored and a selection request has started, not
		/// after that request completes. titleTextValuesPerPage needs an entry for every page index
		/// the scroll view reports.
		/// </summary>
		public void Init(Action a = null) {
			JumpOnPage = -1;
			selected = null;
			previewSkin = null;
			ShopController.GetCategory(CategoryName).Then(shopCategory => {
				category = shopCategory;
				UpdateSkins(a);
			});
			if (titleText != null) {
				UpdatePageTitle(0);
				shopScrollView.OnSelectionPageChangedEvent.AddListener(UpdatePageTitle);
			}
		}

		public Skin<TCell, TSkin> GetSkinWithId(string id) {
			foreach (var skin in skins) {
				if (skin.product.ProductId == id) {
					return skin;
				}
			}
			return null;
		}

		/// <summary>
		/// Resolves false instead of rejecting when no skin has that id.
		/// </summary>
		public IPromise<bool> SelectSkinWithId(string str) {
			var t = GetSkinWithId(str);
			if (t != null) {
				return SelectSkin(t);
			} else {
				return Promise<bool>.Resolved(false);
			}
		}

		public IPromise<bool> SelectSkin(ShopProduct p) {
			var skin = GetSkinWithId(p.ProductId);
			if (skin != null) {
				return SelectSkin(skin);
			}
			return Promise<bool>.Resolved(false);
		}

		public IPromise<bool> SelectSkin(Skin<TCell, TSkin> s) {
			return s.Select();
		}

		/// <summary>
		/// Ignores null and the current id, so the two calls Skin.Select makes for one skin refresh
		/// the UI only once.
		/// </summary>
		public void SetSelected(Skin<TCell, TSkin> s) {
			if (s != null) {
				if (selected == null || s.product.ProductId != selected.product.ProductId) {
					selected = s;
					UpdateShopUI();
				}
			}
		}

		/// <summary>
		/// Runs once per manager. Skins are sorted by product Order, and None skins get no cell.
		/// Every other type needs a holder in playerCellHolder, or the lookup throws.
		/// </summary>
		public void FillShop() {
			if (filled) return;
			skins.Sort();
			foreach (var asset in skins) {
				var t = asset.GetType();
				if (t == SkinType.None) continue;//basic
				var cat = playerCellHolder[t];
				var playerCell = Instantiate(playerCellPrefab, Vector3.zero, Quaternion.identity, cat);
				// A large index places each new cell after the existing children, which keeps the
				// sorted order.
				playerCell.transform.SetSiblingIndex(999);
				playerCell.skin = asset;
				asset.cell = playerCell;
				playerCell.UpdateUI();
			}
			filled = true;
		}

		/// <summary>
		/// Each product becomes a TSkin, and Instantiate starts that skin's own loading. skins is
		/// assigned only once the active product is known, so IsReady stays false until then. If
		/// that request fails, the default skin is selected.
		/// </summary>
		void UpdateSkins(Action a = null) {
			var updatedSkins = new List<Skin<TCell, TSkin>>();
			foreach (var p in category.Products.Values) {
				var s = new TSkin();
				s.Instantiate(p);
				updatedSkins.Add(s);
			}

			ShopController.GetCategoryActivated(CategoryName).Then(product => {
				skins = updatedSkins;
				if (product == null) {
					SelectDefault();
				} else {
					SelectSkin(product);
				}
				if (a != null) a();
			}).Catch(err => {
				skins = updatedSkins;
				SelectDefault();
				if (a != null) a();
			});
		}

		IEnumerator InitSkins(List<Skin<TCell, TSkin>> l) {
			for (int i = 0; i < l.Count; i++) { //Show progressively thanks to that coroutine
				l[i].Init();
				yield return null;
			}
		}

		/// <summary>
		/// False until skins is non-empty, one skin is selected, and every skin has its asset and a
		/// finished achievement lookup.
		/// </summary>
		public bool IsReady() {
			if (skins == null || skins.Count <= 0 ||selected == null) return false;
			foreach(var skin in skins) {
				if (!skin.IsReady()) return false;
			}
			return true;
		}

		void UpdatePageTitle(int index) {
			titleText.text = titleTextValuesPerPage[index];
		}

		/// <summary>
		/// DefaultSkinName doubles as the default product id, and the product is unlocked at no
		/// cost before it is selected.
		/// </summary>
		void SelectDefault() {
			Debug.Log("Selecting default");
			ShopController.UnlockShopProduct(CategoryName, DefaultSkinName, 1, CURRENCY.NONE).Then(product=> {
				SelectSkinWithId(DefaultSkinName);
			}).Catch(Debug.LogError);
		}
	}
}
