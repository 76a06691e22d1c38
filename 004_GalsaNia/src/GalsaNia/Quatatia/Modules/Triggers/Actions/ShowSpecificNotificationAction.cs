/*
 * Trigger action that, when executed, opens one of three predefined dialogs chosen by
 * NotificationToShow, each through its service from the ServiceLocator. NotificationToShow is read
 * from the JSON key notification_to_show. Any other enum value does nothing, and
 * globalActionParams is not used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Rating;
using GalsaNia.Quatatia.Modules.Social;
using GalsaNia.Quatatia.Payment.SpecialOffers;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    [Serializable]
    public class ShowSpecificNotificationAction : VOAction
    {
        [JsonProperty("notification_to_show")]
        public DefinedNotification NotificationToShow { get; set; }

        /// <summary>
        /// Execute does not read this value.
        /// </summary>
        [TypeConverter(typeof(ExcelFieldConverter))]
        public string tip_id { get; set; }

        public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
        {
            switch (NotificationToShow)
            {
                case DefinedNotification.FacebookLike:
                    ServiceLocator.Instance.GetService<FacebookIntegrationManager>().ShowLike();
                    break;
                case DefinedNotification.ShopRate:
                    ServiceLocator.Instance.GetService<IRatingManager>().Show();
                    break;
                case DefinedNotification.SpecialOffers:
                    ServiceLocator.Instance.GetService<ISpecialOffersManager>().Show();
                    break;
            }
        }
    }
}
