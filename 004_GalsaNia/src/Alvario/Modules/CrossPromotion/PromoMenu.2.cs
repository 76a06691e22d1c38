/*
 * Promotion variant of the games menu that sets its mode and cell sizes in Awake and chains two
 * downloads. Once the base class has applied the game description list, a second request fetches
 * the localized texts, and the welcome or empty message is shown depending on whether any
 * installable games were counted.
 */
using UnityEngine;
using TMPro;

namespace Alvario.Modules.CrossPromotion
{
    public class PromoMenu : GamesMenu
    {
        #region Variables
        [SerializeField]
        /// <summary>
        /// Make reference to this in the inspector instead of calling for it from unity (optimisation reasons)
        /// </summary>
        protected GameObject PromoDescriptionTextGO;

        public DescriptionTextList DescriptionTextList = new DescriptionTextList();
        #endregion

        private void Awake()
        {
            MenuMode = CrossPromotionMenu.CrossPromotionMenuMode.PromoMenu;

            LandscapeCellSize = new Vector2(260f, 260f);
            PortraitCellSize = new Vector2(210f, 210f);
        }

        public void BuildURLForJSONDataExtra()
        {
            // For Language "en" the URL is BaseURL followed by "en/crosspromo?mode=lang".
            URL = BaseURL + Language + "/crosspromo" + "?mode=lang";
            StartCoroutine(DownloadJSONData(this, DescriptionTextList, URL));
        }

        public override void ApplyJSONData(JSONDataList list)
        {
            if (list == GameDescriptionList)
            {
                base.ApplyJSONData(list);
                BuildURLForJSONDataExtra();
            }
            else if (list == DescriptionTextList)
            {
                // Uses only the first item of the downloaded text list, which must therefore hold
                // at least one entry.
                PromoDescriptionTextGO.GetComponent<TextMeshProUGUI>().text = (numberOfInstallableGames > 0 ? DescriptionTextList.Items[0].crosspromo_welcome : DescriptionTextList.Items[0].crosspromo_empty);
            }

            // Refreshing is cleared after each of the two lists is applied, so it is already false
            // while the second download is pending.
            Refreshing = false;
        }
    }
}
