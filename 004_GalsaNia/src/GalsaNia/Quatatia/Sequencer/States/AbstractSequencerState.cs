/*
 * Base for sequencer steps. The machine sets OnFinished and OnAbort, and the default Process
 * finishes at once. Subclasses finish later by calling Done or Abort, and each does nothing when
 * its callback is unset. Constructor parameters are ignored.
 */
using System;

namespace GalsaNia.Quatatia.Sequencer.States
{
	public class AbstractSequencerState
	{
		public Action<AbstractSequencerState> OnFinished
		{
			get;
			set;
		}

		public Action<AbstractSequencerState> OnAbort
		{
			get;
			set;
		}

		public AbstractSequencerState(params object[] parameters)
		{
		}

		public virtual void Init()
		{
		}

		public virtual void Process()
		{
			if (this.OnFinished != null)
			{
				this.OnFinished(this);
			}
		}

		public virtual void DeInit()
		{
		}

		protected void Done()
		{
			if (this.OnFinished != null)
			{
				this.OnFinished(this);
			}
		}

		protected virtual void Abort()
		{
			if (this.OnAbort != null)
			{
				this.OnAbort(this);
			}
		}
	}
}
