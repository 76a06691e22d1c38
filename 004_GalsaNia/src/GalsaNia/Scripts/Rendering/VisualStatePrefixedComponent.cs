/*
 * Variant of VisualStateComponent whose Start prepends Prefix to every required and forbidden
 * flag, so with Prefix "door_" an inspector flag "open" is checked as "door_open".
 */
using System;
using UnityEngine;

namespace GalsaNia.Scripts.Rendering
{
    public class VisualStatePrefixedComponent : VisualStateComponent
    {
        public String Prefix;

        new public void Start()
        {
            base.Start();
            RequiredStateFlags = _Prefixed(RequiredStateFlags);
            ForbiddenStateFlags = _Prefixed(ForbiddenStateFlags);
        }

        private String[] _Prefixed(String[] org)
        {
            String[] result = new String[org.Length];
            for (int i = 0; i < org.Length; i++)
            {
                result[i] = Prefix + org[i];
            }
            return result;
        }
    }
}
