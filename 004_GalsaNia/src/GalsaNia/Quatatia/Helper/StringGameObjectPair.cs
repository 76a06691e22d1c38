using System;
using UnityEngine;

namespace GalsaNia.Quatatia.Helper {
    /// <summary>
    /// A string key with a GameObject, serializable so Unity can store a list of them in a
    /// serialized field.
    /// </summary>
    [Serializable]
    public class StringGameObjectPair {
        public string key;
        public GameObject gameObject;
    }

}
