/*
 * Unlocks a villager together with the professions of its template: the request carries the
 * villager id. ExecuteCommand runs UnlockVillagerAction, then unlocks each profession not yet
 * unlocked, and finally records the new instance's id in the request data.
 */
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Modules.Villagers;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;

namespace GalsaNia.Quatatia.Modules.Maintenance.Debug
{
    public class UnlockVillagerVariation : AbstractDebugCommandVariation
    {
        private string _objectId;

        public UnlockVillagerVariation( string objectId )
        {
            _objectId = objectId;
            _data.Add("villager_id", _objectId);
        }

        public override string SubCommand
        {
            get { return "unlockVillager"; }
        }

        public override void ExecuteCommand()
        {
            var unlockVillager = new UnlockVillagerAction();
            unlockVillager.villager_id = _objectId;
            unlockVillager.Execute(null);

            var villager = unlockVillager.NewVillager;
            var villagerData = villager.GetModule<VillagerDataProvider>();
            foreach (var profession in villagerData.Template.Professions)
            {
                if (!villagerData.Data.UnlockedProfessions.Contains(profession))
                {
                    // VillagerId is the id passed to the constructor, not the instance id of the
                    // new villager.
                    new UnlockVillagerProfessionAction
                    {
                        Profession = profession,
                        VillagerId = _objectId
                    }.Execute(null);
                }
            }

            // villager_instance_id is added only after execution, so it is absent from _data until
            // then.
            _data.Add("villager_instance_id", unlockVillager.NewVillager.GetModule<VillagerDataProvider>().Data.Id.ToString());
        }
    }
}
