// Stand-in for the UI Extensions library's HorizontalScrollSnap and ScrollSnap (no dragging): pages of a ScrollRect's content.
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class ScrollSnapBase : MonoBehaviour
    {
        [System.Serializable] public class SelectionPageChangedEvent : UnityEvent<int> { }
        [System.Serializable] public class SelectionChangeEndEvent : UnityEvent<int> { }

        public int StartingScreen;
        [SerializeField] SelectionPageChangedEvent m_OnSelectionPageChangedEvent = new SelectionPageChangedEvent();
        [SerializeField] SelectionChangeEndEvent m_OnSelectionChangeEndEvent = new SelectionChangeEndEvent();
        bool _started;

        public SelectionPageChangedEvent OnSelectionPageChangedEvent
        {
            get { return m_OnSelectionPageChangedEvent; }
            set { m_OnSelectionPageChangedEvent = value; }
        }

        public SelectionChangeEndEvent OnSelectionChangeEndEvent
        {
            get { return m_OnSelectionChangeEndEvent; }
            set { m_OnSelectionChangeEndEvent = value; }
        }

        // The starting screen is taken in the first Update, after every Start of that frame has set it.
        void Update()
        {
            if (_started) return;
            _started = true;
            GoToScreen(StartingScreen);
        }

        // Jumps to the page at once: the page-changed event, then the change-ended event.
        public void GoToScreen(int screenIndex)
        {
            if (screenIndex < 0 || screenIndex >= ScrollSnap.Pages(this)) return;
            OnSelectionPageChangedEvent.Invoke(screenIndex);
            OnSelectionChangeEndEvent.Invoke(screenIndex);
        }
    }

    public class HorizontalScrollSnap : ScrollSnapBase { }

    public class ScrollSnap : MonoBehaviour
    {
        public delegate void PageSnapChange(int page);
        public event PageSnapChange onPageChange;
        int _page;

        public void ChangePage(int page)
        {
            if (page < 0 || page >= Pages(this)) return;
            _page = page;
            onPageChange?.Invoke(page);
        }

        // The content's child count, or no limit without a ScrollRect and content.
        internal static int Pages(Component snap)
        {
            ScrollRect rect = snap.GetComponent<ScrollRect>();
            return rect != null && rect.content != null ? rect.content.childCount : int.MaxValue;
        }
    }
}
