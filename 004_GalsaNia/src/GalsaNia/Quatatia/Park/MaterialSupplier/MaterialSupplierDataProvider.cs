/*
 * Holds a material supplier's template and live data, and turns the data into renderer states.
 * Each simulation update re-evaluates emptiness and switches between "empty", "empty_finished" and
 * the normal state. Setting QuarriesLeft does the same at once. HasVisualState picks level visuals
 * from the share of quarries left. The provider also offers a collect button in the context menu,
 * reports whether the cell is still locked (in shadows), and counts live instances through its
 * dispose pattern.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Park.MaterialSupplier.Commands;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.WebServices.Batches;

namespace GalsaNia.Quatatia.Park.MaterialSupplier
{
    /// <summary>
    /// Data provider for material suppliers.
    /// </summary>
    public class MaterialSupplierDataProvider : ParkObjectDataProvider<VOMaterialSupplierTemplate, VOMaterialSupplier>, IDisposable, IVisualStateProvider, IContextMenuProvider, IContextMenuButtonProvider, ISimulationListener
    {
		IExtensionManager _extensions;
        /// <summary>
        /// This is only refreshed by CheckState, so HasVisualState reads the value from the last
        /// simulation update or QuarriesLeft assignment.
        /// </summary>
        bool _empty;
        IInventoryManager _inventory;
        IConstructionManager _constructions;

        //Memory leak detection
        public static int InstanceCount = 0;

        /// <summary>
        /// The flag ensures InstanceCount drops only once, whether Dispose or the finalizer runs
        /// first.
        /// </summary>
        [NonSerialized] private bool _disposed;

        public MaterialSupplierDataProvider(GameEntity owner, VOMaterialSupplierTemplate template, VOMaterialSupplier supplier, IBatchManager executionBatchManager, IMessageBus bus, IExtensionManager extensions, IInventoryManager inventory, IConstructionManager constructions)
			: base( owner, template, supplier, GameEntityTypeStone.MATERIAL_SUPPLIER, executionBatchManager)
		{
			createAction = "createMaterialSupplier";
            _inventory = inventory;
            _constructions = constructions;

			_extensions = extensions;

            //Leak detection
            InstanceCount++;
		}

        //Leak detection. The next line cannot be commented out as Dispose on unloading is needed for that
        ~MaterialSupplierDataProvider() { Dispose(false); }
        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose the finalizer is suppressed, so it cannot run
            // Dispose(false) again.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool explicitCall)
        {
            if (_disposed) return;
            
            InstanceCount--;

            _disposed = true;
        }

        public void AdvanceSimulation(Simulation.ParkState state)
        {
        }

        public void UpdateSimulation()
        {
            CheckState();
        }

        void CheckState()
        {
            // A supplier counts as empty when no quarries remain or while a set completion timer
            // still has time left.
            _empty = (data.QuarriesLeft <= 0 || (data.CompletionTime != null &&
                      data.CompletionTime.GetRemainingSeconds() > 0));

            // The "empty_finished" state is preferred when the renderer has it. Otherwise "empty"
            // is set, but only if neither empty state is already active.
            if (_empty && Owner.Renderer.HasState("empty_finished"))
            {
                SetState("empty_finished");
            }
            else if (_empty && Owner.Renderer.State != "empty_finished" && Owner.Renderer.State != "empty")
            {
                SetState("empty");
            }
            else if (!_empty && (Owner.Renderer.State == "empty" || Owner.Renderer.State == "empty_finished"))
            {
                // A null state clears an empty look once quarries are available again; any other
                // state is left alone.
                SetState(null);
            }
        }

        public int QuarriesLeft
        {
            get => Data.QuarriesLeft;
            // Assigning the value re-evaluates the renderer state immediately instead of waiting
            // for the next simulation update.
            set
            {
                Data.QuarriesLeft = value;
                CheckState();
            }
        }


        void SetState(string state)
        {
            if (state != Owner.Renderer.State)
            {
                Owner.Renderer.State = state;
            }
        }

        public bool HasVisualState(string state)
        {
            if (_empty)
            {
                return false;
            }

            // Levels build on each other by the share of quarries left. Example: with QuarryAmount
            // 10 and QuarriesLeft 4, the ratio is 0.4, so level1 and level2 are true and level3 is
            // false.
            if (state == "level1" && (float)Data.QuarriesLeft / (float)Template.QuarryAmount > 0.0f)
            {
                return true;
            }

            if (state == "level2" && (float)Data.QuarriesLeft / (float)Template.QuarryAmount >= 0.3f)
            {
                return true;
            }

            if (state == "level3" && (float)Data.QuarriesLeft / (float)Template.QuarryAmount >= 0.6f)
            {
                return true;
            }

            return false;
        }

        public IEnumerable<ContextMenuButtonConfig> GetButtonConfig()
        {
            yield return new ContextMenuButtonConfig
            {
                Icon = "einsammeln",
                CloseOnClick = true,
                ClickDelegate = OnRemoveMaterialSupplier,
                ToolTip = Loca.Get("collect_decoration")
            };
        }

        private void OnRemoveMaterialSupplier(ContextMenuButton button)
        {
            // The inventory slots that fit one unit of the plan's product are handed to the
            // collect command.
            var itemPricesQty = _inventory.GetFittingSlots(
                _constructions.GetPlanForObject(Template.Id).ProductTemplate, 1);
            var command = new CollectMaterialSupplierCommand(this, itemPricesQty);
            command.Execute();
        }

		/// <summary>
		/// The cell's X and Y are checked against the extension manager; a locked position counts
		/// as in shadows.
		/// </summary>
		public bool InShadows { get => !_extensions.IsPositionUnlocked(Owner.Spatial.Cell.X,Owner.Spatial.Cell.Y); }

		public bool AvoidContextMenuWhenHandled
        {
            // This is true for suppliers not placed by the user.
            // MaterialSupplierFactory.CreateNewEntityByTemplateId marks its suppliers as user
            // placed.
            get { return !Data.UserPlaced; }
        }

        public Type ContextMenu { get { return typeof(MaterialSupplierContextMenu); } }
    }
}
