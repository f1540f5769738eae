namespace Fenralor.Utils.Flow
{
    /// <summary>
    /// Declares that a service is able to interact with its <see cref="FlowLayerStack"/>.
    /// </summary>
    public interface ILayerStackInteractor
    {
        /// <summary>
        /// Called to hand over the stack this service interacts with.
        /// </summary>
        void RegisterFlowLayerStack(FlowLayerStack flowLayerStack);
    }
}
