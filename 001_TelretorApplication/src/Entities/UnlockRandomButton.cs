using UnityEngine;
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    /// <summary>
    /// The store's unlock button (for coins or for a video). A disabled one still takes clicks, so
    /// the store can refuse them with a shake; only its look changes.
    /// </summary>
    [RequireComponent(typeof(AdButton))]
    public class UnlockRandomButton : Button
    {
        [Header("UnlockRandomButton References")]
        public Node background;
        public Text price;

        [Header("UnlockRandomButton Colors")]
        public Color colorEnabled;
        public Color colorDisabled;

        public bool isEnabled;

        public virtual void SetEnabled(bool isEnabled)
        {
            this.isEnabled = isEnabled;
            background.SetColor(isEnabled ? colorEnabled : colorDisabled);
        }

        public virtual void SetPrice(int price)
        {
            this.price.SetText(price.ToString());
        }

        public virtual void ShakeButton()
        {
            GetComponent<AdButton>().Shake();
        }
    }
}
