/*
 * Service holding the user's energy record, which arrives with UserDataReceivedMessage; until then
 * the energy data is null and every energy operation fails. Changes to current energy go through
 * SetEnergy, which rounds the value and publishes EnergyChangedMessage. AddEnergy, RefillEnergy
 * and ConsumeEnergy all use it. RequestRefillEnergy prices a refill in premium currency, and a
 * RefillEnergyRequest later calls back into RefillEnergy.
 */
using System;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Energy.Payment;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User.Messages;

namespace GalsaNia.Quatatia.Modules.Energy
{
    public class EnergyManager : InitializableService, IEnergyManager
    {
        private VOUserEnergy _energyData;
        private IGameConstants _gameConstants;

        public EnergyManager(IMessageBus messageBus, IGameConstants gameConstants) : base(messageBus)
        {
            _gameConstants = gameConstants;
            messageBus.Subscribe<UserDataReceivedMessage>(OnUserReceived);
        }

        public IEnergy EnergyData
        {
            get { return _energyData; }
        }

        protected override void InitializeSelf()
        {
            IsInitializedSelf = true;
        }

        protected override void DeInitializeSelf()
        {
        }

       

        /// <summary>
        /// Throws instead of clamping when energy is short, so callers check first, for example
        /// through EnergyEntityModule.EnoughEnergy.
        /// </summary>
        public void ConsumeEnergy(float amount)
        {
            if (_energyData.CurrentEnergy < amount)
            {
                throw new Exception($"tried to consume {amount} energy but there is only {_energyData.CurrentEnergy} energy available");
            }

            SetEnergy(_energyData.CurrentEnergy - amount);
        }

        /// <summary>
        /// Does nothing when energy is already at the maximum.
        /// </summary>
        public void RequestRefillEnergy()
        {
            if (EnergyData.CurrentEnergy < EnergyData.MaxEnergy)
            {
                var paymentManager = ServiceLocator.Instance.GetService<IPaymentManager>();
                float base_price = _gameConstants.GetNumber("refill_enery_base_price");
                float energy_to_premium_factor = _gameConstants.GetNumber("energy_to_premium_factor");
                // The price grows with missing energy and is rounded up. With a base price of 5, a
                // factor of 0.5, max 100 and current 37.5, it is ceil(5 + 62.5 × 0.5) =
                // ceil(36.25) = 37.
                uint premiumPrice = (uint)Math.Ceiling(base_price + ((EnergyData.MaxEnergy - EnergyData.CurrentEnergy) * energy_to_premium_factor));

                var price = new VOPrice
                {
                    Currency = Currency.Premium,
                    Amount = premiumPrice
                };

                var request = new RefillEnergyRequest(price, this);

                request.ShowConfirmationPopup(
                    Loca.Get("popup_refill_energy_title"),
                    Loca.Get("popup_refill_energy_content"),
                    delegate (INotification notification2)
                    {
                        // The delegate given to the confirmation popup hands the request to the
                        // payment manager.
                        paymentManager.ExecuteRequest(request);
                    },
                    "char_heart");
            }
        }

        /// <summary>
        /// Returns true without touching energy.
        /// </summary>
        public bool ReceiveDamage(float amount)
        {
            return true;
        }

        /// <summary>
        /// Clamped to the maximum: 95 + 20 with a maximum of 100 gives 100.
        /// </summary>
        public void AddEnergy(float amount)
        {
            SetEnergy(Math.Min(_energyData.MaxEnergy, _energyData.CurrentEnergy + amount));
        }

        /// <summary>
        /// Either branch publishes exactly one EnergyChangedMessage: the refill path through
        /// SetEnergy, the other directly because current energy is unchanged.
        /// </summary>
        public void AddMaxEnergy(int amount, bool alsoRefill = true)
        {
            _energyData.MaxEnergy += amount;

            if (alsoRefill)
            {
                RefillEnergy();
            }
            else
            {
                _bus.Publish(new EnergyChangedMessage(this, _energyData));
            }
        }

        public void RefillEnergy()
        {
            SetEnergy(_energyData.MaxEnergy);
        }


        public void SetEnergy(float value)
        {
            // Rounding to five decimals keeps fractional costs from leaving float residue, e.g.
            // 2.0000001 is stored as 2.
            _energyData.CurrentEnergy = (float)Math.Round(value, 5);
            _bus.Publish(new EnergyChangedMessage(this, _energyData));
        }

        private void OnUserReceived(UserDataReceivedMessage msg)
        {
            _energyData = msg.UserData.Energy;
            _bus.Publish(new EnergyChangedMessage(this, _energyData));
        }
    }
}
