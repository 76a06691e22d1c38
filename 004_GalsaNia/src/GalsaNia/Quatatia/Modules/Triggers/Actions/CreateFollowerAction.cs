/*
 * A trigger action that creates a follower from FollowerId and adds it to the main instance and to
 * the follower manager. It shows the follower in the UI with a name, a description, an icon and a
 * 1x amount. The new follower data is kept so that AddParams can pass it on under the key
 * follower.
 */
using System;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Follower;
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Modules.Triggers.Actions.ToolTip;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.User;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;
using UnityEngine;
using System.Collections.Generic;
using System.ComponentModel;
using Alvario.Modules.Payment;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    [Serializable]
    public class CreateFollowerAction : VOAction, IVisualizableAction
    {

        [ExcelField("followers", "identifier")]
        [TypeConverter(typeof(ExcelFieldConverter))]
        [JsonProperty("follower_id")]
        public string FollowerId { get; set; }

        [Description("Featured actions receive a special highlight in the UI.")]
        [DefaultValue(false)]
        [JsonProperty("featured")]
        public FeaturedType Featured { get; set; }

        [NonSerialized]
        private VOFollower _newFollower;
        
        public ActionSortValue SortValue => ActionSortValue.Follower;
        
        public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
        {
            var follower = ServiceLocator.Instance.GetService<IFactoryManager>()
                .CreateNewEntity(FollowerId, typeof(VOFollower));
            
            ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.AddEntity(follower);

            // The data comes from the entity's FollowerDataProvider. It is the same object that
            // FollowerInventoryModule registers as an inventory extension.
            _newFollower = follower.GetModule<FollowerDataProvider>().Data;
            
            ServiceLocator.Instance.GetService<IFollowerManager>().AddFollower(_newFollower);
        }

        public string GetAmountText()
        {
            // Each action creates exactly one follower.
            return 1 + "x";
        }

        public string GetDescription()
        {
            return FollowerUtils.GetDescription(FollowerId);
        }

        public Sprite GetIcon()
        {
            return FollowerUtils.GetFollowerImageSprite(FollowerId);
        }

        public IToolTipConfig GetToolTipConfig(ActionToolTipTrigger trigger)
        {
            return new ToolTipConfig(FollowerUtils.GetName(FollowerId), GetDescription(), trigger);
        }
        
        protected override void AddParams(Dictionary<string, object> backendParams)
        {
            base.AddParams(backendParams);
            
            // Dictionary.Add throws if follower is already a key, so the base parameters must not
            // contain it.
            backendParams.Add("follower",_newFollower);
        }
    }
}
