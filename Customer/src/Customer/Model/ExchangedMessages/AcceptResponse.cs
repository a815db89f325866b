/*
 * Status reply to an accept, with a data connector that is created empty by default.
 */
namespace Customer.Model.ExchangedMessages
{
    public class AcceptResponse : StatusResponse
    {
        //session-going-to-customer=>app
        public DataConnector DataConnector { get; set; } = new DataConnector();
    }
}
