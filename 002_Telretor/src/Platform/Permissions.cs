using Consent = global::Privacy.Consent;

namespace Telretor.Platform
{
    /// <summary>
    /// The privacy-consent settings (not available on the stand-in unless a test sets it).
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
