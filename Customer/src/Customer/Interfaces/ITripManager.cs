/*
 * Holds two contracts. ITripManager moves the current trip through its stages, from taxi search to
 * boarding or cancellation. ITripStatusProtocol is the listener set on its TripStatusProtocol
 * property to receive status changes.
 */
using Customer.Model;
using Customer.Model.ExchangedMessages;
using System.Threading.Tasks;

namespace Customer.Interfaces
{
    public interface ITripStatusProtocol
    {
        void TripStatusChanged(EnumTripStatus updatedTripStatus);
    }

    public interface ITripManager
    {
        Trip CurrentTrip { get; }
        bool IsOrderCanceledByClient { get; set; }
        ITripStatusProtocol TripStatusProtocol { get; set; }

        Task SearchTaxi(string serviceType);

        Task CancelTaxiSearch();

        Task ResetStatusToIdle();

        Task AcceptTaxi(Car acceptedDriver);

        Task RejectTaxi();

        Task TaxiArrived();

        Task BoardTaxi();

        Task ResumeOrder(ResumeOrderResponse resumedTrip);

        Task DriverCanceled();

        Task CustomerCanceled();

        Task SearchDestination();
    }
}
