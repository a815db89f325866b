/*
 * Server reply with the total number of cars online.
 */
namespace Customer.Model.ExchangedMessages
{
    public class CarsTotalOnlineResponse
    {
        //server=>app
        public int CarsCount { get; set; }
    }
}
