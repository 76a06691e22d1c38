/*
 * Lets a ground entity be turned into a field and decides what may be placed on it. Clicks in the
 * player's own park and hits with an equipped tool both look up the template's transition to Field
 * and check energy and tools. Both lead to ChangeGround, which runs a ChangeGroundTypeCommand.
 * Placement checks allow only plant entities, and only once the ground already is a field;
 * otherwise the advisor shows a hint dialogue.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Grounds.Commands;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using System;
using System.Linq;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Grounds.EntityModules
{
    using GalsaNia.Quatatia.Modules.Advisor;
    using Modules.Dialogues.Messages;

    public class FieldGroundModule : IGameEntityModule, IGroundPlacementHandler, IEntityClickedModule, IHittableEntity
    {
        GroundDataProvider _dataProvider;
        IDialogueManager _dialogueManager;

        public GameEntity Owner
        {
            get;
            set;
        }

        public FieldGroundModule(GroundDataProvider dataProvider)
        {
            _dataProvider = dataProvider;
            _dialogueManager = ServiceLocator.Instance.GetService<IDialogueManager>();
        }

        public bool AvoidContextMenuWhenHandled { get { return true; } }
        public Type ContextMenu { get { return null; } }

        public bool PlacementCanceled(GameEntity entity)
        {
            // Cancels only for a plant on non-field ground, where isField is true and result is
            // false, so the advisor hint starts. A non-plant gives false for both and is not
            // cancelled here; a plant on a field gives true for both.
            bool isField = entity.GetModule<ParkObjectDataProvider>().GameEntityType == GameEntityTypeStone.PLANT;

            bool result = isField && _dataProvider.CurrentType == GroundType.Field;

            if (isField != result)
            {
                _dialogueManager.StartDialogue(AdvisorModule.Instance.Owner.GetModule<IDialogueSpeaker>(), "advisor_hint_spade_needed", DialogueType.Farewell);

                return true;
            }

            return false;
        }

        public bool MayPlace(GameEntity entity)
        {
            // Only plants on ground whose current type is Field may be placed; this module refuses
            // every other entity.
            bool isField = entity.GetModule<ParkObjectDataProvider>().GameEntityType == GameEntityTypeStone.PLANT;

            bool result = isField && _dataProvider.CurrentType == GroundType.Field;

            return result;
        }

        public bool EntityClicked(bool ownPark)
        {
            // Acts only in the own park on ground that is free, not a waterbed and not in shadows;
            // otherwise the click is left unhandled.
            if(ownPark && !_dataProvider.Data.Occupied && _dataProvider.CurrentType != GroundType.Waterbed && !_dataProvider.InShadows)
            {
                VOGroundTransition transition = _dataProvider.Template.GetTransitionToType(GroundType.Field);

                // If there is not enough energy for the transition, the click is left unhandled.
                if (!Owner.GetModule<EnergyEntityModule>().EnoughEnergy(transition.NeededEnergy))
                {
                    return false;
                }

                // When the transition needs a tool, this only selects a matching inventory slot
                // and reports the click handled. If no tool is found, the missing tool is
                // visualised on this entity and the click is not handled. Transitions that list
                // NONE change the ground at once.
                if (!transition.ActivityTypes.Contains(ActivityType.NONE))
                {
                    IToolsManager tm = ServiceLocator.Instance.GetService<IToolsManager>();
                    IInventorySlot slot = tm.GetAndSelectSlotForActivityTypes(transition.ActivityTypes);

                    if (slot == null)
                    {
                        tm.VisualizeMissingTool(transition.ActivityTypes, Owner);
                        return false;
                    }
                }
                else
                {
                    ChangeGround();
                }

                return true;
            }

            return false;
        }

        private void ChangeGround()
        {
            VOGroundTransition transition = _dataProvider.Template.GetTransitionToType(GroundType.Field);

            IInventorySlot slot = null;

            if (transition != null)
            {
                IToolsManager tm = ServiceLocator.Instance.GetService<IToolsManager>();
                slot = tm.GetAndSelectSlotForActivityTypes(transition.ActivityTypes);

                // Proceeds with the selected slot, or without one when NONE is an allowed
                // activity. A null transition or no usable tool changes nothing.
                if (slot != null || transition.ActivityTypes.Contains(ActivityType.NONE))
                {
                    ChangeGroundTypeCommand command = new ChangeGroundTypeCommand(_dataProvider, slot, GroundType.Field, transition);
                    command.Execute();
                }
            }
        }

        #region IHittableEntity implementation

        public bool BlockHits()
        {
            return false;
        }

        public bool HandlesHit()
        {
            // A hit is handled only when the ground is outside shadows, there is enough energy for
            // the Field transition, the ground is free and not a waterbed, and a correct tool is
            // equipped.
            if (_dataProvider.InShadows)
                return false;

            VOGroundTransition transition = _dataProvider.Template.GetTransitionToType(GroundType.Field);

            if (transition != null)
            {
                if (!Owner.GetModule<EnergyEntityModule>().EnoughEnergy(transition.NeededEnergy, false))
                    return false;

                IToolsManager tm = ServiceLocator.Instance.GetService<IToolsManager>();

                return !_dataProvider.Data.Occupied && _dataProvider.CurrentType != GroundType.Waterbed && tm.GetEquipmentSlotIfCorrect(transition.ActivityTypes) != null;
            }

            return false;
        }

        public bool NeedsTool
        {
            get { return true; }
        }

        public bool UseTool
        {
            get { return true; }
        }

        public void OnHit(Vector3 hitPosition)
        {
            VOGroundTransition transition = _dataProvider.Template.GetTransitionToType (GroundType.Field);
            IToolsManager tm = ServiceLocator.Instance.GetService<IToolsManager>();
            var slot = tm.GetEquipmentSlotIfCorrect (transition.ActivityTypes);
            // The harvest effect needs the tool's product id; without tool data the ground still
            // changes.
            var tool = slot.Item.GetExtensionData<ITool>();
            if (tool != null)
            {
                // The harvesting effects
                ShowHarvestEffect(hitPosition, tool.UserProduct.ProductId);
            }

            ChangeGround ();
        }

        public void ShowHarvestEffect(Vector3 position, string toolName, bool _toolIsUsed = false)
        { 
            // The effect name is built from the template id, so each ground template picks its own
            // effect. It starts at the owner's centre cell and is anchored at the hit position.
            string harvestEffect = "HarvestEffect_" + _dataProvider.Template.Id;
            HarvestVisualEffect visualEffect = new HarvestVisualEffect(_dataProvider.Owner.Spatial.CenterCell.ToWorldPos(), position, harvestEffect, toolName, null, _toolIsUsed);
            visualEffect.EffectBonePosition = position;

            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new EffectMessage(this, visualEffect)
            );
        }

        #endregion
    }
}
