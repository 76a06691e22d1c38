// Stands in for Unity Analytics: events are taken and dropped, nothing is sent.
namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void SetUserId(string userId)
        {
        }

        public static void Transaction(string productId, decimal amount, string currency)
        {
        }
    }
}
