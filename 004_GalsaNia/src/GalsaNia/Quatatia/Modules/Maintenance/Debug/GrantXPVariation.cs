/*
 * Grants experience points: the request sends the amount as the "xp" string, and ExecuteCommand
 * grants the same amount locally through the user level provider, passing Vector3.zero and true
 * for the remaining arguments.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.User.Level;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Maintenance.Debug
{
    public class GrantXPVariation : AbstractDebugCommandVariation
    {
        private int _amount;

        public GrantXPVariation( int amount = 1000 )
        {
            _amount = amount;
            _data.Add("xp", _amount.ToString());
        }

        public override string SubCommand
        {
            get { return "grantXPForFree"; }
        }

        public override void ExecuteCommand()
        {
            ServiceLocator.Instance.GetService<IUserLevelProvider>().GrantXp(_amount, Vector3.zero, true);
        }
    }
}
