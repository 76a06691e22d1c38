/*
 * Service that owns the user's active triggers. Initialization takes the list from the user
 * response, hooks each trigger's fulfilled event and registers the trigger. Deinitialization
 * unhooks, deregisters and clears them. When a trigger that is not blocked fires, the executed
 * command runs its actions. A non-repeating trigger is then removed from the active list and kept
 * in SessionTriggers, while a repeating one has its conditions reset so it can fire again.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Triggers.Commands;
using GalsaNia.Quatatia.Modules.Triggers.Conditions;
using GalsaNia.Quatatia.Modules.Triggers.Messages;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.User.DataTransfer;

namespace GalsaNia.Quatatia.Modules.Triggers
{
    public class TriggerManager : InitializableService, ITriggerManager
    {
        public IEnumerable<VOTrigger> ActiveTriggers { get { return this._activeTriggers; } }
        public List<VOTrigger> SessionTriggers { get; private set; }

        private List<VOTrigger> _activeTriggers;
        private IUserManager _userManager;
        public TriggerManager (IMessageBus bus, IUserManager userManager) : base (bus)
        {
            SessionTriggers = new List<VOTrigger> ();
            _userManager = userManager;
        }
        public override int PriorityNum
        {
            get
            {
                return 5;
            }
        }

        protected override void DeInitializeSelf ()
        {
            IsInitializedSelf = false;

            if (_activeTriggers != null)
            {
                foreach (VOTrigger trigger in _activeTriggers)
                {
                    trigger.OnFullfilled -= TriggerFulfilled;
                    trigger.DeRegister ();
                }
                _activeTriggers.Clear ();
            }
        }

        protected override void InitializeSelf ()
        {
            _activeTriggers = (_userManager.User as GetUserResponse).ActiveTriggers ?? new List<VOTrigger> ();

            //register trigger
            List<VOTrigger> copy = _activeTriggers.ToList ();
            foreach (VOTrigger trigger in copy)
            {
                trigger.OnFullfilled += TriggerFulfilled;
                trigger.Register ();
            }

            IsInitializedSelf = true;
        }

        public VOTrigger GetTriggerById (string id)
        {
            // Returns null for unknown or already removed ids; conditions and widgets read null as
            // "already executed".
            return _activeTriggers.FirstOrDefault (each => each.Id == id);
        }

        public void RemoveTrigger (VOTrigger trigger)
        {
            CleanTrigger (trigger);
            RemoveTriggerCommand cmd = new RemoveTriggerCommand (trigger);
            cmd.Execute ();
        }

        private void TriggerFulfilled (VOTrigger trigger)
        {
            if (!trigger.Blocked)
            {
                SetTriggerExecutedCommand cmd = new SetTriggerExecutedCommand (trigger);
                cmd.Execute ();
                if (!trigger.repeating)
                {
                    // Cleanup happens only after the command has run, so listeners to the executed
                    // message still find the trigger in the active list.
                    CleanTrigger (trigger);
                    SessionTriggers.Add (trigger);
                }
                else
                {
                    trigger.ResetConditions ();
                }
            }
        }

        private void CleanTrigger (VOTrigger trigger)
        {
            trigger.OnFullfilled -= TriggerFulfilled;
            trigger.DeRegister ();
            _activeTriggers.Remove (trigger);
        }
    }
}
