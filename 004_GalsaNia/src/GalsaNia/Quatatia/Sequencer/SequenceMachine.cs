/*
 * Runs an ordered array of sequencer states one at a time. Advance sets the current state's
 * OnFinished and OnAbort to this machine, then calls Init and then Process. Each finish moves to
 * the next index until the last state completes or a state aborts. A state that finishes inside
 * Process re-enters OnNextState and Advance on the same call stack, so a run of instant states
 * completes within one Run call.
 */
using GalsaNia.Quatatia.Sequencer.States;
using System;
using System.Linq;

namespace GalsaNia.Quatatia.Sequencer
{
	public class SequenceMachine
	{
		public Action OnComplete;

		public Action<int> OnProgress;

		public Action OnAbort;

		private AbstractSequencerState[] _states;

		private AbstractSequencerState _currentState;

		public string Tag { get; private set; }

		public SequenceMachine(AbstractSequencerState[] states, string tag)
		{
			this._states = states;
			this.Tag = tag;
		}

		/// <summary>
		/// An untagged sequence of the given states, run in the order given.
		/// </summary>
		public SequenceMachine(params AbstractSequencerState[] states) : this(states, string.Empty)
		{
		}

		/// <summary>
		/// Starts at index 0 only when nothing is running, so calling it during a run does nothing.
		/// </summary>
		public void Run()
		{
			if (this._currentState == null)
			{
				this.Advance(0);
			}
		}

		/// <summary>
		/// Clears the callbacks of every state, not just the current one, and de-initializes each
		/// state, so Run can start over.
		/// </summary>
		public void Reset()
		{
			AbstractSequencerState[] states = this._states;
			for (int i = 0; i < states.Length; i++)
			{
				AbstractSequencerState abstractSequencerState = states[i];
				abstractSequencerState.OnFinished = null;
				abstractSequencerState.OnAbort = null;
				abstractSequencerState.DeInit();
			}
			this._currentState = null;
		}

		private void Abort(AbstractSequencerState lastProcessedState)
		{
			lastProcessedState.DeInit();
			lastProcessedState.OnFinished = null;
			lastProcessedState.OnAbort = null;
			this.Reset();
			this.OnAbort();
		}

		public void OnNextState(AbstractSequencerState lastState)
		{
			lastState.OnFinished = null;
			lastState.OnAbort = null;
			lastState.DeInit();
			// The position is read from the current state, not from lastState. The current state
			// is cleared before OnComplete fires, so the handler can call Run again.
			if (this._currentState == this._states.Last<AbstractSequencerState>())
			{
				this._currentState = null;
				if (this.OnComplete != null)
				{
					this.OnComplete();
				}
			}
			else
			{
				int nextIndex = Array.IndexOf<AbstractSequencerState>(this._states, this._currentState) + 1;
				this.Advance(nextIndex);
			}
		}

		private void Advance(int nextIndex)
		{
			// OnProgress gets the zero-based index, for example 1 when the second state starts. On
			// an empty array ElementAt throws.
			this._currentState = this._states.ElementAt(nextIndex);
			if (this.OnProgress != null)
			{
				this.OnProgress(nextIndex);
			}
			this._currentState.OnFinished = new Action<AbstractSequencerState>(this.OnNextState);
			this._currentState.OnAbort = new Action<AbstractSequencerState>(this.Abort);
			this._currentState.Init();
			this._currentState.Process();
		}
	}
}
