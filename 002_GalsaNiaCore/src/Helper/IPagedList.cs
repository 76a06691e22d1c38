using System;

namespace GalsaNia.Core.Helper
{
    /// <summary>
    /// A list shown one page at a time, for pager and swipe controls; OnSubsetChanged is raised
    /// whenever another page, or other content, is shown.
    /// </summary>
    public interface IPagedList
    {
        event EventHandler OnSubsetChanged;

        int PageCount { get; }

        int SelectedPageIndex { get; set; }

        /// <summary>
        /// Number of items on the selected page.
        /// </summary>
        int PageItemCount { get; }

        bool HasNextPage { get; }

        bool HasPreviousPage { get; }

        void NextPage();

        void PreviousPage();
    }
}
