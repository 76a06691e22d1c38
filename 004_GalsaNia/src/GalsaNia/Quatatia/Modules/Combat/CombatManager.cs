/*
 * Runs an encounter from first contact to cleanup. Once all levels are loaded it loads the combat
 * arena. An encounter either starts combat at once (when the "combats_encountered" statistic is 0)
 * or shows a popup. StartCombat pauses the park simulation, switches music and runs an intro
 * sequence that fills the shared _combatants list. Its completion starts a two-state turn machine
 * whose exit calls EndCombat. EndCombat runs an outro sequence that receives the item uses from
 * ItemUsed and the energy total from SkillUsed, then resets all combat state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Modules.Combat.CombatStates;
using GalsaNia.Quatatia.Modules.Combat.Equipment;
using GalsaNia.Quatatia.Modules.Combat.Messages;
using GalsaNia.Quatatia.Modules.Combat.Scripts;
using GalsaNia.Quatatia.Modules.Combat.SequencerStates;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Modules.Enemies;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Inventory.Commands;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Player.Messages;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Sound.Scripts;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Terrain.Messages;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Sequencer;
using GalsaNia.Quatatia.Sequencer.States;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Combat {
	public class CombatManager : InitializableService, ICombatManager {
		/// <summary>
		/// If this key exists when the service initializes, a CombatCanceledCommand is executed;
		/// the key is deleted when a combat's outro sequence completes.
		/// </summary>
		public const string PLAYER_COMBAT_ENERGY = "player_combat_energy";
		private ICoroutineStarter _coroutineStarter;
		private bool _inCombat;
		private IFactoryManager _factoryManager;
		private List<GameEntity> _combatants;
		private EnemyDataProvider _encounteredEnemy;
		private IInventoryManager _inventory;
		private IMusicManager _musicManager;
		private string _lastMusic;
		private ISoundManager _soundManager;
		private IStatistics _statistics;
		/// <summary>
		/// Sum of skill costs spent by player-side combatants in the current combat; reset in
		/// StartCombat and handed to the finish state.
		/// </summary>
		private int _consumedEnergy;


		/// <summary>
		/// One entry per item use (Amount 1) during the current combat; passed to the finish state
		/// and cleared only after the outro sequence completes.
		/// </summary>
		private List<InventorySlotUpdateData> _inventoryUpdateDatas = new List<InventorySlotUpdateData>();
		private ParkSimulator _parkSimulator;

		public CombatManager(IMessageBus messageBus, ICoroutineStarter coroutineStarter,
			IInventoryManager inventory, IMusicManager musicManager, ISoundManager soundManager,
			IStatistics statistics, ParkSimulator parkSimulator) : base(messageBus) {
			_coroutineStarter = coroutineStarter;
			_inventory = inventory;
			_musicManager = musicManager;
			_soundManager = soundManager;
			_statistics = statistics;
			_parkSimulator = parkSimulator;
			
			// Subscribed in the constructor, so the arena load is wired up before InitializeSelf
			// runs.
			_bus.Subscribe<AllLevelsLoadedMessage>(msg => {
				LoadCombatArena();
			});
		}

		public override int PriorityNum => 11;

		public bool CombatActive {
			get { return _inCombat; } 
		}

		protected override void InitializeSelf() {
			AddSubscribtionForCleanup(_bus.Subscribe<EnemyEncounteredMessage>(OnEncounter));

			_inCombat = false;
			_factoryManager = ServiceLocator.Instance.GetService<IFactoryManager>();

			IsInitializedSelf = true;

			if (PlayerPrefs.HasKey(PLAYER_COMBAT_ENERGY)) {
				var canceledCmd = new Commands.CombatCanceledCommand();
				canceledCmd.Execute();
			} 
		}

		private void LoadCombatArena() {
			var levelConfig = new LevelInfo {
				Name = "combat_arena_wood1", 
				ForceShadow = false, 
				PosX = -140, 
				PosZ = 40
			};

			_bus.Publish(new LoadLevelMessage(this, levelConfig, false));
		}

		private void OnEncounter(EnemyEncounteredMessage obj) {
			// _inCombat is set before the popup is shown, so further encounters are ignored while
			// the popup is open and throughout the fight.
			if (!_inCombat) {
				_bus.Publish(new CancelMovementMessage(this));
				_inCombat = true;
				if (_statistics.GetStatValue("combats_encountered") == 0) {
					StartCombat(obj.EncounteredEnemy);
				}
				else {
					var config = new NotificationConfig(typeof(Notifications.CombatEncounterNotification), Enumerable.Empty<NotificationButton>(),
						new Notifications.CombatEncounterNotificationData {
							EncounteredEnemy = obj.EncounteredEnemy,
							OnCombatAvoided = () => _inCombat = false
						});

					_bus.Publish(new ShowPopupMessage(this, config));
				}
			}
		}

		protected override void DeInitializeSelf() {
			// Teardown only happens for a combat in progress; otherwise nothing is touched.
			if (_inCombat) {
				_inventoryUpdateDatas.Clear();
				_bus.Publish(new ToggleCombatUIMessage(this, false, null));
				_combatants.Clear();
				CombatCam.Instance.DeActivate();
				DudeCam.Instance.Activate();
				_inCombat = false;
			}
		}

		public IEnumerable<GameEntity> GetCurrentCombatEntities() {
			// ToList returns a new list, so callers cannot add or remove entries in the manager's
			// own list.
			return _combatants.ToList();
		}

		/// <summary>
		/// Removes one unit from the product's slot right away and records the removal for the
		/// finish state.
		/// </summary>
		public void ItemUsed(IUserProduct product) {
			IInventorySlot slot = _inventory.GetSlotForProduct(product.ProductId);
			_inventory.RemoveFromSlot(slot, 1);
			_inventoryUpdateDatas.Add( new InventorySlotUpdateData { ProductId = product.ProductId, SlotId = slot.Id, Amount = 1 });
		}


		public void SkillUsed(ICombatSkill skill, ICombatant user) {
			// Example: two skills costing 3 and 5 used by such a combatant leave _consumedEnergy
			// at 8; combatants with their own ICombatantEnergy data are not counted.
			if (user.Data is IEquippableCombatantData && !(user.Data is ICombatantEnergy)) { // player energy
				_consumedEnergy += skill.Costs;
			}
		}

		public void StartCombat(EnemyDataProvider encounteredEnemy) {
			_inCombat = true;
			// A new list is created before the sequence is built, because the create-combatants
			// state and the UI message both capture this instance.
			_combatants = new List<GameEntity>();
			_consumedEnergy = 0;
			_encounteredEnemy = encounteredEnemy;
			_parkSimulator.SimTickPaused = true;
			
			// Keeps the loop that was playing so EndCombat can restore it.
			_lastMusic = _musicManager.SetSoundLoop("combat_music", 2f);
			_soundManager.PlaySound("battle_start", null, false);
				
			SequenceMachine sequence;

			// The first combat adds an intro state before the UI appears and ends without a
			// BlendIn; later combats blend back in after the UI is shown.
			if (_statistics.GetStatValue("combats_encountered") == 0) {
				sequence = new SequenceMachine(
					new SequencerStateBlendOut(_coroutineStarter),
					new SequencerStateChangeCamera(DudeCam.Instance, CombatCam.Instance),
					new SequencerStateCreateCombatants(_combatants, encounteredEnemy.Data.CombatData,
						_factoryManager),
					new SequencerStateWait(0.001f, _coroutineStarter),
					new SequencerStateEnterFirstCombat(_coroutineStarter, _bus, _combatants),
					new SequencerStatePublishMessage<ToggleCombatUIMessage>(new ToggleCombatUIMessage(this, true,
						_combatants.Select(e => e.GetModule<ICombatant>()).Cast<ICombatant>()))
				);
			} else {
				sequence = new SequenceMachine(
					new SequencerStateBlendOut(_coroutineStarter),
					new SequencerStateChangeCamera(DudeCam.Instance, CombatCam.Instance),
														new SequencerStateCreateCombatants(_combatants, encounteredEnemy.Data.CombatData,
					_factoryManager),
					new SequencerStatePublishMessage<ToggleCombatUIMessage>(new ToggleCombatUIMessage(this, true,
						_combatants.Select(e => e.GetModule<ICombatant>()).Cast<ICombatant>())),
					new SequencerStateBlendIn(_coroutineStarter));
			}
			
			// Turns begin only after the whole intro sequence has finished.
			sequence.OnComplete = ProcessCombat;
			sequence.Run();
		}

		private void ProcessCombat() {
			_bus.Publish(new CombatStartedMessage(this));

			// Each faction state names the other's type as its successor, so turns alternate
			// player, enemy, player until one side has no living combatant and the machine exits
			// into EndCombat.
			var playerAttacksState =
				new CombatFactionAttackState<PlayerAttackState>(_combatants.Select(e => e.GetModule<ICombatant>()),
					typeof(CombatFactionAttackState<EnemyAttackState>), CombatFaction.Player);
			var enemyAttacksState =
				new CombatFactionAttackState<EnemyAttackState>(_combatants.Select(e => e.GetModule<ICombatant>()),
					typeof(CombatFactionAttackState<PlayerAttackState>), CombatFaction.Enemy);
			var states = new CombatStateMachine(EndCombat);
			
			states.AddState(playerAttacksState);
			states.AddState(enemyAttacksState);
			// The player side always moves first.
			states.Run(typeof(CombatFactionAttackState<PlayerAttackState>));
		}

		private void EndCombat() {
			// A win means at least one player combatant has health above 0. Example: player health
			// 0 and 12 counts as a win; 0 and 0 counts as a loss.
			var battleWon = _combatants.Select(e => e.GetModule<ICombatant>()).Any(c => c.Data.Faction == CombatFaction.Player && c.Data.CurrentHealth > 0);
			
			if (battleWon) {
				_musicManager.FadeVolume(false, 0);
				_soundManager.PlaySound("battle_win", null, false);
			}

			_bus.Publish(new CombatWillFinishMessage(this));
			
			// Order matters: the UI is hidden and the camera switched back before the finish state
			// consumes the combatants, item uses and energy total.
			var sm = new SequenceMachine(
				new SequencerStateWait(2f, _coroutineStarter),
				new SequencerStateBlendOut(_coroutineStarter),
				new SequencerStateChangeCamera(CombatCam.Instance, DudeCam.Instance),
				new SequencerStatePublishMessage<ToggleCombatUIMessage>(new ToggleCombatUIMessage(this, false, null)),
				new SequencerStateWait(0.5f, _coroutineStarter),
				new SequencerStateFinishCombat(_encounteredEnemy, _combatants, _inventoryUpdateDatas, _consumedEnergy),
				new SequencerStateBlendIn(_coroutineStarter)
				);

			// _inCombat stays true until here, so encounters during the outro are ignored; the
			// simulation resumes only after the finish state has run.
			sm.OnComplete = () => {
				_bus.Publish(new CombatFinishedMessage(this, battleWon));
				_inCombat = false;
				PlayerPrefs.DeleteKey(PLAYER_COMBAT_ENERGY);
				_inventoryUpdateDatas.Clear();
				_parkSimulator.SimTickPaused = false;
			};
			
			sm.Run();
			// These run as soon as Run returns, without waiting for OnComplete.
			_musicManager.FadeVolume(true, 1f);
			_musicManager.SetSoundLoop(_lastMusic, 0.5f);
		}

	}
}
