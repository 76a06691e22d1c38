/*
 * Keeps a static reference to the most recently enabled instance and switches a list of
 * GameObjects from the inspector on or off. HideMainUIAction reaches it through that static field.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Quatatia.Input.Scripts
{
    public class UIHandler : MonoBehaviour
    {
        public static UIHandler Instance;
        public List<GameObject> NodesToDisable;
        
        private void OnEnable()
        {
            SetInstance();
        }

        public void SetInstance()
        {
            // The last instance enabled wins. The field is not cleared on disable, so it can still
            // point at a disabled object.
            Instance = this;
        }

        public void Enable()
        {
            foreach (var item in NodesToDisable)
            {
                item.SetActive(true);
            }
        }

        public void Disable()
        {
            foreach (var item in NodesToDisable)
            {
                item.SetActive(false);
            }
        }
    }
}
