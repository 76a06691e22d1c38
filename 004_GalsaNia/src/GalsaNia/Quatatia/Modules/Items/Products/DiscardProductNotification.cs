/*
 * Popup that lets the player choose how much of a product to discard. ProcessData fills the text,
 * the product display and the amount pager from its data, and keeps that data. OnConfirm hands
 * this notification to the data's OnConfirmed callback, which can read Amount, and then closes the
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Scripts.Components;
using GalsaNia.Quatatia.Modules.Items.Products.Scripts;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Input;
using System;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Sound.Scripts;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Modules.Interaction;

namespace GalsaNia.Quatatia.Modules.Items.Products
{
    public class DiscardProductNotification : AbstractNotification<DiscardProductNotificationData>
    {
        public Text Title;
        public Text Content;
        public AmountPager AmountPager;

        public ProductQuantity Product;

        private DiscardProductNotificationData _discardData;

        public DiscardProductNotification() : base()
        {
        }

        /// <summary>
        /// Current value of the pager, read by the confirm callback through this notification.
        /// </summary>
        public int Amount { get { return AmountPager.CurrentAmount; } }

        protected override void ProcessData(DiscardProductNotificationData data)
        {
            _discardData = data;
            Title.text = data.Title;
            Content.text = data.Content;
            
            // The display gets the template and the stack's count.
            Product.ProductCount = new ProductUserCount { Product = data.Product.ProductTemplate, Count = data.Product.Count };
            AmountPager.Init(1, data.Product.Count, 1);
        }

        public void OnConfirm()
        {
            if (_discardData.OnConfirmed != null)
            {
                _discardData.OnConfirmed(this);
            }

            // The popup closes whether or not a callback was set.
            Close();
        }
    }
}
