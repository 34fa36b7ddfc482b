/*
 * Runs the level loop by reacting to dispatcher events: a loaded save sets the level index and
 * theme, StartGame spawns that level, Finish saves progress and starts the end-of-level sequence,
 * and NextLevel or Loose clear the per-level flags before spawning or respawning with
 * interstitials. The static state is shared with the pop-ups, which set Paused and restore it
 * themselves. Each spawn also reports progress for achievements and may chain new-skin, free-skin
 * or no-ads pop-ups.
 */
using System.Collections;
using System.Collections.Generic;
using AlreNor.Services;
using AlreNor.Services.CustomUserData;
using AlreNor.Services.DevTools;
using AlreNor.Services.DevTools.Event;
using AlreNor.Services.ExternalServices.Ads;
using AlreNor.Services.ExternalServices.IAP;
using AlreNor.Services.MetaGame.Rating;
using AlreNor.Services.MetaGame.Shop;
using AlreNor.Services.Security;
using Rewired.Integration.UnityUI;
using RSG;
using SausageFlip;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

#pragma warning disable 1998

namespace SausageFlip
{
	public class GameController : Singleton<GameController>
	{
		public enum GameState
		{
			Home,
			InGame,
			EndGame,
			Paused,
			Shop,
			AdsTime
		}

		private ComponentListenerRef listenerRef;

		/// <summary>
		/// Read and overwritten directly by the pop-ups and by Update; being static, it belongs to
		/// the class rather than to an instance.
		/// </summary>
		public static GameState state;
		public static bool isFirstGame = true;

		private GameState previousState;

		private int currentLevelIndex;

		public int worldLength = 10;

		public int nbGames;

		/// <summary>
		/// Per-level flags cleared by ResetShownInfo; interShown and ratingShown block the
		/// free-skin chain, popupShown blocks the cross promo on player spawn.
		/// </summary>
		private bool interShown;

		private bool ratingShown;

		private bool noAdsShown = false;

		private bool popupShown;

