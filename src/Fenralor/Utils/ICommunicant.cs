/*
 * Lets an object be handed an IEventDispatcher to use as its communication channel.
 */
namespace Fenralor.Utils
{
    public interface ICommunicant
    {
        void RegisterCommunicationChannel(IEventDispatcher communicationChannel);
    }
}
