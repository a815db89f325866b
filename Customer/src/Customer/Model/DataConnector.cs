/*
 * Carries a single host string, returned with accepted or resumed orders.
 */
namespace Customer.Model
{
    public class DataConnector
    {
        public string Host { get; set; }
    }
}
