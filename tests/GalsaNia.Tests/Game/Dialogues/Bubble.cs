using System.Linq;
using GalsaNia.Quatatia.Modules.Dialogues.Scripts;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Tests.Game.Dialogues
{
    /// <summary>The dialogue bubble that the scene's dialogue UI shows, as the player taps it to read on.</summary>
    public static class Bubble
    {
        /// <summary>Taps the shown bubble's click area; nothing while none shows.</summary>
        public static void Click()
        {
            if (Area != null)
            {
                Area.GetComponent<Button>().onClick.Invoke();
            }
        }

        /// <summary>The shown bubble's click area, or null: while it shows, a tap on the park goes to the bubble.</summary>
        public static GameObject Area
        {
            get { return Object.FindObjectsOfType<DialogueViewModel>().Select(b => b.ClickArea).FirstOrDefault(a => a != null && a.activeInHierarchy); }
        }
    }
}
