using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agriculture.Park;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.User.Messages;
using UnityEngine;

namespace GalsaNia.Tests.Game.Agriculture
{
    /// <summary>
    /// A carrot field (grows 1 second after its one watering, 1 energy and 1 XP; harvest costs 2
    /// energy, gives 5 XP and drops 2 carrots), planted from the seeds in the first account's
    /// inventory (the stand-in's data) on the park's ploughed field at 21,22; its watering can lies
    /// beside them.
    /// </summary>
    public static class CarrotField
    {
        /// <summary>Drags a seed from the inventory bar onto the cell; the player walks there and plants it.</summary>
        public static PlantDataProvider Plant(int x, int y)
        {
            IInventorySlot seeds = ServiceLocator.Instance.GetService<IInventoryManager>().GetSlotForProduct("seed_carrot");
            int before = Fields.Count();
            Drag.ToPark(InventoryWidget.Instance.GetComponentsInChildren<InventorySlotViewModel>().Single(s => s.Slot == seeds), Park.PlacingTests.Point(x, y));
            for (int frame = 0; frame < 600 && Fields.Count() == before; frame++)
            {
                UnityHost.Step(0.05f);
            }
            return Fields.Last().GetModule<PlantDataProvider>();
        }

        /// <summary>
        /// The player's tap on the field's view, once it shows: the player walks to it and takes up
        /// the watering can; runs frames until its clip's hit event, which waters the field (at most
        /// 30 game seconds).
        /// </summary>
        public static void Water(PlantDataProvider field)
        {
            var bus = ServiceLocator.Instance.GetService<IMessageBus>();
            bool hit = false;
            var token = bus.Subscribe<HitEventMessage>(m => hit = true);
            ContextMenus.Tap.On(field.Owner);
            for (int frame = 0; frame < 600 && !hit; frame++)
            {
                UnityHost.Step(0.05f);
            }
            bus.Unsubscribe(token);
        }

        public static System.Collections.Generic.IEnumerable<GameEntity> Fields
        {
            get { return ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager.GetEntitiesOfType(GameEntityTypeStone.PLANT); }
        }
    }
}
