// Stands in for the TUNE (MobileAppTracking) SDK: calls are taken and dropped, nothing is sent; Init makes the install's TUNE id.
using System;

namespace TuneSDK
{
    public static class Tune
    {
        private static string _tuneId;

        /// <summary>A later Init keeps the install's TUNE id.</summary>
        public static void Init(string advertiserId, string conversionKey)
        {
            if (_tuneId == null)
            {
                _tuneId = Guid.NewGuid().ToString();
            }
        }

        public static void SetExistingUser(bool existingUser)
        {
        }

        public static void SetDebugMode(bool debugMode)
        {
        }

        public static void SetUserId(string userId)
        {
        }

        public static void MeasureSession()
        {
        }

        public static void MeasureEvent(TuneEvent tuneEvent)
        {
        }

        /// <summary>The push token; null, as no device registered for pushes.</summary>
        public static string GetDeviceToken()
        {
            return null;
        }

        /// <summary>The install's id, made by the first Init; null before it.</summary>
        public static string GetTuneId()
        {
            return _tuneId;
        }
    }

    public class TuneEvent
    {
        public string name;
        public int? level;
        public double? revenue;
        public string currencyCode;
        public TuneItem[] eventItems;
        public string receipt;
    }

    public class TuneItem
    {
        public string name;
    }
}
