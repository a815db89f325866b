namespace Customer.Model.ExchangedMessages
{
    /// <summary>
    /// Asks the server for this device's current order.
    /// </summary>
    public class ResumeOrderRequest
    {
        //session-from-app-running
        //used to find the most recent accepted order
        public string DeviceId { get; set; }
    }
}
