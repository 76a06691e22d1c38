/*
 * Serializable pair of game objects, one of them held as key.
 */
using System;
using UnityEngine;

namespace GalsaNia.Quatatia.Helper {
    [Serializable]
    public class GameObjectGameObjectPair {
        public GameObject key;
        public GameObject gameObject;
    }

}
