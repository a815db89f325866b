/*
 * Holds the app's current trip: status, pickup and destination, payment method, proposed and
 * assigned cars, order identifier and timestamps. A new trip starts with no order, a "city"
 * destination type and cash payment.
 */
using System;
using System.Collections.Generic;

namespace Customer.Model
{
    public class Trip
    {
        public EnumTripStatus TripStatus { get; set; }
        public MyAddress PickupAddress { get; set; }
        public MyAddress Destination { get; set; } = new MyAddress();
        public string DestinationType { get; set; }

        public string PaymentMethod { get; set; }
        public List<Car> ProposedCars { get; internal set; }
        public bool IsNationalLocation { get; set; }
        public Car AssignedCar { get; set; }
        public string OrderIdentifier { get; set; }
        public DateTime OrderAcceptedEntryDate { get; set; }
        public DateTime ProposedCarsEntryDate { get; set; }


        public Trip()
        {
            ProposedCars = new List<Car>();
            TripStatus = EnumTripStatus.NoOrder;
            DestinationType = "city";
            PaymentMethod = "cash";
        }


        /// <summary>
        /// Only the order fields go back to their initial values, with both dates at
        /// DateTime.MinValue. Addresses, destination type, payment method and the national flag are
        /// kept.
        /// </summary>
        public void Reset()
        {
            ProposedCarsEntryDate = DateTime.MinValue;
            OrderAcceptedEntryDate = DateTime.MinValue;
            OrderIdentifier = "";
            AssignedCar = null;
            ProposedCars = new List<Car>();
            TripStatus = EnumTripStatus.NoOrder;
        }
    }
}
