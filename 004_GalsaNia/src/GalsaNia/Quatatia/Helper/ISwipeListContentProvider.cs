/*
 * Paged content contract for a swipe list, in which pages are GameObjects filled by index or
 * added. It offers next and previous paging, jumps to an index or a neighbour page, a settable
 * current page index, a page count, per-index subsets and a reverse lookup of a GameObject's
 * index. Two events report subset changes and page jumps.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GalsaNia.Quatatia.Helper
{
	public interface ISwipeListContentProvider
	{
        event EventHandler OnSubsetChanged;
        event EventHandler OnJumpedToPage;
		
		void UpdatePageContent(GameObject go, int index);
        void AddPageContent (GameObject go);
        void NextPage();
        void PreviousPage();
        
        void JumpToPage(int index);
        void JumpToNextPage ();
        void JumpToPrevPage ();
		int CurrentPageIndex { get; set; }
		int PageCount { get; }

		IEnumerable GetSubset(int index);

		int GetIndexFor(GameObject go);
	}
}
