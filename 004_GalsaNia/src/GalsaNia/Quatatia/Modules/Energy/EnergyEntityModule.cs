/*
 * Entity module that checks the player's energy before an action. When there is too little, it
 * publishes EntityHitWithoutEnergyMessage and shows a missing-energy pin if the owner has a
 * PinModule. It also opens a dialogue unless an advisor trigger exists. Selecting that pin starts
 * a paid refill through the energy manager.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Triggers;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Core.Service;

namespace GalsaNia.Quatatia.Modules.Energy
{
    public class EnergyEntityModule : IGameEntityModule, IPinActionHandler
    {
        /// <summary>
        /// An instance field, so each module owns its own pin config, and CommitPinAction reacts
        /// only to the object this module showed.
        /// </summary>
        private readonly PinConfig PIN_MISSING_ENERGY = new PinConfig("missing_energy", PinBaseType.Info, 3f)
        { IconName = "blue_bolt_small", Depth = 100 };

        private IEnergyManager _energyManager;
        private IDialogueManager _dialogueManager;
        private IMessageBus _messageBus;
        private ITriggerManager _triggerManager;

        public EnergyEntityModule(IEnergyManager energyManager, IDialogueManager dialogueManager, IMessageBus messageBus)
        {
            _messageBus = messageBus;
            _energyManager = energyManager;
            _dialogueManager = dialogueManager;
            _triggerManager = ServiceLocator.Instance.GetService<ITriggerManager>();
        }

        public GameEntity Owner { get; set; }

        private void TriggerMissingEnergy()
        {
            // Looked up before publishing; when a trigger with id advisor_no_energy exists, the
            // player_no_energy dialogue is skipped.
            bool hasAdvisorTrigger = _triggerManager.GetTriggerById("advisor_no_energy") != null;

            _messageBus.Publish(new EntityHitWithoutEnergyMessage(this, Owner));


            if (Owner.HasModule<PinModule>())
            {
                Owner.GetModule<PinModule>().ShowPin(PIN_MISSING_ENERGY);
            }

            if (!hasAdvisorTrigger)
            {
                _dialogueManager.StartDialogue(Owner, _dialogueManager.GetDialogueById("player_no_energy").text);
            }
        }

        /// <summary>
        /// Only compares and never consumes. With 3 energy and a cost of 5 it returns false and,
        /// unless triggerMessage is false, runs the missing-energy reactions.
        /// </summary>
        public bool EnoughEnergy(int energy, bool triggerMessage = true)
        {
            if (_energyManager.EnergyData.CurrentEnergy>= energy)
            {
                return true;
            }
            else
            {
                if (triggerMessage)
                {
                    TriggerMissingEnergy();
                }

                return false;
            }
        }

        public void CommitPinAction(PinConfig pinConfig)
        {
            if (pinConfig == PIN_MISSING_ENERGY)
            {
                _energyManager.RequestRefillEnergy();
            }
        }
    }
}
