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
        /// The stand-in phone is always online.
        /// </summary>
        public static Type Status()
        {
            return Type.Available;
        }
    }
}
