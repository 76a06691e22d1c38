/*
 * Abstract base for one tab of the cross-promotion pop-up. Subclasses supply the URL building, how
 * parsed data is shown, and the layout per orientation. DownloadJSONData fetches JSON with WWW and
 * feeds its progress to the pop-up's loading circle. It then passes the text to ProcessJSONData,
 * which fills a JSONDataList and calls ApplyJSONData. SecondsUntilRefresh is counted down by the
 * pop-up's Update, and until it reaches zero, already loaded data is not fetched again. Images
 * come from the module's TextureCache, or are downloaded and added to it.
 */
namespace Alvario.Modules.CrossPromotion
{
    #region Namespaces

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using Alvario.Languages;

    #endregion

    public abstract class CrossPromotionMenu : MonoBehaviour
    {
        
        #region Enums

        public enum CrossPromotionMenuMode
        {
            GamesMenu,
            PromoMenu,
        }

        #endregion

        #region Instance fields

        /// <summary>
        /// The base URL for a webrequest
        /// </summary>
        protected string BaseURL = "https://m.alvario.example/";

        protected CrossPromotionMenuMode MenuMode;

        /// <summary>
        /// One-time reference to the grid GameObject
        /// </summary>
        public GameObject GridGO;

        /// <summary>
        /// The prefab of containing all menu content
        /// </summary>
        public GameObject ContainerPrefab;

        /// <summary>
        /// The "active" GameObject which is rendered inside the button when the menu is active
        /// </summary>
        public GameObject ButtonActiveGO;

        /// <summary>
        /// The "inactive" GameObject which is rendered inside the button when the menu is inactive
        /// </summary>
        public GameObject ButtonInactiveGO;

        /// <summary>
        /// Headers to overwrite the user-agent of the webrequest
        /// </summary>
        protected Dictionary<string, string> headers = new Dictionary<string, string>
        {
            { "User-Agent", "Unity" },
        };

        /// <summary>
        /// Whether the content of this menu is actually being "Refreshed"
        /// </summary>
        public bool Refreshing;

        /// <summary>
        /// The Cooldown until it's possbile to Refresh the Menu (by downloading new Content)
        /// </summary>
        public float SecondsUntilRefresh;

        #endregion

        #region Properties

        public CrossPromotionPopUp PopUp { get; set; }

        /// <summary>
        /// The index in the menu list
        /// </summary>
        public int MenuIndex { get; protected set; }

        /// <summary>
        /// The pop-up sets this when the user leaves this menu during a refresh. DownloadJSONData
        /// reads it to re-apply the already parsed list.
        /// </summary>
        public bool MenuChangedWhileRefreshing { get; set; }

        public Vector2 LandscapeCellSize { get; set; }

        public Vector2 PortraitCellSize { get; set; }

        public string Language
        {
            get
            {
                // Lower-cased so that, for example, a helper result of "EN" becomes "en".
                return AlvarioLanguageHelper.GetLanguageCode(Application.systemLanguage).ToLower();
            }
        }

        public string URL { get; set; }

        #endregion
        #region Virtual methods

        public abstract void BuildURLForJSONData();

        public abstract void ApplyJSONData(JSONDataList list);

        public abstract void UpdateContainerLayout(bool orientationIsLandscape);

        #endregion

        #region Instance methods

