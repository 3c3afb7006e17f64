// Stand-in for Unity Analytics (UnityEngine.Analytics): each event or transaction is printed, nothing is sent.
using System.Globalization;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName) => Debug.Log("Analytics: event " + customEventName);

        public static void Transaction(string productId, decimal amount, string currency) =>
            Debug.Log("Analytics: transaction " + productId + " " + amount.ToString(CultureInfo.InvariantCulture) + " " + currency);
    }
}
