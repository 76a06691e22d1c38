/*
 * Clickable scene object that reports a click upward through its parents as "SelectorClicked". It
 * carries an index that Start can set to its sibling position.
 */
using GalsaNia.Quatatia.Helper;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.MiniGames.Gambling.Scripts
{
    public class SelectorComponent : MonoBehaviour, IClickableSceneObject
    {
        public int SelectionIndex = 0;
        public bool SetIndexOnStart = false;

        public void Start()
        {
            if (SetIndexOnStart)
            {
                SelectionIndex = transform.GetSiblingIndex();
            }
        }

        public void OnClicked(Vector3 point, Vector3 normal)
        {
            SendMessageUpwards("SelectorClicked", this);
        }
    }
}
