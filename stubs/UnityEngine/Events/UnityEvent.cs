// Stands in for the Unity engine: UnityEvent, events that call the listeners added to them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// Listeners added at run time, which are not copied when an object is instantiated, and the
    /// persistent ones that a prefab file wires, which are.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        private List<Delegate> _listeners = new List<Delegate>();
        private List<PersistentCall> _persistentCalls = new List<PersistentCall>();

        protected void Add(Delegate listener) { Listeners.Add(listener); }
        protected void Remove(Delegate listener) { Listeners.Remove(listener); }
        protected Delegate[] Snapshot() { return Listeners.ToArray(); }

        internal void AddPersistent(PersistentCall call) { _persistentCalls.Add(call); }

        protected void InvokePersistent(object[] args)
        {
            foreach (var call in _persistentCalls.ToList()) call.Invoke(args);
        }

        private List<Delegate> Listeners { get { return _listeners ?? (_listeners = new List<Delegate>()); } }
    }

    /// <summary>A listener wired in the editor: a public method of an object, with an object of its prefab as argument or the event's own.</summary>
    [Serializable]
    internal class PersistentCall
    {
        public Object Target;
        public string Method;
        public GameObject ObjectArgument;

        internal void Invoke(object[] args)
        {
            if (Target == null) return;
            var method = Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(m => m.Name == Method && m.GetParameters().Length <= 1)
                .OrderByDescending(m => m.GetParameters().Length == (ObjectArgument != null ? 1 : args.Length) ? 1 : 0).FirstOrDefault();
            if (method == null) throw new MissingMethodException(Target.GetType().Name, Method);
            var parameters = method.GetParameters();
            object[] values = parameters.Length == 0 ? new object[0]
                : ObjectArgument != null ? new[] { parameters[0].ParameterType.IsInstanceOfType(ObjectArgument) ? ObjectArgument : (object)ObjectArgument.GetComponent(parameters[0].ParameterType) }
                : args;
            method.Invoke(Target, values);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction call in Snapshot()) call();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> call in Snapshot()) call(arg0);
        }
    }
}
