using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Helper;
using UnityEngine;

namespace GalsaNia.Quatatia.Helper
{
    /// <summary>
    /// Shows one page of the data in the children of the config's layout group: one component per
    /// item of the page, prefab copies added while the page needs more, the rest reset and hidden.
    /// </summary>
    public class PagedListProvider<TType, Comp> : IPagedList where Comp : Component
    {
        public delegate void UpdateViewModel(Comp comp, TType data);
        public UpdateViewModel UpdateDelegate;

        public delegate void ResetViewModel(Comp comp);
        public ResetViewModel ResetDelegate;

        public event EventHandler OnSubsetChanged;

        private readonly PagedListConfig _config;
        private readonly List<Comp> _viewModels;
        private List<TType> _data;
        private int _selectedPageIndex;

        public PagedListProvider(PagedListConfig config)
        {
            _config = config;
            _viewModels = new List<Comp>();
            _data = new List<TType>();
            foreach (Transform child in config.LayoutGroup.transform)
            {
                Comp comp = child.gameObject.GetComponent<Comp>();
                if (comp != null)
                {
                    _viewModels.Add(comp);
                }
            }
        }

        private int ItemsPerPage
        {
            get { return Math.Max(1, _config.ItemsPerPage); }
        }

        /// <summary>
        /// At least one page, so an empty list still has page 0 to show.
        /// </summary>
        public int PageCount
        {
            get { return Math.Max(1, (_data.Count + ItemsPerPage - 1) / ItemsPerPage); }
        }

        public int SelectedPageIndex
        {
            get { return _selectedPageIndex; }
            set { JumpToPage(value); }
        }

        public int PageItemCount
        {
            get { return GetPage(_selectedPageIndex).Count(); }
        }

        public bool HasNextPage
        {
            get { return _selectedPageIndex < PageCount - 1; }
        }

        public bool HasPreviousPage
        {
            get { return _selectedPageIndex > 0; }
        }

        /// <summary>
        /// With keepPage the current page stays (moved back onto the last page if the list
        /// shrank); otherwise the list starts again on page 0.
        /// </summary>
        public void UpdateData(IEnumerable<TType> data, bool keepPage)
        {
            _data = data != null ? data.ToList() : new List<TType>();
            int page = keepPage ? Math.Min(_selectedPageIndex, PageCount - 1) : 0;
            ShowPage(page);
        }

        public void NextPage()
        {
            if (HasNextPage)
                ShowPage(_selectedPageIndex + 1);
        }

        public void PreviousPage()
        {
            if (HasPreviousPage)
                ShowPage(_selectedPageIndex - 1);
        }

        /// <summary>
        /// Pages outside the list are moved onto its first or last page.
        /// </summary>
        public void JumpToPage(int index)
        {
            ShowPage(Mathf.Clamp(index, 0, PageCount - 1));
        }

        private IEnumerable<TType> GetPage(int index)
        {
            return _data.Skip(index * ItemsPerPage).Take(ItemsPerPage);
        }

        private void ShowPage(int index)
        {
            _selectedPageIndex = index;
            TType[] page = GetPage(index).ToArray();

            while (_viewModels.Count < page.Length)
            {
                GameObject go = UnityEngine.Object.Instantiate(_config.Prefab);
                go.transform.SetParent(_config.LayoutGroup.transform, false);
                _viewModels.Add(go.GetComponent<Comp>());
            }

            for (int i = 0; i < _viewModels.Count; i++)
            {
                Comp comp = _viewModels[i];
                if (i < page.Length)
                {
                    comp.gameObject.SetActive(true);
                    if (UpdateDelegate != null)
                        UpdateDelegate(comp, page[i]);
                }
                else
                {
                    if (ResetDelegate != null)
                        ResetDelegate(comp);
                    comp.gameObject.SetActive(false);
                }
            }

            if (OnSubsetChanged != null)
                OnSubsetChanged(this, EventArgs.Empty);
        }
    }
}
