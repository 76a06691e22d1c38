/*
 * A task condition whose progress is the number of buildings in the main park whose template name
 * equals Id. It subscribes to build and removal messages and recounts only when the affected
 * entity carries that template name. GetTaskText puts the building's localized name into the task
 * text.
 */
using System.ComponentModel;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Barricades;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Services;
using GalsaNia.WonderlandEditor;
using GalsaNia.Core.Game.Entities.Modules;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions {
    /// <summary>
    /// Checks if the Player has a specific amount of a given building in the park.
    /// </summary>
    public class BuildingInParkCondition : VOCondition
    {
        //================================================================================
        // Properties
        //================================================================================

        /// <summary>
        /// Id of the building to check
        /// </summary>
        [JsonProperty("id"), ExcelField("buildings", "identifier"), TypeConverter(typeof(GalsaNia.WonderlandEditor.ExcelFieldConverter))]
		public string Id { get; set; }

	    //================================================================================
		// Methods
		//================================================================================

        protected override int CalcProgress()
        {
            var eim = ServiceLocator.Instance.GetService<IInstanceManager>();

            // Recounts every matching building entity on each call instead of keeping a running
            // total.
            var amountInPark = eim.Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.BUILDINGS)
                .Count(e => e.GetModule<ITemplateNameProviderModule>().TemplateName == Id);

            return amountInPark;
        }

        protected override void Init()
        {
            Subscribe(_bus.Subscribe<GameEntityBuiltMessage>(OnEntityBuilt));
            Subscribe(_bus.Subscribe<GameEntityRemovedMessage>(OnEntityRemoved));
        }

        private void OnEntityRemoved(GameEntityRemovedMessage obj)
        {
            if (obj.GameEntity.GetModule<ITemplateNameProviderModule>().TemplateName == Id)
                RefreshProgress();
        }

        private void OnEntityBuilt(GameEntityBuiltMessage obj)
        {
            if (obj.GameEntity.GetModule<ITemplateNameProviderModule>().TemplateName == Id)
                RefreshProgress();
        }

        public override string GetTaskText()
        {
            // For Id castle this looks up building_castle_name and passes it as the building
            // argument of task_building_in_park_text.
            return Loca.Get("task_building_in_park_text", "building", Loca.Get("building_" + Id + "_name"));
        }
    }
}
