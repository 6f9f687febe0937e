namespace Telretor.Platform
{
    /// <summary>
    /// The connection state that `Ad` checks before showing or fetching.
    /// </summary>
    public static class Internet
    {
        public enum Type
        {
            None,
            Available
        }

        /// <summary>
        /// None while the phone has no connection.
        /// </summary>
        public static Type Status()
        {
            return UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable ? Type.None : Type.Available;
        }
    }
}
