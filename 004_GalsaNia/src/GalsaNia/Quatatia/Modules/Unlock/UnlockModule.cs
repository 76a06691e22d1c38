/*
 * Lets the player unlock a locked park object, either by clicking it or through a pin shown when
 * the player enters its trigger. Both paths end in RequestUnlock, which opens a confirmation
 * popup. Its callback hands an UnlockObjectRequest to the payment manager and hides the pin.
 * Objects whose data is shadow influenced and currently in shadows are held back: clicks publish
 * ParkObjectInShadowUsed instead, and entering the trigger shows no pin. HasVisualState exposes
 * the Locked flag as the "locked" and "unlocked" states.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Collision;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Extension.Messages;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Unlock.Payment;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Unlock
{
    public class UnlockModule : IGameEntityModule, IVisualStateProvider, IPlayerTriggerHandler, IEntityClickedModule, IPinActionHandler
    {
        /// <summary>
        /// Built per instance from the constructor's pin type and icon; CommitPinAction recognises
        /// its own pin only by that PinType.
        /// </summary>
        protected readonly PinConfig UNLOCK_BARRICADE_PIN;

        #region ------------------------------------ Constants  --------------------------------------

        private const string VISUAL_STATE_LOCKED = "locked";
        private const string VISUAL_STATE_UNLOCKED = "unlocked";

        #endregion

        #region ------------------------------------ Members  -----------------------------------------

        private IUnlockable _unlockData;
        private IMessageBus _bus;
        private ParkObjectDataProvider _data;
        private string _popuptitle;
        private string _popupcontent;
        private string _icon;
        #endregion

        public UnlockModule(GameEntity owner, IUnlockable unlockdata, ParkObjectDataProvider data, IMessageBus bus, string icon, string pintype, string popuptitle, string popupcontent)
        {
            Owner = owner;
            _unlockData = unlockdata;
            _bus = bus;
            _data = data;
            _popupcontent = popupcontent;
            _popuptitle = popuptitle;
            _icon = icon;
            // RemoveOnClick is false, so clicking the pin leaves it up; it is hidden when the
            // popup callback runs or the player leaves the trigger.
            UNLOCK_BARRICADE_PIN = new PinConfig(pintype, PinBaseType.Info, float.PositiveInfinity) { RemoveOnClick = false, IconName = icon };
        }



        public GameEntity Owner { get; set; }

        public IUnlockable UnlockData { get { return _unlockData; } }

        #region ------------------------------------ API Methods --------------------------------------

        /// <summary>
        /// Sends and unlock request to the payment manager
        /// </summary>
        public void RequestUnlock() {
            // The payment manager and the request are created on every call and captured by the
            // popup callback, so nothing is charged until that callback runs.
            var _paymentManager = ServiceLocator.Instance.GetService<IPaymentManager>();
            var request = new UnlockObjectRequest(_unlockData.UnlockPrice, _unlockData, _data);

            request.ShowConfirmationPopup(Loca.Get(_popuptitle), Loca.Get(_popupcontent),
                delegate(INotification notification)
                {
                    _paymentManager.ExecuteRequest(request);
                    Owner.GetModule<PinModule>().HidePin(UNLOCK_BARRICADE_PIN);
            }, icon: _icon, confirmationText:_popuptitle);
        }
        #endregion

        #region ------------------------------------ IPinActionHandler  -------------------------------

        public void CommitPinAction(PinConfig pinConfig)
        {
            // Pin actions of any other type are ignored.
            if (pinConfig.PinType == UNLOCK_BARRICADE_PIN.PinType)
            {
                RequestUnlock();
            }
        }

        /// <summary>
        /// Handles the user click
        /// </summary>
        /// <param name="ownPark">Whether the clicked entity is in the player's own park</param>
        public bool EntityClicked(bool ownPark)
        {
            // Clicks outside the player's own park, or on unlocked objects, do nothing and still
            // return true.
            if (_unlockData.Locked && ownPark)
            {
                // Returning false is the only way this method reports that the click was not
                // taken; the shadow case publishes a message instead of opening the popup.
                if (_data is IShadowInfluenced && (_data as IShadowInfluenced).InShadows)
                {
                    _bus.Publish(new ParkObjectInShadowUsed(this, _data));
                    return false;
                }
                RequestUnlock();
            }

            return true;
        }
        #endregion

        #region ------------------------------------ IVisualStateProvider  ----------------------------

        /// <summary>
        /// Returns whether or not the entity is locked
        /// </summary>
        /// <param name="state">Visual State</param>
        /// <returns>True if locked, false otherwise</returns>
        public bool HasVisualState(string state)
        {
            // Any state other than the two constants is reported as absent.
            switch (state)
            {
                case VISUAL_STATE_LOCKED:
                    return _unlockData.Locked;
                case VISUAL_STATE_UNLOCKED:
                    return !_unlockData.Locked;
            }
            return false;
        }
        #endregion

        #region ------------------------------------ IPlayerTriggerHandler ----------------------------

        // Entering player trigger -> locked objects outside the shadows show the unlock pin
        public void OnPlayerEnterTrigger()
        {
            // Unlocked objects and locked objects in shadows show no pin.
            if (_unlockData.Locked)
            {
                if (_data is IShadowInfluenced && (_data as IShadowInfluenced).InShadows)
                {
                    return;
                }
                Owner.GetModule<PinModule>().ShowPin(UNLOCK_BARRICADE_PIN);
            }
        }

        /// <summary>
        /// On exit hide the unlock pin
        /// </summary>
        public void OnPlayerExitTrigger()
        {
            // Hides unconditionally, whether or not the pin was shown on entry.
            Owner.GetModule<PinModule>().HidePin(UNLOCK_BARRICADE_PIN);
        }
        #endregion
    }
}
