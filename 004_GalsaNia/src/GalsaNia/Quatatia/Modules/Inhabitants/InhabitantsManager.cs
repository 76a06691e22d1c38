/*
 * Service that keeps the park's dwarf count in line with the decoration value. Dwarf number n,
 * counting from 1, costs base + (n-1) * factor decoration points, with both values read from the
 * game constants. On every decoration value change, CheckInhabitantAmount works out how many
 * dwarves the value pays for, capped at the living-space limit. It then issues a command for the
 * signed difference. The other members expose the same price curve for display.
 */
using System;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Inhabitants.Commands;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Inhabitants.EntityModules;
using GalsaNia.Quatatia.Modules.Decoration;
using GalsaNia.Quatatia.Modules.Decoration.Messages;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.Inhabitants
{
    public class InhabitantsManager : InitializableService, IInhabitantsManager
    {
        private IGameConstants _gameConstants;
        private IInstanceManager _instanceManager;
        private IDecorationManager _decoManager;

        public InhabitantsManager(IMessageBus messageBus, IGameConstants gameConstants, IInstanceManager instanceManager, IDecorationManager decoManager) : base(messageBus)
        {
            _instanceManager = instanceManager;
            _gameConstants = gameConstants;
            _decoManager = decoManager;
            _bus.Subscribe<DecorationValueChangedMessage>(OnDecorationValueChanged);
        }

        public override int PriorityNum
        {
            get
            {
                return 11;
            }
        }

        void OnDecorationValueChanged(DecorationValueChangedMessage obj)
        {
            CheckInhabitantAmount();
        }

        protected override void DeInitializeSelf()
        {
            IsInitializedSelf = false;
        }

        protected override void InitializeSelf()
        {
            IsInitializedSelf = true;
        }

        /// <summary>
        /// Sums factor * k for k = 1 to the current count. With 3 dwarves and factor 10 this gives
        /// 10+20+30 = 60.
        /// </summary>
        private float InhabitantCountFactor
        {
            get
            {
                float val = 0;
                for (int dwarfCount = 1; dwarfCount <= _instanceManager.Current.ParkManager.ParkData.CurrentDwarfInhabitants; dwarfCount++)
                {
                    val += (dwarfCount * _gameConstants.GetNumber("decoration_value_per_inhabitant_factor"));
                }
                return val;
            }
        }
        /// <summary>
        /// Sums factor * k for k = 0 to count-1, which is the factor part of the prices already
        /// paid. With 3 dwarves and factor 10 this gives 0+10+20 = 30.
        /// </summary>
        private float PreviousInhabitantCountFactor
        {
            get
            {
                float val = 0;
                for (int dwarfCount = 0; dwarfCount < _instanceManager.Current.ParkManager.ParkData.CurrentDwarfInhabitants; dwarfCount++)
                {
                    val += (dwarfCount * _gameConstants.GetNumber("decoration_value_per_inhabitant_factor"));
                }
                return val;
            }
        }

        /// <summary>
        /// Price of the next dwarf. With base 100, factor 10 and 3 dwarves present it is 100 + 3*10
        /// = 130.
        /// </summary>
        public float GetDecoValueForNextDwarf()
        {
            return _gameConstants.GetNumber("decoration_value_per_inhabitant_base") + (_instanceManager.Current.ParkManager.ParkData.CurrentDwarfInhabitants * _gameConstants.GetNumber("decoration_value_per_inhabitant_factor"));
        }

        /// <summary>
        /// The raw decoration value plus InhabitantCountFactor. With value 200, factor 10 and 3
        /// dwarves it is 260.
        /// </summary>
        public float DwarfCountAdjustedCurrentDeco
        {
            get
            {
                return InhabitantCountFactor + _decoManager.CurrentDecoValue;
            }
        }

        /// <summary>
        /// Total decoration value paid for the dwarves already present. With base 100, factor 10
        /// and 3 dwarves it is 30 + 300 = 330, which matches 100+110+120.
        /// </summary>
        public float DecoValueNeededForPreviousDwarf
        {
            get
            {
                return PreviousInhabitantCountFactor + (_instanceManager.Current.ParkManager.ParkData.CurrentDwarfInhabitants * _gameConstants.GetNumber("decoration_value_per_inhabitant_base"));
            }
        }

        public void CheckInhabitantAmount()
        {

            int limit = _instanceManager.Current.ParkManager.ParkData.MaxDwarfInhabitants;
            float currentDecoValue = _decoManager.CurrentDecoValue;

            // Total Deco Value requiered for n dwarfes in the village is sum of all the dwarves prices
            float basePrice = _gameConstants.GetNumber("decoration_value_per_inhabitant_base");
            float factor = _gameConstants.GetNumber("decoration_value_per_inhabitant_factor");
            int shouldBeInVillage = 0;
            float price = basePrice;
            // Buys dwarves greedily at rising prices until the limit is reached or the remaining
            // value cannot pay the next price. With base 100, factor 10, value 250 and limit 5, it
            // pays 100 (150 left), then 110 (40 left). The next price, 120, is too much, so the
            // result is 2.
            while (shouldBeInVillage < limit && price <= currentDecoValue)
            {
                currentDecoValue -= price;
                shouldBeInVillage++;
                price = basePrice + shouldBeInVillage * factor;
            }
            int dwarfCountFromDeco = Math.Min(shouldBeInVillage, limit);

            // The command runs only when the count differs. The delta is signed, so a lower
            // decoration value removes dwarves.
            if (dwarfCountFromDeco != _instanceManager.Current.ParkManager.ParkData.CurrentDwarfInhabitants)
            {
                var command = new ChangeInhabitantsAmountCommand(dwarfCountFromDeco - _instanceManager.Current.ParkManager.ParkData.CurrentDwarfInhabitants);
                command.Execute();
            }
        }
    }
}
