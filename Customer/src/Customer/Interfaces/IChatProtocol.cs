/*
 * Callback contract through which incoming chat text reaches a listener.
 */
namespace Customer.Interfaces
{
    public interface IChatProtocol
    {
        void MessageReceived(string receivedMessage);
    }
}
