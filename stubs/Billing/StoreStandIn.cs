// Stands in for the app store's billing (Unity IAP / Google Play / App Store): price table, purchases, restore.
using System.Collections.Generic;
using System.Globalization;

namespace Billing
{
    public static class StoreStandIn
    {
        // Set only by a test's own call: while false, every purchase is answered unpaid.
        public static bool Paying;

        private static readonly Dictionary<string, decimal> s_prices = new Dictionary<string, decimal>
        {
            { "com.pelnerix.cosmobot.starterpack", 3.99m },
            { "com.pelnerix.cosmobot.krosmozpack", 3.99m },
            { "com.pelnerix.cosmobot.adcleaner", 2.99m },
            { "com.pelnerix.cosmobot.adcleanerpromo", 1.99m },
            { "com.pelnerix.cosmobot.goldmultiplier", 2.99m },
            { "com.pelnerix.cosmobot.goldmultiplierpromo", 1.99m },
            { "com.pelnerix.cosmobot.turbolootbox", 2.99m },
            { "com.pelnerix.cosmobot.turbolootboxpromo", 1.99m },
            { "com.pelnerix.cosmobot.astrobot", 1.99m },
            { "com.pelnerix.cosmobot.astrobotpromo", 0.99m },
            { "com.pelnerix.cosmobot.licornobot", 1.99m },
            { "com.pelnerix.cosmobot.licornobotpromo", 0.99m },
            { "com.pelnerix.cosmobot.xelobot", 1.99m },
            { "com.pelnerix.cosmobot.xelobotpromo", 0.99m },
            { "com.pelnerix.cosmobot.iopbot", 1.99m },
            { "com.pelnerix.cosmobot.iopbotpromo", 0.99m },
            { "com.pelnerix.cosmobot.noxinebot", 1.99m },
            { "com.pelnerix.cosmobot.noxinebotpromo", 0.99m },
        };
        private static readonly List<string> s_paid = new List<string>();

        public static bool HasProduct(string productId)
        {
            return s_prices.ContainsKey(productId);
        }

        public static decimal Price(string productId)
        {
            return s_prices[productId];
        }

        public static string PriceText(string productId)
        {
            // This is always in dollars with two decimals and invariant digits, so 2.99m gives
            // "$2.99". A real store gives a price text in the player's own currency and format.
            return "$" + s_prices[productId].ToString("0.00", CultureInfo.InvariantCulture);
        }

        // True when paid: the purchase is then kept for restore.
        public static bool Purchase(string productId)
        {
            if (!Paying || !HasProduct(productId))
            {
                return false;
            }
            s_paid.Add(productId);
            return true;
        }

        public static List<string> Restore()
        {
            return new List<string>(s_paid);
        }
    }
}
