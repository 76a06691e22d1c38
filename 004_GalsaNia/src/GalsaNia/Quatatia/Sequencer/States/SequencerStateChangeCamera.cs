/*
 * Deactivates the old camera, activates the new one and finishes inside Process, so the sequence
 * moves on to its next step within the same call.
 */
using GalsaNia.Quatatia.Modules.Combat.Scripts;

namespace GalsaNia.Quatatia.Sequencer.States
{
	public class SequencerStateChangeCamera : AbstractSequencerState
	{
		private IGameCamera _old;

		private IGameCamera _new;

		public SequencerStateChangeCamera(IGameCamera old, IGameCamera @new) : base(new object[0])
		{
			this._old = old;
			this._new = @new;
		}

		public override void DeInit()
		{
		}

		public override void Init()
		{
		}

		public override void Process()
		{
			this._old.DeActivate();
			this._new.Activate();
			this.Done();
		}
	}
}
