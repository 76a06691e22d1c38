/*
 * Renders one production slot and turns clicks into named messages for an ancestor to handle.
 * Assigning Slot runs Refresh, which chooses what is visible from two states: locked, and running
 * (a conversion is set). Refresh then calls OnTimerTick so the countdown is filled at once rather
 * than after the first tick. Init starts the inherited timer, and each tick rewrites the time,
 * progress count and buttons through UpdateTime while the slot has a completion time. Clicks,
 * cancel and accelerate reach the window through SendMessageUpwards, so the receiving method names
 * must match the strings used here.
 */
using System;
using System.Linq;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items.Production.Scripts;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Items.Production.Scripts
{
    public class ProductionSlotViewModel : ViewModelBehavior
    {
        public ProductImage ProductImage;
        public Image Lock;
        public Image FinishIcon;
        public Image ChooseProductionIcon;

        public Text CurrentProductionLabel;
        public Text TimeLabel;
        public Text InfoText;

        public Button ButtonAccelerate;
        public Button ButtonCancel;
        
        private IProductionSlot _slot;

        public IProductionSlot Slot
        {
            get { return _slot; }
            set
            {
                _slot = value;
                Refresh();
            }
        }

        private void Refresh()
        {
            // A null Slot, as assigned when the list resets a row, hides the whole row.
            if (Slot == null)
            {
                gameObject.SetActiveWithCheck(false);
                return;
            }

            var isProductionRunning = Slot.ProductConversion != null;

            if (Slot.Locked)
            {
                // The key ends with the slot type's string form, so each slot type needs its own
                // localization entry.
                InfoText.text = Loca.Get("production_slot_locked_reason_" + Slot.Template.Type);
            }
            else if (!isProductionRunning)
            {
                InfoText.text = Loca.Get("choose_production");
            }

            // While production runs, the info text keeps its old value but is hidden here.
            InfoText.gameObject.SetActiveWithCheck(Slot.Locked || !isProductionRunning);
            Lock.gameObject.SetActiveWithCheck(Slot.Locked);
            
            gameObject.SetActiveWithCheck(true);
            ProductImage.Product = Slot.ProductConversion != null ? Slot.ProductConversion.ProductResults.First().Product : null;
            // Finished means a completion time exists and none of it remains; UpdateTime checks
            // this again on every tick.
            FinishIcon.gameObject.SetActiveWithCheck(Slot.CompletionTime != null && Slot.CompletionTime.GetRemainingSeconds() <= 0);
            CurrentProductionLabel.gameObject.SetActiveWithCheck(isProductionRunning);
            TimeLabel.gameObject.SetActiveWithCheck(isProductionRunning);
            ChooseProductionIcon.gameObject.SetActiveWithCheck(!isProductionRunning && !Slot.Locked);
            ButtonAccelerate.gameObject.SetActiveWithCheck(isProductionRunning);
            ButtonCancel.gameObject.SetActiveWithCheck(isProductionRunning);

            OnTimerTick();
        }

        protected override void Init()
        {
            base.Init();
            StartTimer(1);
        }
        
        public void OnSlotClicked()
        {
            // Branch order matters: an empty unlocked slot opens selection, a finished one is
            // collected, and only a locked premium slot can be unlocked; a running slot or a
            // locked non-premium slot ignores the click.
            if (Slot.CompletionTime == null && !Slot.Locked)
            {
                SendMessageUpwards("ChooseProduction", Slot);
            }
            else if (Slot.CompletionTime != null && Slot.CompletionTime.GetRemainingSeconds() <= 0)
            {
                SendMessageUpwards("OnCollectProduction", Slot);
            }
            else if (Slot.Locked && Slot.Template.Type == ProductionSlotType.Premium)
            {
                SendMessageUpwards("UnlockSlot", Slot);
            }
        }
        
        public void OnCancelProduction()
        {
            // Sent from the parent because SendMessageUpwards also reaches this object, whose own
            // OnCancelProduction would be called again.
            transform.parent.SendMessageUpwards("OnCancelProduction", Slot);
        }

        public void OnAccelerateProduction()
        {
            transform.parent.SendMessageUpwards("OnAccelerateProduction", Slot);
        }

        protected override void OnTimerTick()
        {
            base.OnTimerTick();
            if (Slot != null && Slot.CompletionTime != null)
            {
                UpdateTime();
            }
        }
        
        private void UpdateTime()
        {
            if (TimeLabel == null)
            {
                return;
            }

            if (Slot.CompletionTime != null)
            {
                var remaining = Slot.CompletionTime.GetRemainingSeconds();
                if (remaining <= 0)
                {
                    // Once time is up, the row shows the full quantity as done and hides
                    // accelerate and cancel until the production is collected.
                    FinishIcon.gameObject.SetActiveWithCheck(true);
                    ProductImage.Product = null;
                    TimeLabel.text = Loca.Get("production_finished");
                    CurrentProductionLabel.text = Loca.Get("production_progress", "product", Slot.ProductConversion.ProductResults.First().Product.Translation, "current", Slot.Quantity.ToString(), "target", Slot.Quantity.ToString());
                    ButtonAccelerate.gameObject.SetActiveWithCheck(false);
                    ButtonCancel.gameObject.SetActiveWithCheck(false);
                }
                else
                {
                    TimeLabel.text = DateUtils.timeString(remaining);
                    // Progress assumes the units run back to back for Quantity times Duration
                    // seconds: with Quantity 4, Duration 60 and 90 seconds left, 1 - 90/240 =
                    // 0.625, so floor(2.5) = 2 units are shown as done.
                    var finishedProdcts = 1f - (float)remaining / (Slot.Quantity * Slot.ProductConversion.Duration);
                    var done = Mathf.FloorToInt(Slot.Quantity * finishedProdcts);
                    CurrentProductionLabel.text = Loca.Get("production_progress", "product", Slot.ProductConversion.ProductResults.First().Product.Translation, "current", done.ToString(), "target", Slot.Quantity.ToString());
                    ButtonAccelerate.gameObject.SetActiveWithCheck(true);
                    ButtonCancel.gameObject.SetActiveWithCheck(true);
                }
                   
            }
        }
    }
}
