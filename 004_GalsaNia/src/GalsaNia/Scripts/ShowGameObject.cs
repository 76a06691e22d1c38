/*
 * Activates every GameObject in the inspector-assigned list on Awake; it never deactivates them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Scripts {
    public class ShowGameObject : MonoBehaviour {
        public List<GameObject> GameObjects;

        private void Awake() {
            foreach (var gameobject in GameObjects) {
                gameobject.SetActive(true);
            }
        }
    }
}
