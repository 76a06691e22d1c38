/*
 * Module for an object whose visual state follows the puzzle parts it depends on. At construction
 * it finds each dependency's provider by id and subscribes to its state and solved events. It then
 * checks whether every dependency's activation matches its required value, and the result selects
 * the "triggered" or "default" visual state. A solved event from any dependency marks it triggered
 * outright. Dispose removes the event handlers.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Modules
{
	public class TriggerableDataProvider : IDisposable, IGameEntityModule, IVisualStateProvider, ITemplateNameProviderModule
	{
		private VOTriggerable _data;
		private List<PuzzlePartDataProvider> _dependencies;

		private bool _triggered;

		public TriggerableDataProvider(VOTriggerable data, IEnumerable<PuzzlePartDataProvider> dependencies)
		{
			_data = data;

			RegisterPuzzleTrigger(dependencies);
		}

		public GameEntity Owner { get; set; }

		#region ITemplateNameProviderModule implementation

		public string TemplateName
		{
			get { return _data.GameObjectId; }
		}

		public GameEntityType GameEntityType {
			get {
				return GameEntityTypeStone.PUZZLES;
			}
		}

		#endregion

		public bool HasVisualState(string state)
		{
			if(_triggered)
			{
				return state == "triggered";
			}
			else
			{
				return state == "default";
			}
		}

		private void RegisterPuzzleTrigger(IEnumerable<PuzzlePartDataProvider> dependencies)
		{
			_dependencies = new List<PuzzlePartDataProvider>();
			foreach (VOPuzzleDependency dependency in _data.Dependencies)
			{
				// First throws when no provider has the dependency's id, so every listed
				// dependency must be among the given parts.
				PuzzlePartDataProvider provider = dependencies.First(e => e.Data.Id == dependency.Id);
				provider.OnStateChanged += OnPuzzleChanged;
				provider.OnSolvedChanged += OnSolvedChanged;
				_dependencies.Add(provider);
			}
			// Computed once here so the visual state is right before any part raises an event.
			OnPuzzleChanged();
		}

		private void OnSolvedChanged()
		{
			_triggered = true;
		}

		private void OnPuzzleChanged()
		{
			// With no dependencies the loop does nothing and the object counts as triggered.
			var val = true;
			foreach (var dependency in _dependencies)
			{
				var requirement = GetDependencyById(dependency.Data.Id);
				// For example, a requirement with MustBeActivated false and a part that is on is a
				// mismatch, so the object is not triggered.
				if(dependency.IsActivated() != requirement.MustBeActivated)
				{
					val = false;
					break;
				}
			}
			_triggered = val;
		}

		private VOPuzzleDependency GetDependencyById(MongoId id)
		{
			foreach (var dependency in _data.Dependencies)
			{
				if(dependency.Id == id)
				{
					return dependency;
				}
			}
			return null;
		}

		private void DeRegisterPuzzleTrigger()
		{
			foreach (var provider in _dependencies)
			{
				provider.OnStateChanged -= OnPuzzleChanged;
				provider.OnSolvedChanged -= OnSolvedChanged;
			}
		}

		public void Dispose()
		{
			DeRegisterPuzzleTrigger();
		}
	}
}
