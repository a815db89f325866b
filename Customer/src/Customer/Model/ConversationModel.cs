using System;

namespace Customer.Model
{
    /// <summary>
    /// One chat line of the order's conversation, from the driver or from the customer.
    /// </summary>
    public class ConversationModel
    {
        public const string DriverType = "driver";
        public const string CustomerType = "customer";

        public string Type { get; set; }
        public DateTime Time { get; set; }
        public string Message { get; set; }
        public string Photo { get; set; }
        public string Name { get; set; }
    }
}
