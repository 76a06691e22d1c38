/*
 * Runs the Facebook like and screenshot-share flows. FacebookLike and SendScreenshot record the
 * pending action in currentState and initialize the SDK if needed. OnInitComplete then either logs
 * in with publish permission or, when a session and cached token exist, goes straight to
 * HandleCurrentState, which runs the matching command and resets the state. The screenshot path
 * starts in TakeScreenshot, which asks the overlay to show with this manager as receiver. The
 * overlay delivers the base64 image through ReciveScreenshot and then calls
 * ScreenshotVisualEffectsDone, which opens the share popup; that popup's Share button calls
 * SendScreenshot.
 */
using System.Collections;
using System.Collections.Generic;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Modules.Social.Commands;
using GalsaNia.Quatatia.Modules.Social.Notifications;
using GalsaNia.Quatatia.Modules.Social.Scripts;
using GalsaNia.Quatatia.Services;
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Social.Messages;

namespace GalsaNia.Quatatia.Modules.Social
{
    public class FacebookIntegrationManager : InitializableService, IScreenshotReciver
    {
        /// <summary>
        /// PlayerPrefs key that holds 1 once a like has completed; ShowLike stops offering the
        /// popup after that.
        /// </summary>
        public const string PlayerPrefsDisableLikeKey = "WONDER_DisableFBLike";
        
	    public FacebookIntegrationManager(IMessageBus messageBus) : base(messageBus)
        {
            // No action is pending until FacebookLike or SendScreenshot sets one, so a stray
            // HandleCurrentState does nothing.
            currentState = State.None;
        }

        public override int PriorityNum { get { return 3; } }

        /// <summary>
        /// Set by SendScreenshot and read only inside this class, when the cached screenshot is
        /// built.
        /// </summary>
        public string ShareText { private get; set; }

        public void CreateImageProvider(ITask iTask, string taskType, string[] param)
        {
        }

        public void FacebookLike()
        {
            currentState = State.Like;
            // FB.Init finishes asynchronously and calls OnInitComplete itself, so the direct call
            // runs only when the SDK is already up.
            if (!FB.IsInitialized)
            {
                FB.Init(OnInitComplete);
            }
            else
            {
                OnInitComplete();
            }
        }

        public void SendScreenshot(string message = null)
        {
            // Stored before the request starts so HandleCurrentState still has the text, even
            // after a login round trip.
            ShareText = message;
            currentState = State.Share;
            if (!FB.IsInitialized)
            {
                FB.Init(OnInitComplete);
            }
            else
            {
                OnInitComplete();
            }
        }

        public void ShowLike()
        {
            // The popup shows when the key is missing or holds any value other than 1.
            if (!PlayerPrefs.HasKey(PlayerPrefsDisableLikeKey) || PlayerPrefs.GetInt(PlayerPrefsDisableLikeKey) != 1)
            {
                ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(FacebookLikeNotification), new NotificationButton[]{}, new StandardNotificationData())));
            }
        }

        public void TakeScreenshot()
        {
            // When disabled this does nothing; InitializeSelf and EnableScreenshotting turn it on.
            if (screenshottingEnabled)
            {
                _bus.Publish(new ChangeScreenshotOverlayStateMessage(this, OverlayState.show, this));
            }
        }

        public void ReciveScreenshot(string base64)
        {
            // Overwrites any earlier capture; ScreenshotVisualEffectsDone and HandleCurrentState
            // both read this latest value.
            encodedScreenshot = base64;
        }

        public void EnableScreenshotting()
        {
            screenshottingEnabled = true;
        }

        public void ScreenshotVisualEffectsDone()
        {
            // The popup receives the base64 image as its Content and decodes it for the preview.
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(FacebookShareNotification), new NotificationButton[]{}, new StandardNotificationData{ Content = encodedScreenshot })));
        }

        protected override void DeInitializeSelf()
        {
        }

        protected override void InitializeSelf()
        {
            screenshottingEnabled = true;
            IsInitializedSelf = true;
        }

        private void HandleLoginResult(IResult result)
        {
            if (result == null) return;

            // On error an alert is shown, and the pending state is left as it was. A cancelled
            // login or an empty raw result does nothing at all.
            if (!string.IsNullOrEmpty(result.Error))
            {
                ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(StandardNotification), new NotificationButton[] { new NotificationButton(Loca.Get("alert_button_ok"), null, NotificationButtonType.Blue) }, new StandardNotificationData{ Title = Loca.Get("general_error"), Content = Loca.Get("label_facebookerror"), Icon = "fehlt" })));
            }
            else if (!result.Cancelled && !string.IsNullOrEmpty(result.RawResult))
            {
                var res = result as LoginResult;
                // The token is cached so that OnInitComplete can skip login on later requests
                // while FB.IsLoggedIn holds.
                _ctoken = res.AccessToken.TokenString;
                HandleCurrentState();
            }
        }

        private void HandleCurrentState()
        {
            switch (currentState)
            {
                case State.Share:
                    // The entry expires ten minutes from now and carries a hash of the image from
                    // ScreenshotUtil.GetHash, which mixes in the user id.
                    var screenshot = new CachedScreenshot
                                         {
                                             Expires = System.DateTime.Now.AddMinutes(10),
                                             Token = _ctoken,
                                             EncodedScreenshot = encodedScreenshot,
                                             ShareText = this.ShareText,
                                             Hash = ScreenshotUtil.GetHash(encodedScreenshot)
                                         };
                    UploadScreenshot(screenshot, false);
                    break;
                case State.Like:
                    var command = new LikeFacebookPageCommand(_ctoken, this);
                    command.Execute();
                    break;
            }
            // Resetting after dispatch means a later call with no new request does nothing.
            currentState = State.None;
        }

        private void UploadScreenshot(CachedScreenshot screenshot, bool useCache = true)
        {
            // Expired entries are dropped without a message; the one built in HandleCurrentState
            // is fresh, so it passes.
            if (screenshot.Expires > System.DateTime.Now)
            {
                var command = new UploadFacebookScreenshotCommand(screenshot.Token, screenshot.EncodedScreenshot, screenshot.ShareText, screenshot.Hash);
                command.Execute();
            }
        }

        public void LikeFacebookPageOnComplete()
        {
            // Stores the flag that ShowLike checks, so the like popup stops appearing.
            PlayerPrefs.SetInt(PlayerPrefsDisableLikeKey, 1);
        }

        private void OnInitComplete()
        {
            // Login is requested when either the SDK session or the cached token is missing.
            if (!FB.IsLoggedIn || _ctoken == null)
            {
                FB.LogInWithPublishPermissions(new List<string> { "publish_actions" }, HandleLoginResult);
            }
            else
            {
                HandleCurrentState();
            }            
        }

        private void UploadFacebookScreenshotOnComplete(JToken response) 
        {
        }

        private enum State { Share, Like, None }

        private string _ctoken;
        private State currentState;
        private string encodedScreenshot;
        private bool screenshottingEnabled;

        private IEnumerator AssyncUpdateBalance()
        {
            yield return new WaitForSeconds(10);
        }
    }
}
