/*
 * Keeps an agent's pins hidden while the agent runs one of a fixed set of movement jobs. It
 * listens to the agent's job changes: entering a listed job hides all pins and blocks further
 * showing, after which ShowPin and HidePin edit a queue instead. Leaving such a job unblocks pins
 * and replays the queued ones in the order they were requested. Dispose detaches the listener and
 * clears the queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Jobs;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Villagers.Behaviours;
using GalsaNia.Quatatia.Park.EntityModules;

namespace GalsaNia.Quatatia.Park
{
    public class AgentPinModule : PinModule
    {
        private AgentModule _agent;

        /// <summary>
        /// Jobs are matched by exact runtime type, so a subclass of these jobs does not hide pins.
        /// </summary>
        private Type[] _jobsWithHiddenPins = new Type[]
                                             {
                                                 typeof(MovementTutorialJob),
                                                 typeof(MoveToPortalAndRemoveJob),
                                                 typeof(MoveToWaypointJob)
                                             };

        private bool _pinsAllowed = true;

        private List<PinConfig> _waitingPins = new List<PinConfig>();

        public AgentPinModule(AgentModule agent, IMessageBus messageBus, IInstanceManager instanceManager, PinPosition pinPosition = PinPosition.Default) : base(messageBus, instanceManager, pinPosition)
        {
            _agent = agent;
            _agent.CurrentJobChanged+= AgentChangedJob;
        }

        private void AgentChangedJob(IBehaviourJob obj)
        {
            // A null job counts as a job without hidden pins and so releases the block.
            if (obj != null && _jobsWithHiddenPins.Contains(obj.GetType()))
            {
                if (_pinsAllowed)
                {
                    HideAllPins();
                    _pinsAllowed = false;
                }
            }
            else
            {
                    if (!_pinsAllowed)
                    {
                        // The flag must be set before draining; otherwise each ShowPin would put
                        // the pin straight back into the queue and the loop would never end.
                        _pinsAllowed = true;
                        while (_waitingPins.Count > 0)
                        {
                            var pin = _waitingPins.ElementAt(0);
                            _waitingPins.RemoveAt(0);
                            ShowPin(pin);
                        }
                    }
            }
        }

        public override void ShowPin(PinConfig config)
        {
            if (_pinsAllowed)
            {
                base.ShowPin(config);

            }
            else if (!_waitingPins.Contains(config))
            {
                // Duplicates are skipped, so a pin requested twice while blocked is shown once on
                // release.
                _waitingPins.Add(config);
            }
        }

        public override void HidePin(PinConfig config)
        {
            if (_pinsAllowed)
            {
                base.HidePin(config);
            }
            else if (_waitingPins.Contains(config))
            {
                _waitingPins.Remove(config);
            }
        }

        public override void Dispose()
        {
            if (_agent != null)
            {
                _agent.CurrentJobChanged-= AgentChangedJob;
            }
            _waitingPins.Clear();
            base.Dispose();
        }
    }
}
