/*
 * Drag-and-drop cursor holding the icon image; on Awake it looks up the DragDropManager through
 * the ServiceLocator and registers itself with it.
 */
using UnityEngine;
using UnityEngine.UI;

using GalsaNia.Core.Service;

namespace GalsaNia.Quatatia.Input.DragDrop
{
    public class DragDropCursor : MonoBehaviour
    {
        public Image DragDropIcon;

        private DragDropManager _manager;

        private void Awake()
        {
            _manager = ServiceLocator.Instance.GetService<DragDropManager>();
            _manager.RegisterCursor(this);
        }
    }
}
