/*
 * Popup that lists usable combat items from the whole inventory and hands the chosen one back as a
 * product and skill pair. ProcessData keeps the caller's callback from the notification data. Init
 * builds the swipe list once and fills it with the items of every slot that holds a combat item or
 * a consumable with an energy effect. OnItemSelected turns a consumable without its own skill into
 * a temporary healing skill, calls the callback and closes the popup.
 */
using System.Linq;
using Assets.Quatatia.Modules.Combat.Notifications;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Combat.Scripts;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Modules.Combat.Skills.Actions;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Consumables;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using System;

namespace GalsaNia.Quatatia.Modules.Combat.Notifications {
    public class ChooseCombatItemNotification : AbstractNotification<ChooseCombatItemNotificationData> {
        public SwipeListConfig ItemConfig;

        SwipeListContentProvider<CombatItemSelectionViewModel, IUserProduct> _itemListContentProvider;

        IInventoryManager _inventory;

        Action<IUserProduct, ICombatSkill> _selectionCallback;


        public void OnItemSelected(IUserProduct product) {

            //make skill from combat item product
            var skill = product.ProductTemplate.GetExtensionData<ICombatSkill>();

			// The first AddEnergyAction effect supplies the heal, e.g. EnergyGain 20 yields a
			// single-target skill healing 20 energy at zero cost; for consumables listed by Init,
			// the filter ensures such an effect exists.
			if (skill == null) {
                var consumable = product.ProductTemplate.GetExtensionData<IConsumable>();
				var addEnergyAction = (AddEnergyAction)consumable.Effects.First(e => e is AddEnergyAction);
				skill = new VOCombatSkill {
					Id = (Mongo.MongoId)"use_item",
					ProductTemplate = product.ProductTemplate,
					Actions = new ISkillAction[] { new HealFixedEnergyAction {
							HealAmount = addEnergyAction.EnergyGain,
							Target = SkillActionTarget.Targets
						}
					},
					ValidTargets = new TargetSelection[1],
					Costs = 0,
					TargetType = TargetType.SingleTarget,
					Effect = "energyHeal",
					Animation = CombatSkillAnimation.UseItem,
					ProductId = product.ProductTemplate.Id
				};
			}

			// The caller gets the original product with the skill, then the popup closes.
			_selectionCallback(product, skill);
            Close();
        }

        protected override void ProcessData(ChooseCombatItemNotificationData data) {
            _selectionCallback = data.OnItemSelected;
        }

        protected override void registerServices() {
            base.registerServices();
            _inventory = _serviceLocator.GetService<IInventoryManager>();
        }

        protected override void Init() {
            base.Init();
            // Built only on the first Init; later calls reuse it and just reload the data.
            if(_itemListContentProvider == null) {
                _itemListContentProvider = new SwipeListContentProvider<CombatItemSelectionViewModel, IUserProduct>(ItemConfig) {
                    UpdateDelegate = UpdateItem,
                    ResetDelegate = ResetItem
                };
            }
            var slots = _inventory.GetAllSlots();
            // Empty slots are skipped; the combat item category qualifies outright, a consumable
            // only if one of its effects is an AddEnergyAction, and anything else is left out.
            var consumables = slots.Where(e =>
            {
                if (e.Item == null) {
                    return false;
                }
                if (e.Item.ProductTemplate.Categories.Contains(ProductCategory.combatItem)) {
                    return true;
                }
                if (e.Item.ProductTemplate.Categories.Contains(ProductCategory.consumable)) {
                    var consumable = e.Item.ProductTemplate.GetExtensionData<IConsumable>();
                    return consumable.Effects.Any(a => a is AddEnergyAction);
                }
                return false;
            });
            // One entry per qualifying slot, so the same product in two slots is listed twice.
            _itemListContentProvider.UpdateData(consumables.Select(e => e.Item));
            ItemConfig.UpdateDataProvider(_itemListContentProvider);
        }

        private void UpdateItem(CombatItemSelectionViewModel comp, IUserProduct data, int index) {
            comp.Product = data;
        }

        /// <summary>
        /// A recycled row loses its product.
        /// </summary>
        private void ResetItem(CombatItemSelectionViewModel comp, int index) {
            comp.Product = null;
        }
    }
}
