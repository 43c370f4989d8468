// Stand-in for the Unity UI Extensions' HorizontalScrollSnap (a paged scroller): it keeps the
// current page; ChangeScreen moves to a page and raises OnPageChanged when the page changes.
using System;

namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        int page;

        /// <summary>-1 until a default page is chosen.</summary>
        public int DefaultPage = -1;

        public event Action<int> OnPageChanged;

        public int CurrentScreen() { return page; }

        public void ChangeScreen(int screen, bool animated = true)
        {
            if (screen == page) return;
            page = screen;
            if (OnPageChanged != null) OnPageChanged(screen);
        }
    }
}
