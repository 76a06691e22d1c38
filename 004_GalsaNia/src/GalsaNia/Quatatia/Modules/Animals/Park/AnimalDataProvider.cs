/*
 * Holds an animal's template and saved data on its entity and links the animal to an enclosure. At
 * construction and on each simulation update, a tamed animal's renderer is switched to the "empty"
 * state. While the animal is in an enclosure it offers a context-menu button that collects it into
 * the inventory when a slot fits one unit of its product, and shows an inventory-full popup
 * otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Animals.Production;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.WebServices.Batches;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Animals.Park
{
	public class AnimalDataProvider : ParkObjectDataProvider<VOAnimalTemplate, VOAnimal>, IContextMenuButtonProvider, IEnclosureObjectModule, ISimulationListener
	{
		private GameEntity _enclosureEntity;
		private IProductManager _productManager;
		private IInventoryManager _inventory;

		public AnimalDataProvider (GameEntity owner, VOAnimalTemplate template, VOAnimal animal, IBatchManager executionBatchManager, IInventoryManager inventory, IProductManager products) : base (owner, template, animal, GameEntityTypeStone.ANIMALS, executionBatchManager)
		{
			createAction = "createAnimal";
			
			_inventory = inventory;
			_productManager = products;
			
			CheckState();
		}

		/// <summary>
		/// Throws when the entity has no renderer module, so that module must exist before the
		/// constructor calls CheckState. The state is written only when it differs from the current
		/// one.
		/// </summary>
		private void SetRenderState(string state)
        {
            if(Owner.Renderer == null)
            {
                throw new Exception("RendererModule missing!!!");
            }

            if(state != Owner.Renderer.State)
            {
                Owner.Renderer.State = state;
            }
        }

        private void CheckState()
        {
			if (Data.Tamed)
                SetRenderState("empty");
        }
        
        public void AdvanceSimulation(ParkState state) {}


        public void UpdateSimulation ()
        {
            CheckState ();
        }

		public IEnumerable<ContextMenuButtonConfig> GetButtonConfig ()
		{
			if (EnclosureEntity != null)
			{
				yield return new ContextMenuButtonConfig
				{
					Icon = "einsammeln",
					CloseOnClick = true,
					ClickDelegate = OnRemoveAnimal,
					Priority = 5f,
					ToolTip = Loca.Get("collect_animal")
				};
			}
		}

		private void OnRemoveAnimal(ContextMenuButton button)
		{
			// One unit of the animal's product must fit. If any slot fits, the collect command
			// runs with the whole fitting-slot list.
			var fittingSlots = _inventory.GetFittingSlots (_productManager.GetTemplate (Template.ProductId), 1);
			if (fittingSlots.Count () >= 1)
			{
				var cmd = new CollectAnimalFromEnclosureCommand (this, fittingSlots);
				cmd.Execute ();
			}
			else
			{
				ServiceLocator.Instance.GetService<IMessageBus> ().Publish<ShowPopupMessage> (new ShowTextMessage (this, Loca.Get ("popup_inventory_full_text"), Loca.Get ("popup_inventory_full_title"), "fehlt", null, false));
			}
		}

		public GameEntity EnclosureEntity
		{
			get
			{
				return _enclosureEntity;
			}

			set
			{
				// Assigning the same enclosure again does nothing. The field is cleared before the
				// old container unregisters the animal, so any call back into this setter during
				// that step sees no old enclosure. The old container module may be missing, but
				// the new enclosure's module is used without a check, so any enclosure assigned
				// here must carry one.
				if (_enclosureEntity == value)
					return;

				if (_enclosureEntity != null)
				{
					var oldEnclosure = _enclosureEntity;
					_enclosureEntity = null;
					var container = oldEnclosure.GetModule<EnclosureContainerModule> ();
					if (container != null)
					{
						container.UnregisterContainedEntity (Owner);
					}
				}
				_enclosureEntity = value;
				if(_enclosureEntity != null)
					_enclosureEntity.GetModule<EnclosureContainerModule> ().RegisterContainedEntity (Owner);
			}
		}
	}
}
