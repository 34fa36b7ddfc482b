// Stand-in for Unity UI Extensions' HorizontalScrollSnap: a paged horizontal scroll view. Its pages are
// its children; going to a page slides it so that page sits at the centre and raises OnSelectionPageChangedEvent when the page changes.
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        [System.Serializable]
        public class SelectionPageChangedEvent : UnityEvent<int> { }

        /// <summary>Page shown each time the scroll snap is enabled.</summary>
        public int StartingScreen;
        public SelectionPageChangedEvent OnSelectionPageChangedEvent = new SelectionPageChangedEvent();

        public int CurrentPage { get; private set; }

        void OnEnable()
        {
            GoToScreen(StartingScreen);
        }

        public void GoToScreen(int screenIndex)
        {
            if (screenIndex < 0 || screenIndex >= transform.childCount) return;
            Vector3 pos = transform.localPosition;
            pos.x = -transform.GetChild(screenIndex).localPosition.x;
            transform.localPosition = pos;
            if (screenIndex == CurrentPage) return;
            CurrentPage = screenIndex;
            OnSelectionPageChangedEvent.Invoke(screenIndex);
        }
    }
}
