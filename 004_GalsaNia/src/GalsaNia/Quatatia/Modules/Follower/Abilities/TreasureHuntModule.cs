using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Behaviours;
using GalsaNia.Quatatia.Modules.Follower.Behaviours;
using GalsaNia.Quatatia.Terrain.Navigation;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Modules.Follower.Commands;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Collision;
using GalsaNia.Quatatia.Helper;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Follower.Abilities
{
    /// <summary>
    /// Module that handles the behaviour of a follower having the TreasureHuntAbility
    /// </summary>
    public class TreasureHuntModule : IGameEntityModule, IFollowerModule
    {
        /// <summary>
        /// Wires a proximity behaviour and a treasure-hunt behaviour into the follower's agent;
        /// both are driven by activation callbacks.
        /// </summary>
        private AgentModule _agentModule;
        private KeepInProximityBehaviour _proximityBehaviour;
        private TreasureHuntBehaviour _treasureHuntBehaviour;
        private FollowerDataProvider _follower;

        public FollowerDataProvider Follower {
            get
            {
                return _follower;
            }
        }
        public GameEntity Owner {get;set;}

        /// <summary>
        /// Initializes a new instance of the <see cref="TreasureHuntModule"/> class.
        /// </summary>
        /// <param name="follower">The follower.</param>
        /// <param name="agentModule">The agent module.</param>
        /// <param name="terrain">The terrain.</param>
        public TreasureHuntModule(FollowerDataProvider follower, AgentModule agentModule, ITerrain terrain)
        {
            _agentModule = agentModule;
            _follower = follower;

            // only keep proximity active if follower is active
            if (_follower.Data.Active)
            {
                // Keeps the follower within 3 of the player; the flag matches whether the follower
                // is active right now.
                _proximityBehaviour = new KeepInProximityBehaviour(terrain, PlayerModule.Instance.Owner, true, 3);
            }
            else
            {
                _proximityBehaviour = new KeepInProximityBehaviour(terrain, PlayerModule.Instance.Owner, false, 3);
            }

            // Created disabled; only Activated turns it on.
            _treasureHuntBehaviour = new TreasureHuntBehaviour(terrain, this, ServiceLocator.Instance.GetService<IMessageBus>(), false);


            // Treasure hunting is added before proximity.
            _agentModule.AddBehaviour(_treasureHuntBehaviour);
            _agentModule.AddBehaviour(_proximityBehaviour);
        }

        /// <summary>
        /// Callback when the follower got activated.
        /// </summary>
        public void Activated()
        {
            _treasureHuntBehaviour.Enable(PlayerModule.Instance.Owner);
            _proximityBehaviour.Enable(PlayerModule.Instance.Owner);
        }

        /// <summary>
        /// Callback when the follower got deactivated.
        /// </summary>
        public void Deactivated()
        {
            _treasureHuntBehaviour.Disable();
            _proximityBehaviour.Disable();
        }

        /// <summary>
        /// Drops the loot.
        /// </summary>
        public void DropLoot()
        {
            // An inactive follower never drops loot, even if a dig finishes.
            if (!_follower.Data.Active)
            {
                return;
            }
            // A cooldown that is still running blocks the drop; the behaviour may still end a dig
            // walk without any reward.
            if (_follower.Data.TreasureData.CompletionTime.GetRemainingSeconds() > 0)
            {
                return;
            }
            DropTreasureCommand command = new DropTreasureCommand(_follower);
            command.Execute();
        }
    }
}
