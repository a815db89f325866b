namespace Customer.Model.ExchangedMessages.PayUExchangedMessages
{
    /// <summary>
    /// The payment provider's configuration object in an authorisation response.
    /// </summary>
    public class ProviderConfiguration
    {
    }
}
