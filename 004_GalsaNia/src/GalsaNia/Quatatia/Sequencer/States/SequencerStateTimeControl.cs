/*
 * Stops or resumes time on the given TimeStopper under the given tag, as the constructor flag
 * chooses, then finishes at once through the base Process.
 */
using GalsaNia.Quatatia.Modules.Animation;

namespace GalsaNia.Quatatia.Sequencer.States
{
	public class SequencerStateTimeControl : AbstractSequencerState
	{
		private TimeStopper _myStopper;

		private bool _stopTime;

		private string _timestopTag;

		public SequencerStateTimeControl(TimeStopper stopper, bool stoptime, string timestopTag) : base(new object[0])
		{
			this._myStopper = stopper;
			this._stopTime = stoptime;
			this._timestopTag = timestopTag;
		}

		public override void Process()
		{
			if (this._stopTime)
			{
				this._myStopper.StopTime(this._timestopTag);
			}
			else
			{
				this._myStopper.ResumeTime(this._timestopTag);
			}
			base.Process();
		}
	}
}
