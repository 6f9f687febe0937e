// Stand-in for the phone's billing store (in-app purchases): lists its catalogue; answers unpaid (purchase
// fails, restore finds nothing) unless a test sets `paid`.
using System;
using System.Collections.Generic;

namespace Billing
{
    public static class Store
    {
        public class Product
        {
            public string id;
            public string title;
            public string price;
        }

        // Only tests set this: then purchases succeed and restore finds every product.
        public static bool paid;

        // The store's catalogue by short product name; the products' full ids are "<bundle>.<name>".
        private static readonly string[][] catalogue = { new[] { "noads", "No Ads", "$2.99" } };

        public static void Connect(string bundle, Action<List<Product>> onProducts)
        {
            var products = new List<Product>();
            foreach (var item in catalogue)
            {
                products.Add(new Product { id = bundle + "." + item[0], title = item[1], price = item[2] });
            }
            onProducts(products);
        }

        public static void Buy(string productId, Action<bool> onResult)
        {
            Console.WriteLine("Billing: purchase " + productId + (paid ? " paid" : " failed (unpaid)"));
            onResult(paid);
        }

        public static void Restore(string bundle, Action<List<string>> onRestored)
        {
            var restored = new List<string>();
            if (paid)
            {
                foreach (var item in catalogue) restored.Add(bundle + "." + item[0]);
            }
            Console.WriteLine("Billing: restore found " + restored.Count);
            onRestored(restored);
        }
    }
}
