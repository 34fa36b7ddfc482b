/*
 * Singleton that switches the game's UI pages and popups. In Awake it subscribes to game events:
 * StartGame, Loose, Finish, SpawnLevel and SaveLoaded. Those handlers, and the public Show and
 * Hide methods called by buttons and other code, turn panels on and off. Many of them also trigger
 * ShowHome, ShowInGame or ShowShop events so other listeners can follow. Opening the shop saves
 * the game state, and closing it restores that state and respawns every sausage spawner.
 */
namespace SausageFlip
{
    using System.Collections;
    using System.Collections.Generic;
    using AlreNor.Services.DevTools.Event;
    using AlreNor.Services.ExternalServices.Ads;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.UI.Extensions;
    using Shop;
    using RSG;

    public class UIController : Singleton<UIController>
    {
        /// <summary>
        /// A label is picked at random for each level text update.
        /// </summary>
        private string[] levelStrings = new string[] { "Level", "Stage", "Season 3 - Episode", "Season 8 - Episode", "Chapter", "Tome", "Act", "Section", "Scene", "Book", "Floor", "Part", "Verse", "mission", "track" };

        [Header("Pages")]
        public GameObject endGame = null;
        public GameObject home = null;
        public GameObject inGame = null;
        public GameObject shop = null;

        [Header("InGame")]
        public Text levelText = null;
        public ProgressBar progressBar = null;
        public GameObject pauseMenu = null;
        public GameObject skipButton = null;
        public GameObject shopButton = null;

        [Header("Shop")]
        public GameObject worldShop = null;

        public GameObject noAdsShop = null;

        [Header("Home")]
        public SausageSpawner homeSpawner = null;

        public GameObject homeArm;
        public GameObject noAdsButton = null;

        [Header("PopUp")]
        public NoAdsPopUp noAdsPopUp;
        public NewSkinPopUp newSkinPopUp;
        public FreeSkinPopUp freeSkinPopUp;

        public GameObject crossPromoPopUp;

        ComponentListenerRef listenerRef;

        public GameObject loadingScreenPrefab;

        public override void Awake()
        {
            base.Awake();

            // Listeners are registered against this component, which is added to the same object.
            listenerRef = gameObject.AddComponent<ComponentListenerRef>();
            EventDispatcher.Listen<int>(listenerRef, "SaveLoaded", UpdateLevelIndex);
            // On game start the home page, arm and spawner are removed for good, the in-game page
            // is shown and the camera follow is enabled.
            EventDispatcher.Listen<bool>(listenerRef, "StartGame", delegate (bool res)
            {
                home.SetActive(false);
                DestroyImmediate(homeArm);
                DestroyImmediate(homeSpawner.gameObject);

                inGame.gameObject.SetActive(true);
                Singleton<CameraController>.instance.proCamera2D.enabled = true;
            });
            EventDispatcher.Listen<string>(listenerRef, "Loose", delegate (string res)
            {
                // The skip button appears only when a rewarded ad is ready, or always in the
                // editor.
                if (AdsCenter.Instance.IsRewardedReady || Application.isEditor)
                    ShowSkipButton();
            });
            EventDispatcher.Listen<GameObject>(listenerRef, "Finish", delegate (GameObject finish)
            {
                ShowEndgame();
                skipButton.SetActive(false);
            });
            EventDispatcher.Listen<int>(listenerRef, "SpawnLevel", delegate (int index)
            {
                HideEndGame();
                UpdateLevelIndex(index);
            });
        }


        public void UpdateLevelIndex(int index)
        {
            // Rounds the level count up to the next multiple of 10: index 0 gives 1 / 10, index 9
            // gives 10 / 10, and index 10 gives 11 / 20.
            var max = Mathf.CeilToInt((index + 1) / 10f) * 10;
            levelText.text = levelStrings[Random.Range(0, levelStrings.Length)] + " " + (index + 1) + " / " + max;
            progressBar.SetLevelIndex(index);
        }

        public void ShowEndgame()
        {
            endGame.SetActive(true);
        }


        public void HideEndGame()
        {
            endGame.SetActive(false);
        }

        public void ShowPause()
        {
            pauseMenu.SetActive(true);
        }

        public void HidePause()
        {
            pauseMenu.SetActive(false);
        }

        public void ShowInGame()
        {
            inGame.SetActive(true);

            EventDispatcher.Trigger("ShowHome", false);
            EventDispatcher.Trigger("ShowInGame", true);
        }

        public void HideInGame()
        {
            inGame.SetActive(false);

            EventDispatcher.Trigger("ShowHome", true);
            EventDispatcher.Trigger("ShowInGame", false);
        }

