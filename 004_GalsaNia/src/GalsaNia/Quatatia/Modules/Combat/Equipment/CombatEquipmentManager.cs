/*
 * Builds the combat-equipment extension data for products. Templates with a "combat_info" JSON
 * section get an equipment template. User products get equipment state, either parsed from stored
 * JSON or freshly created from a template plus optional overrides. At construction it registers as
 * a product info handler and subscribes to user-data messages, which cache the player's and the
 * advisor's equipment slots. InitializeSelf then initializes every item in those slots, so the
 * user-data message has to arrive before initialization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Util;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Modules.Combat.Entities;
using GalsaNia.Quatatia.Modules.Combat.Stats;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.User.Messages;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Combat.Equipment
{
	public class CombatEquipmentManager : InitializableService, ICombatEquipmentManager, IProductTemplateExtender
	{
		private IProductManager _productManager;
		private ICombatManager _combatManager;
		private IEnumerable<VOEquipmentSlot> _equipmentSlots;
		private IEnumerable<VOEquipmentSlot> _advisorEquipmentSlots;

		public override int PriorityNum
		{
			get
			{
				// Derived from the product manager's value, so the two priorities always stay one
				// apart.
				return _productManager.PriorityNum + 1;
			}
		}

		public CombatEquipmentManager(IMessageBus bus, IProductManager productManager, ICombatManager combatManager) : base(bus)
		{
			_productManager = productManager;
			_combatManager = combatManager;
			productManager.RegisterProductInfoHandler(this);
			bus.Subscribe<UserDataReceivedMessage>(OnUserReceived);
		}

		protected override void DeInitializeSelf()
		{
		}

		protected override void InitializeSelf()
		{
			// Requires OnUserReceived to have run first, because both slot collections are
			// assigned only there.
			foreach (VOEquipmentSlot equipmentSlot in _equipmentSlots)
			{
				if (equipmentSlot.Item != null)
				{
					_productManager.InitUserProduct(equipmentSlot.Item);
				}
			}
			foreach (VOEquipmentSlot adviserEquipmentSlot in _advisorEquipmentSlots)
			{
				if (adviserEquipmentSlot.Item != null)
				{
					_productManager.InitUserProduct(adviserEquipmentSlot.Item);
				}
			}
			IsInitializedSelf = true;
		}

		public IProductTemplateExtension GetExtensionData(IProductTemplate template, JToken data)
		{
			// Templates without "combat_info" get null, so only combat equipment templates receive
			// this extension.
			if (data["combat_info"] != null)
			{
				JToken jToken = data["combat_info"];
				IJsonConverter converter = RemoteServices.Converter;
				IBasePrice basePrice = null;
				// A repair cost array becomes one composite price with Amount 1, holding each
				// entry deserialized as an IBasePrice. A missing or non-array value leaves the
				// repair cost null.
				if (jToken["repair_cost"] != null && jToken["repair_cost"].Type == JTokenType.Array)
				{
					VOCompositePrice vOCompositePrice = new VOCompositePrice();
					vOCompositePrice.Prices = new List<IBasePrice>();
					vOCompositePrice.Amount = 1u;
					foreach (JToken item in (IEnumerable<JToken>)jToken["repair_cost"])
					{
						vOCompositePrice.Prices.Add(converter.DeserializeObject<IBasePrice>(item.ToString()));
					}
					basePrice = vOCompositePrice;
				}
				List<CombatStat> baseStats = new List<CombatStat>();
				// Each entry needs a "type" naming a StatType and an integer "value". A missing or
				// non-array list gives an empty stat list.
				if (jToken["base_stats"] != null && jToken["base_stats"] is JArray)
				{
					foreach (JToken item2 in (IEnumerable<JToken>)jToken["base_stats"])
					{
						baseStats.Add(new CombatStat
						{
							Type = EnumConverter<StatType>.Convert(item2["type"].ToString(), true),
							Value = item2.Value<int>("value")
						});
					}
				}
				List<EquipmentType> equipmentTypes = new List<EquipmentType>();
				if (jToken["equipment_types"] != null && jToken["equipment_types"] is JArray)
				{
					foreach (JToken item3 in (IEnumerable<JToken>)jToken["equipment_types"])
					{
						equipmentTypes.Add(EnumConverter<EquipmentType>.Convert(item3.ToString(), true));
					}
				}
				VOEquipmentTemplate vOEquipmentTemplate = new VOEquipmentTemplate();
				vOEquipmentTemplate.RepairCost = basePrice;
				vOEquipmentTemplate.Durability = jToken.Value<int>("durability");
				vOEquipmentTemplate.SocketsAmount = jToken.Value<int>("sockets");
				vOEquipmentTemplate.BaseStats = baseStats;
				vOEquipmentTemplate.EquipmentTypes = equipmentTypes;
				vOEquipmentTemplate.CarryType = jToken.Value<string>("carry_type");
				return vOEquipmentTemplate;
			}
			return null;
		}

		public IUserProductExtension GetExtensionData(IUserProduct product, JToken data)
		{
			// Only products in the combatEquipment category get equipment state; all others get
			// null.
			if (product.ProductTemplate.Categories.Contains(ProductCategory.combatEquipment))
			{
				// Stats and sockets come from data["combat_info"], while durability is read from
				// the top level of data.
				JToken jToken = data["combat_info"];
				List<CombatStat> stats = new List<CombatStat>();
				if (jToken["stats"] != null && jToken["stats"] is JArray)
				{
					foreach (JToken item in (IEnumerable<JToken>)jToken["stats"])
					{
						stats.Add(new CombatStat
						{
							Type = EnumConverter<StatType>.Convert(item["type"].ToString(), true),
							Value = item.Value<int>("value")
						});
					}
				}
				List<IEquipmentSocket> sockets = new List<IEquipmentSocket>();
				VOEquipment vOEquipment = new VOEquipment();
				if (jToken["sockets"] != null && jToken["sockets"] is JArray)
				{
					foreach (JToken item2 in (IEnumerable<JToken>)jToken["sockets"])
					{
						VOEquipmentSocket vOEquipmentSocket = new VOEquipmentSocket();
						// Each socket is filled from its own JSON and its item is initialized
						// through the product manager. The socket is then linked back to the
						// owning equipment, which the socket drop handler reads through
						// Socket.Equipment.
						RemoteServices.Converter.PopulateObject(vOEquipmentSocket, item2.ToString(Formatting.None), true);
						if (vOEquipmentSocket.Item != null)
						{
							_productManager.InitUserProduct(vOEquipmentSocket.Item);
						}
						vOEquipmentSocket.Equipment = vOEquipment;
						sockets.Add(vOEquipmentSocket);
					}
				}
				vOEquipment.Durability = data.Value<int>("durability");
				vOEquipment.Sockets = sockets;
				vOEquipment.Stats = stats;
				return vOEquipment;
			}
			return null;
		}

		public IUserProductExtension GetExtensionData(IUserProduct product, IProductTemplate template, JObject token)
		{
			// Creates equipment for a new product. Durability starts at the template's maximum.
			if (template.Categories.Contains(ProductCategory.combatEquipment))
			{
				IEquipmentTemplate equipmentTemplate = template.GetExtensionData<IEquipmentTemplate>();
				VOEquipment vOEquipment = new VOEquipment();
				vOEquipment.Durability = equipmentTemplate.Durability;
				List<CombatStat> stats = new List<CombatStat>();
				// Stats come from token["stats"] when a token supplies them; otherwise they come
				// from the template's base stats.
				if (token != null && token["stats"] != null)
				{
					foreach (JToken item in (IEnumerable<JToken>)token["stats"])
					{
						stats.Add(new CombatStat
						{
							Type = EnumConverter<StatType>.Convert(item["type"].ToString(), true),
							Value = item.Value<int>("value")
						});
					}
				}
				else
				{
					// New CombatStat objects are created, so later changes to the product's stats
					// leave the template's base stat objects untouched.
					foreach (CombatStat baseStat in equipmentTemplate.BaseStats)
					{
						stats.Add(new CombatStat
						{
							Type = baseStat.Type,
							Value = baseStat.Value
						});
					}
				}
				vOEquipment.Stats = stats;
				List<IEquipmentSocket> sockets = new List<IEquipmentSocket>();
				// A token sets the socket count through "socket_amount"; without a token, the
				// template's SocketsAmount is used. Example: a count of 2 creates two empty
				// sockets, each with a new id.
				for (int i = ((token != null) ? token.Value<int>("socket_amount") : equipmentTemplate.SocketsAmount); i > 0; i--)
				{
					sockets.Add(new VOEquipmentSocket
					{
						Id = MongoId.CreateNew(),
						Equipment = vOEquipment
					});
				}
				vOEquipment.Sockets = sockets;
				if (token != null && token["skills"] != null)
				{
					// Skills fill the sockets in order, and entries beyond the socket count are
					// skipped. Example: three skills with two sockets leaves the third skill
					// unplaced.
					int socketIndex = 0;
					foreach (JToken item2 in (IEnumerable<JToken>)token["skills"])
					{
						if (socketIndex < sockets.Count)
						{
							// The string form of each skill entry is handed to CreateUserProduct
							// to build the socketed item.
							sockets[socketIndex].Item = _productManager.CreateUserProduct(item2.ToString(), null);
						}
						socketIndex++;
					}
				}
				return vOEquipment;
			}
			return null;
		}

		public void ProductAmountChanged(VOUserProduct product, int oldCount, int newCount)
		{
		}

		private void OnUserReceived(UserDataReceivedMessage msg)
		{
			// These cached slots are what InitializeSelf walks to initialize the equipped items.
			_equipmentSlots = msg.UserData.CombatData.EquipmentSlots;
			_advisorEquipmentSlots = msg.UserData.Advisor.CombatData.EquipmentSlots;
		}
	}
}
