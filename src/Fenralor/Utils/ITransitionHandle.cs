using System;

namespace Fenralor.Utils
{
    /// <summary>
    /// Handles the starting and ending a transition, and conditions around it
    /// </summary>
    public interface ITransitionHandle
    {

        /// <summary>
        /// Acts like a callback to be called just before the this handle advances into the transition's routine
        /// </summary>
        event Action Ended;

        /// <summary>
        /// Raised when the handle is skipped, so the outro can cut short.
        /// </summary>
        event Action Skipped;

        /// <summary>
        /// Raised once switching is permitted, letting waiting routines proceed.
        /// </summary>
        event Action AllowedToSwitch;

        /// <summary>
        /// Gets the channel.
        /// </summary>
        /// <value>The channel.</value>
        TransitionChannel Channel { get; }

        /// <summary>
        /// Returns true if this handle has been started
        /// </summary>
        bool IsStarted { get; } 

        /// <summary>
        /// Returns true if this handle has ended
        /// </summary>
        bool IsEnded { get; }

        /// <summary>
        /// Returns true if this handle has been skipped
        /// </summary>
        bool IsSkipped { get; }

        /// <summary>
        /// True once AllowSwitch has been called for this handle.
        /// </summary>
        bool IsSwitchAllowed { get; }

        /// <summary>
        /// Starts the routine for this transition, after it checks that it is allowed to
        /// </summary>
        void Start();


        /// <summary>
        /// Marks the point at which the transition may switch and raises AllowedToSwitch.
        /// </summary>
        void AllowSwitch();

        /// <summary>
        /// Sets the skip flag to true, the outro will check this
        /// </summary>
        void Skip();
    }
}
