/*
 * Sets the music manager's sound loop to the given music, passing 0.5 as the second argument, then
 * finishes at once through the base Process.
 */
using GalsaNia.Quatatia.Modules.Sound;

namespace GalsaNia.Quatatia.Sequencer.States
{
	public class SequencerStateChangeMusic : AbstractSequencerState
	{
		private string _music;

		private IMusicManager _musicManager;

		public SequencerStateChangeMusic(IMusicManager musicManager, string music) : base(new object[0])
		{
			this._musicManager = musicManager;
			this._music = music;
		}

		public override void Process()
		{
			this._musicManager.SetSoundLoop(this._music, 0.5f);
			base.Process();
		}
	}
}
