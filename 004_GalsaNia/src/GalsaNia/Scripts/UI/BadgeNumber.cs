/*
 * Shows a number badge: Count writes the number into the Counter text, and SetActive shows or
 * hides the background and counter objects, not the badge's own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Scripts.UI
{
    public class BadgeNumber : MonoBehaviour
    {
        public Image Background;
        public Text Counter;

        public int Count
        {
            set
            {
                Counter.text = value.ToString();
            }
        }

        public void SetActive(bool active)
        {
            Background.gameObject.SetActive(active);
            Counter.gameObject.SetActive(active);
        }
    }
}
