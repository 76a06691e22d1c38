/*
 * Popup that shows a news item's title and body and, when the item has a background path, loads
 * that texture before reporting itself open. ProcessData stores the data and switches between the
 * default and custom background objects. Open then starts the popup invisible (alpha 0) and calls
 * BuildContent, which either sets IsOpen at once or waits for the texture loader's callback.
 */
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.News
{
    public class NewsNotification : BackendNotification<NewsData>
    {

        public RawImage BackgroundTexture;
        
        private NewsData _notificationData;

        public Text Title;
        public Text Content;

        public Image DefaultBackground;

        public RawImage CustomBackground;
        /// <summary>
        /// Must run before Open, since BuildContent reads the stored _notificationData.
        /// </summary>
        protected override void ProcessData(NewsData data)
        {
            base.ProcessData(data);

            _notificationData = data;

            Title.text = data.Title;

            Content.text = data.Content;
            if(data.Background != null)
            {
                DefaultBackground.gameObject.SetActive(false);
                CustomBackground.gameObject.SetActive(true);
            }
            else
            {
                DefaultBackground.gameObject.SetActive(true);
                CustomBackground.gameObject.SetActive(false);
            }
        }
        public override void Open()
        {
            GetComponent<CanvasGroup>().alpha = 0f;
            gameObject.SetActive(true);
            BuildContent();
        }

        private void BuildContent()
        {
            if(!string.IsNullOrEmpty(_notificationData.Background))
            {
                var bootstrap = _serviceLocator.GetService<GalsaNia.Core.Util.ICoroutineStarter>() as Bootstrap;
                // The background path is appended directly to the "cdn/baseurl" config value, so
                // the path must carry its own leading slash (NewsManager prefixes "/assets/").
                var cdnUrl = bootstrap.Config.GetValue("cdn/baseurl");

                TextureLoader.Instance.GetTexture(cdnUrl + _notificationData.Background, BackgroundLoaded);
            }
            else
            {
                IsOpen = true;
            }
        }

        /// <summary>
        /// Sizes the popup's RectTransform to the texture's pixel size before marking it open; for
        /// example, a 600x400 texture gives sizeDelta (600, 400).
        /// </summary>
        private void BackgroundLoaded(Texture2D tex)
        {  
            var uiSize = new Vector2(tex.width, tex.height);

            gameObject.GetComponent<RectTransform>().sizeDelta = uiSize;
            BackgroundTexture.texture = tex;

            IsOpen = true;
        }

    }
}
