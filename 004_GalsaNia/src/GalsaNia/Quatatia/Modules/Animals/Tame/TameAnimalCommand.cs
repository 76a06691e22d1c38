/*
 * Tames a caught wild animal as a product collection. The base CollectProductCommand works on the
 * inventory slots found for the animal's product. Then the tame XP is granted at the animal's
 * cell, the animal is flagged as tamed and removed from the current instance's entities, and a
 * lasso sound plays. OnProductAdded shows a sprite flying from the animal's screen position to the
 * receiving slot.
 */
using GalsaNia.Quatatia.Modules.Mongo;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Animals.Park;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Inventory.Commands;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Interfaces;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.User.Level;
using GalsaNia.Quatatia.Modules.Statistics;

namespace GalsaNia.Quatatia.Modules.Animals.Tame
{
    public class TameAnimalCommand : CollectProductCommand
    {
        private AnimalDataProvider _animal;

        /// <summary>
        /// AnimalTameModule passes the fitting slots it found for one unit of the animal's product.
        /// </summary>
        public TameAnimalCommand(AnimalDataProvider animal, IEnumerable<InventorySlotUpdateInfo> infos) : base(infos, true)
        {
            _animal = animal;
        }

        public override string CommandName {
            get {
                return "tameAnimal";
            }
        }

        protected override void ExecuteCommand()
        {
            base.ExecuteCommand();
            // GrantXp reads the animal's cell, so it runs before the entity is removed.
            GrantXp();
            _animal.Data.Tamed = true;
            _instanceManager.Current.EntityManager.RemoveEntity(_animal.Owner);
            ServiceLocator.Instance.GetService<ISoundManager>().PlaySound("lasso_swing");
        }

        void GrantXp()
        {
            IUserLevelProvider _userLevel = ServiceLocator.Instance.GetService<IUserLevelProvider>();
            _userLevel.GrantXp(_animal.Template.TameXp, _animal.Owner.Spatial.Cell.ToWorldPos(), true);
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);
            data.Add("instance_id", _animal.Id);
        }

        protected override void OnProductAdded(InventorySlotUpdateInfo info)
        {
            // Converts the animal's world position into coordinates on the "UI_Ingame" UI, so the
            // effect starts over the animal.
            Vector2 coords = WorldGUIUtils.World2UIPosition(_animal.Owner.Spatial.Cell.ToWorldPos(), "UI_Ingame");

            MoveSpriteVisualEffect moveSpriteEffect = new MoveSpriteVisualEffect(_productManager.GetTemplate(_animal.Template.ProductId).GetProductImageSprite(), coords, InventoryWidget.Instance.GetSlotPosition(info.Slot));
            _messageBus.Publish(new EffectMessage(this, moveSpriteEffect));
        }
    }
}
