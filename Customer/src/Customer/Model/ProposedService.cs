namespace Customer.Model
{
    /// <summary>
    /// This is only a ViewModel helper. 
    /// It encapsulates data and properties used to display the proposed car estimate to the customer.
    /// </summary>
    public class ProposedService
    {
        /// <summary>
        /// Holds a car's arrival estimate and starting distance for display only; never sent to the
        /// server.
        /// </summary>
        public int CarEta { get; set; }
        public int CarInitialDistance { get; set; }
        public GpsCoordinates CarCoords { get; set; }
    }
}
