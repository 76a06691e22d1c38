/*
 * Wraps a Unity UI Button so callers can toggle it through isEnabled, which reads and writes the
 * button's interactable flag.
 */
using GalsaNia.Core.Game.Input;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input; 
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Input.Scripts
{
    public class PlacementButton : MonoBehaviour
    {        
        public Button Button;        

        public bool isEnabled
        {
            get { return Button.interactable; }
            set { Button.interactable = value; }
        }
    }
}
