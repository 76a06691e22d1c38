/*
 * Static helpers around the Tune SDK. Track initializes the SDK, flags an existing user once per
 * device through a PlayerPrefs key, sets debug mode by build type, sets the user id and measures a
 * session. TrackEvent turns an Events value into an SDK event. ResumeFromBackground measures a
 * session again. Track is the only method here that calls Init. Every method catches all
 * exceptions, so tracking failures never reach callers.
 */
using System;
using UnityEngine;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.User;

namespace GalsaNia.Quatatia.Payment.Store
{
    public class MobileAppTrackingManager : MonoBehaviour
    {
        /// <summary>
        /// Names of the events TrackEvent can send. Each maps to a fixed SDK event name.
        /// </summary>
        public enum Events
        {
            LevelUp,
            Payment,
            TutorialDone
        }

        private const string AdvertiserId = "YOUR_ADVERTISER_ID";
        private const string ConversionKey = "YOUR_CONVERSION_KEY";

        public static void Track(bool userExist = false)
        {
            // SetExistingUser runs at most on the first Track on a device. Later calls skip it
            // even when userExist is true, because the key is already stored.
            try
            {
                // Init the SDK
                TuneSDK.Tune.Init(AdvertiserId, ConversionKey);

                // check if the user was tracked before
                if (!PlayerPrefs.HasKey("trackedByMAT"))
                {
                    // Set Existing User
                    if (userExist) TuneSDK.Tune.SetExistingUser(true);

                    // mark as tracked
                    PlayerPrefs.SetInt("trackedByMAT", 1);
                }

                // Enable debugging in debug builds
                if (Debug.isDebugBuild)
                {
                    Debug.Log("MAT Debug Start");
                    TuneSDK.Tune.SetDebugMode(true);
                }
                else
                {
                    TuneSDK.Tune.SetDebugMode(false);
                }

                // If no user is loaded yet, this throws. The exception is caught and
                // MeasureSession is skipped for that call.
                TuneSDK.Tune.SetUserId(ServiceLocator.Instance.GetService<IUserManager>().User.PaymentId.ToString());

                // .. for session start reports
                TuneSDK.Tune.MeasureSession();
            }
            catch (Exception)
            {
                // catching can be helpful while testing the SDK
            }
        }

        /// <summary>
        /// LevelUp expects an int in args[0], Payment expects a UnityEngine.Purchasing.Product, and
        /// TutorialDone needs no arguments. A missing or mistyped argument throws and is swallowed,
        /// so no event is measured.
        /// </summary>
        public static void TrackEvent(Events eventName, params object[] args)
        {
            try
            {
                var action = new TuneSDK.TuneEvent();

                switch (eventName)
                {
                    case Events.LevelUp:
                        action.name = "level_achieved";
                        action.level = (int) args[0];
                        break;

                    case Events.Payment:
                        var product = (UnityEngine.Purchasing.Product) args[0];
                        var item = new TuneSDK.TuneItem
                        {
                            name = product.definition.id
                        };

                        action.name = "purchase";
                        // localizedPrice is a decimal, so it is converted to double for revenue.
                        action.revenue = (double) product.metadata.localizedPrice;
                        action.currencyCode = product.metadata.isoCurrencyCode;
                        action.eventItems = new[] { item };
                        action.receipt = product.receipt;
                        break;

                    case Events.TutorialDone:
						action.name = "tutorial_complete";
                        break;
                }

                TuneSDK.Tune.MeasureEvent(action);
            }
            catch (Exception)
            {
                // catching can be helpful while testing the SDK
            }
        }

        public static void ResumeFromBackground()
        {
            try
            {
                // A session is measured only in non-debug builds and only once a user exists.
                if (!Debug.isDebugBuild && ServiceLocator.Instance.GetService<IUserManager>().User != null)
                {
                    TuneSDK.Tune.MeasureSession();
                }
            }
            catch (Exception)
            {
                // catching can be helpful while testing the SDK
            }
        }
    }
}
