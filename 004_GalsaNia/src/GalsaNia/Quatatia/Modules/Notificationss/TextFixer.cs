/*
 * Every frame, sets each listed Text label's text to itself with an empty string appended.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Notificationss
{
    public class TextFixer: MonoBehaviour
    {
        public Text[] labels;

        private void Update()
        {
            foreach (var label in labels)
            {
                label.text = label.text + string.Empty;
            }
        }

    }
}
