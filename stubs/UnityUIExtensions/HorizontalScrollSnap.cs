// Stand-in for Unity UI Extensions' HorizontalScrollSnap: a paged horizontal scroll view. Its pages are
// the children of `content` (its own transform when unset); going to a page slides the content so
// that page sits at the centre and raises OnSelectionPageChangedEvent when the page changes.
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        [System.Serializable]
        public class SelectionPageChangedEvent : UnityEvent<int> { }

        public Transform content;
        /// <summary>Page shown each time the scroll snap is enabled.</summary>
        public int StartingScreen;
        public SelectionPageChangedEvent OnSelectionPageChangedEvent = new SelectionPageChangedEvent();

        public int CurrentPage { get; private set; }

        Transform Pages => content != null ? content : transform;

        void OnEnable()
        {
            GoToScreen(StartingScreen);
        }

        public void GoToScreen(int screenIndex)
        {
            if (screenIndex < 0 || screenIndex >= Pages.childCount) return;
            Vector3 pos = Pages.localPosition;
            pos.x = -Pages.GetChild(screenIndex).localPosition.x;
            Pages.localPosition = pos;
            if (screenIndex == CurrentPage) return;
            CurrentPage = screenIndex;
            OnSelectionPageChangedEvent.Invoke(screenIndex);
        }
    }
}
