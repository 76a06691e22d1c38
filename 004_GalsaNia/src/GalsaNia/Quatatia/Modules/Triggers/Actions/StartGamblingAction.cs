/*
 * Trigger action that publishes a StartGambleMessage on the message bus with itself as sender. It
 * ignores the global parameters and adds no backend parameters.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.MiniGames.Gambling.Messages;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    [Serializable]
    public class StartGamblingAction : VOAction
    {
        public StartGamblingAction()
        {
        }


        public override void Execute( Dictionary<GlobalActionParam, object> globalActionParams )
        {
            ServiceLocator.Instance.GetService<GalsaNia.Core.Messages.IMessageBus>().Publish(new StartGambleMessage(this));
        }

        protected override void AddParams( Dictionary<string, object> backendParams )
        {
        }
    }
}
