/*
 * Keeps a portal's Animator flag "isOpen" in step with the daily map portal state. Opened and
 * closed messages set the flag directly and play the matching sound. Park-loaded and park-switched
 * messages reread IDailyMapManager.PortalOpen and play no sound. The Animator is optional; without
 * one, only the sounds play.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.DailyMap.Portal.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;
using UnityEngine;
using System.Collections.Generic;

using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.DailyMap.Portal;
using GalsaNia.Quatatia.Park.EntityModules;

namespace GalsaNia.Quatatia.Modules.DailyMap.Scripts
{

	public class PortalComponent : MonoBehaviour
	{
		private Animator _animator;
		/// <summary>
		/// Holds every bus subscription made in Awake, so OnDestroy can dispose all of them.
		/// </summary>
		private List<MessageSubscriptionToken> _tokens = new List<MessageSubscriptionToken>();

		private void Awake()
		{
			_animator = gameObject.GetComponent<Animator> ();

			// These subscriptions are removed in OnDestroy.
			_tokens.Add(ServiceLocator.Instance.GetService<IMessageBus>().Subscribe<CompleteParkHandledMessage>(OnParkReceived));
			_tokens.Add(ServiceLocator.Instance.GetService<IMessageBus>().Subscribe<PortalClosedMessage>(OnPortalClosed));
			_tokens.Add(ServiceLocator.Instance.GetService<IMessageBus>().Subscribe<PortalOpenedMessage>(OnPortalOpened));
			
			_tokens.Add(ServiceLocator.Instance.GetService<IMessageBus>().Subscribe<ParkSwitchedMessage>(OnParkSwitched));
		}

		private void OnDestroy()
		{
			foreach (MessageSubscriptionToken token in _tokens)
				token.Dispose();
		}

		private void OnPortalOpened(PortalOpenedMessage msg)
		{
			if (_animator)
			{
				_animator.SetBool("isOpen", true);
			}
			ServiceLocator.Instance.GetService<ISoundManager>().PlaySound("portal_open");
		}

		private void OnPortalClosed(PortalClosedMessage msg)
		{
			if (_animator)
			{
				_animator.SetBool("isOpen", false);
			}
			ServiceLocator.Instance.GetService<ISoundManager>().PlaySound("portal_close");
		}

		private void OnParkReceived(CompleteParkHandledMessage msg)
		{
			if (_animator)
			{
				// This reads the state from the manager instead of a message payload, so it
				// matches whichever park was just loaded.
				_animator.SetBool ("isOpen", ServiceLocator.Instance.GetService<IDailyMapManager>().PortalOpen);
			}
		}
		
		private void OnParkSwitched(ParkSwitchedMessage obj)
		{
			if (_animator)
			{
				_animator.SetBool ("isOpen", ServiceLocator.Instance.GetService<IDailyMapManager>().PortalOpen);
			}
		}
	}

}