		public override void Awake()
		{
			base.Awake();
			
			Application.targetFrameRate = 60;
			
			listenerRef = gameObject.AddComponent<ComponentListenerRef>();

			EventDispatcher.Listen<int>(listenerRef, "SaveLoaded", (index) =>
			{
				currentLevelIndex = index;

				// Integer division already floors, so FloorToInt only converts; index 23 with
				// worldLength 10 gives world 2, which wraps to theme 0 when there are 2 themes. A
				// worldLength of 0 throws here.
				int worldIndex = Mathf.FloorToInt(index / worldLength);
				worldIndex %= Singleton<ColorController>.instance.themes.Count;


				Theme theme = Singleton<ColorController>.instance.themes[worldIndex];
				Singleton<ColorController>.instance.SetTheme(theme);
			});

			EventDispatcher.Listen<bool>(listenerRef, "StartGame", (res) =>
			{
				Singleton<LevelController>.instance.SpawnLevel(currentLevelIndex);
			});

			EventDispatcher.Listen<GameObject>(listenerRef, "Finish", (finish) =>
			{
				state = GameState.EndGame;
				isFirstGame = false;

				// Increments currentLevelIndex before saving, so the save and the next spawn both
				// use the following level.
				Singleton<SaveController>.instance.SetLevelIndex(currentLevelIndex += 1);


				// The time scale is lowered here, which is why EndGameRoutine waits in real time.
				Singleton<TimeController>.instance.LerpTimeScale(0.05f, 2f);
				Singleton<CameraController>.instance.LerpSize(10, 2f);
				Singleton<CameraController>.instance.SetTargetsInfluence(1f, 1f, 0f);
				Singleton<CameraController>.instance.SetOffset(0f, 0f);

				Singleton<CameraController>.instance.Flash(1);

				StartCoroutine(EndGameRoutine());
			});

			EventDispatcher.Listen<List<GameObject>>(listenerRef, "LevelSpawned", (patterns) =>
			{
				// Sets the time scale back to 1 once patterns are spawned, undoing the slow motion
				// from Finish.
				Singleton<TimeController>.instance.SetTimeScale(1f);
			});

			EventDispatcher.Listen<int>(listenerRef, "SpawnLevel", (index) =>
			{
				int worldIndex = Mathf.FloorToInt(index / worldLength);
				worldIndex %= Singleton<ColorController>.instance.themes.Count;

				Theme theme = Singleton<ColorController>.instance.themes[worldIndex];
				Singleton<ColorController>.instance.SetTheme(theme);

				state = GameState.InGame;

				// Each returned product is a skin to unlock and show in its own pop-up; an empty
				// result shows nothing. A rejection falls through to the free-skin pop-up, and a
				// rejection of that to the no-ads pop-up.
				global::Singleton<AchievementManager>.Instance.SendAchievement("level_reached", index, true).Then((products) =>
				{
					if (products.Count > 0)
					{
						foreach (var skin in products)
						{
							EventDispatcher.Trigger("UnlockSkin", skin.Name);
							PhysicsSkin physicsSkin = SerializedSingleton<Shop.ShopManager<PhysicsPlayerCell, PhysicsSkin>>.Instance.GetSkinWithId(skin.ProductId) as PhysicsSkin;
							
							Singleton<TimeController>.instance.SetTimeScale(1f);

							Singleton<UIController>.instance.ShowNewSkinPopUp(physicsSkin).Then((res) =>
							{
								popupShown = true;
							});
						}
					}
				})
				.Catch((err) =>
				{
					// Skipped when an interstitial or rating was shown since the last reset.
					if (!interShown && !ratingShown)
					{
						Singleton<UIController>.instance.ShowFreeSkinPopUp().Then((res) =>
						{
							popupShown = true;
						}).Catch(error =>
						{
							Debug.Log("THERE DISPLAY");
							// The banner is hidden while the no-ads pop-up is open and redisplayed
							// through Sequence.Run after it resolves or fails, but only if it was
							// showing before.
							bool wasShowing = AdsCenter.Instance.IsShowingBanner;
							if (wasShowing)
							{
								AdsCenter.Instance.HideBanner();
							}

							// Show the ui
							Singleton<UIController>.instance.ShowNoAdsPopUp().Then((result) =>
							{
								Debug.Log("THEN DISPLAY");
								
								Sequence.Run(() =>
								{
									if (wasShowing)
									{
										AdsCenter.Instance.DisplayBanner();
									}
								}, 0.1f);
							}).Catch((noAdsError) =>
							{
								Debug.Log("CATCH DISPLAY");
								Debug.LogError(noAdsError);

								Sequence.Run(() =>
								{
									if (wasShowing)
									{
										AdsCenter.Instance.DisplayBanner();
									}
								}, 0.1f);
							});
				
						});
					}
				});
				// Example: once a level has been finished, spawning with currentLevelIndex 3, 6 or
				// 9 shows the cross promo.
				if (!isFirstGame && currentLevelIndex % 3 == 0)
				{
					Singleton<UIController>.instance.ShowCrossPromo();
				}
			});

			EventDispatcher.Listen<bool>(listenerRef, "NextLevel", (res) =>
			{
				// Reset the shown info
				ResetShownInfo();
				
				// Check for the interstitial
				if (AdsCenter.Instance.ShouldPlayInterstitial() && !AdsController.HasNoAds())
				{
					interShown = true;
					Singleton<AdsController>.instance.DisplayEndGameInterstitial();
				}

				// Spawns currentLevelIndex, which Finish has already advanced when NextLevel comes
				// from EndGameRoutine.
				Singleton<LevelController>.instance.DestroyLevel();
				Singleton<LevelController>.instance.SpawnLevel(currentLevelIndex);
			});

			EventDispatcher.Listen<string>(listenerRef, "Loose", (res) =>
			{
				// Reset the shown info
				ResetShownInfo();

				Singleton<LevelController>.instance.RespawnLevel();

				// AdsTime blocks PauseGame and the tap handling in Update while the interstitial
				// runs; either outcome returns to InGame.
				state = GameState.AdsTime;
				Singleton<AdsController>.instance.DisplayEndGameInterstitial().Then((_) =>
				{
					state = GameState.InGame;
				}).Catch(err =>
				{
					state = GameState.InGame;
				});
			});

			EventDispatcher.Listen<GameObject>(listenerRef, "SpawnPlayer", (gameObject) =>
			{
				Singleton<UIController>.instance.ShowInGameShopButton();
				
				// Counts every player spawn; with no ads bought and no pop-up since the last
				// reset, spawns 3, 6, 9 and so on show the cross promo.
				nbGames++;
				if (!AdsController.HasNoAds() && !noAdsShown && !popupShown && nbGames % 3 == 0 && nbGames > 0)
				{
					Singleton<UIController>.instance.ShowCrossPromo();
				}
			});
		}

		public void StartGame()
		{
			EventDispatcher.Trigger("StartGame", true);
			Singleton<CameraController>.instance.Flash(0.5f);
		}

		public void PauseGame()
		{
			// Only InGame can pause; the state is kept so ResumeGame can restore it.
			if (state != GameState.InGame) return;

			previousState = state;

			Singleton<UIController>.instance.ShowPause();
			if (previousState == GameState.InGame)
			{
				Singleton<UIController>.instance.HideInGame();
			}

			state = GameState.Paused;
			// Time scale 0 freezes gameplay until ResumeGame sets it back to 1.
			Singleton<TimeController>.instance.SetTimeScale(0f);
		}

