/*
 * Base class for hub pages: Init stores the controller before calling the AfterInit hook, so
 * overrides can already use pageController; OnDisplay and OnClose are empty hooks.
 */
using UnityEngine;

namespace AlreNor.Hub
{
    public abstract class AbstractPage : MonoBehaviour
    {
        public abstract string Name { get; }

        protected HubPageController pageController;
        [SerializeField] protected GameObject Loader;

        public void Init(HubPageController controller)
        {
            pageController = controller;
            AfterInit();
        }

        protected virtual void AfterInit() { }

        public virtual void OnDisplay() { }

        public virtual void OnClose() { }
    }
}
