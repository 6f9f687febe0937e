/*
 * Each method hands a page address from the settings to Application.OpenURL and then raises the
 * matching Telretor event.
 */
using UnityEngine;

namespace Telretor.Platform
{
    /// <summary>
    /// Opens the publisher's social pages at the addresses in `Settings.settings.media`.
    /// </summary>
    public static class Media
    {
        public static void OpenPublisherFacebook()
        {
            Application.OpenURL(Settings.settings.media.facebook);
            // The event is raised after OpenURL returns, whether or not a page actually opened.
            Events.OnFacebookOpened();
        }

        public static void OpenPublisherInstagram()
        {
            Application.OpenURL(Settings.settings.media.instagram);
            Events.OnInstagramOpened();
        }

        public static void OpenPublisherTwitter()
        {
            Application.OpenURL(Settings.settings.media.twitter);
            Events.OnTwitterOpened();
        }
    }
}
