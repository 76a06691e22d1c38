/*
 * A sequencer state for testing timeouts. Process starts a coroutine that finishes after _waitTime
 * and a timer that aborts after _maxRuntime, so whichever comes first decides the outcome. Without
 * a coroutine starter, Process starts neither the coroutine nor the timer.
 */
using System.Collections;
using UnityEngine;
using GalsaNia.Quatatia.Sequencer.States;

namespace GalsaNia.Quatatia.Modules.Test.SequencerTest
{
    public class AbortState : TimedSequencerState
    {
        private float _waitTime;
        private float _maxRuntime;
        private IEnumerator _waitRoutine;

        public AbortState(float timeWait, float timeMaxRun) : base()
        {
            _waitTime = timeWait;
            _maxRuntime = timeMaxRun;
        }

        public override void Process()
        {
            if (_coroutineStarter != null)
            {
                _waitRoutine = Wait();
                _coroutineStarter.StartCoroutine(_waitRoutine);
                // For example, AbortState(1, 2) finishes at 1 s, before its 2 s timer, while
                // AbortState(2, 1) is aborted at 1 s.
                StartTimer(_maxRuntime);
            }
        }

        protected override void OnTimerExpire()
        {
            Abort();
        }

        protected override void Abort()
        {
            // Stopping both the timer and the wait routine keeps OnFinished from firing after an
            // abort.
            base.Abort();
            StopTimer();

            if (_coroutineStarter != null && _waitRoutine != null)
            {
                _coroutineStarter.StopCoroutine(_waitRoutine);
            }
        }

        private IEnumerator Wait()
        {
            yield return new WaitForSeconds(_waitTime);
            OnFinished(this);
        }
    }
}
