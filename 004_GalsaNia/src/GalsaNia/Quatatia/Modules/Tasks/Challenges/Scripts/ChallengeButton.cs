/*
 * A button for one challenge task. It hides its GameObject while no task is set. Otherwise it
 * shows the task's remaining seconds in Countdown and updates that text on every timer tick. A
 * click sends the task up the hierarchy to OnShowChallenge.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Tasks.Challenges.Scripts
{
    public class ChallengeButton : ViewModelBehavior
    {
        public Text Countdown;

        private ITask _task;

        public ChallengeButton()
        {
        }

        /// <summary>
        /// Assigning the task refreshes the button straight away, and assigning null hides it.
        /// </summary>
        public ITask Task
        {
            get
            {
                return _task;
            }

            set
            {
                _task = value;
                Refresh();
            }
        }

        protected override void Init()
        {
            base.Init();
            // Starts the base timer whose ticks reach OnTimerTick below, which keeps the countdown
            // current.
            StartTimer(1f);
        }

        protected virtual void Refresh()
        {
            if (Task == null) {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);
            RefreshCountdown();
        }

        private void RefreshCountdown()
        {
            if (Countdown != null) {
                // Countdown is optional. The remaining seconds are formatted by
                // DateUtils.timeSpanString.
                Countdown.text = Task != null ? DateUtils.timeSpanString(Task.ChallengeExpirationTime.GetRemainingSeconds()) : string.Empty;
            }
        }

        public void OnClick()
        {
            // Unity's SendMessageUpwards calls OnShowChallenge on this GameObject and its
            // ancestors, where ChallengeButtons handles it.
            gameObject.SendMessageUpwards("OnShowChallenge", Task);
        }

        protected override void OnTimerTick()
        {
            base.OnTimerTick();
            RefreshCountdown();
        }
    }
}