		public void ResetShownInfo()
		{
			interShown = false;
			ratingShown = false;
			noAdsShown = false;
			popupShown = false;
		}

		public void ResumeGame()
		{
			// Only leaves Paused that PauseGame set, with its pause menu shown; other states, and
			// a pop-up's Paused, are left untouched.
			if (state != GameState.Paused || !Singleton<UIController>.instance.pauseMenu.activeSelf) return;
			
			state = previousState;

			Singleton<UIController>.instance.HidePause();
			if (state == GameState.InGame)
			{
				Singleton<UIController>.instance.ShowInGame();
			}

			Singleton<TimeController>.instance.SetTimeScale(1f);
		}

		public void SkipLevel()
		{
			// Time is frozen while the rewarded ad plays; every outcome below sets it back to 1.
			Singleton<TimeController>.instance.SetTimeScale(0f);
			
			Singleton<UIController>.instance.HideSkipButton();
			Singleton<AdsController>.instance.DisplayRewarded("skip classic")
				.Then(actionToken =>
				{
					if (actionToken == null) {
						Debug.LogError("No action token for rewarded skip");
						Singleton<TimeController>.instance.SetTimeScale(1f);

						return;
					}

					Singleton<TimeController>.instance.SetTimeScale(1f);
					// A non-null token counts as earned, and the level is completed through the
					// same Finish event as a normal finish.
					EventDispatcher.Trigger("Finish", gameObject);
				})
				.Catch(err =>
				{
					Singleton<TimeController>.instance.SetTimeScale(1f);
					Debug.LogError (err.Message);
				});
		}

		void OnApplicationPause(bool isPaused)
		{
			IronSource.Agent.onApplicationPause(isPaused);

			if (isPaused)
			{
				//handle pause/resume
				PauseGame();
			}
			else
			{
				ResumeGame();
			}
		}

		void OnApplicationQuit()
		{
			Singleton<ColorController>.instance.SetTheme(Singleton<ColorController>.instance.themes[0]);
		}

		/// <summary>
		/// Calling GoHome() with no argument resolves to this parameterless overload, not to the
		/// one with an optional callback.
		/// </summary>
		public void GoHome()
		{
			EventDispatcher.Trigger("ShowInGame", false);
			Singleton<TimeController>.instance.SetTimeScale(1f);

			// Banner state is read before the synchronous scene load, and the banner background is
			// reactivated through Sequence.Run if a banner was showing.
			bool wasShowingBanner = AdsCenter.Instance.IsShowingBanner;

			SceneManager.LoadScene(1);
			Sequence.Run(() =>
			{
				if (wasShowingBanner)
				{
					BannerBackGroundController.Instance.SetActivity(true);
				}
			}, 0.1f);
		}

		public void GoHome(System.Action callback = null)
		{
			EventDispatcher.Trigger("ShowInGame", false);

			// The time scale is restored and the callback invoked only after the async load
			// completes; a null callback is skipped.
			var async = SceneManager.LoadSceneAsync(1);
			async.completed += (AsyncOperation operation) =>
			{
				Singleton<TimeController>.instance.SetTimeScale(1f);
				callback?.Invoke();
			};
		}


		IEnumerator EndGameRoutine()
		{
			// Forced rating needs the ShowRating tag on the current deck and no earlier rating
			// recorded in the save.
			bool alreadyDisplayed = DataSave.Get<bool>("alreadyRatedApp", false);
			bool forceRating = Singleton<LevelController>.instance.GetCurrentLevel().HasTag(PatternDeckTags.ShowRating) && !alreadyDisplayed;

			yield return new WaitForSecondsRealtime(2f);

			// && binds tighter than ||: the rating shows when forced, or when the already-advanced
			// index is a positive multiple of 10, such as 10 or 20.
			if (forceRating || currentLevelIndex > 0 && currentLevelIndex % 10 == 0)
			{
				RatingPopUp.ShowRatePopUp("How big is the sausage ?", "Rate Sausage Flip!", "End_Game");
				ratingShown = true;
			}

			yield return new WaitForSecondsRealtime(0.5f);

			EventDispatcher.Trigger("NextLevel", true);
		}

		void Update()
		{
			// A tap during play hides the in-game shop button and the cross promo.
			if (GameController.state == GameController.GameState.InGame
				&& Input.GetMouseButtonDown(0))
			{
				Singleton<UIController>.instance.HideInGameShopButton();
				Singleton<UIController>.instance.HideCrossPromo();
			}
		}
	}
}
