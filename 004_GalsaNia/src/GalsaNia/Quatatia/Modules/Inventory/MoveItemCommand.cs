/*
 * Command moveItem that moves the item of one slot onto another: matching stackable products are
 * merged up to the stack limit, and anything else swaps the two slots. Both slots are then
 * announced with InventorySlotChangedMessage. The transfer data carries each slot's id and
 * SlotType.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.ValueObjects;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalsaNia.Quatatia.Modules.Inventory
{
    public class MoveItemCommand : AbstractCommand
    {
        /// <summary>
        /// StringEnumConverter makes SlotType values serialize by name instead of number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum SlotType{
            Warehouse,
            Inventory,
            Follower,
            Equipment
        }
        
        protected IInventorySlot _from;
        protected SlotType _fromType;
        protected IInventorySlot _to;
        protected SlotType _toType;

        public MoveItemCommand(IInventorySlot from, SlotType fromType, IInventorySlot to, SlotType toType) : base()
        {
            _from = from;
            _fromType = fromType;
            _to = to;
            _toType = toType;
        }

        public override string CommandName
        {
            get { return "moveItem"; }
        }

        protected override void ExecuteCommand()
        {
            // When the target holds an item the source must too, since its product id is read.
            // Merging needs the same product id and a template MaxStack above 1; otherwise,
            // including an empty target, the slots swap.
            if (_to.Item != null && _to.Item.ProductId == _from.Item.ProductId && _to.Item.ProductTemplate.MaxStack > 1)
            {
                var maxStack = int.MaxValue;
                if (_to.Item.ProductTemplate.MaxStack > 0)
                {
                    maxStack = _to.Item.ProductTemplate.MaxStack;
                }
                // Moves as much as the target has room for, never below zero. With MaxStack 20,
                // target 15 and source 8 it moves 5, leaving 20 and 3; a target already over the
                // limit receives nothing.
                var amount = Math.Max(Math.Min(maxStack - _to.Item.Count, _from.Item.Count), 0);
                _to.Item.Count += amount;

                if (_from.Item.Count > amount)
                {
                    _from.Item.Count -= amount;
                }
                else
                {
                    _from.Item.Count = 0;
                    _from.Item = null;
                }

            }
            else
            {
                SwapSlots();
            }
            _messageBus.Publish(new InventorySlotChangedMessage(this, _from));
            _messageBus.Publish(new InventorySlotChangedMessage(this, _to));
        }

        protected void SwapSlots()
        {
            IUserProduct itemHolder = _from.Item;
            _from.Item = _to.Item;
            _to.Item = itemHolder;
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            data.Add("from_slot_id", _from.Id);
            data.Add("from_slot_type", _fromType);
            data.Add("to_slot_id", _to.Id);
            data.Add("to_slot_type", _toType);
        }

    }
}
