/*
 * Chooses, equips and wears down tools, and builds their data from product JSON. The constructor
 * registers this instance with the product manager as an info handler, so its GetExtensionData
 * overloads turn "tool_info" JSON into VOToolTemplate template data and VOTool per-item data;
 * template parsing also registers refill behaviours with the dude behaviour handler. At run time,
 * GetAndSelectSlotForActivityTypes calls GetSlotForActivityType to find a slot and equips it
 * through the equipment manager. ToolUsed lowers durability and unequips or consumes broken tools,
 * and VisualizeMissingTool shows a pin on an entity for each tool template that would match.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Newtonsoft.Json.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Dude.Behaviours;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Terrain.Navigation;


namespace GalsaNia.Quatatia.Modules.Items.Equipment.Tools
{
	public class ToolsManager : InitializableService, IToolsManager, IProductTemplateExtender
	{

        private IEquipmentManager _equipmentManager;
        private IInventoryManager _inventoryManager;
        private IProductManager _productManager;
        /// <summary>
        /// Pin name that VisualizeMissingTool shows once for each tool an activity needs.
        /// </summary>
        public static string PIN_TOOL_MISSING = "speech_bubble_tool_missing";


		public ToolsManager (IMessageBus bus, IProductManager products, IInventoryManager inventory, IEquipmentManager equipment) : base(bus)
		{
            _productManager = products;
            _inventoryManager = inventory;
            _equipmentManager = equipment;

            // Registering here, before initialization, lets product parsing reach the
            // GetExtensionData overloads below.
            _productManager.RegisterProductInfoHandler(this);
		}

		protected override void InitializeSelf()
		{
			// There is nothing to set up, so the service reports itself initialized right away.
			IsInitializedSelf = true;
		}


		protected override void DeInitializeSelf()
		{
		}

        /// <summary>
        /// Runs the same check as the first step of GetSlotForActivityType but has no inventory
        /// fallback: it returns the equipped slot only if its template is a tool, meets the
        /// activity types and has durability above zero, and otherwise returns null.
        /// </summary>
        public IInventorySlot GetEquipmentSlotIfCorrect(IEnumerable<ActivityType> types)
        {
            if (_equipmentManager.EquippedSlot != null && _equipmentManager.EquippedSlot.Item != null)
            {
                var tool = ((IExtensionDataProvider)_equipmentManager.EquippedSlot.Item.ProductTemplate).GetExtensionData<IToolTemplate>();
                var instance = ((IExtensionDataProvider)_equipmentManager.EquippedSlot.Item).GetExtensionData<ITool>();
                if (tool != null && tool.ActivityTypes.IsMet(types) && instance.Durability > 0)
                {
                    return _equipmentManager.EquippedSlot;
                }
            }

            return null;
        }

		/// <summary>
		/// The equipped slot wins whenever it qualifies, even if another slot holds a more worn
		/// tool. Otherwise every inventory slot is scanned, and the qualifying tool with the lowest
		/// durability is chosen; null means no tool fits or all matching tools are broken.
		/// </summary>
		public IInventorySlot GetSlotForActivityType(IEnumerable<ActivityType> types)
        {
            IInventorySlot selectedSlot = null;
            // first, check equipped slot
            if (_equipmentManager.EquippedSlot != null && _equipmentManager.EquippedSlot.Item != null)
            {
                var tool = ((IExtensionDataProvider)_equipmentManager.EquippedSlot.Item.ProductTemplate).GetExtensionData<IToolTemplate>();
                var instance = ((IExtensionDataProvider)_equipmentManager.EquippedSlot.Item).GetExtensionData<ITool>();
                if (tool != null && tool.ActivityTypes.IsMet(types) && instance.Durability > 0)
                {
                    return _equipmentManager.EquippedSlot;
                }
            }

            // The strict comparison keeps the first slot on ties. For example, durabilities 5, 3
            // and 3 select the first slot with 3.
            foreach (var slot in _inventoryManager.GetAllSlots())
			{
                if (slot.Item != null)
                {
                    var tool = ((IExtensionDataProvider)slot.Item.ProductTemplate).GetExtensionData<IToolTemplate>();
                    var instance = ((IExtensionDataProvider)slot.Item).GetExtensionData<ITool>();
                    if (tool != null && tool.ActivityTypes.IsMet(types) && instance.Durability > 0)
                    {
                        if (selectedSlot == null || ((IExtensionDataProvider)selectedSlot.Item).GetExtensionData<ITool>().Durability > instance.Durability)
                        {
                            selectedSlot = slot;
                        }
                    }
                }
			}
            return selectedSlot;
        }

        public IInventorySlot GetAndSelectSlotForActivityTypes(IEnumerable<ActivityType> types)
        {
            bool alreadyEquipped;
            return GetAndSelectSlotForActivityTypes(types, out alreadyEquipped);
        }

        /// <summary>
        /// Returns null together with isAlreadyEquipped true only in the empty-hand case. A null
        /// slot with false means no usable tool was found.
        /// </summary>
        public IInventorySlot GetAndSelectSlotForActivityTypes(IEnumerable<ActivityType> types, out bool isAlreadyEquipped)
        {
            // special case for empty hand
            if(types.Contains(ActivityType.NONE) && _equipmentManager.EquippedSlot != null)
            {
                _equipmentManager.RequestUnequipSlot(_equipmentManager.EquippedSlot);

                isAlreadyEquipped = true;
                return null;
            }
            var slot = GetSlotForActivityType(types);
            if (slot != null)
            {
                // Equips only on a change of slot, so isAlreadyEquipped lets callers skip equip
                // handling when the chosen tool was already in hand.
                if (_equipmentManager.EquippedSlot != slot)
                {
                    _equipmentManager.EquipSlot(slot);
                    isAlreadyEquipped = false;
                }
                else
                {
                    isAlreadyEquipped = true;
                }
            }
            else
            {
                isAlreadyEquipped = false;
            }
            return slot;
        }

        public void ToolUsed(ITool tool, IInventorySlot slot, int durabilityLoss)
        {
            // Durability is clamped at zero. For example, 2 minus a loss of 5 gives 0 rather than
            // -3.
            tool.Durability = Math.Max(0, tool.Durability - durabilityLoss);

            if (tool.Durability == 0)
            {
                // A broken tool is always unequipped, whether or not it is destroyed.
                _equipmentManager.RequestUnequipSlot(slot);

                var template = ((IExtensionDataProvider)tool.UserProduct.ProductTemplate).GetExtensionData<VOToolTemplate>();
                if (template.DestroyIfBroken)
                {
                    // Before one unit is removed from the slot, this tool instance is reset to the
                    // template's full durability.
                    tool.Durability = ((IExtensionDataProvider)slot.Item.ProductTemplate).GetExtensionData<VOToolTemplate>().Durability;
                    _inventoryManager.RemoveFromSlot(slot, 1);
                }
            }

            // The slot change is published on every call, including when the tool is still intact.
            _bus.Publish<InventorySlotChangedMessage>(new InventorySlotChangedMessage(this, slot));
        }

        /// <summary>
        /// Any overlap with the requested types is enough for a template to be listed, unlike the
        /// IsMet check in the slot search. A null list, an empty list or a list of only NONE
        /// returns an empty list.
        /// </summary>
        public IEnumerable<IToolTemplate> GetRequiredToolsForActivityTypes(IEnumerable<ActivityType> types)
        {
            var requiredTools = new List<IToolTemplate>();

            if (types == null || types.Count() == 0 || types.All(t => t == ActivityType.NONE))
                return requiredTools;
            
            IEnumerable<IProductTemplate> tools = _productManager.GetTemplates();


            foreach (var tool in tools)
            {
                if (((IExtensionDataProvider)tool).HasExtensionData<IToolTemplate>())
                {
                    var toolData = ((IExtensionDataProvider)tool).GetExtensionData<IToolTemplate>();
                    if (toolData.ActivityTypes.Any(type =>
                        {
                            return types.Contains(type);
                        }))
                    {
                        requiredTools.Add(toolData);
                    }
                }
            }

            return requiredTools;
        }

        public void VisualizeMissingTool(IEnumerable<ActivityType> activityTypes, GameEntity entity)
        {
            IEnumerable<IToolTemplate> requiredTools = GetRequiredToolsForActivityTypes(activityTypes);

            // Pins receive descending depths. For example, three required tools get depths 3, 2
            // and 1 in enumeration order.
            var i = requiredTools.Count();
            foreach (var tool in requiredTools)
            {
                entity.GetModule<PinModule>().ShowPin(
                    new PinConfig(PIN_TOOL_MISSING, PinBaseType.Notification, 3f)
                    {
                        IconName = tool.ProductTemplate.Skin,
                        Depth = i
                    }
                );
                i--;
            }
        }

        /// <summary>
        /// Returns null for products without "tool_info", so only tool templates receive tool data.
        /// Parsing a template also registers refill behaviours as a side effect, so each parse adds
        /// those behaviours again.
        /// </summary>
        public IProductTemplateExtension GetExtensionData(IProductTemplate template, JToken data)
        {
            if (data["tool_info"] != null)
            {
                var toolData = data["tool_info"];
                // create list of activities belonging to tool
                var activityTypes = new List<ActivityType>();
                if (toolData["activity_types"] != null)
                {
                    // "activity_types" may be a JSON array or a single value. Each entry is
                    // converted from its string form to an ActivityType.
                    if (toolData["activity_types"] is JArray)
                    {
                        foreach (var a in toolData["activity_types"])
                        {
                            activityTypes.Add((ActivityType)a.ToString());
                        }
                    }
                    else
                    {
                        activityTypes.Add((ActivityType)toolData["activity_types"].ToString());
                    }
                }

                var jsonConverter = new JsonDotNetConverter();
                IBasePrice repairCost = null;
                // A repair cost is read only from an array, which is wrapped as a composite price
                // with Amount 1. Any other form leaves RepairCost null.
                if (toolData["repair_cost"] != null && toolData["repair_cost"].Type == JTokenType.Array)
                {
                    VOCompositePrice composite = new VOCompositePrice();
                    composite.Prices = new List<IBasePrice>();
                    composite.Amount = 1;
                    foreach (var p in toolData["repair_cost"])
                    {
                        composite.Prices.Add(jsonConverter.DeserializeObject<IBasePrice>(p.ToString()));
                    }
                    repairCost = composite;
                }

                // "refill_data" accepts one object or an array of them, and each one is passed to
                // HandleRefillData.
                if (toolData["refill_data"] != null)
                {
                    if (toolData["refill_data"] is JArray)
                    {
                        foreach (var refill in toolData["refill_data"])
                        {
                            HandleRefillData(template, refill);
                        }
                    }
                    else
                    {
                        HandleRefillData(template, toolData["refill_data"]);
                    }
                }

                // Scalar fields are read straight from "tool_info". Durability here is the full
                // value given to new tool items and restored when a stacked tool is consumed.
                var ext = new VOToolTemplate
                {
                    ActivityTypes = activityTypes,
                    RepairCost = repairCost,
                    Durability = toolData.Value<int>("durability"),
                    Power = toolData.Value<int>("power"),
                    AmountFactor = toolData.Value<int>("amount_factor"),
                    LootChanceFactor = toolData.Value<float>("loot_chance_factor"),
                    DestroyIfBroken = toolData.Value<bool>("destroy_if_broken"),
                    CarryType = toolData.Value<string>("carry_type"),
                    ActionButtonTriggersUse = toolData.Value<bool>("action_button_triggers_use"),
                    ModelName = toolData.Value<string>("tool_model")
                };

                return ext;
            }
            else
            {
                return null;
            }
        }

        void HandleRefillData(IProductTemplate template, JToken refill)
        {
            // The refill type is parsed case-insensitively. Enum.Parse throws if the name is not a
            // RefillType, so bad JSON stops template parsing.
            RefillType refillType = (RefillType)Enum.Parse(typeof(RefillType), refill.Value<string>("refill_type"), true);
            BasicRefillBehaviour behaviour = null;
            switch (refillType)
            {
                case RefillType.OnNode:
                    NavigationNodeType nodeType = (NavigationNodeType)Enum.Parse(typeof(NavigationNodeType), refill.Value<string>("node_type"), true);
                    // Behaviour id is "dude_refill_" plus the template id; for a template "axe"
                    // that gives "dude_refill_axe".
                    behaviour = new RefillItemBehaviour("dude_refill_" + (string)template.Id, (string)template.Id, nodeType, refill.Value<string>("refill_animation"));
                    break;
                case RefillType.OnGameObject:
                    string gameObjectId = refill.Value<string>("game_object_id");
                    // Here the id also names the game object; for template "axe" and object "well"
                    // it becomes "dude_refill_axe_at_well".
                    behaviour = new RefillItemAtGameObjectBehaviour("dude_refill_" + (string)template.Id + "_at_" + gameObjectId, (string)template.Id, gameObjectId, refill.Value<string>("refill_animation"));
                    break;
                default:
                    // Only OnNode and OnGameObject are handled; any other refill type throws.
                    throw new NotImplementedException("Refilltype " + refillType.ToString() + " cannot be handled");
            }
            if (behaviour != null)
            {
                // The behaviour handler is fetched through the global service locator at parse
                // time, so that service must already be registered.
                GalsaNia.Core.Service.ServiceLocator.Instance.GetService<IDudeBehaviourHandler>().AddBehaviour(behaviour);
            }
        }

        /// <summary>
        /// Builds the per-item state from saved product JSON for tool-category products only. It
        /// accepts durability either nested under "tool_info" or at the top level.
        /// </summary>
        public IUserProductExtension GetExtensionData(IUserProduct product, JToken data)
        {
            if (product.ProductTemplate.Categories.Contains(ProductCategory.tool))
            {
                if (data["tool_info"] != null)
                {
                    data = data["tool_info"];
                }
                var ext = new VOTool
                {
                    Durability = data.Value<int>("durability")
                };
                return ext;
            }
            return null;
        }

        /// <summary>
        /// A tool item created from a template starts with the template's full durability.
        /// </summary>
        public IUserProductExtension GetExtensionData(IUserProduct product, IProductTemplate template, JObject token)
        {
            if (template.Categories.Contains(ProductCategory.tool))
            {
                var ext = new VOTool
                {
                    Durability = template.GetExtensionData<VOToolTemplate>().Durability
                };
                return ext;
            }
            return null;
        }

        /// <summary>
        /// Changes in product count need no tool handling.
        /// </summary>
        public void ProductAmountChanged(VOUserProduct product, int oldCount, int newCount)
        {
        }
    }
}
