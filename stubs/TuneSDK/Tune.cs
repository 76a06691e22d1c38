// Stands in for the TUNE (MobileAppTracking) SDK: calls are recorded in memory, nothing is sent.
using System;
using System.Collections.Generic;

namespace TuneSDK
{
    public static class Tune
    {
        /// <summary>Every call the game made, oldest first.</summary>
        public static readonly List<TuneCall> Calls = new List<TuneCall>();

        private static string _tuneId;

        public static string AdvertiserId { get; private set; }
        public static string UserId { get; private set; }
        public static bool ExistingUser { get; private set; }
        public static bool DebugMode { get; private set; }

        /// <summary>A later Init keeps the install's TUNE id.</summary>
        public static void Init(string advertiserId, string conversionKey)
        {
            Record("Init", advertiserId);
            AdvertiserId = advertiserId;
            if (_tuneId == null)
            {
                _tuneId = Guid.NewGuid().ToString();
            }
        }

        public static void SetExistingUser(bool existingUser)
        {
            Record("SetExistingUser", existingUser);
            ExistingUser = existingUser;
        }

        public static void SetDebugMode(bool debugMode)
        {
            Record("SetDebugMode", debugMode);
            DebugMode = debugMode;
        }

        public static void SetUserId(string userId)
        {
            Record("SetUserId", userId);
            UserId = userId;
        }

        public static void MeasureSession()
        {
            Record("MeasureSession");
        }

        public static void MeasureEvent(TuneEvent tuneEvent)
        {
            Record("MeasureEvent", tuneEvent);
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

        private static void Record(string method, params object[] arguments)
        {
            Calls.Add(new TuneCall(method, arguments));
        }
    }

    public class TuneCall
    {
        public TuneCall(string method, object[] arguments)
        {
            Method = method;
            Arguments = arguments;
        }

        public string Method { get; private set; }
        public object[] Arguments { get; private set; }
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
