/*
 * Shows one credits page by copying the page's sprite and text into the assigned Image and Text
 * whenever Page is set, and hides either element when it ends up empty.
 */
using GalsaNia.Quatatia.Modules.Credits;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GalsaNia.Core.Service;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Credits.Scripts
{
    public class CreditsViewModel : ViewModelBehavior
    {
        public Image CreditsImage;
        public Text CreditsText;

        private CreditsPage _page;
        /// <summary>
        /// Setting Page refreshes the view at once; assigning null leaves the sprite and text
        /// already shown, because Refresh does nothing for a null page.
        /// </summary>
        public CreditsPage Page
        {
            get
            {
                return _page;
            }
            set
            {
                _page = value;
                Refresh();
            }
        }
        protected override void Init()
        {
            base.Init();
        }

        protected virtual void Refresh()
        {
            if (Page != null)
            {
                if (CreditsImage != null)
                    CreditsImage.sprite = Page.Sprite;
                if (CreditsText != null)
                    CreditsText.text = Page.Text;

                // The image is shown only when the page supplied a sprite, so a page with only
                // text shows no blank image.
                if (CreditsImage.sprite != null)
                {
                    CreditsImage.enabled = true;
                }
                else
                {
                    CreditsImage.enabled = false;
                }

                if (CreditsText.text != null)
                {
                    CreditsText.enabled = true;
                }
                else
                {
                    CreditsText.enabled = false;
                }
            }
        }
    }
}
