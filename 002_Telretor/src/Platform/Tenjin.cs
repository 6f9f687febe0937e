namespace Telretor.Platform
{
    /// <summary>
    /// Install attribution. The attribution SDK is absent, so there is nothing to connect.
    /// </summary>
    public static class Tenjin
    {
        public static void Initialize()
        {
        }
    }
}
