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

        /// <summary>Closes the start's news or advert, where one has opened, by its own button.</summary>
        public static void CloseNews()
        {
            if (Shown == null || !Shown.GetComponent<Animator>().GetBool("IsOpen"))
            {
                return;
            }
            if (Shown is GalsaNia.Quatatia.Modules.News.NewsNotification)
            {
                Click(0);
            }
            else if (Shown is Alvario.Stonies.Tracking.CrossPromotion.CrossPromotionNotification)
            {
                Click("CloseButton");
            }
        }

        /// <summary>Clicks the button at the given place among those its ShowPopupMessage gave.</summary>
        public static void Click(int button)
        {
            Shown.transform.Find("Buttons").GetChild(button).GetComponent<Button>().onClick.Invoke();
        }
    }
}
