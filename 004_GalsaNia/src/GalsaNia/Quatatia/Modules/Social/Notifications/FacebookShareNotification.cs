/*
 * Share popup that previews the captured screenshot and collects a message. ProcessData decodes
 * the base64 Content into a texture, sizes the preview and clears the input. Share passes the
 * typed text to FacebookIntegrationManager.SendScreenshot, which uses the image it already holds,
 * and then closes the popup.
 */
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Social.Notifications;
using GalsaNia.Quatatia.Modules.Social.Scripts;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Social.Notifications
{
    public class FacebookShareNotification : AbstractNotification<StandardNotificationData>
    {
        #region Public Fields

        public RawImage ScreenshotContainer;
        public InputField Input;

        #endregion

        #region Methods

        protected override void ProcessData(StandardNotificationData data)
        {
            Texture2D tex = ScreenshotUtil.DecodeTexture(data.Content);

            AspectRatioFitter fitter = ScreenshotContainer.GetComponent<AspectRatioFitter>();

            if (fitter != null)
            {
                // Keeps the preview at the image's proportions; for example, a 1200 by 675 image
                // gives an aspect ratio of about 1.78.
                fitter.aspectRatio = (float)tex.width / (float)tex.height;
            }

            // The preview is sized to 80 percent of the texture, so a 1200 by 675 image shows at
            // 960 by 540.
            ScreenshotContainer.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (float)tex.width * 0.8f);
            ScreenshotContainer.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (float)tex.height * 0.8f);

            ScreenshotContainer.texture = tex;
            Input.text = string.Empty;
        }

        protected override void LateInit()
        {
            base.LateInit();
        }

        public void Share()
        {
            _serviceLocator.GetService<FacebookIntegrationManager>().SendScreenshot(Input.text);
            Close();
        }

        #endregion
    }
}
