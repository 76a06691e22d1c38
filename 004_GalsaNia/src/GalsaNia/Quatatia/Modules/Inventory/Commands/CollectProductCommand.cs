/*
 * Adds collected products to inventory slots and records each addition for transfer. The
 * constructor fetches the inventory manager from the service locator. ExecuteCommand walks the
 * stored infos, adds each amount to its slot, lets the subclass react through OnProductAdded and,
 * when requested, raises collection statistics. AddTransferData then puts the recorded updates
 * into the transfer data under updated_slots.
 */
using System.Collections;
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Items;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.User;
using Newtonsoft.Json;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Inventory.Commands
{

    /// <summary>
    /// JSON shape of one recorded slot update; the JsonProperty names are the keys each entry of
    /// updated_slots carries.
    /// </summary>
    public class InventorySlotUpdateData
    {
        public InventorySlotUpdateData ()  {  }
        [JsonProperty ("amount" )]
        public int  Amount  {  get; set; }
        [JsonProperty ("slot_id" )]
        public MongoId  SlotId  {  get; set; }
        [JsonProperty ("product_id" )]
        public string  ProductId  {  get; set; }
    }

    public abstract class CollectProductCommand : AbstractCommand
    {
        private IInventoryManager _inventory;
        
        private List<InventorySlotUpdateData> _slotUpdates;

        protected IEnumerable<InventorySlotUpdateInfo> _infos;

        private bool _incrementStatistics;

        
        /// <summary>
        /// Called right after each info's amount has been added to its slot, once per info and in
        /// the order of the infos.
        /// </summary>
        protected abstract void OnProductAdded(InventorySlotUpdateInfo info);
        

        public CollectProductCommand(IEnumerable<InventorySlotUpdateInfo> infos, bool incrementStatistics)
        {
            _inventory = ServiceLocator.Instance.GetService<IInventoryManager>();
            _slotUpdates = new List<InventorySlotUpdateData>();
            _infos = infos;
            _incrementStatistics = incrementStatistics;
        }

        /// <summary>
        /// Replaces the infos given to the constructor and runs the command with the new set.
        /// </summary>
        public void ModifySlotUpdatesAndExecute(IEnumerable<InventorySlotUpdateInfo> infos)
        {
            _infos = infos;
            Execute();
        }

        protected override void ExecuteCommand()
        {
            foreach(var info in _infos)
            {
                _slotUpdates.Add(new InventorySlotUpdateData
                {
                    Amount = info.Amount,
                    SlotId = info.Slot.Id,
                    ProductId = info.ProductId,
                });
                
                _inventory.AddItemToSlot(info.Slot, info.ProductId, info.Amount, info.Token);
                OnProductAdded(info);
                if(_incrementStatistics)
                {
                    // With statistics on, the product-collected stat for the current park type and
                    // each category stat of the product's template rise by the amount. For
                    // example, 3 units of a product with two categories add 3 to the product stat
                    // and 3 to each category stat, while a missing template leaves only the
                    // product stat raised.
                    _statistics.IncrementStat(StatisticTypes.getProductCollectedField(info.ProductId, _instanceManager.Current.ParkManager.ParkData.ParkType), info.Amount);
                    var template = _productManager.GetTemplate(info.ProductId);
                    if(template != null)
                    {
                        foreach(var category in template.Categories)
                        {
                            _statistics.IncrementStat(StatisticTypes.getCategoryCollectedField(category), info.Amount);
                        }
                    }
                }
            }
            
        }
        
        protected override void AddTransferData(Dictionary<string, object> data)
        {
            data.Add("updated_slots", _slotUpdates);
        }
    }
}
