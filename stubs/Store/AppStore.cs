// Stand-in for the app store's billing: it answers unpaid. A purchase fails, a restore returns no
// product and nothing is owned; only a test's own call (Grant, internal to the tests) changes that.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("Tests")]

namespace AppStore
{
    public static class Billing
    {
        static readonly HashSet<string> owned = new HashSet<string>();

        internal static void Grant(string productId) => owned.Add(productId);
        internal static void Clear() => owned.Clear();

        public static void Purchase(string productId, Action<bool, string> done)
        {
            bool paid = owned.Contains(productId);
            Debug.Log("Store: purchase of " + productId + (paid ? " succeeded" : " failed (unpaid)"));
            Engine.RunOnMainThread(() => done(paid, productId));
        }

        public static void Restore(Action<List<string>> done)
        {
            var ids = new List<string>(owned);
            Engine.RunOnMainThread(() => done(ids));
        }

        public static bool IsOwned(string productId) => owned.Contains(productId);
    }
}
