/*
 * Base MonoBehaviour for view models. Awake gets the service locator and message bus, then calls
 * OnAwake. OnEnable calls Init and then schedules LateInit 0.1 s later. OnDisable calls DeInit,
 * which stops the repeating timer, then disposes the subscription tokens registered through
 * AddSubscribtionForCleanup. Subclasses override these hooks and can run OnTimerTick repeatedly
 * via StartTimer.
 */
using System.Collections;
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Core.DataBinding;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using Random = System.Random;

public class ViewModelBehavior : MonoBehaviour, IViewModel
{
	protected IMessageBus _bus;
	protected IServiceLocator _serviceLocator;
	private List<MessageSubscriptionToken> _tokens;
	private float _timerInterval;

	public virtual void OnAwake()
	{
	}

	protected virtual void Init()
	{
	}

	protected virtual void LateInit()
	{
	}

	protected virtual void DeInit()
	{
		StopTimer();
	}

	void Awake()
	{
		registerServices();
		OnAwake();
	}

	void OnEnable()
	{
		Init();
		if(this.gameObject.activeSelf==true)
			StartCoroutine(TriggerLateInit());
		else
		{
			Logger.Log("Tried to start Coroutine but gameobject is not active: " + this.gameObject.name, LogLevel.WARNING);
			TriggerLateInit();
		}


	}

	IEnumerator TriggerLateInit()
	{
		// wait for elements to be awake and
		//register at their viewmodels
		yield return new WaitForSeconds(0.1f);

		LateInit();
	}

	public virtual void OnDisable()
	{
		DeInit();

		// _tokens stays null until the first AddSubscribtionForCleanup call.
		if (_tokens != null)
		{
			foreach (var token in _tokens)
			{
				token.Dispose();
			}
			// Cleared so a later disable does not dispose the same tokens again.
			_tokens.Clear();
		}
	}

	protected void StartTimer(float seconds)
	{
		_timerInterval = seconds;
		// Started by name, because StopCoroutine with a string stops only coroutines started that
		// way.
		StartCoroutine("TimerEvent");
	}

	protected void StopTimer()
	{
		// use StopCoroutine here
		// because StopAllCoroutines also stops the load coroutine
		StopCoroutine("TimerEvent");
	}

	protected virtual void OnTimerTick()
	{
	}

	/// <summary>
	/// The first tick comes one interval after the start, and the interval is re-read on every
	/// pass.
	/// </summary>
	IEnumerator TimerEvent()
	{

		while (true)
		{
			yield return new WaitForSeconds(_timerInterval);
			OnTimerTick();
		}
	}

	protected void AddSubscribtionForCleanup(MessageSubscriptionToken token)
	{
		if (_tokens == null)
		{
			_tokens = new List<MessageSubscriptionToken>();
		}
		_tokens.Add(token);
	}

	/// <summary>
	/// Overrides must still set _bus, because ShowPopup publishes through it.
	/// </summary>
	protected virtual void registerServices()
	{
		_serviceLocator = ServiceLocator.Instance;
		_bus = _serviceLocator.GetService<IMessageBus>();
	}

	protected void ShowPopup(string text, string title = null, string icon = "fehlt")
	{
		// Builds a popup with a single OK button; if no title is given, it uses the localised
		// general_error text.
		var notifyConfig = new NotificationConfig(
			typeof(StandardNotification),
			new NotificationButton[]{
				new NotificationButton(
					Loca.Get("alert_button_ok"),
					null, NotificationButtonType.Blue
					)
			},
			new StandardNotificationData()
			{
				Title = title == null ? Loca.Get("general_error") : title,
				Content = text,
				Icon = icon
			}
		);

		_bus.Publish(new ShowPopupMessage(this, notifyConfig));
	}
}
