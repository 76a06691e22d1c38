/*
 * Drives the park's timed simulation from frame time. TimedUpdate accumulates time, runs a game
 * tick every 3 seconds and runs a simulation refresh once 60 seconds have built up. A game tick
 * updates every registered listener and publishes GameTickMessage. A refresh runs
 * UpdateParkSimulationCommand on the daily or main ParkState, advances the listeners with that
 * state and publishes SimTickMessage. Ticking starts only after two initialization messages have
 * arrived, and the second one triggers the first refresh. Listeners are registered and removed as
 * entities are added and removed, and refreshes are held back while a park switch is in progress.
 */
using System.Collections.Generic;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Park.Commands;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Core.WebServices;

namespace GalsaNia.Quatatia.Park
{
    public class ParkSimulator : InitializableService, IUpdatable
	{		
		private ParkState _mainParkState;
		private ParkState _dailyParkState;
		private readonly IInstanceManager _instanceManager;
		/// <summary>
		/// A HashSet makes registering the same listener twice a no-op.
		/// </summary>
		private HashSet<ISimulationListener> _simulationListeners;
		private float _gameTickDelta;
		private float _simTickDelta;
		private bool _initialized;
		private bool _completelyInitialized;
		private IEnergyManager _energyManager;
		private bool _switching;

		public ParkSimulator(IMessageBus messageBus, IInstanceManager instanceManager, IEnergyManager energyManager) : base(messageBus)
		{
			_instanceManager = instanceManager;
			_energyManager = energyManager;
			_switching = false;
			_mainParkState = new ParkState();
			_dailyParkState = new ParkState();
			_simulationListeners = new HashSet<ISimulationListener>();
		}

		public override int PriorityNum{
			get{ return 2;}
		}

		public float TimeSinceLastTick
		{
			get { return _simTickDelta; }
		}

		protected override void InitializeSelf()
		{
			AddSubscribtionForCleanup(_bus.Subscribe<EntitiesRemovedMessage>(OnEntityRemoved));
			AddSubscribtionForCleanup(_bus.Subscribe<GameResumedMessage>(OnGameResumed));
			AddSubscribtionForCleanup(_bus.Subscribe<EntitiesAddedMessage>(OnEntityAdded));
			AddSubscribtionForCleanup(_bus.Subscribe<ParkMessage>(OnParkReceived));
			AddSubscribtionForCleanup(_bus.Subscribe<AllInitializedMessage>(OnAllInitialized));
			AddSubscribtionForCleanup(_bus.Subscribe<CompleteParkHandledMessage>(OnParkInitialized));
			AddSubscribtionForCleanup(_bus.Subscribe<ParkSwitchingMessage>(OnParkSwitching));
			AddSubscribtionForCleanup(_bus.Subscribe<ParkSwitchedMessage>(OnParkSwitched));

			IsInitializedSelf = true;
		}

		private void OnParkSwitched(ParkSwitchedMessage obj)
		{
			_switching = false;
		}

		private void OnParkSwitching(ParkSwitchingMessage obj)
		{
			_switching = true;
		}

		protected override void DeInitializeSelf()
		{
			_initialized = false;
			_completelyInitialized = false;
			_simTickDelta = 0f;
			_gameTickDelta = 0f;
		}

		private void OnAllInitialized(AllInitializedMessage message)
		{
			// The first of AllInitializedMessage or CompleteParkHandledMessage only sets
			// _initialized. The second one runs the first refresh and enables ticking, whichever
			// order they arrive in.
			if (_initialized)
			{
				RefreshMainParkSimulation();
				_completelyInitialized = true;
			}
			_initialized = true;
		}

		private void OnParkReceived(ParkMessage msg)
		{
			// Server tick values go into whichever state matches the current instance, daily or
			// main.
			if (_instanceManager.Current.IsDaily)
			{
				_dailyParkState.LastSimTick = msg.Park.last_sim_tick;
				_dailyParkState.LastSimUpdate = msg.Park.last_sim_update;
			}
			else
			{
				_mainParkState.LastSimTick = msg.Park.last_sim_tick;
				_mainParkState.LastSimUpdate = msg.Park.last_sim_update;
			}
		}
		
