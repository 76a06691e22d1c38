/*
 * Message describing a scrolling, fading text or icon. The full constructor takes every value. The
 * shorter one builds a ScrollingMessageStateProvider from the text and cell and fills in the
 * standard look.
 */
using GalsaNia.Core.Game;
using GalsaNia.Core.Messages;
using UnityEngine;

public class ShowScrollingMessageMessage : IMessage, IScrollingMessageData
{
	private const float StandardScrollDistance = 160f;

	private const float StandardFadingTime = 3f;

	private readonly Color _startColor;

	private readonly Color _endColor;

	private readonly float _time;

	private readonly float _scrollDistance;

	private readonly IScrollingMessageStateProvider _state;

	private readonly object _sender;

	private readonly Vector2 _fixOffset;

	private static readonly Vector2 StandardFixOffset = new Vector2(0f, -60f);

	public Sprite Icon { get; private set; }

	public Color StartColor
	{
		get
		{
			return this._startColor;
		}
	}

	public Color EndColor
	{
		get
		{
			return this._endColor;
		}
	}

	public float Time
	{
		get
		{
			return this._time;
		}
	}

	public float ScrollDistance
	{
		get
		{
			return this._scrollDistance;
		}
	}

	public IScrollingMessageStateProvider State
	{
		get
		{
			return this._state;
		}
	}

	public object Sender
	{
		get
		{
			return this._sender;
		}
	}

	public Vector2 FixOffset
	{
		get
		{
			return this._fixOffset;
		}
	}

	public ShowScrollingMessageMessage(object sender, IScrollingMessageStateProvider state, Color startColor, Color endColor, float scrollDistance, float time, Vector2 fixOffset, Sprite icon = null)
	{
		this._state = state;
		this._time = time;
		// A zero offset counts as not given and becomes StandardFixOffset (0, -60), so an exact
		// (0, 0) offset can't be requested.
		if (fixOffset != default(Vector2))
		{
			this._fixOffset = fixOffset;
		}
		else
		{
			this._fixOffset = ShowScrollingMessageMessage.StandardFixOffset;
		}
		this._sender = sender;
		this._startColor = startColor;
		this._endColor = endColor;
		this._scrollDistance = scrollDistance;
		this.Icon = icon;
	}

	/// <summary>
	/// The end color is the start color with alpha 0, so (1, 0.5, 0, 1) fades to (1, 0.5, 0, 0).
	/// The values 160 and 3 equal StandardScrollDistance and StandardFadingTime.
	/// </summary>
	public ShowScrollingMessageMessage(object sender, string text, Color color, Cell cell, Vector2 fixedOffset = default(Vector2), Sprite icon = null) : this(sender, new ScrollingMessageStateProvider(text, cell), color, new Color(color.r, color.g, color.b, 0f), 160f, 3f, fixedOffset, icon)
	{
	}
}
