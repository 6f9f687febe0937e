// Stand-in for the phone's billing store (in-app purchases): as the native store does, it answers by
// "OnPurchase" / "OnRestore" messages to the object that it is given. It lists its catalogue and answers
// unpaid (purchase fails, restore finds nothing) unless a test sets `paid`.
using System;
using UnityEngine;

namespace Billing
{
    public static class Store
    {
        // Only tests set this: then purchases succeed and restore finds every product.
        public static bool paid;

        // The store's catalogue by short product name; the products' full ids are "<bundle>.<name>".
        private static readonly string[][] catalogue = { new[] { "noads", "No Ads", "$2.99" } };

        private static string receiver;

        public static void Connect(string bundle, string receiverObject)
        {
            receiver = receiverObject;
            foreach (var item in catalogue)
            {
                Send("OnPurchase", "Available|" + bundle + "." + item[0] + "|" + item[1] + "|" + item[2]);
            }
        }

        public static void Buy(string productId)
        {
            Console.WriteLine("Billing: purchase " + productId + (paid ? " paid" : " failed (unpaid)"));
            Send("OnPurchase", paid ? "Succeed" : "Failed");
        }

        public static void Restore(string bundle)
        {
            Console.WriteLine("Billing: restore found " + (paid ? catalogue.Length : 0));
            if (!paid) Send("OnRestore", "Failed");
            else foreach (var item in catalogue) Send("OnRestore", "Succeed|" + bundle + "." + item[0]);
        }

        private static void Send(string method, string message)
        {
            GameObject.Find(receiver).SendMessage(method, message);
        }
    }
}
