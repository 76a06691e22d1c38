/*
 * Notification that pages through the steps of a tip in a swipe list. ProcessData lazily builds
 * the page provider and feeds it the tip's steps, with the close button disabled. OnPageChanged
 * enables the button once the page's step number equals the step count. Closing reports the tip as
 * read to the tip manager.
 */
using GalsaNia.Quatatia.Modules.Notifications;
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Core.Service;
using System.Linq;
using System;

namespace GalsaNia.Quatatia.Modules.Tips.Scripts
{
    public class TipNotification : AbstractNotification<TipNotificationData>
    {
        public Button CloseButton;

        public SwipeListConfig SwipeListConfig;

        private SwipeListContentProvider<TipViewModel, VOTipStep> _pageContentProvider;

        protected override void ProcessData(TipNotificationData data)
        {
            CloseButton.interactable = false;

            // The provider is created once and reused, so later data only replaces its steps.
            if (_pageContentProvider == null)
            {
                _pageContentProvider = new SwipeListContentProvider<TipViewModel, VOTipStep>(SwipeListConfig);
                _pageContentProvider.UpdateDelegate = UpdateTip;
                _pageContentProvider.ResetDelegate = ResetTip;
            }

            _pageContentProvider.UpdateData(data.Tip.Steps);
            SwipeListConfig.UpdateDataProvider(_pageContentProvider);
        }

        public override void Close()
        {
            base.Close();

            var tip = Data.Tip;
            // Marks the tip as read only on close, after the base close logic runs.
            _serviceLocator.GetService<ITipManager>().TipRead(tip);
        }

        protected override void Init()
        {
            base.Init();
            // Needs _pageContentProvider to exist already, so ProcessData must have run before
            // Init.
            _pageContentProvider.OnSubsetChanged += OnPageChanged;
            // An initial check so that a tip with a single step enables closing without any page
            // change.
            OnPageChanged(this, EventArgs.Empty);
        }

        protected override void DeInit()
        {
            base.DeInit();
            _pageContentProvider.OnSubsetChanged -= OnPageChanged;
        }

        private void OnPageChanged(object sender, EventArgs e)
        {
            // Only the first view of the current page is checked.
            var currentView = _pageContentProvider.GetComponentsForCurrentPage().FirstOrDefault();
            if (currentView != null)
            {
                // The trailing digits of the step id are parsed as the step number, so this
                // works only for step ids that end in that number.
                if (int.Parse(new string(currentView.Tip.StepId.Reverse().TakeWhile(char.IsDigit).Reverse().ToArray())) == currentView.Tip.Parent.Steps.Count)
                {
                    // Once enabled, the button stays enabled until the next ProcessData. For
                    // example, step id "step3" in a tip with 3 steps enables it.
                    CloseButton.interactable = true;
                }
            }
        }

        private void UpdateTip(TipViewModel vm, VOTipStep data, int index)
        {
            vm.Tip = data;
        }

        private void ResetTip(TipViewModel vm, int index)
        {
            vm.Tip = null;
        }
    }
}