        /// <summary>
        /// A request is made only when the list has never received JSON or the cooldown has run
        /// out. Otherwise the existing data is at most re-applied.
        /// </summary>
        public IEnumerator DownloadJSONData(CrossPromotionMenu menu, JSONDataList list, string url)
        {
            if (string.IsNullOrEmpty(list.JSON) || menu.SecondsUntilRefresh <= 0)
            {
                var www = new WWW(url, null, headers);

                // Show the LoadingCircle before the WWW-download starts
                PopUp.UpdateLoadingCircle(0f, 0);

                // Polls once per frame and passes the pop-up a progress value in the 0 to 1 range
                // and the byte count so far.
                while (!www.isDone)
                {
                    PopUp.UpdateLoadingCircle(www.progress, www.bytesDownloaded);
                    yield return null;
                }

                // On an error nothing is parsed, but the circle is still hidden and the cooldown
                // still reset, so the next attempt waits a full cooldown.
                if (string.IsNullOrEmpty(www.error))
                {
                    menu.ProcessJSONData(list, www.text);
                }

                // Hide the LoadingCircle once the download is completed
                PopUp.UpdateLoadingCircle(1f, www.bytesDownloaded);

                // With the module's default of 10 seconds, a new download is possible only about
                // 10 seconds after this one finishes.
                SecondsUntilRefresh = PopUp.CrossPromotionModule.RefreshCooldownSeconds;
            }
            else
            {
                // Within the cooldown the list is re-applied only if the user switched away
                // mid-refresh. The flag is cleared so this happens once.
                if (MenuChangedWhileRefreshing)
                {
                    MenuChangedWhileRefreshing = false;
                    ApplyJSONData(list);
                }
            }
        }

        public void ProcessJSONData(JSONDataList list, string data)
        {
            Debug.Log ("ProcessJSONData data: " + data + "list: " + list);
            // JsonUtility cannot parse a top-level array, so the response is wrapped as the Items
            // field of an object. For example, [{...}] becomes {"Items": [{...}]}.
            var jdata = "{\"Items\": " + data + "}";

            // Identical text skips parsing and ApplyJSONData. The exception is a list whose exact
            // type is DescriptionTextList, which is always re-applied.
            if (jdata != list.JSON)
            {
                list.JSON = jdata;

                try
                {
                    // Parse errors are swallowed, and ApplyJSONData still runs with whatever the
                    // list held. Because JSON was already stored, the same bad text is not parsed
                    // again.
                    JsonUtility.FromJsonOverwrite(list.JSON, list);
                }
                catch (Exception)
                {
                }

                ApplyJSONData(list);
            }
            else
            {
                if (list.GetType() == typeof(DescriptionTextList))
                {
                    ApplyJSONData(list);
                }
            }
        }

        /// <summary>
        /// Refreshing stops a second URL build while one is pending. _MenuButtonPressed clears it
        /// when the user switches away.
        /// </summary>
        public void UpdateContent()
        {
            if (!Refreshing)
            {
                Refreshing = true;
                BuildURLForJSONData();
            }
        }

        /// <summary>
        /// Switches the tab button's two visuals and the menu body together, so the button state
        /// always matches the menu's visibility.
        /// </summary>
        public void SetMenuActive(bool setActive)
        {
            ButtonActiveGO.SetActive(setActive);
            ButtonInactiveGO.SetActive(!setActive);
            gameObject.SetActive(setActive);
        }

        public GameObject SpawnContainer()
        {
            var newContainer = Instantiate(ContainerPrefab, GridGO.transform);
            // Scale is reset to one, since parenting under a scaled UI hierarchy can change it.
            newContainer.transform.localScale = Vector3.one;
            return newContainer;
        }

        public IEnumerator LoadImageFromCacheOrDownload(RawImage targetImage, string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                Texture2D tex;

                if (PopUp.CrossPromotionModule.TextureCache.TryGetCachedEntity(url, out tex))
                {
                    targetImage.texture = tex;
                }
                else
                {
                    var www = new WWW(url);
                    yield return www;

                    if (string.IsNullOrEmpty(www.error))
                    {
                        targetImage.texture = www.texture;
                        PopUp.CrossPromotionModule.TextureCache.AddToCache(www.url, www.texture);
                    }
                }

                // Clamping stops edge bleeding, and a white colour shows the texture untinted.
                if (targetImage.texture != null)
                {
                    targetImage.texture.wrapMode = TextureWrapMode.Clamp;
                    targetImage.color = Color.white;
                }
            }
        }

        public void _MenuButtonPressed()
        {
            PopUp._MenuButtonPressed(this);
        }

        #endregion
    }
}
