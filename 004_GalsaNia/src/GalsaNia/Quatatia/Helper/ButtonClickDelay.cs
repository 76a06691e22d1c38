/*
 * Makes a held button repeat: pointer down starts a coroutine that sends submit events to the
 * button at a shrinking interval, and pointer up stops it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Helper
{
	[RequireComponent(typeof(Button))]
	public class ButtonClickDelay : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		public float StartDelay = 0.25f;
		public float DelayDecrease = 0.1f;
		private int _ticksToWait = 3;

		private float _currentDelay;
		private int _currentTick;

		private Button _button;

		public void Awake()
		{
			_button = GetComponent<Button>();
		}

		public void OnPointerDown(PointerEventData data)
		{
			_currentDelay = StartDelay;
			_currentTick = _ticksToWait;

			// Started by name so that StopCoroutine with the same string can stop it.
			StartCoroutine("DelayEnable");
		}

		public void OnPointerUp(PointerEventData data)
		{
			StopCoroutine("DelayEnable");
		}

		private IEnumerator DelayEnable()
		{
			while (true)
			{
				yield return new WaitForSeconds(_currentDelay);
				PointerEventData pointer = new PointerEventData(EventSystem.current);
				ExecuteEvents.Execute(_button.gameObject, pointer, ExecuteEvents.submitHandler);
				
				// With the defaults, four repeats come 0.25 s apart, then four 0.15 s apart, then
				// about 0.05 s apart for as long as the button is held, because the delay stops
				// shrinking once it is at or below DelayDecrease.
				if (_currentDelay <= DelayDecrease) continue;
				if (_currentTick == 0)
				{
					_currentDelay -= DelayDecrease;
					_currentTick = _ticksToWait;
				}
				else
				{
					_currentTick--;
				}
			}
		}
	}
}
