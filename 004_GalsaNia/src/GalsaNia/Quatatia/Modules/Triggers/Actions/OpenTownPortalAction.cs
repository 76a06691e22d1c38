/*
 * Trigger action that opens the town portal. Execute marks the main instance's town portal open at
 * once. It then starts a coroutine that places the current instance's town portal on the player's
 * cell, plays the opening sound and opens it. AddParams sends that cell to the backend as
 * daily_portal_position. The action may run only while the current instance is the daily map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Portals;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Resource;
using UnityEngine;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions {
	[Serializable]
	public class OpenTownPortalAction : VOAction {
		
		/// <summary>
		/// Assigned only inside DelayedVisualOpen; until that assignment it holds the default Cell.
		/// </summary>
		private Cell _dailyMapPosition;

		public OpenTownPortalAction() : base() { }

		public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams) {

			var instanceManager = ServiceLocator.Instance.GetService<IInstanceManager>();
			var mainEntity = instanceManager.Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.PORTALS).First(e => e.GetModule<PortalDataProvider>().Template.Type == PortalType.town_portal);
			mainEntity.GetModule<TownPortalModule>().Open();
			
			ServiceLocator.Instance.GetService<ICoroutineStarter>().StartCoroutine(DelayedVisualOpen());
		}

		private IEnumerator DelayedVisualOpen() {
			var instanceManager = ServiceLocator.Instance.GetService<IInstanceManager>();
			var dailyTp = instanceManager.Current.EntityManager.GetEntitiesOfType(GameEntityTypeStone.PORTALS).First(e => e.GetModule<PortalDataProvider>().Template.Type == PortalType.town_portal);
			// An already open portal is closed first and given half a second before it is moved
			// and reopened.
			if (dailyTp.GetModule<TownPortalModule>().IsOpen()) {
				dailyTp.GetModule<TownPortalModule>().Close();
				yield return new WaitForSeconds(0.5f);
			}
			var animationModule = dailyTp.GetModule<Quatatia.Modules.Agents.AnimationModule>();

			// The player's cell is read after the wait, so it reflects where the player stands at
			// that moment.
			_dailyMapPosition = PlayerModule.Instance.Owner.Spatial.Cell;
		
			dailyTp.CurrentState = GameEntityState.appear;
			dailyTp.Spatial.MoveTo(_dailyMapPosition);
			dailyTp.CurrentState = GameEntityState.idle;	
			ServiceLocator.Instance.GetService<Quatatia.Modules.Sound.ISoundManager>().PlaySound("portal_open");

			dailyTp.GetModule<TownPortalModule>().Open();
		}

		protected override void AddParams(Dictionary<string, object> backendParams) {
			base.AddParams(backendParams);
			backendParams.Add("daily_portal_position", new Vector3(_dailyMapPosition.X, _dailyMapPosition.Y, _dailyMapPosition.Z));
		}

		public override bool MayExecute(out string reason) {
			// The reason is set on every call, including when the action is allowed.
			reason = "open_town_portal_action_reason";

			var instanceManager = ServiceLocator.Instance.GetService<Quatatia.Park.IInstanceManager>();
			if (instanceManager.Current.IsDaily) {
				return true;
			}
			else {
				return false;
			}
		}
	}
}
