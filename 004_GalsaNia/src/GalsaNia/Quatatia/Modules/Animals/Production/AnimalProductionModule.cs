/*
 * Tracks whether an animal in an enclosure has finished producing, and lets the player collect the
 * result or pay to speed it up. UpdateSimulation only acts on enclosed animals: it compares the
 * stored completion time with now, shows the collect pin once that time has passed, and keeps a
 * visual state string that HasVisualState exposes. Clicking a finished animal in one's own park
 * runs Collect, which executes CollectAnimalCommand, hides the pin and recomputes the state.
 * Committing the collect pin only requests a move-and-click interaction on the owner. While a
 * completion time is set, the context menu offers an accelerate button that prices the remaining
 * time and asks for confirmation before paying.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Modules.Animals.Park;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Modules.Loot;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.User.Level;
using GalsaNia.Quatatia.Helper;

namespace GalsaNia.Quatatia.Modules.Animals.Production
{
    public class AnimalProductionModule : 
        IGameEntityModule, 
        IVisualStateProvider,
        IContextMenuProvider,
        IContextMenuButtonProvider,
        IEntityClickedModule,
        ISimulationListener,
        IPinActionHandler
    {
        private AnimalDataProvider _animal;
        /// <summary>
        /// Holds either "production_finished" or "empty". It starts as "production_finished" and
        /// changes only through the first UpdateSimulation while enclosed, or through Collect.
        /// </summary>
        private string _currentProductionState;

        /// <summary>
        /// Each module owns one pin instance. CommitPinAction matches it with ==, so the pin must
        /// come back as this same object or as one PinConfig treats as equal.
        /// </summary>
        protected readonly PinConfig COLLECT_PIN = new PinConfig
        (
            "collect_animal",
            PinBaseType.Info, 
            Single.PositiveInfinity
        )
        {
            RemoveOnClick = true,
            IconName = "fertig",
            OffsetY = 100
        };

        public AnimalProductionModule(AnimalDataProvider animal)
        {
            _animal = animal;
            _currentProductionState = "production_finished";
        }

        #region IGameEntityModule implementation

        public GameEntity Owner { get; set; }

        #endregion

        /// <summary>
        /// Null means no production is running, and a time at or before now means it is finished.
        /// FeedAnimalCommand sets it and CollectAnimalCommand clears it.
        /// </summary>
        public EpochTime CompletionTime {
            get { return _animal.Data.CompletionTime; }
        }

        void Accelerate()
        {
            // The price comes from three inputs passed to Calculations.Price: the amount of the
            // "finish_animal_production_base" buy option, a game-constant multiplier and the
            // remaining seconds. The currency is taken from the base price.
            IPaymentManager paymentManager = ServiceLocator.Instance.GetService<IPaymentManager>();
            IGameConstants gameConstants = ServiceLocator.Instance.GetService<IGameConstants>();
            IPrice basePrice = paymentManager.GetBuyOption("finish_animal_production_base");
            double priceMultiplier = gameConstants.GetNumber("accelerate_finish_animal_production_price");
            uint finalAmount = Calculations.Price(basePrice.Amount, priceMultiplier, CompletionTime.GetRemainingSeconds());
            VOPrice finalPrice = new VOPrice { Currency = basePrice.Currency, Amount = finalAmount };

            var request = new AccelerateAnimalProductionRequest(finalPrice, _animal);
            request.ShowConfirmationPopup
            (
                Loca.Get("popup_accelerate_title"),
                Loca.Get("popup_accelerate_animal_production_content"),
                delegate(INotification _) {
                    // Payment executes only inside this confirmation callback, which captures both
                    // request and paymentManager.
                    paymentManager.ExecuteRequest(request);
                },
                "beschleunigen",
                null,
                "alert_button_yes"
            );
        }

        /// <summary>
        /// The order matters. The command nulls CompletionTime first, so the following
        /// UpdateProductionState sets the state to "empty".
        /// </summary>
        void Collect()
        {
            CollectAnimalCommand command = new CollectAnimalCommand(_animal);
            command.Execute();
            Owner.GetModule<PinModule>().HidePin(COLLECT_PIN);
            UpdateProductionState();
        }

        public void AdvanceSimulation(ParkState state)
        {
        }

        public void UpdateSimulation()
        {
            // Animals outside an enclosure never show the pin or change state here.
            if (_animal.Data.InEnclosure)
            {
                // Zero or fewer remaining seconds counts as finished; for example, a completion
                // time 3 s in the past gives -3.
                if (CompletionTime != null && CompletionTime.GetRemainingSeconds() <= 0)
                    Owner.GetModule<PinModule>().ShowPin(COLLECT_PIN);

                UpdateProductionState();
            }
        }

        private void UpdateProductionState()
        {
            if (CompletionTime != null && CompletionTime.GetRemainingSeconds() <= 0)
                _currentProductionState = "production_finished";
            else
                _currentProductionState = "empty";
        }

        #region IVisualStateProvider implementation
        public bool HasVisualState(string state)
        {
            return _currentProductionState == state;
        }
        #endregion

        #region IEntityClickedModule implementation

        public bool EntityClicked(bool ownPark)
        {
            // Returns false in another player's park, or while production is missing or still
            // running.
            if (ownPark && CompletionTime != null && CompletionTime.GetRemainingSeconds() <= 0)
            {
                Collect();
                return true;
            }
            return false;
        }

        #endregion

        #region IPinActionHandler implementation

        public void CommitPinAction(PinConfig pinConfig)
        {
            if (pinConfig == COLLECT_PIN)
                Owner.GetModule<EntityInteractionModule>().Interact(InteractionType.MoveAndClick);
        }

        #endregion
        #region IContextMenuProvider implementation
        /// <summary>
        /// True only when no production is running. GetButtonConfig uses the same test, so a
        /// finished but uncollected production still offers the accelerate button.
        /// </summary>
        public bool AvoidContextMenuWhenHandled
        {
            get {
                return CompletionTime == null;
            }
        }

        public Type ContextMenu
        {
            get {
                return typeof(AnimalProductionContextMenu);
            }
        }
        #endregion
        #region IContextMenuButtonProvider implementation
        /// <summary>
        /// This is an iterator that yields zero or one button. Its body runs only when enumerated,
        /// so it reads CompletionTime at that moment.
        /// </summary>
        public IEnumerable<ContextMenuButtonConfig> GetButtonConfig ()
        {
            if (!AvoidContextMenuWhenHandled)
            {
                yield return new ContextMenuButtonConfig
                {
                    Icon = "beschleunigen",
                    CloseOnClick = true,
                    ClickDelegate = delegate(Input.Scripts.ContextMenuButton button) {
                        Accelerate();
                    }
                };
            }
        }
        #endregion
    }
}
