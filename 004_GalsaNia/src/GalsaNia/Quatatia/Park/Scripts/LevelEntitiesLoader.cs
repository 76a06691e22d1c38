/*
 * Unity component that turns the static material suppliers of a loaded world into game entities
 * and keeps them in a list until a park is ready. The list is added to the current instance's
 * entity manager when a park arrives and no switch is running, or when a switch completes.
 * Suppliers that remember their state are skipped if the park data lists them as already
 * harvested. Each supplier's GameObject is destroyed after it has been instantiated.
 */
using System.Linq;
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Park.MaterialSupplier;
using GalsaNia.Quatatia.Park.MaterialSupplier.Scripts;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Terrain.Messages;
using GalsaNia.Quatatia.ValueObjects;
using UnityEngine;
using GameObject = UnityEngine.GameObject;

namespace GalsaNia.Quatatia.Park.Scripts {
	public class LevelEntitiesLoader : MonoBehaviour {
		private List<GameEntity> _entities;
		private void Awake() {
			IMessageBus messageBus = ServiceLocator.Instance.GetService<IMessageBus>();
			messageBus.Subscribe<WorldLoadedMessage>(OnWorldLoaded);
			messageBus.Subscribe<ParkReceivedMessage>(OnParkReceived);
			messageBus.Subscribe<ParkSwitchedMessage>(OnParkSwitched);

			_entities = new List<GameEntity>();
		}

		private void OnParkSwitched(ParkSwitchedMessage obj) {
			AddEntities();
		}

		private void OnParkReceived(ParkReceivedMessage obj) {
			// During a switch, ParkSwitchedMessage adds the entities instead, so they are not
			// added twice.
			if (!ServiceLocator.Instance.GetService<IInstanceManager>().Switching) {
				AddEntities();
			}
		}

		private void AddEntities() {
			// An empty list skips the call to the entity manager entirely.
			if (_entities.Count > 0) {
				ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager.AddEntities(_entities, "GameObject");
			}
		}

		private void OnWorldLoaded(WorldLoadedMessage msg) {
			// Without DestoryOld, new entities are appended to the ones already held, and both
			// sets are added together next time.
			if (msg.DestoryOld) {
				RemoveOldEntities();
			}

			if (msg.World.MaterialSuppliers != null) {
				foreach (StaticMaterialSupplier staticSupplier in msg.World.MaterialSuppliers) {
					GameEntity entity = staticSupplier.Instantiate(msg.OffsetX, msg.OffsetY, msg.OffsetZ);
					if (entity != null) {
						MaterialSupplierDataProvider dataProvider = entity.HasModule<MaterialSupplierDataProvider>() ? entity.GetModule<MaterialSupplierDataProvider>() : null;
						if (dataProvider != null && dataProvider.Data.RememberState) {
							IInstanceManager instanceManager = ServiceLocator.Instance.GetService<IInstanceManager>();
							VOPark park = instanceManager.Current.ParkManager.ParkData;
							// Only suppliers whose StaticSupplierId is absent from
							// HarvestedStaticSuppliers are kept. Suppliers without the data
							// provider, or without RememberState, are always kept.
							if (!park.HarvestedStaticSuppliers.Contains(dataProvider.Data.StaticSupplierId)) {
								_entities.Add(entity);
							}
						} else {
							_entities.Add(entity);
						}
					}

					// The source GameObject is destroyed whether or not an entity was created or
					// kept.
					Destroy(staticSupplier.gameObject);
				}
			}
		}

		private void RemoveOldEntities() {
			// The first entity's EntityManager removes the whole list. An empty list leaves
			// everything untouched.
			GameEntity entity = _entities.FirstOrDefault();
			if (entity != null) {
				entity.EntityManager.RemoveEntities(_entities);
				_entities.Clear();
			}
		}
	}
}
