/*
 * Carries a text to show plus a delay and a duration as a message based on MessageBase. All three
 * values are fixed when it is built, because every setter is private.
 */
using GalsaNia.Core.Messages;

using UnityEngine;

namespace GalsaNia.Scripts.UI
{
    public class ShowFadingTextMessage : MessageBase
    {
        public float Delay
        {
            get;
            private set;
        }

        public float Duration
        {
            get;
            private set;
        }

        public string Text
        {
            get;
            private set;
        }

        /// <summary>
        /// If not given, the delay is 1.5 and the duration 0.5.
        /// </summary>
        public ShowFadingTextMessage(object sender, string text, float delay = 1.5f, float duration = 0.5f) : base(sender)
        {
            Text = text;
            Delay = delay;
            Duration = duration;
        }
    }
}
