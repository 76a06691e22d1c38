/*
 * Quest condition met once the barricade whose template Id equals BarricadeId is unlocked. Init
 * must run before CalcProgress, because it sets the instance manager. It also subscribes to unlock
 * messages, and each matching unlock adds one to Progress.
 */
using System.ComponentModel;
using Newtonsoft.Json;
using GalsaNia.Core.Service;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Park;
using System.Linq;
using GalsaNia.Quatatia.Modules.Unlock.Messages;
using GalsaNia.WonderlandEditor;
using GalsaNia.Quatatia.Modules.Unlock;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	internal class UnlockBarricadeCondition : VOCondition
    {
        private IInstanceManager _instanceManager;
        
		[JsonProperty("barricade_id")]
		[TypeConverter(typeof(ExcelFieldConverter))]
		[ExcelField("barricades", "identifier")]
		public string BarricadeId { get; set; }

        protected override int CalcProgress()
        {
            bool unlocked = false;

            // Takes the first entity in the main instance whose ParkObjectDataProvider template
            // matches. With no match the result stays 0; otherwise it is 1 when UnlockData is not
            // locked. The answer comes from the live entity state, not from Progress.
            var provider = _instanceManager.Main.EntityManager.GetEntities().FirstOrDefault(each =>
            {
                return each.HasModule<ParkObjectDataProvider>() && each.GetModule<ParkObjectDataProvider>().Template.Id == BarricadeId;
            });

            if (provider != null)
            {
                unlocked = !provider.GetModule<UnlockModule>().UnlockData.Locked;
            }

            return unlocked ? 1 : 0;
        }

        protected override void Init()
        {
            _instanceManager = ServiceLocator.Instance.GetService<IInstanceManager>();
            Subscribe(_bus.Subscribe<ObjectUnlockedMessage>(OnObjectUnlocked));
        }

        private void OnObjectUnlocked(ObjectUnlockedMessage msg)
        {
            if (msg.DataProvider.Template.Id == BarricadeId)
            {
                Progress += 1;
            }
        }

		public override string GetProgressText()
		{
			return GetTaskText();
		}

		public override string GetTaskText()
		{
			// Task text and progress text both use the localization key barricade_<id>_task_text.
			return Loca.Get("barricade_" + BarricadeId + "_task_text");
		}
    }
}
