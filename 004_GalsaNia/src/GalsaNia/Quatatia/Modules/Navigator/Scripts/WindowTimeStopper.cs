/*
 * Keeps game time stopped while any window or popup is open, using the TimeStopper on the same
 * GameObject. Awake subscribes to window and popup open and close messages on the message bus.
 * Each message adjusts an open count kept per window or popup Type, and every change re-checks
 * whether time should be stopped or resumed under the "window" key. The _stopped flag makes
 * StopTime and ResumeTime alternate instead of repeating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Animation;
using GalsaNia.Quatatia.Modules.Navigator.Messages;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Navigator.Scripts
{
	[RequireComponent(typeof(TimeStopper))]
	public class WindowTimeStopper : MonoBehaviour
	{
		private IMessageBus _bus;

        private bool _stopped;
        private TimeStopper _myStopper;

        /// <summary>
        /// Open count per window or popup Type; a Type stays in the map at zero after its last
        /// close.
        /// </summary>
        private Dictionary<Type, int> _openThings = new Dictionary<Type, int>();

		private IMessageBus bus
		{
			get
			{
				if (_bus == null) {
					_bus = ServiceLocator.Instance.GetService<IMessageBus> ();
				}
				return _bus;
			}
		}

		public void Awake()
		{
		    _myStopper = GetComponent<TimeStopper>();

			bus.Subscribe<WindowOpenedMessage> (OnWindowOpen);
		    bus.Subscribe<PopupOpenedMessage>(OnPopupOpen);
            bus.Subscribe <PopupClosedMessage>(OnPopupClosed);
            bus.Subscribe<WindowClosedMessage>(OnWindowClosed);
        }

        /// <summary>
        /// Acts only when the state changes. For example, with counts {A:1, B:0}, opening B gives a
        /// sum of 2 while _stopped is already true, so StopTime is not called again.
        /// </summary>
        private void UpdateTimestop()
        {
            if (_stopped && _openThings.Values.Sum() == 0)
            {
                _myStopper.ResumeTime("window");
                _stopped = false;
            }
            else if (!_stopped && _openThings.Values.Sum() > 0)
            {
                _stopped = true;
                _myStopper.StopTime("window");
            }
        }

	    private void ChangeTypeValue(Type type, int value)
	    {
	        if (!_openThings.Keys.Contains(type))
	        {
	            _openThings.Add(type, 0);
	        }

	        _openThings[type] += value;
            // Clamping ignores a close that has no matching open, so a negative count cannot
            // cancel out a later open.
            if (_openThings[type] < 0)
	            _openThings[type] = 0;

            UpdateTimestop();
	    }

		private void OnWindowOpen(WindowOpenedMessage obj)
        {
            ChangeTypeValue(obj.WindowType, 1);
        }

        private void OnWindowClosed(WindowClosedMessage obj)
        {
            ChangeTypeValue(obj.WindowType, -1);
        }

        private void OnPopupClosed(PopupClosedMessage obj)
        {
            ChangeTypeValue(obj.PopupType, -1);
        }

        private void OnPopupOpen(PopupOpenedMessage obj)
        {
            ChangeTypeValue(obj.PopupType, 1);
        }      
	}
}
