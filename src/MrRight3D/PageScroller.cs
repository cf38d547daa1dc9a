using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MrRight3D
{
    /// <summary>
    /// Pages side by side in content, page i at x = i * the scroller's own width, so showing page i
    /// puts content at x = -i * width. A swipe turns one page; each page shown is told to the
    /// listeners.
    /// </summary>
    public class PageScroller : MonoBehaviour, IEndDragHandler
    {
        public delegate void OnPageLoaded(int index);

        public RectTransform content;

        private List<RectTransform> _pages = new List<RectTransform>();
        private OnPageLoaded _pageLoadedCallback;
        private int _currentIndex;

        public int CurrentIndex
        {
            get { return _currentIndex; }
        }

        /// <summary>
        /// Width of all pages side by side, and the scroller's height.
        /// </summary>
        public Vector2 ContentSize
        {
            get { return new Vector2(PageSize.x * _pages.Count, PageSize.y); }
        }

        private Vector2 PageSize
        {
            get { return GetComponent<RectTransform>().sizeDelta; }
        }

        public void AddPageLoadedListener(OnPageLoaded callback)
        {
            _pageLoadedCallback += callback;
        }

        public void AddPage(RectTransform page)
        {
            page.SetParent(content, false);
            page.anchoredPosition = new Vector2(PageSize.x * _pages.Count, 0);
            _pages.Add(page);
        }

        public void RemoveAllPages()
        {
            foreach (RectTransform page in _pages)
            {
                Destroy(page.gameObject);
            }
            _pages.Clear();
        }

        /// <summary>
        /// Takes the first count children already in content as the pages (fewer if content has
        /// fewer).
        /// </summary>
        public void BindAllPagesInContent(int count)
        {
            _pages.Clear();
            for (int i = 0; i < count && i < content.childCount; i++)
            {
                RectTransform page = content.GetChild(i).GetComponent<RectTransform>();
                page.anchoredPosition = new Vector2(PageSize.x * i, 0);
                _pages.Add(page);
            }
        }

        public int PageCount()
        {
            return _pages.Count;
        }

        public RectTransform GetPage(int index)
        {
            return _pages[index];
        }

        /// <summary>
        /// Jumps to page index and tells the listeners.
        /// </summary>
        public void ReInitialized(int index)
        {
            _currentIndex = index;
            content.anchoredPosition = new Vector2(-PageSize.x * index, content.anchoredPosition.y);
            if (_pageLoadedCallback != null)
            {
                _pageLoadedCallback(index);
            }
        }

        /// <summary>
        /// A swipe to the left shows the next page, to the right the previous one; none past either
        /// end.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            float moveX = eventData.position.x - eventData.pressPosition.x;
            int index = _currentIndex + (moveX < 0 ? 1 : (moveX > 0 ? -1 : 0));
            if (index != _currentIndex && index >= 0 && index < _pages.Count)
            {
                ReInitialized(index);
            }
        }
    }
}
