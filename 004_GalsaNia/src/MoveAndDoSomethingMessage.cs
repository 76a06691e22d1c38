/*
 * Carries a move order for the dude: the target navigation node, an action to run on arrival, an
 * action for cancellation and a point to look at. When the message is built from a cell, the cell
 * is turned into a node through the terrain service; a null cell leaves the target null. The
 * fallback constructor uses its given node only when that lookup gives none.
 */
using System;
using GalsaNia.Core.Game;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using UnityEngine;

/// <summary>
/// Message to bring the dude at a specific cell / navigation node. When dude reaches the destination the to do action will be executed.
/// </summary>
public class MoveAndDoSomethingMessage : MessageBase
{
	private readonly Action _toDo;
	private readonly Action _onCancel;
	private readonly Vector3 _lookAtPosition;

	public MoveAndDoSomethingMessage(Cell cell, Action toDo, Action onCancel, Vector3 lookAtPosition, object sender) : base(sender)
	{
		_toDo = toDo;
		_onCancel = onCancel;
		_lookAtPosition = lookAtPosition;
		ResolveCellToNavigationNode(cell);
	}

	public MoveAndDoSomethingMessage(Cell cell, NavigationNode fallbackNode, Action toDo, Action onCancel, Vector3 lookAtPosition, object sender)
		: base(sender)
	{
		_toDo = toDo;
		_onCancel = onCancel;
		_lookAtPosition = lookAtPosition;
		ResolveCellToNavigationNode(cell);
		// The fallback applies both when the terrain has no node for the cell and when the cell is
		// null.
		if (TargetNode == null)
		{
			TargetNode = fallbackNode;
		}
	}

	public MoveAndDoSomethingMessage(NavigationNode target, Action toDo, Action onCancel, Vector3 lookAtPosition, object sender) : base(sender)
	{
		_toDo = toDo;
		_onCancel = onCancel;
		_lookAtPosition = lookAtPosition;
		TargetNode = target;
	}

	public NavigationNode TargetNode
	{
		get; private set;
	}
	private void ResolveCellToNavigationNode(Cell cell)
	{
		if (cell != null)
		{
			var terrain = ServiceLocator.Instance.GetService<ITerrain>();
			TargetNode = terrain.GetNavigationNode(cell, true);
		}
	}

	public Action ToDo
	{
		get { return _toDo; }
	}

	public Action OnCancel
	{
		get { return _onCancel; }
	}

	public Vector3 LookAtPosition
	{
		get { return _lookAtPosition; }
	}
}
