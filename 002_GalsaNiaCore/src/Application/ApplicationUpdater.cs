using System;
using System.Collections.Generic;

namespace GalsaNia.Core.Application
{
    /// <summary>
    /// Calls TimedUpdate on every added updatable in the order they were added, and drops those
    /// that return false. One added during an Update is first called in the next one; adding the
    /// same updatable again changes nothing.
    /// </summary>
    public class ApplicationUpdater : IUpdater
    {
        private readonly List<IUpdatable> _updatables = new List<IUpdatable>();

        public void AddUpdatable(IUpdatable updatable)
        {
            if (!_updatables.Contains(updatable))
            {
                _updatables.Add(updatable);
            }
        }

        public void Update(float deltaTime)
        {
            foreach (IUpdatable updatable in _updatables.ToArray())
            {
                if (!updatable.TimedUpdate(deltaTime))
                {
                    _updatables.Remove(updatable);
                }
            }
        }
    }
}
