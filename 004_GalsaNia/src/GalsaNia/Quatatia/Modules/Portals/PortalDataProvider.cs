/*
 * Data provider for portal entities that also drives their "portal ready" bulletin. On each
 * simulation update it shows the bulletin while the portal counts as open and its prefab exists.
 * Otherwise it hides the bulletin, and Dispose hides it too.
 */
using System;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.DailyMap;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Modules.InfoBulletin;
using GalsaNia.Quatatia.Modules.InfoBulletin.Messages;
using UnityEngine;
using GalsaNia.Quatatia.WebServices.Batches;
using GalsaNia.Core.Service;

namespace GalsaNia.Quatatia.Modules.Portals {
	public class PortalDataProvider : ParkObjectDataProvider<VOPortalTemplate, VOPortal>, IDisposable, IBulletinProvider, ISimulationListener {
		private IMessageBus _messageBus;

		public PortalDataProvider(GameEntity owner, VOPortalTemplate template, VOPortal data, IBatchManager batchManager, IMessageBus messageBus) : base(owner, template, data, GameEntityTypeStone.PORTALS, batchManager) {
			createAction = "createPortal";
			_messageBus = messageBus;
		}

		public GameObject BulletinTarget {
			// Null while the entity has no renderer.
			get { return Owner.Renderer != null ? (Owner.Renderer as MeshRenderModule).PrefabInstance : null; }
		}

		public void AdvanceSimulation(ParkState state) { }

		public void Dispose() {
			_messageBus.Publish(new HideBulletinMessage(this, BulletinType.PortalReady, this));
		}

		public void UpdateSimulation() {
			// A daily map portal counts as open when the daily map manager reports it open. A town
			// portal counts as open when its own Open flag is set. Any other portal type never
			// shows the bulletin.
			if (((template.Type == PortalType.daily_map_portal && ServiceLocator.Instance.GetService<IDailyMapManager>().PortalOpen) || (template.Type == PortalType.town_portal && data.Open))
				&& (Owner.Renderer as MeshRenderModule).PrefabInstance != null) {
				_messageBus.Publish(new ShowBulletinMessage(this, BulletinType.PortalReady, this));
			} else

			{
				_messageBus.Publish(new HideBulletinMessage(this, BulletinType.PortalReady, this));
			}
		}
	}
}
