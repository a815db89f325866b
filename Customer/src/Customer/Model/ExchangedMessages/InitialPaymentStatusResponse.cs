/*
 * Status-only reply to the initial payment status request, with no extra fields.
 */
namespace Customer.Model.ExchangedMessages
{
    public class InitialPaymentStatusResponse : StatusResponse
    {
    }
}
