/*
 * Callback contract that receives each trip status change during an order.
 */
using Customer.Model;

namespace Customer.Interfaces
{
    public interface IDataCommunicationTripStatusProtocol
    {
        void InOrderTripStatusChanged(EnumTripStatus enumTripStatus);
    }
}
