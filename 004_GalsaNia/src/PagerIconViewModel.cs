/*
 * One page indicator icon that redraws as soon as Index or IsActive is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PagerIconViewModel : MonoBehaviour 
{
	public GameObject PaagerIconActive;
	public GameObject PagerIconInActive;

	private int? index;
	public int? Index
	{
		get
		{
			return index;
		}
		
		set
		{
			index = value;
			Refresh();
		}
	}

	private bool isActive;
	public bool IsActive
	{
		get
		{
			return isActive;
		}

		set
		{
			isActive = value;
			Refresh();
		}
	}

	public void Refresh()
	{
		// Without an index both icons are hidden and the object leaves the layout; a LayoutElement
		// must be on the same object.
		gameObject.GetComponent<LayoutElement>().ignoreLayout = Index.HasValue == false;

		if ( Index.HasValue == false )
		{
			PaagerIconActive.SetActive( false );
			PagerIconInActive.SetActive( false );
		}
		else
		{
			PaagerIconActive.SetActive( IsActive );
			PagerIconInActive.SetActive( !IsActive );
		}
	}

	public void JumpToPage()
	{
		// The message starts at the parent, carries this icon, and is ignored if nothing up the
		// hierarchy has a JumpToPage method.
		transform.parent.SendMessageUpwards("JumpToPage", this, SendMessageOptions.DontRequireReceiver);
	}
}
