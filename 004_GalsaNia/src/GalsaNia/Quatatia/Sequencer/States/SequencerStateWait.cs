/*
 * Waits the given number of seconds with WaitForSeconds on the supplied coroutine starter and only
 * then finishes. WaitForSeconds counts scaled game time, so a time scale of zero holds this step.
 */
using GalsaNia.Core.Util;
using System.Collections;
using UnityEngine;

namespace GalsaNia.Quatatia.Sequencer.States
{
	public class SequencerStateWait : AbstractSequencerState
	{
		private ICoroutineStarter _coroutineStarter;

		private float? _waitTime;

		public SequencerStateWait(float waitTime, ICoroutineStarter coroutineStarter) : base(new object[0])
		{
			this._waitTime = new float?(waitTime);
			this._coroutineStarter = coroutineStarter;
		}

		public override void DeInit()
		{
		}

		public override void Process()
		{
			this._coroutineStarter.StartCoroutine(this.Wait());
		}

		private IEnumerator Wait()
		{
			yield return new WaitForSeconds(this._waitTime.Value);
			this.Done();
			yield break;
		}
	}
}
