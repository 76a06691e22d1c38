// Stands in for the Unity engine: MonoBehaviour, the base of game scripts (coroutines, Invoke, messages).
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _started, _startQueued;

        public static void print(object message) { Debug.Log(message); }

        /// <summary>Runs the routine to its first yield now; the frame loop resumes it. Fails on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Start(routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = Messages.Find(GetType(), methodName, 1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine;
            try
            {
                // A coroutine method with one parameter is given null here, since this stub has no
                // counterpart to Unity's StartCoroutine(string, object) for passing a value.
                routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { null });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
            return Start(routine, methodName);
        }

        private Coroutine Start(IEnumerator routine, string methodName)
        {
            if (ReferenceEquals(gameObject, null) || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, methodName);
            UnityHost.Coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Done = true; }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in UnityHost.Coroutines.Where(c => c.Owner == this && c.Routine == routine)) c.Done = true;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var c in UnityHost.Coroutines.Where(c => c.Owner == this && c.MethodName == methodName)) c.Done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in UnityHost.Coroutines.Where(c => c.Owner == this)) c.Done = true;
        }

        /// <summary>Calls the named method after time seconds (scaled game time).</summary>
        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }

        /// <summary>Calls the named method after time seconds and then every repeatRate seconds until cancelled.</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // A repeatRate of zero or less is stored as given, while Unity's InvokeRepeating
            // throws when the rate is not above a small positive limit.
            UnityHost.Invocations.Add(new UnityHost.Invocation { Owner = this, Method = methodName, At = Time.time + time, Rate = repeatRate });
        }

        public void CancelInvoke()
        {
            UnityHost.Invocations.RemoveAll(i => i.Owner == this);
        }

        public void CancelInvoke(string methodName)
        {
            UnityHost.Invocations.RemoveAll(i => i.Owner == this && i.Method == methodName);
        }
    }
}
