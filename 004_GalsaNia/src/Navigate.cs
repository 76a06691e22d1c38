/*
 * A message asking for window navigation: which window type, what action and in which mode. Its
 * options default to an overlay, a shown advisor, animation on, a hidden context menu and no
 * music. The window, action, mode, window action and advisor flag are fixed at construction, and
 * the rest can be changed afterwards.
 */
using System;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Windows;

public class Navigate : MessageBase
{
	public Navigate(object sender, Type windowType, NavigateAction action, WindowMode mode = WindowMode.ShowOverlay, BaseWindowAction windowAction = null, 
		bool showAdvisor = true, bool animate = true, bool hideContextMenu = true, string music = null) : base(sender)
	{
		ScreenType = windowType;
		Action = action;
		Mode = mode;
		WindowAction = windowAction;
		ShowAdvisor = showAdvisor;
		Animate = animate;
		HideContextMenu = hideContextMenu;
		Music = music;
	}

	public Type ScreenType
	{ 
		get; 
		private set; 
	}

	public NavigateAction Action
	{
		get;
		private set;
	}

	public WindowMode Mode
	{
		get;
		private set;
	}

	public BaseWindowAction WindowAction
	{
		get;
		private set;
	}

	public bool ShowAdvisor
	{
		get;
		private set;
	}

	public bool Animate
	{
		get;
		set;
	}

	public bool HideContextMenu
	{
		get;
		set;
	}

	public string Music
	{
		get;
		set;
	}
}
