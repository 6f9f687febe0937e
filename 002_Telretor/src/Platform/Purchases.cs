using System;
using System.Collections.Generic;
using Store = global::Billing.Store;

namespace Telretor.Platform
{
    /// <summary>
    /// In-app purchases through the billing store. The store answers by message to the object that
    /// holds `Events`, which raises them as the `Purchase*` and `Restore*` events (short product ids,
    /// without the "bundle." prefix); those events fill `purchases` and answer the pending callback.
    /// </summary>
    public static class Purchases
    {
        public enum Result
        {
            Purchase,
            Error
        }

        public class PurchaseData
        {
            public string id;
            public string price;
        }

        /// <summary>
        /// The store's products with their prices, filled once the store answers.
        /// </summary>
        public static List<PurchaseData> purchases = new List<PurchaseData>();

        /// <summary>
        /// One pending callback of each kind: a new request replaces the previous one.
        /// </summary>
        private static Action<Result> purchaseAction;
        private static Action<Result, string> restoreAction;

        public static void Initialize()
        {
            Subscribe();

            Store.Connect(Settings.GetApplicationBundle(), UnityEngine.Object.FindObjectOfType<Events>().name);
        }

        private static void Subscribe()
        {
            Events.PurchaseAvailable += OnPurchaseAvailable;
            Events.PurchaseSucceed += OnPurchaseSucceed;
            Events.PurchaseFailed += OnPurchaseFailed;
            Events.RestoreSucceed += OnRestoreSucceed;
            Events.RestoreFailed += OnRestoreFailed;
        }

        public static void Purchase(string id, Action<Result> action)
        {
            purchaseAction = action;

            Store.Buy(Settings.GetApplicationBundle() + "." + id);
        }

        /// <summary>
        /// The callback gets (Purchase, id) for each restored product, or (Error, null) when none.
        /// </summary>
        public static void Restore(Action<Result, string> action)
        {
            restoreAction = action;

            Store.Restore(Settings.GetApplicationBundle());
        }

        private static void OnPurchaseAvailable(string id, string title, string price)
        {
            purchases.RemoveAll(data => data.id == id);
            purchases.Add(new PurchaseData { id = id, price = price });
        }

        private static void OnPurchaseSucceed()
        {
            var action = purchaseAction;
            purchaseAction = null;
            if (action != null) action(Result.Purchase);
        }

        private static void OnPurchaseFailed()
        {
            var action = purchaseAction;
            purchaseAction = null;
            if (action != null) action(Result.Error);
        }

        private static void OnRestoreSucceed(string id)
        {
            if (restoreAction != null) restoreAction(Result.Purchase, id);
        }

        private static void OnRestoreFailed()
        {
            var action = restoreAction;
            restoreAction = null;
            if (action != null) action(Result.Error, null);
        }
    }
}
