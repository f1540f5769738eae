namespace Fenralor.Utils.Flow
{
    /// <summary>
    /// Constants used by Flow.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The classification in the debug log for services under Flow.
        /// </summary>
        public const string FLOW_CLASSIFICATION = "FLOW";
    }
}
