/*
 * Shows a cross-promotion popup built from backend notification data. ProcessData stores the data
 * and hides the header. Open shows the view at alpha 0 and requests the image at the CDN base URL
 * plus the relative path. BackgroundLoaded fits the popup to the parent canvas, keeping the
 * image's aspect ratio, applies the texture and background colour, and sets IsOpen. ProcessData
 * must run before Open, because BuildContent reads the stored data.
 */
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Resource;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.Stonies.Tracking.CrossPromotion
{
    public class CrossPromotionNotification : BackendNotification<CrossPromotionNotificationData>
    {
        public GameObject Background;
        public RawImage BackgroundColorSprite;
        public RawImage BackgroundTexture;
        public Text TxtHeader;

        private CrossPromotionNotificationData _notificationData;

        public void OnClose()
        {
            // Both buttons mark the notification as fetched through the manager before closing the
            // view.
            _manager.SetNotificationFetched(_notificationData.Id);
            this.Close();
        }

        public void OnOkay()
        {
            _manager.SetNotificationFetched(_notificationData.Id);
            this.Close();
            Application.OpenURL(_notificationData.Link);
        }
        protected override void ProcessData(CrossPromotionNotificationData data)
        {
            base.ProcessData(data);
            this._notificationData = data;

            TxtHeader.gameObject.SetActive(false);
        }

        protected override void Init() { base.Init(); }
        public override void Open()
        {
            // The view becomes active while fully transparent, so it stays unseen until the
            // texture arrives and the view is sized.
            this.GetComponent<CanvasGroup>().alpha = 0.0f;
            gameObject.SetActive(true);
            BuildContent();
        }

        void ImageCacheOnEventFileDownloaded(string url, Texture2D texture2D)
        {

            // A null texture closes the notification instead of showing an empty background.
            if (texture2D == null)
            {
                this.Close();
                return;
            }
            BackgroundTexture.texture = texture2D;
            Background.SetActive(true);

        }

        private void BuildContent()
        {
            // With no image path, nothing is loaded and the popup closes at once.
            if (string.IsNullOrEmpty(_notificationData.ImageUrl))
            {
                this.Close();
            }
            else
            {
                Bootstrap bootstrap = _serviceLocator.GetService<ICoroutineStarter>() as Bootstrap;
                string baseUrl = bootstrap.Config.GetValue("cdn/baseurl");
                TextureLoader.Instance.GetTexture(baseUrl + _notificationData.ImageUrl, BackgroundLoaded);
            }
        }

        void BackgroundLoaded(Texture2D tex)
        {
            Canvas parent = this.GetComponentInParent<Canvas>();
            int canvasValue = 0;
            float scaleFactor = 0;
            // The image is fitted to the canvas's shorter side. For example, a 1080x1920 canvas
            // and an 800x1200 texture give scaleFactor = 1080 / 8 = 135, so the popup becomes 1080
            // wide and 12 * 135 = 1620 high.
            if (parent.GetComponent<RectTransform>().GetWidth() < parent.GetComponent<RectTransform>().GetHeight())
            {
                canvasValue = (int)parent.GetComponent<RectTransform>().GetWidth();
                scaleFactor = canvasValue / ( tex.width / 100.0f);
                this.gameObject.GetComponent<RectTransform>().SetWidth(canvasValue);
                this.gameObject.GetComponent<RectTransform>().SetHeight(tex.height / 100.0f * scaleFactor);
            }
            else
            {

                canvasValue = (int)parent.GetComponent<RectTransform>().GetHeight();
                scaleFactor = canvasValue / (tex.height / 100.0f);
                this.gameObject.GetComponent<RectTransform>().SetHeight(canvasValue);
                this.gameObject.GetComponent<RectTransform>().SetWidth(tex.width / 100.0f * scaleFactor);
            }
            
         
            BackgroundTexture.texture = tex;
            var color = new Color();
            // The string is upper-cased and parsed as an HTML colour; the parse result is not
            // checked.
            ColorUtility.TryParseHtmlString(_notificationData.ColorValue.ToUpper(), out color);
            BackgroundColorSprite.color = color;
            // The colour backdrop takes the parent canvas's sizeDelta.
            BackgroundColorSprite.GetComponent<RectTransform>().sizeDelta = parent.GetComponent<RectTransform>().sizeDelta;
            // IsOpen is set only once the loaded image and colour have been applied.
            this.IsOpen = true;
        }


    }
}
