/*
 * Unity widget that keeps its game objects hidden until every listed trigger has left the trigger
 * manager's active list. Once all services are initialized, it checks the ids. If any id is still
 * active, the widget stays hidden and subscribes to trigger-executed messages, rechecking on each
 * one. When no id remains, it shows the objects and drops that subscription. Shutdown resets the
 * state and drops the subscription.
 */
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Triggers.Messages;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Triggers
{
    public class TriggerDependentWidget : ViewModelBehavior
    {
        public GameObject[] TriggerableGameObjects;

        /**
         * The widget will be only displayed after the trigger is executed once.
         * */
        public string[] TriggerIds;

        private ITriggerManager _triggerManager;
        //FALSE AS LONG AS ANY OF THE TRIGGERIDS STILL EXISTS, SO IS NOT EXECUTED YET
        private bool _activated;
        private MessageSubscriptionToken _messageToken;
        #region State

        public TriggerDependentWidget()
        {
        }
        
        public override void OnAwake()
        {
            base.OnAwake();
            // The objects are hidden from Awake so nothing appears before the first check.
            SetActivation(false);
        }

        protected override void registerServices()
        {
            base.registerServices();
            _triggerManager = _serviceLocator.GetService<ITriggerManager>();
        }

        #endregion
        
        #region common

        protected override void Init()
        {
            base.Init();
            _bus.Subscribe<AllInitializedMessage>(OnAllInit);
            _bus.Subscribe<DeInitializeApplicationMessage>(OnDeinit);
        }

        private void OnAllInit(AllInitializedMessage msg)
        {
            CheckTriggers();
        }

        private void OnDeinit(DeInitializeApplicationMessage obj)
        {
            _activated = false;
            if (_messageToken != null)
            {
                _messageToken.Dispose();
                _messageToken = null;
            }
        }
        #endregion
        #region Trigger Handling
        private void CheckTriggers(string lastExecuted = null)
        {
            // Once the widget is shown it never rechecks, until a shutdown message clears the
            // flag.
            if (_activated)
            {
                return;
            }

            bool triggerActivation = true;
            // With no ids at all, the objects are shown at the first check.
            if (TriggerIds != null)
            {
                foreach (string id in TriggerIds)
                {
                    VOTrigger activated = _triggerManager.GetTriggerById(id);
                    // The id that just executed is skipped because the manager removes a trigger
                    // only after the command has published the message, so it is still listed
                    // here; a repeating trigger, which is never removed, is also treated as done
                    // this way.
                    if (activated != null && id != lastExecuted)
                    {

                        triggerActivation = false;
                        break;
                    }
                }
            }

            if (triggerActivation)
            {
                SetActivation(true);
                if (_messageToken != null)
                {
                    _messageToken.Dispose();
                    _messageToken = null;
                }
            }
            else
            {
                SetActivation(false);
                // The widget subscribes only once, so repeated checks do not stack handlers.
                if (_messageToken == null)
                {
                    _messageToken = _bus.Subscribe<TriggerExecutedMessage>(OnTriggerExecuted);
                }
            }

        }

        private void SetActivation(bool active)
        {
            _activated = active;
            if (TriggerableGameObjects != null)
            {
                foreach (GameObject go in TriggerableGameObjects)
                {
                    go.SetActiveWithCheck(active);
                }
            }

        }

        private void OnTriggerExecuted(TriggerExecutedMessage obj)
        {
            CheckTriggers((string)obj.Trigger.Id);
        }
        #endregion

    }
}
