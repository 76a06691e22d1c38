/*
 * Command that closes the town portal in both the current and the main instance, then plays the
 * portal closing sound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Sound.Scripts;
using GalsaNia.Quatatia.Park;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.Portals.Commands {
	public class CloseTownPortalCommand : AbstractCommand {

		public override string CommandName {
			get { return "closeTownPortal"; }
		}

		/// <summary>
		/// Adds no entries of its own to the transfer data.
		/// </summary>
		protected override void AddTransferData(Dictionary<string, object> data) { }

		protected override void ExecuteCommand() {
			// First throws if the instance has no town portal, so both instances must contain one.
			// When current and main are the same instance, the same portal is closed twice.
			var gameEntity = _instanceManager.Current.EntityManager.GetEntitiesOfType(GameEntityTypeStone.PORTALS).First(e => e.GetModule<PortalDataProvider>().Template.Type == PortalType.town_portal);
			gameEntity.GetModule<TownPortalModule>().Close();
			
			var mainEntity = _instanceManager.Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.PORTALS).First(e => e.GetModule<PortalDataProvider>().Template.Type == PortalType.town_portal);
			mainEntity.GetModule<TownPortalModule>().Close();	
			
			ServiceLocator.Instance.GetService<ISoundManager>().PlaySound("portal_close");
		}

	}
}
