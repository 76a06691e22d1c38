/*
 * Answers state-flag queries for a visual object from two sources: named flags set directly on
 * this binding, and the IVisualStateProvider modules of the bound entity. The entity can be
 * assigned once, and ClearEntity empties it so that a pooled object can take a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using UnityEngine;

/// <summary>
/// Global access to a GameEntity from its visual representation.
/// Once the entity is set, it is guaranteed to stay the same (this is to support pooling)
/// </summary>
public class VisualGameEntityBinding : MonoBehaviour, IVisualGameEntityBinding
{
    private GameEntity                  _entity;
    private IVisualStateProvider[]      _visualStateModules;
    private readonly HashSet<string>    _namedFlags = new HashSet<string>();

    public GameEntity Entity
    {
        get
        { 
            return _entity; 
        }
        set
        {
            if (_entity != null) 
                throw new InvalidOperationException("VisualGameEntityBinding is not reusable");
            _entity = value;
            // The entity's IVisualStateProvider modules are captured now; modules added later are
            // not consulted.
            BindEntity();
        }
    }
    public void ClearEntity()
    {
        _entity = null;
        // Named flags are kept across ClearEntity.
        _visualStateModules = null;
    }
        
    public void BindEntity()
    {
        _visualStateModules = _entity.GetModules<IVisualStateProvider>().ToArray();
    }

    public void SetNamedFlag(string flagName)
    {
        // Flags are not counted, so one UnsetNamedFlag clears a flag however often it was set.
        if (!_namedFlags.Contains(flagName))
            _namedFlags.Add(flagName);
    }

    public void UnsetNamedFlag(string flagName)
    {
        _namedFlags.Remove(flagName);
    }

    public bool HasStateFlag(string stateFlag)
    {
        // Named flags are checked first and answer without a bound entity; any other query needs
        // one, because the module array is null until binding.
        if (_namedFlags.Contains(stateFlag))
            return true;

        foreach (var module in _visualStateModules)
        {
            if (module.HasVisualState(stateFlag))
                return true;
        }
        return false;
    }
}
