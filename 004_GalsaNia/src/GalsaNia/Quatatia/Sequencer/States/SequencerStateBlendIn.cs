/*
 * Fades the screen to clear through ScreenFader and finishes the step only when the fade routine
 * ends, so the machine waits for the fade. The coroutine runs on the starter passed to the
 * constructor.
 */
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using System.Collections;
using UnityEngine;

namespace GalsaNia.Quatatia.Sequencer.States
{
	public class SequencerStateBlendIn : AbstractSequencerState
	{
		private ICoroutineStarter _coroutineStarter;

		public SequencerStateBlendIn(ICoroutineStarter coroutineStarter) : base(new object[0])
		{
			this._coroutineStarter = coroutineStarter;
		}

		public override void DeInit()
		{
		}

		public override void Init()
		{
		}

		public override void Process()
		{
			this._coroutineStarter.StartCoroutine(this.FadeOut());
		}

		private void FadeFinished()
		{
		}

		private IEnumerator FadeOut()
		{
			yield return ScreenFader.Instance.FadeToClearRoutine();
			this.Done();
			yield break;
		}
	}
}
