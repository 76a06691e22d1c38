using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalsaNia.Quatatia.Helper
{
    /// <summary>
    /// Pages data for a swipe list: each page object holds ItemsPerPage item components, which
    /// UpdateDelegate fills with the page's items (with the item's index in the whole list) and
    /// ResetDelegate clears where the page has no item.
    /// </summary>
    public class SwipeListContentProvider<Comp, TType> : ISwipeListContentProvider where Comp : Component
    {
        public delegate void UpdateViewModel(Comp comp, TType data, int index);
        public UpdateViewModel UpdateDelegate;

        public delegate void ResetViewModel(Comp comp, int index);
        public ResetViewModel ResetDelegate;

        public event EventHandler OnSubsetChanged;
        public event EventHandler OnJumpedToPage;

        private readonly SwipeListConfig _config;
        private readonly Dictionary<GameObject, int> _pageIndexes;
        private List<TType> _data;
        private int _currentPageIndex;

        public SwipeListContentProvider(SwipeListConfig config)
        {
            _config = config;
            _pageIndexes = new Dictionary<GameObject, int>();
            _data = new List<TType>();
        }

        private int ItemsPerPage
        {
            get { return Math.Max(1, _config.ItemsPerPage); }
        }

        public int PageCount
        {
            get { return (_data.Count + ItemsPerPage - 1) / ItemsPerPage; }
        }

        public int CurrentPageIndex
        {
            get { return _currentPageIndex; }
            set { _currentPageIndex = value; }
        }

        public void UpdateData(IEnumerable<TType> data)
        {
            UpdateData(data, true);
        }

        /// <summary>
        /// With keepPage the current page stays (moved back onto the last page if the list
        /// shrank); otherwise the list starts again on page 0.
        /// </summary>
        public void UpdateData(IEnumerable<TType> data, bool keepPage)
        {
            _data = data != null ? data.ToList() : new List<TType>();
            _currentPageIndex = keepPage ? Math.Max(0, Math.Min(_currentPageIndex, PageCount - 1)) : 0;
            RaiseSubsetChanged();
        }

        public IEnumerable<TType> GetSubset(int index)
        {
            if (index < 0 || index >= PageCount)
                return Enumerable.Empty<TType>();

            return _data.Skip(index * ItemsPerPage).Take(ItemsPerPage).ToList();
        }

        IEnumerable ISwipeListContentProvider.GetSubset(int index)
        {
            return GetSubset(index);
        }

        /// <summary>
        /// Puts ItemsPerPage copies of the item prefab into the page, under its layout group when
        /// it has one.
        /// </summary>
        public void AddPageContent(GameObject go)
        {
            var layout = go.GetComponentInChildren<UnityEngine.UI.LayoutGroup>();
            Transform parent = layout != null ? layout.transform : go.transform;
            for (int i = 0; i < ItemsPerPage; i++)
            {
                GameObject item = UnityEngine.Object.Instantiate(_config.Prefab);
                item.transform.SetParent(parent, false);
            }
        }

        /// <summary>
        /// A page outside the list keeps its items reset and hidden.
        /// </summary>
        public void UpdatePageContent(GameObject go, int index)
        {
            _pageIndexes[go] = index;
            TType[] subset = GetSubset(index).ToArray();
            Comp[] comps = go.GetComponentsInChildren<Comp>(true);
            for (int i = 0; i < comps.Length; i++)
            {
                int itemIndex = index * ItemsPerPage + i;
                if (i < subset.Length)
                {
                    comps[i].gameObject.SetActive(true);
                    if (UpdateDelegate != null)
                        UpdateDelegate(comps[i], subset[i], itemIndex);
                }
                else
                {
                    if (ResetDelegate != null)
                        ResetDelegate(comps[i], itemIndex);
                    comps[i].gameObject.SetActive(false);
                }
            }
        }

        public int GetIndexFor(GameObject go)
        {
            int index;
            return _pageIndexes.TryGetValue(go, out index) ? index : -1;
        }

        public IEnumerable<Comp> GetComponents()
        {
            return _pageIndexes.Keys.SelectMany(page => page.GetComponentsInChildren<Comp>(true));
        }

        public IEnumerable<Comp> GetComponentsForCurrentPage()
        {
            return _pageIndexes.Where(pair => pair.Value == _currentPageIndex)
                .SelectMany(pair => pair.Key.GetComponentsInChildren<Comp>(true))
                .Where(comp => comp.gameObject.activeSelf);
        }

        public void NextPage()
        {
            if (_currentPageIndex < PageCount - 1)
            {
                _currentPageIndex++;
                RaiseSubsetChanged();
            }
        }

        public void PreviousPage()
        {
            if (_currentPageIndex > 0)
            {
                _currentPageIndex--;
                RaiseSubsetChanged();
            }
        }

        /// <summary>
        /// Pages outside the list are moved onto its first or last page.
        /// </summary>
        public void JumpToPage(int index)
        {
            _currentPageIndex = Math.Max(0, Math.Min(index, PageCount - 1));
            if (OnJumpedToPage != null)
                OnJumpedToPage(this, EventArgs.Empty);
            RaiseSubsetChanged();
        }

        public void JumpToNextPage()
        {
            JumpToPage(_currentPageIndex + 1);
        }

        public void JumpToPrevPage()
        {
            JumpToPage(_currentPageIndex - 1);
        }

        /// <summary>
        /// Jumps to the page of the first item the predicate accepts; stays put when none does.
        /// </summary>
        public void JumpToItem(Func<TType, bool> predicate)
        {
            int index = _data.FindIndex(item => predicate(item));
            if (index >= 0)
                JumpToPage(index / ItemsPerPage);
        }

        private void RaiseSubsetChanged()
        {
            if (OnSubsetChanged != null)
                OnSubsetChanged(this, EventArgs.Empty);
        }
    }
}
