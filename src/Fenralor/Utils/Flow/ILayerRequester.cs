namespace Fenralor.Utils.Flow
{
    /// <summary>
    /// Declares that a service can make requests on a <see cref="FlowLayerStack"/>.
    /// </summary>
    public interface ILayerRequester
    {
        /// <summary>
        /// Called to hand over the stack this requester will make requests on.
        /// </summary>
        void RegisterFlowLayerStack(FlowLayerStack flowLayerStack);
    }
}
