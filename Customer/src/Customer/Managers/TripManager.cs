/*
 * Drives the customer's current taxi order as a state machine over CurrentTrip.TripStatus. Each
 * step calls the server through ICommunicationManager, starts or stops the order's WebSocket link
 * through IDataCommunicationManager, updates CurrentTrip, and then reports the new status to
 * TripStatusProtocol. _taskID ties a SearchTaxi call to its reply, so later actions can make a
 * pending reply stale. Both managers come from DependencyService in the constructor, so their
 * implementations must be registered before a TripManager is built.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Net.Http;
using System.Net.Http.Headers;
using Customer.Interfaces;
using Customer.Model;
using Customer.Model.ExchangedMessages;
using Customer.Model.DataBase;
using Customer.Pages;
using Customer.Helpers;

namespace Customer.Managers
{
    public class TripManager: ITripManager
    {

        /// <summary>
        /// Regenerated by SearchTaxi, CancelTaxiSearch, AcceptTaxi and RejectTaxi; a search reply
        /// that arrives after any of these no longer matches and is ignored.
        /// </summary>
        private string _taskID { get; set; } = "";

        private ICommunicationManager _communicationManager { get; set; }
        private IDataCommunicationManager _dataCommunicationManager { get; set; }

        public Model.Trip CurrentTrip { get; private set; }

        /// <summary>
        /// Optional listener; when it is null, status changes are stored without notice.
        /// </summary>
        public ITripStatusProtocol TripStatusProtocol { get; set; }

        public bool IsOrderCanceledByClient { get; set; } = false;

        public TripManager()
        {
            this._communicationManager = DependencyService.Get<ICommunicationManager>();
            this._dataCommunicationManager = DependencyService.Get<IDataCommunicationManager>();

            this.CurrentTrip = new Trip();
        }

        /// <summary>
        /// The status is written before the listener is called, so a listener reading
        /// CurrentTrip.TripStatus sees the new value.
        /// </summary>
        private void UpdateTripStatus(EnumTripStatus newTripStatus)
        {
            this.CurrentTrip.TripStatus = newTripStatus;

            if (this.TripStatusProtocol != null)
            {
                this.TripStatusProtocol.TripStatusChanged(newTripStatus);
            }
        }


        public async Task SearchTaxi(string serviceType)
        {
            _taskID = Guid.NewGuid().ToString("N");
            UpdateTripStatus(EnumTripStatus.SearchingCar);
            this.CurrentTrip.Reset();

            //search the car
            var (response, receivedTaskID) = await _communicationManager.SearchTaxi(this.CurrentTrip.PickupAddress, this.CurrentTrip.DestinationType, serviceType, _taskID);
            // Example: a search starts with ID A, then the user cancels, which sets ID B. When the
            // reply for A arrives it differs from B, so the method returns without touching the
            // trip or the status.
            if (receivedTaskID != _taskID)
                return;

            if (response != null && response.IsValid())
            {
                this.CurrentTrip.OrderIdentifier = response.OrderIdentifier;
                this.CurrentTrip.ProposedCars = response.ProposedCars;
                this.CurrentTrip.IsNationalLocation = response.IsNationalLocation; 
                this.CurrentTrip.ProposedCarsEntryDate = DateTime.Now;
                // A single proposal goes straight to CarFound; any other count gives CarsFound.
                if (response.ProposedCars.Count == 1)
                {
                    UpdateTripStatus(EnumTripStatus.CarFound);
                }
                else
                {
                    UpdateTripStatus(EnumTripStatus.CarsFound);
                }
            }
            else
            {
                UpdateTripStatus(Model.EnumTripStatus.NoCarFound);
                // Assumes the main page is a MasterDetailPage; the not-found page is pushed
                // modally onto its detail navigation.
                await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushModalAsync(new CarNotFoundPage(serviceType));
            }
        }

        /// <summary>
        /// No server call is made; changing the ID alone makes the pending search reply stale. With
        /// no await, the method completes synchronously.
        /// </summary>
        public async Task CancelTaxiSearch()
        {
            _taskID = Guid.NewGuid().ToString("N");
            UpdateTripStatus(EnumTripStatus.NoOrder);
        }

        public async Task ResetStatusToIdle()
        {
            UpdateTripStatus(EnumTripStatus.NoOrder);
        }

        public async Task AcceptTaxi(Car acceptedCar)
        {
            _taskID = Guid.NewGuid().ToString("N");
            //use the CurrentTrip. accept the car
            this.CurrentTrip.AssignedCar = acceptedCar;
            this.CurrentTrip.OrderAcceptedEntryDate = DateTime.Now;

            string wsHostString = await _communicationManager.AcceptTaxi(this.CurrentTrip.OrderIdentifier, this.CurrentTrip.AssignedCar.CarIdentifier);
            // An empty host string means the server did not accept. The WebSocket is started
            // before the status changes, so listeners reacting to CarAssigned find the link
            // already started.
            if (wsHostString != "")
            {
                //after succesfull accepting start the websocket communication
                _dataCommunicationManager.StartWebSocketCommunication(wsHostString, this.CurrentTrip.OrderIdentifier);
                UpdateTripStatus(EnumTripStatus.CarAssigned);
            }
            else
            {
                UpdateTripStatus(EnumTripStatus.ErrorAssigningCar);
            }
        }

        public async Task RejectTaxi()
        {
            _taskID = Guid.NewGuid().ToString("N");
            //use the CurrentTrip.reject the car
            await _communicationManager.RejectTaxi(this.CurrentTrip.OrderIdentifier);
            this.CurrentTrip.Reset();
            UpdateTripStatus(EnumTripStatus.NoOrder);
        }

        public async Task TaxiArrived()
        {
            UpdateTripStatus(EnumTripStatus.CarArrived);
        }

        /// <summary>
        /// Unlike CustomerCanceled, this does not reset CurrentTrip, so its data stays until the
        /// next Reset.
        /// </summary>
        public async Task BoardTaxi()
        {
            _dataCommunicationManager.StopWebSocketCommunication();
            UpdateTripStatus(EnumTripStatus.NoOrder);
        }


        /// <summary>
        /// Rebuilds the trip from a server response instead of a search, reconnects to the host in
        /// DataConnector and goes straight to CarAssigned.
        /// </summary>
        public async Task ResumeOrder(ResumeOrderResponse resumedTrip)
        {
            this.CurrentTrip.Reset();
            this.CurrentTrip.AssignedCar = resumedTrip.AssignedCar;
            this.CurrentTrip.OrderAcceptedEntryDate = resumedTrip.OrderAcceptedEntryDate;
            this.CurrentTrip.OrderIdentifier = resumedTrip.OrderIdentifier;
            this.CurrentTrip.PickupAddress = resumedTrip.PickupAddress;

            this._dataCommunicationManager.StartWebSocketCommunication(resumedTrip.DataConnector.Host, this.CurrentTrip.OrderIdentifier);
            UpdateTripStatus(EnumTripStatus.CarAssigned);
        }

        /// <summary>
        /// The trip is kept for the DriverCanceled view, whose OK button returns to idle.
        /// </summary>
        public async Task DriverCanceled()
        {
            this._dataCommunicationManager.StopWebSocketCommunication();
            UpdateTripStatus(EnumTripStatus.DriverCanceled);
        }

        public async Task CustomerCanceled()
        {
            // The link is stopped before the server is told, and the trip is reset only after
            // CancelTaxiOrder completes; if that call throws, the status is left unchanged.
            this._dataCommunicationManager.StopWebSocketCommunication();
            //notify server
            await _communicationManager.CancelTaxiOrder(this.CurrentTrip.OrderIdentifier);
            this.CurrentTrip.Reset();
            UpdateTripStatus(EnumTripStatus.NoOrder);
        }

        public async Task SearchDestination()
        {
            UpdateTripStatus(EnumTripStatus.SearchingDestination);
        }

    }
}
