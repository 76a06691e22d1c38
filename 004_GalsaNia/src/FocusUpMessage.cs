/*
 * Message types for requesting a focus. FocusMessage targets a grid cell, has a tween flag that
 * defaults to true, and passes its sender to MessageBase. FocusTransformMessage carries a
 * world-space point and stores its own sender.
 */
using GalsaNia.Core.Game;
using GalsaNia.Core.Messages;
using UnityEngine;

public class FocusMessage : MessageBase
{
	private readonly Cell _cell;
	private readonly bool _tween;

	public FocusMessage(Cell cell, object sender, bool tween = true) : base(sender)
	{
		_cell = cell;
		_tween = tween;
	}

	public Cell Cell { get { return _cell; } }
	public bool Tween { get { return _tween; }}
}


public class FocusTransformMessage : IMessage
{
	private readonly Vector3 _target;
	private readonly object _sender;
	
	public FocusTransformMessage(Vector3 target, object sender)
	{
		_target = target;
		_sender = sender;
	}
	
	public Vector3 Target { get { return _target; } }
	public object Sender { get { return _sender; } }
}
