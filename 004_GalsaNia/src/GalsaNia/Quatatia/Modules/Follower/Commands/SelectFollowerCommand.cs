/*
 * Command that makes one follower the active one, or, given null, only deactivates the current
 * one. The data it sends carries the follower's instance id, or null, plus each ability's backend
 * params.
 */
using System.Collections.Generic;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Follower.Abilities;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Follower.Commands
{
    public class SelectFollowerCommand : AbstractCommand
    {
        private FollowerDataProvider _follower;

        public SelectFollowerCommand(FollowerDataProvider follower)
        {
            _follower = follower;
        }

        public override string CommandName
        {
            get { return "selectFollower"; }
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            data.Add("follower_instance_id", _follower != null ? _follower.Data.Id : null);
            if(_follower != null)
                _follower.Template.Abilities.ForEach(a => a.AddBackendParams(_follower.Data, data));
        }

        protected override void ExecuteCommand()
        {
            // The current follower must be deactivated first because Activate throws while another
            // follower is registered as active.
            if(FollowerDataProvider.ActiveFollower != null)
                FollowerDataProvider.ActiveFollower.Deactivate();

            if (_follower != null)
            {
                _follower.Activate();
                // Abilities are notified after Activate, so TreasureHuntAbility restarts the hunt
                // timer of the follower that is now active.
                _follower.Template.Abilities.ForEach(a => a.FollowerSelected(_follower.Data));
            }
        }
    }
}
