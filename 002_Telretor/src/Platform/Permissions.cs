using Consent = global::Privacy.Consent;

namespace Telretor.Platform
{
    /// <summary>
    /// The privacy-consent settings, where the phone's consent SDK offers them.
    /// </summary>
    public static class Permissions
    {
        public static bool IsPrivacySettingsAvailable()
        {
            return Consent.available;
        }

        public static void ShowPrivacySettings()
        {
            Consent.ShowSettings();
        }
    }
}
