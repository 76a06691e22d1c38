// Stands in for Unity Analytics: events are recorded in memory, nothing is sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>Every event the game reported, oldest first.</summary>
        public static readonly List<AnalyticsRecord> Recorded = new List<AnalyticsRecord>();

        /// <summary>The user id that later events are reported under.</summary>
        public static string UserId { get; private set; }

        public static void SetUserId(string userId)
        {
            UserId = userId;
        }

        public static void Transaction(string productId, decimal amount, string currency)
        {
            Recorded.Add(new AnalyticsRecord("transaction", UserId, new Dictionary<string, object>
            {
                { "productId", productId },
                { "amount", amount },
                { "currency", currency }
            }));
        }
    }

    public class AnalyticsRecord
    {
        public AnalyticsRecord(string name, string userId, Dictionary<string, object> parameters)
        {
            Name = name;
            UserId = userId;
            Parameters = parameters;
        }

        public string Name { get; private set; }
        public string UserId { get; private set; }
        public Dictionary<string, object> Parameters { get; private set; }
    }
}
