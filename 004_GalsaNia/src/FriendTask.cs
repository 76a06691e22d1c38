/*
 * Represents one task on a friend visit as a pin over a game entity. While not done it exposes its
 * job type as the single visible pin, and a click on a pin of that type marks it done. Marking it
 * done runs the optional click callback and raises DoneChanged. Focus publishes a focus message
 * for the entity's cell, and collection of the object publishes a pin-provider removal on the same
 * bus. Clone copies every field but not event subscribers.
 */
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Friends.Visit;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Pins.Messages;
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class FriendTask : IFriendTask, IPinProvider
{
    public delegate void OnClickDelegate();

    private string _jobType;
    private GameEntity _entity;
    private IMessageBus _messageBus;
    private bool _done;
    private int _depth;
    private OnClickDelegate _onClick;

    private EffectConfig _effectConfig;

    public FriendTask(string jobType, GameEntity entity, IMessageBus messageBus, EffectConfig effect, OnClickDelegate onClick = null)
    {
        _jobType = jobType;
        _entity = entity;
        _messageBus = messageBus;
        _onClick = onClick;
        _effectConfig = effect;
    }

    /// <summary>
    /// Parameterless constructor used only by Clone, which fills the fields through an object
    /// initializer.
    /// </summary>
    FriendTask()
    { }

    public event EventHandler DoneChangedInvoker;
    /// <summary>
    /// Forwards to DoneChangedInvoker, so handlers added through either event land on the same
    /// delegate that OnDoneChanged invokes.
    /// </summary>
    public event EventHandler DoneChanged
    {
        add
        {
            DoneChangedInvoker += value;
        }
        remove
        {
            DoneChangedInvoker -= value;
        }
    }
    ~FriendTask()
    {
        _messageBus.Publish(new PinProviderRemovedMessage(this));
    }

    protected virtual void OnDoneChanged()
    {
        // Copies the delegate to a local so the null check and the call see the same value.
        EventHandler handler = DoneChangedInvoker;
        if (handler != null)
            handler(this, EventArgs.Empty);
    }

    public int Depth
    {
        get { return _depth; }
        set { _depth = value; }
    }

    /// <summary>
    /// Only real changes act: becoming done runs the click callback, and every change raises
    /// DoneChanged.
    /// </summary>
    public bool Done
    {
        get { return _done; }
        set
        {

            if (_done == value)
                return;

            _done = value;

            // The callback runs before the event, so it has finished by the time DoneChanged
            // handlers are invoked.
            if(_done)
            {
                if (_onClick != null)
                    _onClick();
                OnDoneChanged();
            }
            else
            {
                OnDoneChanged();
            }
        }
    }

    public void Activate()
    {

    }

    public void PinClicked(PinConfig config)
    {
        // Clicks on pins of another job type are ignored. A matching click sets Done, which does
        // nothing if the task is already done.
        if (config.PinType != _jobType)
            return;

        Done = true;
    }

    public Vector3 GetPinPosition()
    {
        Vector3 position = Vector3.zero;
        
        if(Entity == null || Entity.Spatial == null || Entity.Spatial.OccupiedCells == null)
            return Vector3.zero;

        // Non-SimpleSpatialModule entities with occupied cells get the average of the cell
        // centres, raised 3 above cell Z. For example, a single cell at X 2, Y 3, Z 0 gives (2.5,
        // 3, -3.5), which becomes (2.5, 1.5, -3.5) once y is halved. Cell Y maps to negative world
        // z.
        if (!(Entity.Spatial is SimpleSpatialModule) && Entity.Spatial.OccupiedCells.Count() > 0)
        {
            foreach (Cell current in Entity.Spatial.OccupiedCells)
            {
                position += new Vector3((float)current.X + 0.5f, (float)current.Z + 3f, -(float)current.Y - 0.5f);
            }
            position /= (float)Entity.Spatial.OccupiedCells.Count();
        }
        else
        {
            // Falls back to the spatial origin one unit up: X 2, Y 3, Z 0 gives (2.5, 1, -3.5),
            // and y becomes 0.5 after halving.
            position = new Vector3((float)Entity.Spatial.X + 0.5f, (float)Entity.Spatial.Z + 1f, -((float)Entity.Spatial.Y + 0.5f));
        }
        
        position.y /= 2;

        return position;
    }

    public Cell GetPinCell()
    {
        return _entity.Spatial.Cell;
    }

    public GameEntity Entity
    {
        get { return _entity; }
    }

    public IEnumerable<string> VisiblePins
    {
        get
        {
            // Once done the task offers no pin; otherwise it offers exactly its job type.
            if (_done)
                return Enumerable.Empty<string>();

            return Enumerable.Repeat<string>(_jobType, 1);
        }
    }

    public float GetOffsetX()
    { return 0; }

    public float GetOffsetY()
    { return 0; }

    public void HidePin(PinConfig config)
    {

    }

    public void Focus()
    {
        _messageBus.Publish(new FocusMessage(GetPinCell(), this, true));
    }

    public IFriendTask Clone()
    {
        return new FriendTask() { _done = _done, _entity = _entity, _jobType = _jobType, _messageBus = _messageBus, _depth = _depth, _onClick = _onClick, _effectConfig = _effectConfig };
    }
}
