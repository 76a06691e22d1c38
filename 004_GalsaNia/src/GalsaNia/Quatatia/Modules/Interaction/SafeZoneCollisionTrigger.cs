/*
 * Obsolete trigger that only moves its game object to the PlayerCollision layer on awake. Its
 * trigger callbacks do nothing.
 */
using UnityEngine;
using GalsaNia.Core.Messages;
using System;

namespace GalsaNia.Quatatia.Modules.Interaction
{
	[Obsolete ("Use NavigationNode.IsRepelling() instead")]
	public class SafeZoneCollisionTrigger : ViewModelBehavior
	{
		protected override void Init ()
		{
			base.Init ();
		}
		public override void OnAwake ()
		{
			gameObject.layer = LayerMask.NameToLayer ("PlayerCollision");
		}

		

		public void OnTriggerExit (Collider other)
		{
		}

		public void OnTriggerEnter (Collider other)
		{
		}
	}
}