        public void ShowSkipButton()
        {
            skipButton.SetActive(true);
        }

        /// <summary>
        /// Shows the shop at a scroll page; it resets the time scale to 1 and refreshes the preview
        /// and shop UI on every call.
        /// </summary>
        public void ShowShop(int page = 0)
        {
            var shopManager = ShopManager<PhysicsPlayerCell, PhysicsSkin>.Instance as PhysicsShopManager;

            Singleton<TimeController>.instance.SetTimeScale(1);

            shopManager.OnOpenShop();
            shopManager.skinPreview.gameObject.SetActive(true);
            shopManager.UpdateShopUI();

            // A repeat call only scrolls to the page, so previousState keeps the pre-shop state
            // instead of being overwritten with Shop.
            if (shopIsShown)
            {
                Debug.Log("Shop already shown");

                shop.GetComponentInChildren<HorizontalScrollSnap>().GoToScreen(page);
                return;
            }

            shopIsShown = true;
            previousState = GameController.state;
            GameController.state = GameController.GameState.Shop;

            // Looked up including inactive objects because the shop is still inactive here; the
            // start page is set before the shop is activated.
            shop.GetComponentInChildren<HorizontalScrollSnap>(true).StartingScreen = page;
            shop.SetActive(true);
            worldShop.SetActive(true);

            EventDispatcher.Trigger("ShowHome", false);
            EventDispatcher.Trigger("ShowShop", true);
        }
        bool shopIsShown = false;
        GameController.GameState previousState;

        /// <summary>
        /// Restores the state saved by ShowShop and respawns every SausageSpawner in the scene.
        /// </summary>
        public void HideShop()
        {
            GameController.state = previousState;

            shop.SetActive(false);
            worldShop.SetActive(false);

            Debug.Log("Hide shop");
            Debug.Log(GameController.state.ToString());

            (ShopManager<PhysicsPlayerCell, PhysicsSkin>.Instance as PhysicsShopManager).skinPreview.gameObject.SetActive(false);

            EventDispatcher.Trigger("ShowHome", true);
            EventDispatcher.Trigger("ShowShop", false);

            var spawners = FindObjectsOfType<SausageSpawner>();

            foreach (var spawner in spawners) spawner.Respawn();

            // Cleared last so the next ShowShop records the state again.
            shopIsShown = false;
        }

        public void HideSkipButton()
        {
            skipButton.SetActive(false);
        }

        public void ShowInGameShopButton()
        {
            shopButton.SetActive(true);
        }

        /// <summary>
        /// Does nothing if the button is not visible, otherwise plays its Hide animation and turns
        /// it off 0.5 real seconds later.
        /// </summary>
        public void HideInGameShopButton()
        {
            if (!shopButton.activeInHierarchy) return;

            StartCoroutine(HideShopButtonRoutine());
        }

        IEnumerator HideShopButtonRoutine()
        {
            shopButton.GetComponent<Animator>().SetTrigger("Hide");
            yield return new WaitForSecondsRealtime(.5f);

            shopButton.SetActive(false);
        }

        /// <summary>
        /// Each popup method returns the popup's promise so callers can chain on its result.
        /// </summary>
        public Promise<bool> ShowNewSkinPopUp(PhysicsSkin skin)
        {
            return newSkinPopUp.Show(skin);
        }

        public Promise<bool> ShowFreeSkinPopUp()
        {
            return freeSkinPopUp.TryShow();
        }

        public Promise<bool> ShowNoAdsPopUp()
        {
            return noAdsPopUp.TryShow();
        }
        /// <summary>
        /// The cross-promo popup is not shown while the no-ads popup is active.
        /// </summary>
        public void ShowCrossPromo() {
            if (noAdsPopUp.isActiveAndEnabled) return;

            crossPromoPopUp.SetActive(true);
        }

        /// <summary>
        /// Returns early when the popup exists but is already inactive; otherwise it animates out
        /// and is turned off one real second later.
        /// </summary>
        public void HideCrossPromo()
        {
            if (crossPromoPopUp != null && !crossPromoPopUp.activeInHierarchy) return;

            StartCoroutine(HideCrossPromoRoutine());
        }

        public IEnumerator HideCrossPromoRoutine()
        {
            crossPromoPopUp.GetComponent<Animator>().SetTrigger("Hide");
            yield return new WaitForSecondsRealtime(1);

            crossPromoPopUp.SetActive(false);
        }

        public void ShowConsole()
        {
            MobileConsole.LogConsole.Show();
        }
    }
}
