/*
 * Status reply carrying one address resolved for a location.
 */
namespace Customer.Model.ExchangedMessages
{
    public class AddressByLocationResponse : StatusResponse
    {
        //session-going-to-customer => app
        public MyAddress Address { get; set; }
    }
}
