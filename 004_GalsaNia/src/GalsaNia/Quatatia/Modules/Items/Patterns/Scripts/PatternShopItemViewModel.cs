/*
 * Shows one pattern product in the pattern shop list and acts as a drag source for it. Setting
 * Item redraws the cell, switching between empty and filled states and showing a special border
 * for patterns that unlock by collecting; a successful payment redraws it again. Lock state is set
 * separately by Lock and Unlock, which the owning window calls after it assigns Item. Selecting
 * the cell sends OnPatternSelected up the hierarchy with the item's shop data.
 */
using GalsaNia.Scripts.UI;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Input.DragDrop;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.Modules.Shop.Messages;
using GalsaNia.Quatatia.Payment.Messages;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Items.Patterns.Scripts
{
    public class PatternShopItemViewModel : ViewModelBehavior, IDragObjectDataProvider
    {
        public GameObject EmptyState;
        public GameObject FilledState;
        public Text Name;
        public Text Description;
        public Image Icon;
        public Image LockIcon;
        public Button BuyButton;
        public Text Count;
        public Image NewIcon;
        public Image SpecialBorder, SpecialLock;

        bool _locked = false;

        public bool Locked
        {
            get { return _locked; }
        }

        IProductTemplate _item;

        public IProductTemplate Item
        {
            get { return _item; }
            set
            {
                // Every assignment redraws the cell, including null, which shows the empty state.
                _item = value;
                Refresh();
            }
        }

        public Sprite Sprite
        {
            get { return IconUtils.GetIcon(Item.Skin); }
        }

        public object DragSource
        {
            // The drag carries the template's IShopItem extension, or null when the cell is empty.
            get { return Item == null ? null : Item.GetExtensionData<IShopItem>(); }
        }

        public Transform DragObjectPosition
        {
            get { return gameObject.transform; }
        }

        public DragDropControle DragControle
        {
            // A new control object is built on each read, with scrolling at the list border turned
            // off.
            get { return new DragDropControle(this) { ShouldScrollAtBorder = false }; }
        }

        public void ItemSelected()
        {
            // Unity's SendMessageUpwards calls any OnPatternSelected method on components of this
            // object and its ancestors, such as the one on the shop window.
            SendMessageUpwards("OnPatternSelected", _item.GetExtensionData<IShopItem>());
        }

        protected override void Init()
        {
            base.Init();

            AddSubscribtionForCleanup(_bus.Subscribe<PaymentSuccessMessage>(OnPaymentSuccess));
        }

        protected override void LateInit()
        {
            base.LateInit();

            ShowNewIcon();
        }

        void ShowNewIcon()
        {
            // The new-item badge is always hidden.
            NewIcon.gameObject.SetActive(false);
        }

        void OnPaymentSuccess(PaymentSuccessMessage msg)
        {
            Refresh();
        }

        protected void Refresh()
        {
            if (Item == null)
            {
                FilledState.SetActive(false);
                EmptyState.SetActive(true);
            }
            else
            {
                FilledState.SetActive(true);
                EmptyState.SetActive(false);

                Icon.sprite = Sprite;

                if (Name != null)
                {
                    Name.text = Item.Translation;
                }

                if (Description != null)
                {
                    Description.text = Item.DescriptionTranslation;
                }

                // A filled cell needs its template to carry IPatternTemplate data. Patterns with
                // CollectNumToUnlock above zero get the special border.
                SpecialBorder.gameObject.SetActive(Item.GetExtensionData<IPatternTemplate>().CollectNumToUnlock > 0);
            }
        }

        public void Lock()
        {
            _locked = true;
            // A locked cell cannot be bought. Collect-gated patterns show the special lock and the
            // others show the plain lock icon, with the other icon hidden.
            BuyButton.interactable = false;
            if (Item.GetExtensionData<IPatternTemplate>().CollectNumToUnlock > 0)
            {
                SpecialLock.gameObject.SetActiveWithCheck(true);
                LockIcon.gameObject.SetActiveWithCheck(false);
            }
            else
            {
                LockIcon.gameObject.SetActiveWithCheck(true);
                SpecialLock.gameObject.SetActiveWithCheck(false);
            }
        }

        public void Unlock()
        {
            // Unlocking hides both lock icons and re-enables buying.
            _locked = false;
            BuyButton.interactable = true;
            SpecialLock.gameObject.SetActiveWithCheck(false);
            LockIcon.gameObject.SetActiveWithCheck(false);
        }
    }
}
