/*
 * Holds only public fields and no logic: Platform.Settings.Initialize fills them from its JSON,
 * and other code reads them. Because Platform.Settings derives from this class, it can name
 * Settings and Development directly as inherited nested types.
 */
using System;

namespace Telretor.Platform
{
    /// <summary>
    /// The shapes of the platform settings; Platform.Settings holds their values.
    /// </summary>
    public abstract class Structure
    {
        public class Settings
        {
            /// <summary>
            /// Disable is the zero value, so a Display whose display field is never set counts as
            /// disabled; BannerDisplaySettings below works the same way.
            /// </summary>
            public enum DisplaySettings
            {
                Disable,
                Display
            }

            public enum BannerDisplaySettings
            {
                Disable,
                Static,
                StaticMenu,
                StaticGame,
                Dynamic
            }

            public class Display
            {
                public DisplaySettings display;
            }

            public class Interstitial : Display
            {
                public int frequency;
                public int time;
            }

            public class Square : Display
            {
                public int frequency;
            }

            public class Media
            {
                public string facebook;
                public string instagram;
                public string twitter;
            }

            public class Banner
            {
                public BannerDisplaySettings display;
            }

            public bool musicEnabledDefault;
            /// <summary>
            /// Publisher.Type has the single member Telbetor, which is its zero value, so a
            /// publisher that is never set reads as Telbetor.
            /// </summary>
            public Platform.Settings.Publisher.Type publisher;
            public Media media;
            public Platform.Provider.Type provider;
            public Interstitial interstitial;
            public Display promotion;
            public Banner banner;
            public Square square;
            public Display incentivized;
        }

        public class Development
        {
            public bool hideElementsInHierarchy;
            public bool hideElementsInGroups;
            public bool clearStorage;
        }
    }
}
