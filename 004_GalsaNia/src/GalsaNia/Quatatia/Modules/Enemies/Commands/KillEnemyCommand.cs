/*
 * Spends one item from an inventory slot to defeat an enemy. It plays the player's animation while
 * attacks are blocked, removes the item, grants the victory XP, currency and product drops at the
 * enemy's cell, then removes the enemy entity. The enemy id, slot id and dropped product data are
 * reported as transfer data.
 */
using System.Collections.Generic;
using GalsaNia.Animations;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Enemies.Park;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.User.Level;
using GalsaNia.Quatatia.WebServices.Batches;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Enemies.Commands {	
	public class KillEnemyCommand : AbstractCommand
	{
		private EnemyDataProvider _enemy;
		private IInventorySlot _slot;
        /// <summary>
        /// Filled by GrantVictoryRewards, so it stays empty until the command has executed.
        /// </summary>
        private List<DroppedProductTransferData> _droppedProducts = new List<DroppedProductTransferData>();

		public KillEnemyCommand(EnemyDataProvider enemy, IInventorySlot slot)
		{
			_enemy = enemy;
			_slot = slot;
		}

		#region implemented abstract members of AbstractCommand
		public override string CommandName { get { return "killEnemy"; } }

		protected override void ExecuteCommand()
		{
            // Blocks attacks during the animation; OnSunstoneUsed lifts the block with the same
            // reason when the animation reports back.
            PlayerModule.Instance.SetMayBeAttacked(false, MayNotBeAttackedReason.PlayingAnimation);
            PlayerModule.Instance.Owner.GetModule<AgentModule>().Controller.PlaySpecialAnimation("showSunstone_idle", OnSunstoneUsed, false);

            // remove sunstone from inventory
            ServiceLocator.Instance.GetService<IInventoryManager>().RemoveFromSlot(_slot, 1);

            // Rewards must come before removal, since they read the enemy's cell position from its
            // owner.
            GrantVictoryRewards();

            // now remove enemy
            _enemy.Owner.EntityManager.RemoveEntity(_enemy.Owner);
        }

        private void OnSunstoneUsed(AnimationResult result)
        {
            // Returns the player to its default visual state before attacks are allowed again.
            PlayerModule.Instance.Owner.GetModule<AgentModule>().Controller.SetVisualState("default", null);

            PlayerModule.Instance.SetMayBeAttacked(true, MayNotBeAttackedReason.PlayingAnimation);
        }

        private void GrantVictoryRewards()
        {
            VOVictoryInfo victoryInfo = _enemy.Data.VictoryInfo;

            IUserLevelProvider levelProvider = ServiceLocator.Instance.GetService<IUserLevelProvider>();
            levelProvider.GrantXp(victoryInfo.GrantedXp, _enemy.Owner.Spatial.Cell.ToWorldPos(), true);

            IBalanceProvider balanceProvider = ServiceLocator.Instance.GetService<IBalanceProvider>();
            balanceProvider.UpdateBalance(new BalanceChange(victoryInfo.GrantedDefault, 0));

            // Converts the enemy's cell to a point on the UI_Ingame layer, so the coin effect
            // flies from the enemy to the balance widget's drop spot for the default currency.
            Vector2 coinsPosition = WorldGUIUtils.World2UIPosition(_enemy.Owner.Spatial.Cell.ToWorldPos(), "UI_Ingame");
            MoveSpriteVisualEffect coinEffect = new CollectEffect(IconUtils.GetIcon(Icons.GetIconForCurrency(Currency.Default)), coinsPosition, BalanceWidget.Instance.GetDropLocationForCurrency(Currency.Default), victoryInfo.GrantedDefault);

            _messageBus.Publish(new EffectMessage(this, coinEffect));

            IProductsInParkManager productsManager = ServiceLocator.Instance.GetService<IProductsInParkManager>();
            foreach (var bonusProduct in victoryInfo.GrantedProducts)
            {
                // Each product drops at the enemy's cell with its amount and token, and its
                // transfer data is kept for AddTransferData.
                var product = productsManager.DropProduct((string)bonusProduct.ProductId, bonusProduct.Amount, _enemy.Owner.Spatial.Cell.X, _enemy.Owner.Spatial.Cell.Y, _enemy.Owner.Spatial.Cell.Z, bonusProduct.Token, null);

                _droppedProducts.Add(product.GetTransferData());
            }
        }

		protected override void AddTransferData(Dictionary<string, object> data)
		{
			data.Add("enemy_id", _enemy.Id);
			data.Add("slot_id", _slot.Id);
            data.Add("dropped_products", _droppedProducts);
        }
		#endregion
	}
}
