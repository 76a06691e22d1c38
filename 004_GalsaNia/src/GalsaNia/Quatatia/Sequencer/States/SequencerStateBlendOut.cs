/*
 * Fades the screen to black through ScreenFader and finishes the step only when that routine ends,
 * so the next state starts on a black screen. The coroutine runs on the starter passed to the
 * constructor.
 */
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using System.Collections;
using UnityEngine;

namespace GalsaNia.Quatatia.Sequencer.States
{
	public class SequencerStateBlendOut : AbstractSequencerState
	{
		private ICoroutineStarter _coroutineStarter;

		public SequencerStateBlendOut(ICoroutineStarter coroutineStarter) : base(new object[0])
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
			yield return ScreenFader.Instance.FadeToColorRoutine(Color.black);
			this.Done();
			yield break;
		}
	}
}
