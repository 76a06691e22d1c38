/*
 * Keeps loot counts per loot table and rolls random drops from them. Tables come from the user and
 * the current park; their counts act as weights, a roll picks one loot id, and templates loaded
 * through the template request give the dropped amount and whether the count is spent. RedeemLoot
 * then turns a drop into money, XP or a product in the park. Counts for owned parks are reset from
 * the templates for the user's level on level up and on each new simulated day, and items restored
 * when a daily-map portal closes are added back.
 */
using GalsaNia.Core.Application;
using GalsaNia.Core.Game;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.DailyMap.Portal.Messages;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Templates;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.User.Level;
using GalsaNia.Quatatia.User.Messages;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Loot
{
    public class LootManager : InitializableService, ILootManager, ITemplateRequester, ISimulationListener
    {
        IBalanceProvider _balanceProvider;
        /// <summary>
        /// Filled by OnGetLootTablesResponse; it stays null until the template request answers, and
        /// every level lookup depends on it.
        /// </summary>
        List<VOLootTableTemplate> _tableTemplates;

        IUserLevelProvider _levelProvider;
        IInstanceManager _instanceManager;
        IUserManager _userManager;
        IProductsInParkManager _productsInPark;

        public LootManager(IMessageBus bus, IBalanceProvider balanceProvider, IUserLevelProvider levelProvider, IInstanceManager instanceManager, IUserManager userManager, IProductsInParkManager productsInPark) : base(bus)
        {
            this._balanceProvider = balanceProvider;
            this._levelProvider = levelProvider;
            this._instanceManager = instanceManager;
            this._userManager = userManager;
            this._productsInPark = productsInPark;
        }
        /// <summary>
        /// Builds a new list on every read by joining the user's tables with the current park's
        /// tables; the table objects are shared, so changes to their Loot dictionaries persist.
        /// </summary>
        List<VOLootTable> _currentLootTables
        {
            get
            {
                return _userManager.User.LootTables.Concat(_instanceManager.Current.ParkManager.ParkData.LootTables).ToList();
            }
        }

        public IEnumerable<VOLootTable> CurrentLootTables { get { return this._currentLootTables; } }

        protected override void DeInitializeSelf()
        {
            ServiceLocator.Instance.GetService<ParkSimulator>().DeregisterSimulationListener(this);
        }

        /// <summary>
        /// Tables are refilled on level up and, through AdvanceSimulation, on each new simulated
        /// day; items are restored when a daily-map portal closes.
        /// </summary>
        protected override void InitializeSelf()
        {
            AddSubscribtionForCleanup(_bus.Subscribe<LevelUp>(OnLevelUp));
            AddSubscribtionForCleanup(_bus.Subscribe<ClosePortalResultReceivedMessage>(OnDailyMapClosed));
            ServiceLocator.Instance.GetService<ParkSimulator>().RegisterSimulationListener(this);
            IsInitializedSelf = true;
        }

        private void OnDailyMapClosed(ClosePortalResultReceivedMessage obj)
        {
            // Each restored item goes back into its own table by id and is added to any existing
            // count.
            foreach (var restored in obj.Result.RestoredItems)
            {
                AddLootToTable(restored.LootTableId, restored.ProductId, restored.Amount);
            }
        }

        VOLootTable GetLootTable(string lootTableId)
        {
            // The first table with a matching id wins, with user tables ahead of park tables; null
            // is returned when none matches.
            foreach (var table in _currentLootTables)
            {
                if (table.LootTableId == lootTableId)
                {
                    return table;
                }
            }
            return null;
        }

        /// <summary>
        /// Debug overrides for the next drop; an empty string means no override. Nothing in this
        /// class resets them after a drop, so they keep applying to later drops.
        /// </summary>
        string _chooseFromThisTable = string.Empty;
        string _dropThisLoot = string.Empty;
        public void ForceNextDrop(string table, string loot)
        {
            // Outside debug builds this call has no effect, so drops stay random.
            if(Debug.isDebugBuild)
            {
                _chooseFromThisTable = table;
                _dropThisLoot = loot;
            }
        }

        public string NextDrop()
        {
            // Text of the form table:loot for debug display; the fallback words appear only when a
            // value was set to null, since empty strings print as empty.
            return (_chooseFromThisTable != null? _chooseFromThisTable:"No table") + ":" + (_dropThisLoot != null ?_dropThisLoot : "no loot chosen");
        }

        public void AddLootToTable(string lootTableId, string lootId, int amount)
        {
            // Precondition: the id must match a current table, because the result is dereferenced
            // without a null check.
            var table = GetLootTable(lootTableId);
            // Adds to an existing count or creates the entry; a negative amount lowers the count.
            if (table.Loot.ContainsKey(lootId))
            {
                table.Loot[lootId] += amount;
            }
            else
            {
                table.Loot.Add(lootId, amount);
            }
        }

        public VOLoot GetRandomLoot(string lootTableId)
        {
            // When a forced table is set, it is used as soon as the loop reaches it; otherwise the
            // requested id decides. Whichever of the two comes first in the joined list is used,
            // and null is returned when neither is found.
            foreach (var table in _currentLootTables)
            {
                if(_chooseFromThisTable != null && _chooseFromThisTable != string.Empty && table.LootTableId == _chooseFromThisTable) { 
                    return LootFromTable(table);
                }

                if (table.LootTableId == lootTableId)
                {
                    return LootFromTable(table);
                }
            }
            return null;
        }

        /// <summary>
        /// Weighted pick: each loot id's remaining count is its weight, so ids with larger counts
        /// are chosen more often.
        /// </summary>
        private VOLoot LootFromTable(VOLootTable table)
        {
            int totalAmount = 0;
            foreach(var loot in table.Loot.Values)
            {
                totalAmount += loot;
            }
            // The integer form of Random.Range excludes the upper bound, so roll runs from 0 to
            // totalAmount minus 1.
            int roll = UnityEngine.Random.Range(0, totalAmount);
            VOLoot chosen = null;
            // Example: counts a=3 and b=2 give a total of 5; roll 4 passes a (4-3=1) and then
            // picks b (1-2=-1), so b wins with rolls 3 and 4.
            foreach (var chance in table.Loot.Keys)
            {

                // With a forced loot id the roll is never reduced, so only that key can be chosen;
                // if the table lacks that key, nothing is chosen and null is returned.
                if (_dropThisLoot != null && _dropThisLoot != string.Empty)
                {
                    if(chance == _dropThisLoot) { 
                        roll = -1;
                    }
                }else { 
                    roll -= table.Loot[chance];
                }
                
                if (roll < 0)
                {
                    // The template for the table's level supplies the dropped amount; a product
                    // missing from the template gets a default with amount 1 that is removed from
                    // the stack.
                    var template = GetLootTemplateForLevel(table.LootTableId, table.Level, chance);
                    chosen = new VOLoot() { LootId = chance, Amount = template.Amount, LootTableId = table.LootTableId };
                    // Removing from the stack spends one unit of that loot's weight, making it
                    // rarer until the next refill.
                    if (template == null || template.RemoveFromStack)
                    {
                        table.Loot[chosen.LootId]--;
                    }
                    break;
                }
            }
            return chosen;
        }

        public DroppedProduct RedeemLoot(VOLoot loot, int cellX, int cellY, int cellZ)
        {
            // Loot with amount 0 is rejected with an exception naming the loot id and the table
            // id.
            if (Mathf.RoundToInt(loot.Amount) == 0)
            {
                throw new System.Exception("Loot amount was 0:" + loot.LootId + "/" + loot.LootTableId);
            }
        
            // Ids starting with balance pay out currency, xp grants experience, blank yields
            // nothing, and anything else is dropped as a product; only the product case returns a
            // DroppedProduct, and the others return null.
            if(loot.LootId.StartsWith("balance"))
            {
                ShowMoneyDrop(loot.Amount, cellX, cellY, cellZ);
            } else if(loot.LootId == "xp")
            {
                ShowXpDrop(loot.Amount, cellX, cellY, cellZ);
            } else if (loot.LootId == "blank")
            {
                //Does nothing
            } else
            {
                return _productsInPark.DropProduct(loot.LootId, Mathf.RoundToInt(loot.Amount), cellX, cellY, cellZ);                
            }
            return null;
        }

        private void ShowMoneyDrop(int amount, int cellX, int cellY, int cellZ)
        {
            // Cell coordinates map to world space as (x, z, -y), so cell z is the height and cell
            // y runs along negative world z.
            Vector2 viewportPos = Camera.main.WorldToViewportPoint(new Vector3(cellX, cellZ, -cellY));
            MoveSpriteVisualEffect effect = new CollectEffect(IconUtils.GetIcon("icon_currency_default"), viewportPos, BalanceWidget.Instance.DEFAULT_DROP_LOCATION, amount);
            _bus.Publish(new EffectMessage(this, effect));

            ServiceLocator.Instance.GetService<ISoundManager>().PlaySound("collect_coin");
            _balanceProvider.UpdateBalance(new BalanceChange(amount, 0));
        }

        private void ShowXpDrop(int amount, int cellX, int cellY, int cellZ)
        {
            _levelProvider.GrantXp(amount, Cell.GetCell(cellX, cellY, cellZ).ToWorldPos(), true);
        }

        public void AdvanceSimulation(ParkState state)
        {
            // Only a new simulated day triggers a refill; other simulation ticks change nothing
            // here.
            if(state.NewDay)
            {
                RefillLootTables();
            }
        }

        /// <summary>
        /// Only parks the user owns are refilled, and only their park tables; user tables keep
        /// their counts. Each product in the level's template is reset to its Limit, overwriting
        /// any leftover count, while products not in the template keep theirs.
        /// </summary>
        private void RefillLootTables()
        {
            foreach (var park in _instanceManager.Instances) {
                if (park.IsOwn)
                {
                    foreach (var table in park.ParkManager.ParkData.LootTables)
                    {
                        // Uses the user's current level, not the table's own Level field.
                        var templates = GetLootTemplatesForLevel(table.LootTableId, _levelProvider.Level.Level);
                        foreach (var template in templates)
                        {
                            table.Loot[template.ProductId] = template.Limit;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks one level entry of the table's template: the first entry to start with, then any
        /// later entry whose level is at most the given level and above the current pick. Example:
        /// entries at levels 1, 5 and 10 with level 7 pick 5, since 10 is above 7.
        /// </summary>
        private IEnumerable<VOLootTemplate> GetLootTemplatesForLevel(string tableId, int level)
        {
            VOLootTableEntry closest = null;

            // Precondition: the templates are loaded and one of them has this id, because
            // FirstOrDefault returns null otherwise and the next line dereferences the result.
            VOLootTableTemplate tableTemplate = _tableTemplates.FirstOrDefault((e) => e.Id == tableId);
            foreach (var entry in tableTemplate.Loot)
            {
                if (closest == null || ((entry.Level <= level) && (entry.Level > closest.Level)))
                {
                    closest = entry;
                }
            }

            // Returns an empty sequence when the template has no entries.
            return closest != null ? closest.LootInfos : Enumerable.Empty<VOLootTemplate>();
        }

        /// <summary>
        /// Falls back to a default template instead of null when the product is not listed for that
        /// level.
        /// </summary>
        private VOLootTemplate GetLootTemplateForLevel(string tableId, int level, string lootId)
        {
            var lootInfos = GetLootTemplatesForLevel(tableId, level);
            foreach (VOLootTemplate info in lootInfos)
            {
                if (info.ProductId == lootId)
                {
                    return info;
                }
            }
            var defaultTemplate = new VOLootTemplate() { ProductId = lootId, Amount = 1, RemoveFromStack = true };
            return defaultTemplate;
        }

        public void UpdateSimulation()
        {
        }

        private void OnLevelUp(LevelUp msg)
        {
            RefillLootTables();
        }

        public ITemplateRequest GetRequest()
        {
            // Asks the template system for the loot table templates, cached under
            // DBCache.Table.Loot.
            return new TemplateRequest<List<VOLootTableTemplate>>(OnGetLootTablesResponse, "loot", "getLootTables", DBCache.Table.Loot);
        }

        /// <summary>
        /// The cached flag is ignored, and each response replaces the previously stored templates.
        /// </summary>
        private void OnGetLootTablesResponse(List<VOLootTableTemplate> result, bool cached)
        {
            _tableTemplates = result;
        }
    }
}
