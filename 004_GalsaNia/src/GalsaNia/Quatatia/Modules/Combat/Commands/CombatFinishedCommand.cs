/*
 * Settles a finished combat on the client and builds its report. The constructor snapshots the
 * updated slots and picks the player as the first ally whose data is not ICombatantEnergy.
 * ExecuteCommand sums the allies' remaining health, hashes a few combat figures and copies the
 * player's combat energy back to the energy manager. If any health is left it grants rewards and
 * removes the enemy entity; otherwise it respawns the player. In both cases it then wears down the
 * player's equipment. AddTransferData sends the fields that ExecuteCommand fills, so it reports
 * real values only after that run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Advisor;
using GalsaNia.Quatatia.Modules.Combat.Entities;
using GalsaNia.Quatatia.Modules.Combat.Equipment;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Enemies;
using GalsaNia.Quatatia.Modules.Enemies.Park;
using GalsaNia.Quatatia.Modules.Inventory.Commands;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.User.Level;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Combat.Commands
{
    public class CombatFinishedCommand : AbstractCommand
    {
        private readonly EnemyDataProvider _encounteredEnemy;
        private readonly IEnumerable<ICombatant> _allies;
        private readonly IEnumerable<InventorySlotUpdateData> _updatedSlots;
        /// <summary>
        /// Stays empty unless the combat is won, because only GrantVictoryRewards appends to it,
        /// one entry per granted product.
        /// </summary>
        private readonly List<DroppedProductTransferData> _droppedProducts = new List<DroppedProductTransferData>();
        private readonly ICombatant _player;
        private readonly IEnergyManager _energyManager;

        /// <summary>
        /// Enters both the combat hash and the consumed_energy field unchanged.
        /// </summary>
        private readonly int _consumedEnergy;

        /// <summary>
        /// These three fields are filled by ExecuteCommand and read by AddTransferData.
        /// </summary>
        private string _combatHash;
        private int _leftHealth;
        private float _playerEnergy;

        public CombatFinishedCommand(EnemyDataProvider encounteredEnemy, IEnumerable<ICombatant> allies, 
            IEnumerable<InventorySlotUpdateData> updatedSlots, int consumedEnergy)
        {
            _encounteredEnemy = encounteredEnemy;
            _allies = allies;
            // ToList copies the sequence, so the count used in the hash and the slots sent are
            // fixed at construction.
            _updatedSlots = updatedSlots.ToList();
            _consumedEnergy = consumedEnergy;

            // First throws if every ally has ICombatantEnergy data, so the player's combatant must
            // be among the allies.
            _player = _allies.First(e => !(e.Data is ICombatantEnergy));

            _energyManager = ServiceLocator.Instance.GetService<IEnergyManager>();

            MonoBehaviour.print("combat finished, enemy defeated: " + _allies.Any(e => e.Data.CurrentHealth > 0));

        }

        public override string CommandName
        {
            get { return "combatFinished"; }
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            data.Add("enemy_instance_id", _encounteredEnemy.Data.Id);
            data.Add("left_health", _leftHealth);
            data.Add("player_energy", _playerEnergy);
            data.Add("combat_hash", _combatHash);
            data.Add("updated_slots", _updatedSlots);
            data.Add("dropped_products", _droppedProducts);
            data.Add("consumed_energy", _consumedEnergy);
        }

        protected override void ExecuteCommand()
        {
            // Total remaining ally health decides the outcome and also feeds the hash and
            // left_health. For example, allies at 12 and 0 give 12, which counts as a win.
            _leftHealth = _allies.Sum(e => e.Data.CurrentHealth);
            // Must follow the health sum, because GetCombatHash reads _leftHealth.
            _combatHash = GetCombatHash();

            // Taken before GrantVictoryRewards adds reward energy, so player_energy reports the
            // energy the combat left and not the amount after the reward.
            _playerEnergy = _player.CurrentEnergy;
            _energyManager.SetEnergy(_playerEnergy);

            if (_leftHealth > 0)
            {
                // animation
                Vector3 worldPos = _encounteredEnemy.Owner.Spatial.CenterCell.ToWorldPos() +
                                   new Vector3(0.5f, 0, -0.5f);
                var particleEffect = new ParticleVisualEffect(worldPos, Vector3.zero, "PotDust");
                _messageBus.Publish(new EffectMessage(this, particleEffect));

                // victory!
                GrantVictoryRewards();
                // Adds one defeated enemy for each entry in the encounter's CombatData.
                _statistics.IncrementStat("enemies_defeated", _encounteredEnemy.Data.CombatData.Count());
                // Removal comes after GrantVictoryRewards, which still reads the enemy owner's
                // cell for XP, gold and product drop positions.
                _encounteredEnemy.Owner.EntityManager.RemoveEntity(_encounteredEnemy.Owner);

                _statistics.IncrementStat("combats_won", 1);
            }
            else
            {
                _statistics.IncrementStat("combats_lost", 1);
                // This line requires the player's renderer to be a MeshRenderModule whose prefab
                // carries a Dude component.
                Dude.Dude player = (PlayerModule.Instance.Owner.Renderer as MeshRenderModule).PrefabInstance.GetComponent<Dude.Dude>();
                player.Respawn();
            }

            // Counted for wins and losses alike.
            _statistics.IncrementStat("combats_encountered", 1);

            // Durability drops after every combat, whether it was won or lost.
            DecreaseDurability();
        }

        /// <summary>
        /// Adds five figures into one integer and returns its MD5 as lowercase hex. For example, 3
        /// enemy entries, 12 health left, 2 updated slots, energy 40.7 floored to 40 and 5 consumed
        /// energy sum to 62, so the hash is of the text "62".
        /// </summary>
        private string GetCombatHash()
        {
            int result = _encounteredEnemy.Data.CombatData.Count();
            result += _leftHealth;
            result += _updatedSlots.Count();
            // The hash uses the floored energy, while player_energy sends the unfloored float.
            result += (int) Math.Floor(_player.CurrentEnergy);
            result += _consumedEnergy;

            StringBuilder stringBuilder = new StringBuilder();
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] hash = md5.ComputeHash(new UTF8Encoding().GetBytes(result.ToString()));
            for (int i = 0; i < hash.Length; i++)
            {
                // The "x2" format pads each byte to two hex digits, so the 16 MD5 bytes give 32
                // characters.
                stringBuilder.Append(hash[i].ToString("x2"));
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Lowers by one the durability of each item equipped by allies that have
        /// VOEquippableCombatantData without ICombatantEnergy. Durability never goes below zero.
        /// </summary>
        private void DecreaseDurability()
        {
            bool equipmentBreaking = false;

            foreach (ICombatant combatant in _allies)
            {
                if(combatant.Data is VOEquippableCombatantData && !(combatant.Data is ICombatantEnergy))
                {
                    VOEquippableCombatantData data = (combatant.Data as VOEquippableCombatantData);
                    foreach (VOEquipmentSlot slot in data.EquipmentSlots)
                    {
                        if (slot.Item != null)
                        {
                            IEquipment equipment = slot.Item.GetExtensionData<IEquipment>();
                            equipment.Durability = Math.Max(0, equipment.Durability - 1);
                            // An item already at zero stays at zero and still sets the flag, so
                            // the dialogue opens after each combat while a broken item stays
                            // equipped.
                            if (equipment.Durability == 0)
                            {
                                equipmentBreaking = true;
                            }
                        }
                    }
                }
            }

            // The dialogue opens once, however many items reached zero.
            if (equipmentBreaking)
            {
                ServiceLocator.Instance.GetService<IDialogueManager>()
                    .StartDialogue(AdvisorModule.Instance.Owner, "combat_equipment_broken", DialogueType.Talk, false);
            }
        }

        /// <summary>
        /// Grants XP, gold, the template's products and a share of max energy, and publishes a
        /// collect effect for the gold and for the energy.
        /// </summary>
        private void GrantVictoryRewards()
        {
            var victoryInfo = _encounteredEnemy.Data.VictoryInfo;
            // xp
            var levelProvider = ServiceLocator.Instance.GetService<IUserLevelProvider>();
            levelProvider.GrantXp(victoryInfo.GrantedXp, _encounteredEnemy.Owner.Spatial.Cell.ToWorldPos());
            
            var balanceProvider = ServiceLocator.Instance.GetService<IBalanceProvider>();
            // gold
            balanceProvider.UpdateBalance(new BalanceChange(victoryInfo.GrantedDefault, 0));
            // animation
            var defaultDropLocation = WorldGUIUtils.World2UIPosition(_encounteredEnemy.Owner.Spatial.Cell.ToWorldPos(), "UI_Ingame");
            var defaultEffect = new CollectEffect(IconUtils.GetIcon(Icons.GetIconForCurrency(Currency.Default)), defaultDropLocation, BalanceWidget.Instance.GetDropLocationForCurrency(Currency.Default), victoryInfo.GrantedDefault);
            _messageBus.Publish<EffectMessage>(new EffectMessage(this,defaultEffect));

            // products
            var productManager = ServiceLocator.Instance.GetService<IProductsInParkManager>();
            foreach (VOBonusProduct product in victoryInfo.GrantedProducts)
            {
                // Each product drops on the enemy's cell, and its transfer data is kept for the
                // dropped_products field.
                DroppedProduct dropped = productManager.DropProduct((string)product.ProductId, product.Amount,
                    _encounteredEnemy.Owner.Spatial.Cell.X, _encounteredEnemy.Owner.Spatial.Cell.Y,
                    _encounteredEnemy.Owner.Spatial.Cell.Z, product.Token, null);
                _droppedProducts.Add(dropped.GetTransferData());

            }

            // energy
            float grantedEnergy = _energyManager.EnergyData.MaxEnergy * Const.Get("combat_energy_reward_factor");
            _energyManager.AddEnergy(grantedEnergy);

            //animation
            var energyDropLocation = WorldGUIUtils.World2UIPosition(PlayerModule.Instance.Owner.Spatial.Cell.ToWorldPos(), "UI_Ingame");
            // The int cast truncates only the amount shown in the effect; the full float was
            // already added.
            var energyEffect = new CollectEffect(IconUtils.GetIcon("blue_bolt_small"), energyDropLocation, GalsaNia.Quatatia.User.Scripts.EnergyBar.Instance.ENERGY_DROP_LOCATION, (int)grantedEnergy);
            _messageBus.Publish(new EffectMessage(this, energyEffect));
        }
    }
}
