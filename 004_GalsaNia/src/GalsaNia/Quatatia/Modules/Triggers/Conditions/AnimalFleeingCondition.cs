/*
 * Trigger condition whose progress counts fleeing animals of one template. For each fleeing
 * message about an entity whose animal template id equals animal_id, progress goes up by one when
 * fleeing starts and down by one when it stops. Example: two such animals start fleeing and one
 * stops, leaving progress at 1.
 */
using GalsaNia.WonderlandEditor;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Agents.Behaviours.Messages;
using System.ComponentModel;
using GalsaNia.Quatatia.Modules.Animals.Park;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public class AnimalFleeingCondition : VOCondition
    {
        public AnimalFleeingCondition() {}

        [ExcelField("animals", "identifier"), TypeConverter(typeof(ExcelFieldConverter))]
        public string animal_id { get; set; }

        protected override int CalcProgress()
        {
            return 0;
        }

        protected override void Init()
        {
            Subscribe(_bus.Subscribe<EntityFleeingChangedMessage>(OnEntityFleeing));
        }

        void OnEntityFleeing(EntityFleeingChangedMessage msg)
        {
            GameEntity entity = msg.Entity;
            if (entity.HasModule<AnimalDataProvider>() && entity.GetModule<AnimalDataProvider>().Template.Id == animal_id)
            {
                if (msg.Fleeing)
                    Progress++;
                else
                    Progress--;
            }
        }
    }
}
