/*
 * Trigger condition that counts catchable items of one rarity in the inventory and takes them away
 * on completion. Progress is recalculated whenever the inventory or one of its slots changes, by
 * summing the counts of matching items. CleanUp removes up to Target of them and records each
 * removal, and AddParams then sends those records as "updated_slots", so CleanUp has to run before
 * AddParams.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Fishing;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Inventory.Commands;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using GalsaNia.Core.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public class DeliverFishRarityCondition : VOCondition
    {
        
        /// <summary>
        /// Null until Rarity is set. While it is null no item matches, because comparing a rarity
        /// with a null nullable gives false.
        /// </summary>
        [NonSerialized, JsonIgnore]
        private CatchableRarity? _rarity;
        
        private List<InventorySlotUpdateData> _slotUpdateData;
        private IInventoryManager _inventory;

        [JsonProperty("rarity")]
        public string Rarity
        {
            // Serialized as the enum name in lower case, or as string.Empty while no rarity is
            // set.
            get { return (_rarity == null) ? string.Empty : _rarity.ToString().ToLower(); }
            set { _rarity = EnumConverter<CatchableRarity>.Convert(value); }
        }

        [JsonProperty("calc_start_count")]
        [System.ComponentModel.Browsable(false)]
        public override bool CalcStartCount { get; set; }

        protected override void Init()
        {
            _inventory = ServiceLocator.Instance.GetService<IInventoryManager>();
            
            Subscribe(_bus.Subscribe<InventoryChangedMessage>(OnInventoryChanged));
            Subscribe(_bus.Subscribe<InventorySlotChangedMessage>(OnInventorySlotChanged));
        }
        
        private void OnInventoryChanged(InventoryChangedMessage msg)
        {
            RefreshProgress();
        }
        
         private void OnInventorySlotChanged(InventorySlotChangedMessage msg)
        {
            RefreshProgress();
        }
        
        protected override int CalcProgress()
        {
            var slots = _inventory.GetAllSlots();
            
            
            int ctr = 0;
            foreach(IInventorySlot slot in slots)
            {
                // Only items whose product template carries VOCatchableTemplate extension data
                // count; other items and empty slots are skipped.
                if (slot.Item != null && slot.Item.ProductTemplate.HasExtensionData<VOCatchableTemplate>())
                {
                    if (slot.Item.ProductTemplate.GetExtensionData<VOCatchableTemplate>().rarity == _rarity)
                        ctr += (slot.Item.Count);
                }
            }
            return ctr;
        }
        
        public override void CleanUp()
        {
            base.CleanUp();
            
            List<IInventorySlot> slotsChanged = new List<IInventorySlot>();
            _slotUpdateData = new List<InventorySlotUpdateData>();

            var slots = _inventory.GetAllSlots();
            
            foreach (IInventorySlot slot in slots)
            {
                if (slot.Item != null && slot.Item.ProductTemplate.HasExtensionData<VOCatchableTemplate>())
                {
                    if (slot.Item.ProductTemplate.GetExtensionData<VOCatchableTemplate>().rarity == _rarity)
                        slotsChanged.Add(slot);
                }
            }
            
            // Takes from the matching slots in GetAllSlots order until Target is met. With Target
            // 5 and matching slots holding 3 and 4, it removes 3, then 2, and records two updates.
            int remaining = Target;
            foreach (var slot in slotsChanged)
            {
                // Never removes more than the slot holds or more than is still needed.
                int amount = Math.Min(slot.Item.Count, remaining);

                _slotUpdateData.Add(new InventorySlotUpdateData() 
                { 
                    SlotId=slot.Id, 
                    Amount=amount, 
                    ProductId=slot.Item.ProductId 
                });

                _inventory.RemoveFromSlot(slot, amount);

                remaining -= amount;
                if (remaining == 0)
                    break;
            }
        }



        protected override void AddParams(Dictionary<string, object> backendParams)
        {
            base.AddParams(backendParams);
            // Null if CleanUp hasn't run, since _slotUpdateData is created only there.
            backendParams.Add("updated_slots", _slotUpdateData);
        }
        
        public override string GetTaskText()
        {
            // The localization key embeds the lower-case Rarity string.
            return Loca.Get("task_deliver_fish_" + Rarity + "_text");
        }
    }

}
