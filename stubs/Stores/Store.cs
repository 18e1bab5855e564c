// Stand-in for the app store's purchase service, namespace Stores: not the store. Nothing is paid unless a test's own call says so.
using System.Collections.Generic;
using UnityEngine.Events;

namespace Stores
{
    /// <summary>The store answers unpaid; only a test's own call to SetPaid makes a product paid.</summary>
    public static class Store
    {
        private static readonly HashSet<string> _paid = new HashSet<string>();

        /// <summary>Test part: the player has paid for the product.</summary>
        public static void SetPaid(string productId) { _paid.Add(productId); }

        public static void Reset() { _paid.Clear(); }

        /// <summary>Asks the store to sell the product; the answer says whether it was paid.</summary>
        public static void Purchase(string productId, UnityAction<bool> onAnswered)
        {
            onAnswered(_paid.Contains(productId));
        }
    }
}
