/*
 * Base for sequencer steps that need one timer. StartTimer runs a coroutine that waits the given
 * seconds and then calls OnTimerExpire, and StopTimer cancels it. Init and DeInit cancel any timer
 * left from an earlier run and drop the cached starter, so a reused step starts with no timer
 * pending.
 */
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Sequencer.Helper;
using System;
using System.Collections;
using UnityEngine;

namespace GalsaNia.Quatatia.Sequencer.States
{
	public class TimedSequencerState : AbstractSequencerState
	{
		private TimedSequencerState.TimerType _timerType;

		private Coroutine _timingRoutine;

		private MonoBehaviour _myTimerStarter;

		protected MonoBehaviour _coroutineStarter
		{
			get
			{
				// Uses the ICoroutineStarter service when it is a MonoBehaviour and otherwise
				// SequencerCoroutineHandler.Instance. The result is cached until Init or DeInit
				// clears it.
				if (this._myTimerStarter == null)
				{
					if (ServiceLocator.Instance != null)
					{
						this._myTimerStarter = (ServiceLocator.Instance.GetService<ICoroutineStarter>() as MonoBehaviour);
					}
					if (this._myTimerStarter == null)
					{
						this._myTimerStarter = SequencerCoroutineHandler.Instance;
					}
				}
				return this._myTimerStarter;
			}
		}

		public TimedSequencerState(params object[] parameters) : base(parameters)
		{
			this._timerType = TimedSequencerState.TimerType.Coroutine;
		}

		public void StartTimer(float time)
		{
			TimedSequencerState.TimerType timerType = this._timerType;
			if (timerType != TimedSequencerState.TimerType.Coroutine)
			{
				throw new NotImplementedException(this._timerType + " cannot be handled");
			}
			// A second call while a timer runs is ignored rather than restarting it, so the first
			// duration stands.
			if (this._timingRoutine == null)
			{
				this._timingRoutine = this._coroutineStarter.StartCoroutine(this.TimerRoutine(time));
			}
		}

		public void StopTimer()
		{
			TimedSequencerState.TimerType timerType = this._timerType;
			if (timerType != TimedSequencerState.TimerType.Coroutine)
			{
				throw new NotImplementedException(this._timerType + " cannot be handled");
			}
			if (this._timingRoutine != null)
			{
				this._coroutineStarter.StopCoroutine(this._timingRoutine);
				this._timingRoutine = null;
			}
		}

		private IEnumerator TimerRoutine(float seconds)
		{
            yield return new WaitForSeconds(seconds);
			// OnTimerExpire runs before the handle is cleared, so calling StartTimer from inside
			// it does nothing.
			this.OnTimerExpire();
			this._timingRoutine = null;
			yield break;
		}

		protected virtual void OnTimerExpire()
		{
		}

		public override void Init()
		{
			base.Init();
			this._myTimerStarter = null;
			if (this._timingRoutine != null)
			{
				this._coroutineStarter.StopCoroutine(this._timingRoutine);
				this._timingRoutine = null;
			}
		}

		public override void DeInit()
		{
			base.DeInit();
			if (this._timingRoutine != null)
			{
				this._coroutineStarter.StopCoroutine(this._timingRoutine);
				this._timingRoutine = null;
			}
			this._myTimerStarter = null;
		}

		/// <summary>
		/// Only Coroutine is handled; with Timer set, StartTimer and StopTimer throw
		/// NotImplementedException. The constructor always selects Coroutine.
		/// </summary>
		private enum TimerType
		{
			Coroutine = 0,
			Timer = 1
		}
	}
}
