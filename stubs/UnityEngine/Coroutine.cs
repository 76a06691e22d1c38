// Stands in for the Unity engine: coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>A running operation; a coroutine that yields it resumes once isDone.</summary>
    public class AsyncOperation : YieldInstruction
    {
        private readonly Func<bool> _done;

        internal AsyncOperation(Func<bool> done = null) { _done = done; }

        public bool isDone { get { return _done == null || _done(); } }
    }

    /// <summary>
    /// A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested on top) and
    /// what the top one waits for.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { Update, Fixed, EndOfFrame }

        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Routine;
        internal readonly string MethodName;
        internal bool Done;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _wait;
        private float _resumeAt;
        private int _steppedFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Owner = owner;
            Routine = routine;
            MethodName = methodName;
            _stack.Push(routine);
        }

        internal Phase WaitPhase
        {
            get { return _wait is WaitForFixedUpdate ? Phase.Fixed : _wait is WaitForEndOfFrame ? Phase.EndOfFrame : Phase.Update; }
        }

        internal bool Ready
        {
            get
            {
                var c = _wait as Coroutine;
                var op = _wait as AsyncOperation;
                var www = _wait as WWW;
                if (WaitPhase != Phase.EndOfFrame && Time.frameCount <= _steppedFrame) return false;
                return (c == null || c.Done) && (op == null || op.isDone) && (www == null || www.isDone) && Time.time >= _resumeAt;
            }
        }

        /// <summary>Runs the top enumerator to its next yield; a finished nested one hands back to its parent at once.</summary>
        internal void Step()
        {
            _steppedFrame = Time.frameCount;
            while (!Done)
            {
                var top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Done = true;
                    Debug.LogException(e);
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    Done = _stack.Count == 0;
                    continue;
                }
                _wait = top.Current;
                var nested = _wait as IEnumerator;
                if (nested != null)
                {
                    _stack.Push(nested);
                    continue;
                }
                var seconds = _wait as WaitForSeconds;
                _resumeAt = seconds == null ? 0f : Time.time + seconds.Seconds;
                return;
            }
        }
    }
}
