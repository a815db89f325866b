/*
 * Order request from the app, carrying device and app details, order time, customer, pickup
 * address and the requested service with its destination.
 */
using System;

namespace Customer.Model.ExchangedMessages
{
    public class NewOrderRequest
    {
        public string AppVer { get; set; }

        public string DevicePlatform { get; set; }

        public string DeviceId { get; set; }

        public string DeviceNotificationId { get; set; }

        public DateTime OrderTime { get; set; }

        //session-from-customer
        public CustomerDetails Customer { get; set; }
        public MyAddress PickupAddress { get; set; }
        public RequestedService Service { get; set; }

        public bool CanPayByCard { get; set; }
        /// <summary>
        /// Starts as true and stays so unless the sender clears it.
        /// </summary>
        public bool SupportsWaves { get; set; } = true;

        public string Token { get; set; }
    }

    public class RequestedService
    {
        /// <summary>
        /// Service type is "standard" unless set otherwise.
        /// </summary>
        public string ServiceType { get; set; } = "standard";
        public string Destination { get; set; }
    }

}
