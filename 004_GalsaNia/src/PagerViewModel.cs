/*
 * Shows the paging state of an IPagedList, that is the page label and whether the previous and
 * next buttons are interactable, refreshed whenever the list raises OnSubsetChanged.
 */
using System;
using GalsaNia.Core.Helper;
using UnityEngine;
using UnityEngine.UI;

public class PagerViewModel : MonoBehaviour 
{
	private IPagedList _data;
	public int SelectedIndex { get; set; }
	public Text Label;
	public Button PrevPage;
	public Button NextPage;

	public string PageLabel
	{
		get;
		set;
	}

	public bool NextPageEnabled {
		get;
		set;
	}

	public bool PreviousPageEnabled {
		get;
		set;
	}

	public void UpdateData(IPagedList data)
	{
		UpdateData(data, false);
	}
	
	public void UpdateData(IPagedList data, bool keepPage)
	{
		var index = SelectedIndex;
		// SelectedIndex stays -1 unless keepPage restores it below.
		SelectedIndex = -1;

		var selectedPage = 0;
		if (keepPage && _data != null)
		{
			selectedPage = _data.SelectedPageIndex;
		}

		if (_data != null)
		{
			// Detaching from the old list stops it from refreshing this view.
			_data.OnSubsetChanged -= _data_OnSubsetChanged;
		}

		_data = data;
		_data.OnSubsetChanged += _data_OnSubsetChanged;
		_data.SelectedPageIndex = selectedPage;

		refresh();

		if (keepPage)
		{
			// The old selection is clamped to the new page: index 7 with 5 items on the page
			// becomes 4.
			SelectedIndex = index < _data.PageItemCount ? index : _data.PageItemCount - 1;
		}
	}

	public void OnNextPage()
	{
		if (_data.HasNextPage)
		{
			_data.NextPage();
		}
	}

	public void OnPreviousPage()
	{
		if (_data.HasPreviousPage)
		{
			_data.PreviousPage();
		}
	}

	private void _data_OnSubsetChanged(object sender, EventArgs e)
	{
		refresh();
	}

	private void refresh()
	{
		PageLabel = createPageString();
		if (Label != null)
		{
			Label.text = PageLabel;
		}

		NextPageEnabled = _data.HasNextPage;
		PreviousPageEnabled = _data.HasPreviousPage;
		// Label may be null, but both buttons are used without a check.
		PrevPage.interactable = PreviousPageEnabled;
		NextPage.interactable = NextPageEnabled;
	}

	private string createPageString()
	{
		if (_data.PageCount > 0)
		{
			// Page indices start at zero, so page 0 of 3 shows "1/3".
			return (_data.SelectedPageIndex + 1) + "/" + _data.PageCount;
		}
		return "0/0";
	}
}