		private void OnParkInitialized(CompleteParkHandledMessage msg)
		{
			// For an instance that is not the player's own, this message only sets _initialized
			// and never enables ticking.
			if (_initialized && _instanceManager.Current.IsOwn)
			{
				RefreshMainParkSimulation();
				_completelyInitialized = true;
			}
			_initialized = true;
		}

		private void OnGameResumed(GameResumedMessage message)
		{
			
			if (IsInitialized)
			{
				Logger.Log("[Game:b]Park Simulator resuming - Getting state from server", LogLevel.SUPPORTED);
				// Setting the delta to the 60-second threshold makes the next ticking TimedUpdate
				// refresh at once.
				_simTickDelta = 60;
			}
		}

		public void RegisterSimulationListener(ISimulationListener module)
		{
			_simulationListeners.Add(module);
		}

		public void DeregisterSimulationListener(ISimulationListener module)
		{
			_simulationListeners.Remove(module);
		}

		public void SetUpdater(IUpdater updater)
		{
			updater.AddUpdatable(this);
		}

		public bool SimTickPaused { get; set; }

		public bool TimedUpdate(float dtime)
		{
			if (_completelyInitialized && !SimTickPaused)
			{
				_gameTickDelta += dtime;
				_simTickDelta += dtime;

				// At most one game tick runs per call, and the remainder carries over. For
				// example, 7.5 seconds accumulated gives one tick and leaves 4.5, so the next call
				// ticks again.
				if (_gameTickDelta >= 3.0f)
				{
					GameTick();
					_gameTickDelta -= 3.0f;
				}

				// The delta is reset only inside RefreshMainParkSimulation when no switch is in
				// progress. During a switch it keeps growing, so a refresh is attempted on every
				// update until the switch ends.
				if (_simTickDelta >= 60.0f)
				{
					Logger.Log("SIMTICK", LogLevel.SUPPORTED);
					RefreshMainParkSimulation();
				}
			}
			return true;

		}

		/// <summary>
		/// Returns the main state even while a daily instance is current.
		/// </summary>
		public ParkState GetCurrentParkState()
		{
			return _mainParkState;
		}

		private void GameTick()
		{
			UpdateSimulationListeners();
			_bus.Publish(new GameTickMessage(this));
		}

		private void RefreshMainParkSimulation()
		{
			if (!_switching)
			{
				_simTickDelta = 0;
				// The daily state is used while the current instance is daily, and the main state
				// otherwise.
				ParkState currentState = _instanceManager.Current.IsDaily ? _dailyParkState : _mainParkState;
				UpdateParkSimulationCommand command = new UpdateParkSimulationCommand(currentState, _energyManager);
				command.Execute();

				UpdateParkState(currentState);
				_bus.Publish(new SimTickMessage(this, currentState));
			}
		}

		private void UpdateParkState(ParkState currentState)
		{
			AdvanceSimulationListeners(currentState);
			// Marks the service as initialized again after every refresh.
			IsInitializedSelf = true;
		}

		private void onError(WebError error)
		{
			// noop
		}

		private void OnEntityAdded(EntitiesAddedMessage message)
		{
			foreach (GameEntity entity in message.Entities)
			{
				// Each module of the entity that implements ISimulationListener is registered
				// separately.
				foreach (ISimulationListener module in entity.GetModules<ISimulationListener>())
				{
					RegisterSimulationListener(module);
				}
			}
		}
		private void OnEntityRemoved(EntitiesRemovedMessage message)
		{
			foreach (GameEntity entity in message.Entities)
			{
				foreach (ISimulationListener module in entity.GetModules<ISimulationListener>())
				{
					DeregisterSimulationListener(module);
				}
			}
		}

		private void UpdateSimulationListeners()
		{
			foreach (ISimulationListener module in _simulationListeners)
			{
				module.UpdateSimulation();
			}
		}

		private void AdvanceSimulationListeners(ParkState state)
		{
			foreach (ISimulationListener module in _simulationListeners)
			{
				module.AdvanceSimulation(state);
			}
		}
	}
}
