/*
 * Owns the cross-promotion pop-up and the shared settings its menus read: user ID, game ID,
 * refresh cooldown and TextureCache. Init registers it with ModuleManager. A bus subscription
 * replaces the user ID when user data arrives. OpenCrossPromotion creates the pop-up the first
 * time, making sure an EventSystem exists, and only re-activates it on later calls.
 * CloseCrossPromotion hides it. Update maps the Escape key to close and the C key to open.
 */
namespace Alvario.Modules.CrossPromotion
{
    using System;
    using UnityEngine;
    using UnityEngine.EventSystems;

    using Modules.Core;
    using Cache;
    using GalsaNia.Quatatia.User.Messages;

    public class CrossPromotionModule : ViewModelBehavior, IModule, ICrossPromotionModule
    {
        [SerializeField]
        protected GameObject EventSystemPrefab;

        [SerializeField]
        protected GameObject PopUpPrefab;

        public GameObject PopUpGO { get; set; }

        public CrossPromotionPopUp PopUp { get { return PopUpGO.GetComponent<CrossPromotionPopUp>(); } }

        public string UserID = "1";

        public int GameID = 82;

        public float RefreshCooldownSeconds = 10f;

        public TextureCache TextureCache { get; set; }

        public event Action OnOpenCrossPromotion;

        public event Action OnCloseCrossPromotion;

        public void OnRegister()
        {
        }

        public void OnGameInitialized()
        {
        }

        public void Dispose()
        {
        }

        public void OpenCrossPromotion()
        {
            if (OnOpenCrossPromotion != null)
            {
                OnOpenCrossPromotion.Invoke();
            }

            // UI clicks need an EventSystem, so one is created under this object only when the
            // scene has none.
            var eventSystems = FindObjectsOfType<EventSystem>();
            if (eventSystems == null || eventSystems.Length == 0)
            {
                var newEventSystem = Instantiate(EventSystemPrefab, transform);
                newEventSystem.transform.localScale = Vector3.one;
            }

            if (PopUpGO == null)
            {
                PopUpGO = Instantiate(PopUpPrefab, transform);
                PopUpGO.transform.localScale = Vector3.one;

                // Menus reach the cooldown and texture cache through this back-reference, so it
                // must be set before any menu loads content.
                PopUp.CrossPromotionModule = this;

                if (PopUp.MenuList.Count > 0)
                {
                    // Forcing -1 makes the press on the first menu, at index 0, count as a change
                    // rather than a repeat, so that menu is activated and its content requested.
                    PopUp.ActiveMenuID = -1;
                    PopUp._MenuButtonPressed(PopUp.MenuList[0]);
                }
            }
            else
            {
                // Re-opening keeps the pop-up's previous state and starts no content refresh.
                PopUp.gameObject.SetActive(true);
            }
        }

        public void CloseCrossPromotion()
        {
            if (OnCloseCrossPromotion != null)
            {
                OnCloseCrossPromotion.Invoke();
            }

            PopUp.gameObject.SetActive(false);
        }

        private void Update()
        {
            // Escape closes only while the pop-up is actually visible.
            if (PopUpGO != null && PopUpGO.activeInHierarchy && Input.GetKeyUp(KeyCode.Escape))
            {
                CloseCrossPromotion();
            }

            if (Input.GetKeyUp(KeyCode.C))
            {
                OpenCrossPromotion();
            }
        }

        void Awake()
        {
            InitializeCache();
        }

        /// <summary>
        /// Expects a TextureCache component on the same GameObject. The cache is loaded under a
        /// fixed name and then cleaned up.
        /// </summary>
        public void InitializeCache()
        {
            TextureCache = GetComponent<TextureCache>();
            TextureCache.LoadCache("CPT1531");
            TextureCache.CleanUpCache();
        }

        protected override void Init()
        {
            base.Init();

            // Replaces the field's default game ID with a fixed value before registering with
            // ModuleManager.
            SetGameID(104);

            ModuleManager.RegisterModule(this);
        }

        protected override void registerServices()
        {
            base.registerServices();

            // Wrapped for cleanup so the bus subscription is removed together with this behaviour.
            AddSubscribtionForCleanup(_bus.Subscribe<UserDataReceivedMessage>(OnUserReceived));
        }

        private void OnUserReceived(UserDataReceivedMessage obj)
        {
            SetUserID(obj.UserData.Id);
        }

        public virtual void SetUserID(string userID)
        {
            UserID = userID;
        }

        public virtual void SetGameID(int gameID)
        {
            GameID = gameID;
        }

        public virtual void SetRefreshCooldownSeconds(float seconds)
        {
            RefreshCooldownSeconds = seconds;
        }
    }
}
