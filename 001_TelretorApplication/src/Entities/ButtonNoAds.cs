/*
 * Shows the store price of the "noads" purchase on a tinted button, and deactivates the button
 * when no purchase entry supplies that price.
 */
using Telretor.Entities;
using Telretor.Platform;

namespace Telretor.Application.Entities
{
    public class ButtonNoAds : ButtonTint
    {
        public Text cost;

        private string costString = "";

        protected override void OnEnable()
        {
            base.OnEnable();
            // Every entry is scanned. If several entries share the id, the last one's price is
            // kept.
            foreach (Purchases.PurchaseData data in Purchases.purchases)
            {
                if (data.id == "noads")
                {
                    costString = data.price;
                }
            }

            // A price was found only if the scan overwrote the initial value.
            if (costString != "")
            {
                cost.SetData(costString);
            }
            else
            {
                this.Deactivate();
            }
        }
    }
}
