using System.Collections.Generic;
using UnityEngine;

namespace AlreNor.Hub
{
    /// <summary>
    /// Inits every hub page, then shows one page at a time, chosen by its Name.
    /// </summary>
    public class HubPageController : MonoBehaviour
    {
        [SerializeField] protected List<AbstractPage> pages;
        [SerializeField] protected string firstPage;

        private AbstractPage currentPage;

        private void Start()
        {
            foreach (var page in pages)
            {
                page.Init(this);
            }
            DisplayPage(firstPage);
        }

        /// <summary>
        /// Closes the current page, hides the others and displays the page with this name.
        /// </summary>
        public void DisplayPage(string name)
        {
            if (currentPage != null)
            {
                currentPage.OnClose();
            }
            currentPage = null;

            foreach (var page in pages)
            {
                var shown = page.Name == name;
                page.gameObject.SetActive(shown);
                if (shown)
                {
                    currentPage = page;
                }
            }

            if (currentPage != null)
            {
                currentPage.OnDisplay();
            }
        }
    }
}
