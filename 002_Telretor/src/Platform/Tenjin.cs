using Install = global::Attribution.Install;

namespace Telretor.Platform
{
    /// <summary>
    /// Install attribution: connects the attribution SDK with the application's bundle.
    /// </summary>
    public static class Tenjin
    {
        public static void Initialize()
        {
            Install.Connect(Settings.GetApplicationBundle());
        }
    }
}
