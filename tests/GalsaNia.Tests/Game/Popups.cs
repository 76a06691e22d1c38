using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Tests.Game
{
    /// <summary>The popup that the scene's PopupManager shows, as the player sees it.</summary>
    public static class Popups
    {
        public static Component Shown
        {
            get { return (Component)Object.FindObjectOfType<PopupManager>().ActiveNotification(); }
        }

        /// <summary>Clicks the shown popup's button of the given name.</summary>
        public static void Click(string name)
        {
            Shown.transform.Find(name).GetComponent<Button>().onClick.Invoke();
        }

        /// <summary>Clicks the button at the given place among those its ShowPopupMessage gave.</summary>
        public static void Click(int button)
        {
            Shown.transform.Find("Buttons").GetChild(button).GetComponent<Button>().onClick.Invoke();
        }
    }
}
