namespace Fenralor.Utils
{
    /// <summary>
    /// Channel in which transitionables will be able to perform.
    /// <para>Mostly for handling overlays on top of other transitions (for instance: a loading screen)</para>
    /// </summary>
    public enum TransitionChannel
    {
        /// <summary>
        /// Transitionables with this channel should wait for other transitionables with this channel to be performed, and will therefor be executed before <see cref="Late"/> transitionables are.
        /// </summary>
        Normal = 0,

        /// <summary>
        /// Transitionables with this channel will wait for the completion of the other transition to start and will therefor be executed after <see cref="Normal"/> transitionables are.
        /// </summary>
        Late = 1,
    }
}
