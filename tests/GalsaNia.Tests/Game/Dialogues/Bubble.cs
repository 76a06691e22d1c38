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
            var area = Object.FindObjectsOfType<DialogueViewModel>().Select(b => b.ClickArea).FirstOrDefault(a => a != null && a.activeInHierarchy);
            if (area != null)
            {
                area.GetComponent<Button>().onClick.Invoke();
            }
        }
    }
}
