using System;
using System.Collections.Generic;
using GalsaNia.Scripts.UI;
using UnityEngine;

namespace GalsaNia.Quatatia.Helper
{
    /// <summary>
    /// Scene setup of a swipe list: the wrapped scroll view whose children are the pages, and the
    /// item prefab a page is filled with, ItemsPerPage copies each. Child 0 stands before the
    /// current page (the scroll view keeps it hidden), child 1 shows the current page, the
    /// following children the pages after it.
    /// </summary>
    public class SwipeListConfig : MonoBehaviour
    {
        public WrappedScrollView ContentWrapper;

        public GameObject Prefab;

        public int ItemsPerPage = 1;

        private ISwipeListContentProvider _provider;
        private readonly HashSet<GameObject> _preparedPages = new HashSet<GameObject>();

        /// <summary>
        /// Hands the pages to the provider (filling new ones with items first) and keeps them in
        /// step with it whenever its page or data changes.
        /// </summary>
        public void UpdateDataProvider(ISwipeListContentProvider provider)
        {
            if (_provider != provider)
            {
                if (_provider != null)
                {
                    _provider.OnSubsetChanged -= OnProviderChanged;
                    _provider.OnJumpedToPage -= OnProviderChanged;
                }

                _provider = provider;
                _preparedPages.Clear();
                _provider.OnSubsetChanged += OnProviderChanged;
                _provider.OnJumpedToPage += OnProviderChanged;
            }

            RefreshPages();
        }

        /// <summary>
        /// The page after the current one, for a pager's next button.
        /// </summary>
        public void NextPage()
        {
            _provider.NextPage();
        }

        private void OnProviderChanged(object sender, EventArgs e)
        {
            RefreshPages();
        }

        private void RefreshPages()
        {
            Transform pages = ContentWrapper != null ? ContentWrapper.transform : transform;
            for (int i = 0; i < pages.childCount; i++)
            {
                GameObject page = pages.GetChild(i).gameObject;
                if (_preparedPages.Add(page))
                {
                    _provider.AddPageContent(page);
                }

                _provider.UpdatePageContent(page, _provider.CurrentPageIndex + i - 1);
            }
        }
    }
}
