using System.Collections;

namespace Fenralor.Utils
{
    /// <summary>
    /// Something that can perform either an intro or an outro transitions
    /// </summary>
    public interface ITransitionable
    {

        /// <summary>
        /// Declares in which transition channel this transitionable should be executed. 
        /// </summary>
        TransitionChannel Channel { get; }

        /// <summary>
        /// Called by the TransitionHandle, allowing it to manage state and utilities
        /// </summary>
        /// <returns>The intro routine.</returns>
        /// <param name="handle">Handle.</param>
        IEnumerator GetIntroRoutine(ITransitionHandle handle);
    
        /// <summary>
        /// Called by the TransitionHandle, allowing it to manage state and utilities
        /// </summary>
        /// <returns>The outro routine.</returns>
        /// <param name="handle">Handle.</param>
        IEnumerator GetOutroRoutine(ITransitionHandle handle);
    
    }
}
