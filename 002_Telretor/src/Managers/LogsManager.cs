namespace Telretor.Managers
{
    /// <summary>
    /// Manager who controls all you logs
    /// </summary>
    public static class LogsManager
    {
        /// <summary>
        /// Method which initializes LogsManager
        /// </summary>
        public static void Initialize() { }

        /// <summary>
        /// Static class for defining logs formats
        /// </summary>
        public static class Format
        {
            /// <summary>
            /// Warning string which will use by unity debuger
            /// </summary>
            /// <returns>Warning log format</returns>
            public static string Warning() { return "<color=#ffa500ff>Telretor <b>•</b></color>"; }

            /// <summary>
            /// Info string which will use by unity debuger
            /// </summary>
            /// <returns>Info log format</returns>
            public static string Info() { return "<color=#4d90fe>Telretor <b>•</b></color>"; }
        }
    }
}
