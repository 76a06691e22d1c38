// Stands in for the Unity engine: how the engine finds and calls MonoBehaviour messages by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> _cache = new Dictionary<Tuple<Type, string, int>, MethodInfo>();

        /// <summary>
        /// The most derived instance method of that name, private ones included, taking no parameter
        /// or (when maxParameters is 1) one.
        /// </summary>
        internal static MethodInfo Find(Type type, string name, int maxParameters = 0)
        {
            var key = Tuple.Create(type, name, maxParameters);
            MethodInfo m;
            if (_cache.TryGetValue(key, out m)) return m;
            for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= maxParameters && !x.IsGenericMethodDefinition)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return _cache[key] = m;
        }

        /// <summary>Calls the message if the behaviour has it; an exception is logged, as the engine does.</summary>
        internal static bool Call(MonoBehaviour target, string name)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return false;
            Invoke(target, m, null);
            return true;
        }

        private static bool Call(MonoBehaviour target, string name, object arg)
        {
            var m = Find(target.GetType(), name, 1);
            if (m == null) return false;
            // Of overloads, the one whose parameter takes the argument.
            if (arg != null && m.GetParameters().Length == 1 && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
                m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) ?? m;
            Invoke(target, m, arg);
            return true;
        }

        private static void Invoke(MonoBehaviour target, MethodInfo m, object arg)
        {
            try
            {
                var ps = m.GetParameters();
                object result = m.Invoke(target, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
                var routine = result as IEnumerator;
                if (routine != null) target.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>Sends to every MonoBehaviour of an active object, enabled or not.</summary>
        internal static bool Send(GameObject go, string name, object arg)
        {
            if (!go.activeInHierarchy) return false;
            bool received = false;
            foreach (var mb in go._components.OfType<MonoBehaviour>().ToList())
                received |= Call(mb, name, arg);
            return received;
        }
    }
}
