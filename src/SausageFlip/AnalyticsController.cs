/*
 * Turns game events into analytics calls. On wake it adds a listener component and subscribes to
 * start, spawn, respawn, finish, loss, menu and skin events. It reports these as menu opens, stage
 * starts with the selected skin's name, stage ends and skin unlocks. It stores the last spawned
 * level index so that finishes and losses skip the same levels that starts skip: every multiple of
 * 100 from 200 upward.
 */
using AlreNor.Services.DevTools.Event;
using AlreNor.Services.ExternalServices.Analytics;
using UnityEngine;

namespace SausageFlip
{
    public class AnalyticsController : Singleton<AnalyticsController>
    {
        private ComponentListenerRef listenerRef;

        // LevelToAnalyse
        private int currentLevelIndex;

        public override void Awake()
        {
            base.Awake();

            listenerRef = gameObject.AddComponent<ComponentListenerRef>();
            EventDispatcher.Listen<bool>(listenerRef, "StartGame", (val) =>
            {
                GameEvents.OpenMenu("InGame");
            }, null);

            EventDispatcher.Listen<int>(listenerRef, "SpawnLevel", (index) =>
            {
                string productName = Shop.ShopManager<PhysicsPlayerCell, PhysicsSkin>.Instance.selected.product.Name;
                currentLevelIndex = index;

                // Levels 200, 300, 400 and so on are left unreported; level 100 passes, because
                // 100 is below 200, and level 250 passes, because 250 % 100 is 50.
                if (index >= 200 && index%100 == 0)
                {
                    return;
                }
                
                GameEvents.StartGame("Stage", index, productName);
            }, null);

            EventDispatcher.Listen<int>(listenerRef, "RespawnLevel", (index) =>
            {
                string productName = Shop.ShopManager<PhysicsPlayerCell, PhysicsSkin>.Instance.selected.product.Name;
                currentLevelIndex = index;

                if (index >= 200 && index % 100 == 0)
                {
                    return;
                }

                GameEvents.StartGame("Stage", index, productName);
            }, null);

            EventDispatcher.Listen<GameObject>(listenerRef, "Finish", (finishLine) =>
            {
                if (currentLevelIndex >= 200 && currentLevelIndex % 100 == 0)
                {
                    return;
                }

                GameEvents.EndGame(COMPLETION_STATUS.COMPLETE, 0, "none", 1);
                GameEvents.OpenMenu("EndGame");
            }, null);

            // A loss passes the event's string on as the failure reason.
            EventDispatcher.Listen<string>(listenerRef, "Loose", (res) =>
            {
                
                if (currentLevelIndex >= 200 && currentLevelIndex % 100 == 0)
                {
                    return;
                }

                GameEvents.EndGame(COMPLETION_STATUS.FAIL, 0, res, 0);
            }, null);

            EventDispatcher.Listen<bool>(listenerRef, "ShowHome", (show) =>
            {
                // Only a true value counts as opening the menu, so hiding it sends nothing.
                if (show)
                {
                    GameEvents.OpenMenu("Home");
                }
            }, null);

            EventDispatcher.Listen<bool>(listenerRef, "ShowShop", (show) =>
            {
                if (show)
                {
                    GameEvents.OpenMenu("Shop");
                }
            }, null);

            EventDispatcher.Listen<string>(listenerRef, "UnlockSkin", (name) =>
            {
                ShopEvents.UnlockSkin(name);
            }, null);
        }

        private void Start()
        {
            // Home is reported once at start, in addition to each later ShowHome true.
            GameEvents.OpenMenu("Home");
        }
    }
}
