/*
 * Ends an order by its identifier, and in replies flags whether the driver cancelled it.
 */
namespace Customer.Model.ExchangedMessages
{
    public class DataOrderTerminated
    {
        //server=>app [=>car]
        //customer=>server
        public string OrderIdentifier { get; set; }
        //server=>app
        public bool WasCanceledByDriver { get; set; }
    }
}
