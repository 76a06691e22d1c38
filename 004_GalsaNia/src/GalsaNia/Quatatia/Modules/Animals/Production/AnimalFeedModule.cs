/*
 * Lets the player feed an animal kept in an enclosure. Feeding is offered only while the animal is
 * in an enclosure and has no completion time. There are four ways in: clicking with the needed
 * product equipped, dragging an inventory slot onto the animal, the context-menu button, and the
 * feed pin, which triggers a move-and-click. A feed equips the slot, executes a FeedAnimalCommand
 * and reopens the context menu.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Animals.Park;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Equipment;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Animals.Production
{
    public class AnimalFeedModule : IGameEntityModule, IContextMenuProvider, IContextMenuButtonProvider, IEntityClickedModule, IEntityDropHandler, ISimulationListener, IPinActionHandler
    {
        /// <summary>
        /// Built per instance in the constructor with the needed product's skin as its icon. It
        /// never expires and is removed when clicked. Pin actions compare against this exact
        /// instance.
        /// </summary>
        protected readonly PinConfig FEED_PIN;

        private AnimalDataProvider _animal;
        private IInventoryManager _inventory;
        private IEquipmentManager _equipment;

        public AnimalFeedModule(AnimalDataProvider animal, IInventoryManager inventory, IEquipmentManager equipment, IProductManager productManager)
        {
            _animal = animal;
            _inventory = inventory;
            _equipment = equipment;

            // The needed product's template must exist when the module is created, because its
            // Skin is read here.
            var productTemplate = productManager.GetTemplate(_animal.Template.Production.NeededProduct);
            FEED_PIN = new PinConfig("feed_animal", PinBaseType.Info, float.PositiveInfinity)
            {
                RemoveOnClick = true,
                IconName = productTemplate.Skin,
                OffsetY = 100
            };
        }

        public GameEntity Owner { get; set; }

        private VOAnimalProduction _production
        {
            get { return _animal.Template.Production; }
        }

        private void Feed()
        {
            // Without a slot that holds the needed product, a notification pin named after that
            // product's sprite is shown instead of feeding.
            var slot = _inventory.GetSlotForProduct(_production.NeededProduct);
            if (slot != null)
            {
                Feed(slot, _production);
            }
            else
            {
                var needed = ProductUtils.GetProductImageSprite(_production.NeededProduct).name;
                Owner.GetModule<PinModule>().ShowPin(new PinConfig(needed, PinBaseType.Notification, 3f)
                {
                    IconName = needed,
                    OffsetY = 100
                });
            }
        }

        private void Feed(IInventorySlot slot, VOAnimalProduction production)
        {
            // The slot is equipped first if it isn't already, so the slot being fed from ends up
            // equipped.
            if (_equipment.EquippedSlot != slot)
                _equipment.EquipSlot(slot);

            var cmd = new FeedAnimalCommand(_animal, slot, production);
            cmd.Execute();

            Owner.GetModule<EntityInteractionModule>().ShowContextMenu();
        }

        #region ISimulationListener implementation

        public void AdvanceSimulation(ParkState state)
        {
        }

        public void UpdateSimulation()
        {
            // Only enclosure animals touch the pin: it is shown while there is no completion time
            // and hidden once one is set. Animals outside an enclosure keep their current pin
            // state.
            if (_animal.Data.InEnclosure)
            {
                if (_animal.Data.CompletionTime == null)
                {
                    Owner.GetModule<PinModule>().ShowPin(FEED_PIN);
                }
                else
                {
                    Owner.GetModule<PinModule>().HidePin(FEED_PIN);
                }
            }
        }

        #endregion

        #region IPinActionHandler implementation

        public void CommitPinAction(PinConfig pinConfig)
        {
            // This is a reference comparison with FEED_PIN. The move-and-click interaction starts
            // only if the animal is still not producing when the pin is clicked.
            if (pinConfig == FEED_PIN)
            {
                if (_animal.Data.CompletionTime == null)
                {
                    Owner.GetModule<EntityInteractionModule>().Interact(InteractionType.MoveAndClick);
                }
            }
        }

        #endregion

        #region IEntityClickedModule implementation

        public bool EntityClicked(bool ownPark)
        {
            // Returns true and feeds only when every condition holds: own park, in an enclosure,
            // no completion time, and an equipped item that is the needed product. Any other case
            // returns false.
            if (ownPark)
            {
                if (_animal.Data.InEnclosure)
                {
                    if (_animal.Data.CompletionTime == null)
                    {
                        if (_equipment.EquippedSlot != null && _equipment.EquippedSlot.Item != null)
                        {
                            if (_equipment.EquippedSlot.Item.ProductId == _production.NeededProduct)
                            {
                                Feed(_equipment.EquippedSlot, _animal.Template.Production);
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        #endregion

        #region IEntityDropHandler implementation

        public void HandleDrop(object draggedObject)
        {
            // Nothing is checked here, so MayDrop is the gate for drops. The dragged object is
            // cast directly to an inventory slot.
            IInventorySlot slot = (IInventorySlot) draggedObject;
            Feed(slot, _production);
        }

        public bool MayDrop(object draggedObject)
        {
            IInventorySlot slot = (IInventorySlot) draggedObject;
            if (_animal.Data.InEnclosure && slot != null && slot.Item != null)
            {
                return _animal.Data.CompletionTime == null && slot.Item.ProductId == _production.NeededProduct;
            }
            return false;
        }

        #endregion

        #region IContextMenuProvider implementation

        public bool AvoidContextMenuWhenHandled
        {
            // True when the animal is outside an enclosure or its production has a completion
            // time. While this is false, GetButtonConfig offers the feed button.
            get { return !_animal.Data.InEnclosure || _animal.Data.CompletionTime != null; }
        }

        public Type ContextMenu
        {
            get { return typeof (AnimalContextMenu); }
        }

        #endregion

        #region IContextMenuButtonProvider implementation

        public IEnumerable<ContextMenuButtonConfig> GetButtonConfig()
        {
            if (!AvoidContextMenuWhenHandled)
            {
                yield return new ContextMenuButtonConfig
                {
                    Icon = ProductUtils.GetProductImageSprite(_production.NeededProduct).name,
                    ToolTip = Loca.Get("tooltip_animal_feed"),
                    CloseOnClick = true,
                    ClickDelegate = delegate (ContextMenuButton button)
                    {
                        Feed();
                    }
                };
            }
        }

        #endregion
    }
}
