/*
 * Finishes an animal's production. It grants the configured finish XP at the animal's cell and
 * clears the completion time so the production counts as idle. It then drops loot from the
 * production's loot table and redeems it at the animal's cell coordinates. The animal's instance
 * id is added to the command's transfer data.
 */
using GalsaNia.Quatatia.Modules.Animals.Park;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Modules.Loot;
using GalsaNia.Core.Service;
using System.Collections.Generic;
using GalsaNia.Quatatia.User.Level;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Modules.Sound;

namespace GalsaNia.Quatatia.Modules.Animals.Production
{
    public class CollectAnimalCommand : AbstractDropProductsCommand
    {
        private AnimalDataProvider _animal;
        private VOLoot _loot;
        private VOAnimalProduction _production;
        private ILootManager _lootManager;

        public CollectAnimalCommand(AnimalDataProvider animal)
        {
            _animal = animal;
            // The production config is read from the animal template once, at construction.
            _production = animal.Template.Production;
            _lootManager = ServiceLocator.Instance.GetService<ILootManager>();
        }

        public override string CommandName
        {
            get {
                return "collectAnimal";
            }
        }

        protected override void ExecuteCommand()
        {
            GrantXp();
            _animal.Data.CompletionTime = null;
            DropRandomLoot(100f, _production.LootTableId);
            RedeemLoot(_animal.Owner.Spatial.Cell.X, _animal.Owner.Spatial.Cell.Y, _animal.Owner.Spatial.Cell.Z);
        }

        void GrantXp()
        {
            IUserLevelProvider _userLevel = ServiceLocator.Instance.GetService<IUserLevelProvider>();
            _userLevel.GrantXp(_production.FinishXp, _animal.Owner.Spatial.Cell.ToWorldPos(), true);
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);
            // Base transfer data goes in first. A base entry already named "instance_id" would
            // make Dictionary.Add throw.
            data.Add("instance_id", _animal.Id);
        }
    }
}
