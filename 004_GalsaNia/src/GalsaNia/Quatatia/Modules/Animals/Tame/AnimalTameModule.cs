/*
 * Lets the player tame a wild animal while it flees. A fleeing message for the owner starts a
 * coroutine that shows a progress pin and counts _timeLeft down in milliseconds each frame. When
 * fleeing stops, the countdown is cancelled and reset, after a 1.5 second delay if it had already
 * run out. Tame, reached by a nearby click or by committing the pin, acts only once the countdown
 * is complete and the animal is outside an enclosure. It then runs TameAnimalCommand if the
 * inventory fits the animal's product, or shows an inventory-full popup otherwise. Dispose
 * releases the subscription and the coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Modules.Animals.Park;
using GalsaNia.Quatatia.Modules.Agents.Behaviours.Messages;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Park.EntityModules;
using UnityEngine;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.Animals.Tame
{
    public class AnimalTameModule : IDisposable, IGameEntityModule, IPinProgressProvider, IEntityClickedModule, IPinActionHandler
    {
        private AnimalDataProvider _animal;
        private IInventoryManager _inventory;
        private IProductManager _productManager;
        private IMessageBus _messageBus;
        private PinConfig _tamingPin;
        /// <summary>
        /// Milliseconds left in the catch countdown, running from TameDurationMs down to 0. The
        /// catch coroutine clamps the end value to exactly 0.
        /// </summary>
        private float _timeLeft;
        private MessageSubscriptionToken _token;
        /// <summary>
        /// Non-null while a countdown runs, or after it has finished until fleeing stops. Repeated
        /// fleeing messages therefore start no second countdown.
        /// </summary>
        private IEnumerator _catchCoroutine;
        /// <summary>
        /// A pending delayed reset, which is cancelled if the animal flees again before it fires.
        /// </summary>
        private IEnumerator _stopCoroutine;
        private ICoroutineStarter _coroutineStarter;

        public AnimalTameModule(AnimalDataProvider animal, IInventoryManager inventory, IProductManager productManager, IMessageBus messageBus, ICoroutineStarter coroutineStarter)
        {
            _animal = animal;
            _inventory = inventory;
            _productManager = productManager;
            _messageBus = messageBus;
            _coroutineStarter = coroutineStarter;
            _timeLeft = _animal.Template.TameDurationMs;

            // Data = this hands the pin this module, which supplies the progress values.
            _tamingPin = new PinConfig("tame_animal_progress_pin", PinBaseType.Progress, Single.PositiveInfinity)
            {
                RemoveOnClick = false,
                IconName = "catch_animal",
                Data = this,
                OffsetY = 100
            };

            _token = _messageBus.Subscribe<EntityFleeingChangedMessage>(OnEntityFleeingChangedMessage);
        }

        #region IGameEntityModule implementation
        public GameEntity Owner { get; set; }
        #endregion

        public void Tame()
        {
            // Progress equals the maximum only when _timeLeft rounds to 0. Example: with
            // TameDurationMs 3000, 500 ms left gives progress 2500 and nothing happens, while 0.4
            // ms left rounds to 0 and progress is 3000.
            if (!_animal.Data.InEnclosure && CurrentProgressAmount == _animal.Template.TameDurationMs)
            {
                IEnumerable<InventorySlotUpdateInfo> info = _inventory.GetFittingSlots(_productManager.GetTemplate(_animal.Template.ProductId), 1);

                // A single fitting slot is enough, because only one product is collected.
                if (info.Count() >= 1)
                {
                    TameAnimalCommand command = new TameAnimalCommand(_animal, info);
                    command.Execute();
                }
                else
                {
                    _messageBus.Publish<ShowPopupMessage>(new ShowTextMessage(this, Loca.Get("popup_inventory_full_text"), Loca.Get("popup_inventory_full_title"), "fehlt", null));
                }
            }
        }

        #region IPinProgressProvider implementation
        public int CurrentProgressAmount
        {
            get {
                // Example: with a duration of 3000 and 1200.6 ms left, the result is 3000 - 1201 =
                // 1799.
                return _animal.Template.TameDurationMs - Mathf.RoundToInt(_timeLeft);
            }
        }

        public int MaxProgressAmount
        {
            get {
                return _animal.Template.TameDurationMs;
            }
        }

        public bool AnimateProgress
        {
            get {
                return false;
            }
        }
        #endregion

        #region IPinActionHandler implementation

        public void CommitPinAction(PinConfig pinConfig)
        {
            if (pinConfig == _tamingPin)
                Tame();
        }

        #endregion

        public void OnEntityFleeingChangedMessage(EntityFleeingChangedMessage msg)
        {
            if (msg.Entity == Owner)
            {
                // Fleeing again during the delayed reset cancels that reset. The new countdown
                // then starts with _timeLeft still 0, so its loop ends at once and the pin stays
                // full.
                if (msg.Fleeing && _catchCoroutine == null)
                {
                    if (_stopCoroutine != null)
                    {
                        _coroutineStarter.StopCoroutine(_stopCoroutine);
                        _stopCoroutine = null;
                    }
                    _catchCoroutine = StartCatchTimer();
                    _coroutineStarter.StartCoroutine(_catchCoroutine);
                }
                else if (!msg.Fleeing && _catchCoroutine != null)
                {
                    _coroutineStarter.StopCoroutine(_catchCoroutine);
                    _catchCoroutine = null;

                    // Without this stop coroutine call the PinHideAnimationRoutine of the Pin controller will be stopped and the destroy call inside the PinHideAnimationRoutine won't be called.
                    if (_timeLeft == 0)
                    {
                        _stopCoroutine = ResetCatchTimerCoroutine();
                        _coroutineStarter.StartCoroutine(_stopCoroutine);
                    }
                    else
                    {
                        ResetCatchTimer();
                    }
                }
            }
        }

        private IEnumerator StartCatchTimer()
        {
            Owner.GetModule<PinModule>().ShowPin(_tamingPin);
            while (_timeLeft > 0)
            {
                // Time.deltaTime is in seconds; multiplying by 1000 matches the millisecond units
                // of _timeLeft.
                _timeLeft -= Time.deltaTime * 1000;
                yield return new WaitForEndOfFrame();
            }
            _timeLeft = 0;
        }

        private IEnumerator ResetCatchTimerCoroutine()
        {
            yield return new WaitForSeconds(1.5f);
            ResetCatchTimer();
        }

        /// <summary>
        /// Hides the pin and refills the countdown to the full duration, ready for the next chase.
        /// </summary>
        private void ResetCatchTimer()
        {
            if (Owner != null)
                Owner.GetModule<PinModule>().HidePin(_tamingPin);
            _timeLeft = _animal.Template.TameDurationMs;
        }

        #region IEntityClickedModule implementation
        public bool EntityClicked(bool ownPark)
        {
            // The player must be within 2 cells by Cell.Distance. Returns true whenever these
            // conditions hold, even when Tame does nothing because the countdown is incomplete.
            if (!_animal.Data.InEnclosure && !_animal.Data.Tamed && PlayerModule.Instance.Owner.Spatial.Cell.Distance(Owner.Spatial.Cell) <= 2)
            {
                Tame();
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Stopping both coroutines here means no countdown or delayed reset keeps running for a
        /// disposed module.
        /// </summary>
        public void Dispose()
        {
            if (_token != null)
                _token.Dispose();
            if (_catchCoroutine != null)
                _coroutineStarter.StopCoroutine(_catchCoroutine);
            if (_stopCoroutine != null)
                _coroutineStarter.StopCoroutine(_stopCoroutine);
        }
    }
}
