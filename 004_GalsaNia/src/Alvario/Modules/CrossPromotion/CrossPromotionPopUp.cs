/*
 * Canvas controller for the cross-promotion pop-up. Awake builds one tab button per prefab, moves
 * the menu inside each button into the menus panel and records it in MenuList, whose order defines
 * the menu IDs. Update re-lays out on orientation changes and counts down each menu's refresh
 * cooldown. _MenuButtonPressed shows the chosen menu, hides the rest and asks the chosen one to
 * refresh. Menus call UpdateLoadingCircle during downloads to drive a radial fill.
 */
namespace Alvario.Modules.CrossPromotion
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class CrossPromotionPopUp : MonoBehaviour
    {
        public GameObject menusPanel;

        public GameObject menuButtonsPanel;

        public GameObject HorizontalCenterPanel;

        [SerializeField]
        protected List<CrossPromotionMenu> menuList = new List<CrossPromotionMenu>();

        /// <summary>
        /// -1 means no menu is active. Other values are indices into MenuList.
        /// </summary>
        public int ActiveMenuID = -1;

        public int PreviousMenuID;

        public GameObject LoadingCircleBackgroundGO;
        public GameObject LoadingCircleRelativeTextGO;
        public GameObject LoadingCircleAbsoluteTextGO;

        public List<GameObject> MenuButtonPrefabList = new List<GameObject>();

        public string HomePageURL = "https://www.alvario.example/";

        public CrossPromotionModule CrossPromotionModule { get; set; }

        public List<CrossPromotionMenu> MenuList
        {
            get { return menuList; }
            set { menuList = value; }
        }

        protected Vector2 landscapeCanvasSize = new Vector2(800, 600);
        protected Vector2 portraitCanvasSize = new Vector2(600, 800);

        protected Vector2 landscapeHorizontalCenterPanelSize = new Vector2(800, 0);
        protected Vector2 portraitHorizontalCenterPanelSize = new Vector2(450, 0);

        void Awake()
        {
            foreach (GameObject menuButtonPrefab in MenuButtonPrefabList)
            {
                var menuButton = Instantiate(menuButtonPrefab, menuButtonsPanel.transform);
                menuButton.transform.localScale = Vector3.one;
                // Each button prefab must contain a CrossPromotionMenu in its children. The menu
                // is reparented so the button stays in the button bar while its content lives in
                // the menus panel.
                var menuGO = menuButton.GetComponentInChildren<CrossPromotionMenu>().gameObject;
                menuGO.transform.SetParent(menusPanel.transform);
                menuGO.GetComponent<CrossPromotionMenu>().PopUp = this;
                MenuList.Add(menuGO.GetComponent<CrossPromotionMenu>());
            }
        }

        void Update()
        {
            if (OrientationHelper.HasOrientationChanged())
            {
                UpdateLayout();
            }

            foreach (var menu in MenuList)
            {
                if (menu.SecondsUntilRefresh > 0)
                {
                    // Counts down by frame time and may end slightly below zero. DownloadJSONData
                    // treats any value at or below zero as expired.
                    menu.SecondsUntilRefresh -= Time.deltaTime;
                }
            }
        }

        public void UpdateLayout()
        {
            // If the helper reports neither orientation, nothing is changed.
            if (OrientationHelper.IsLandscape)
            {
                GetComponent<CanvasScaler>().referenceResolution = landscapeCanvasSize;
                HorizontalCenterPanel.GetComponent<RectTransform>().sizeDelta = landscapeHorizontalCenterPanelSize;

                foreach (var menu in MenuList)
                {
                    menu.UpdateContainerLayout(true);
                }
            }
            else if (OrientationHelper.IsPortrait)
            {
                GetComponent<CanvasScaler>().referenceResolution = portraitCanvasSize;
                HorizontalCenterPanel.GetComponent<RectTransform>().sizeDelta = portraitHorizontalCenterPanelSize;

                foreach (var menu in MenuList)
                {
                    menu.UpdateContainerLayout(false);
                }
            }
        }

        public void OpenHomePage()
        {
            Application.OpenURL(HomePageURL);
        }


        public void _AlvarioButtonPressed()
        {
            OpenHomePage();
        }

        public void _CloseButtonPressed()
        {
            CrossPromotionModule.CloseCrossPromotion();
        }

        public void _MenuButtonPressed(CrossPromotionMenu newMenu)
        {
            // Pressing the active menu again does nothing. A menu that is not in the list has
            // index -1, so it is also ignored while no menu is active.
            if (ActiveMenuID == MenuList.IndexOf(newMenu))
            {
                return;
            }

            PreviousMenuID = ActiveMenuID;

            // A menu left mid-refresh is marked so its next DownloadJSONData re-applies its data.
            // Its Refreshing flag is cleared so UpdateContent can run again later.
            if (PreviousMenuID >= 0 && PreviousMenuID < MenuList.Count)
            {
                if (MenuList[PreviousMenuID].Refreshing)
                {
                    MenuList[PreviousMenuID].MenuChangedWhileRefreshing = true;
                    MenuList[PreviousMenuID].Refreshing = false;
                }
            }

            ActiveMenuID = MenuList.IndexOf(newMenu);


            //Show LoadingCircle before MenuChange
            UpdateLoadingCircle(0f, 0);
            foreach (var menu in menuList)
            {
                if (menu == newMenu)
                {
                    menu.SetMenuActive(true);
                        
                }
                else
                {
                    menu.SetMenuActive(false);
                }
            }

            //Hide LoadingCircle after MenuChange
            UpdateLoadingCircle(1f, 0);

            // Guards against a menu that is not in MenuList, whose index is -1.
            if (ActiveMenuID >= 0 && ActiveMenuID < MenuList.Count)
            {
                UpdateLayout();
                MenuList[ActiveMenuID].UpdateContent ();
                // Forced true after the call, so the flag is set even when UpdateContent returned
                // early.
                MenuList[ActiveMenuID].Refreshing = true;
            }
        }

        public void UpdateLoadingCircle(float percent, int bytesDownloaded)
        {
            // A value at or below 0 shows the circle, a value at or above 1 hides it, and values
            // in between only change the fill.
            if (percent <= 0)
            {
                LoadingCircleBackgroundGO.SetActive(true);
            }
            else if (percent >= 1)
            {
                LoadingCircleBackgroundGO.SetActive(false);
            }
            LoadingCircleBackgroundGO.GetComponent<Image>().fillAmount = percent;
        }

        /// <summary>
        /// Uses decimal units, and Mathf.Round drops any fraction: 999 gives "999Byte", 1234 gives
        /// "1KB" and 2600000 gives "3MB".
        /// </summary>
        public string GetBytesWithMagnitude(int bytes)
        {
            if (bytes < 1000)
            {
                return bytes + "Byte";
            }
            else if (bytes < 1000000)
            {
                return Mathf.Round(bytes / 1000f) + "KB";
            }
            else
            {
                return Mathf.Round(bytes / 1000000f) + "MB";
            }
        }
    }
}
