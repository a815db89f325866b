/*
 * Status reply telling whether a location counts as national.
 */
namespace Customer.Model.ExchangedMessages
{
    public class NationalLocationResponse : StatusResponse
    {
        public bool IsNationalLocation { get; set; }
    }
}
