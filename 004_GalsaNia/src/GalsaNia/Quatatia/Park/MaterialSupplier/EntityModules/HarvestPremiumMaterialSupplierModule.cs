/*
 * Handles suppliers whose template has a price: instead of harvesting, they ask for a premium
 * payment to unlock. A single info pin is shown while the player is in the trigger area and not in
 * shadows. Clicking the pin moves the player and clicks the entity, and the click opens a
 * confirmation popup that hands a BuyHarvestMaterialSupplierRequest to the payment manager.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Collision;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Park.MaterialSupplier.EntityModules
{
    /// <summary>
    /// Module for premium only harvest materials.
    /// </summary>
    public class HarvestPremiumMaterialSupplierModule : IGameEntityModule, IPlayerTriggerHandler, IEntityClickedModule, IPinActionHandler
    {
        MaterialSupplierDataProvider _dataProvider;
        /// <summary>
        /// Keyed by template id. Since _dataProvider never changes, this holds at most one pin.
        /// </summary>
        Dictionary<string, PinConfig> _pinConfigs = new Dictionary<string, PinConfig>();

		public HarvestPremiumMaterialSupplierModule(MaterialSupplierDataProvider dataProvider)
        {
            _dataProvider = dataProvider;
        }

        public GameEntity Owner { get; set; }

        /// <summary>
        /// The pin is created lazily and then reused, so ShowPin, HidePin and the comparison in
        /// CommitPinAction all receive the same instance.
        /// </summary>
        PinConfig GetHarvestPin()
        {
            if (!_pinConfigs.ContainsKey(_dataProvider.Template.Id))
            {
                string icon = "icon_currency_premium";
                _pinConfigs.Add(_dataProvider.Template.Id, new PinConfig("buy_harvest_supplier_pin", PinBaseType.Info)
                {
                    RemoveOnClick = false,
                    IconName = icon
                });
            }

            return _pinConfigs[_dataProvider.Template.Id];
        }

        private void AskPremiumPayment()
		{
            // The price and data provider are captured in the request when the popup opens, not
            // when the player confirms.
            var price = _dataProvider.Template.Price;
			var request = new BuyHarvestMaterialSupplierRequest(price, _dataProvider);
			request.ShowConfirmationPopup( 	Loca.Get("unlock_supplier"),
			                              	Loca.Get("unlock_supplier_textbody"),
			                              	(_) => ServiceLocator.Instance.GetService<IPaymentManager>().ExecuteRequest(request),
                                           "icon_lock",
                                           null,
                                           "alert_button_yes");
		}

        /// <summary>
        /// React on hover and click (by user)
        /// </summary>
        public bool EntityClicked(bool ownPark)
        {
            // The click always returns false, both when the payment popup opens and when the click
            // is ignored.
            if (ownPark && !_dataProvider.InShadows)
            {
                AskPremiumPayment();
                return false;
            }
            return false;
        }
        public void OnPlayerEnterTrigger()
        {
            if (!_dataProvider.InShadows)
            {
                Owner.GetModule<PinModule>().ShowPin(GetHarvestPin());
            }
        }

        public void OnPlayerExitTrigger()
        {
            // The pin is hidden on exit even if the shadow check kept it from being shown.
            Owner.GetModule<PinModule>().HidePin(GetHarvestPin());
        }

        public void CommitPinAction(PinConfig pinConfig)
        {
            if (pinConfig == GetHarvestPin())
            {
                Owner.GetModule<EntityInteractionModule>().Interact(InteractionType.MoveAndClick);
            }
        }
    }
}
