/*
 * Contract for card payments: the stored cards and the default card, adding, removing and changing
 * the default card, paying, and checking the payment server status.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Customer.Model;
using Customer.Model.ExchangedMessages;

namespace Customer.Interfaces
{
    public interface IPaymentManager
    {
        List<Card> AvailableCards { get; }
        Card DefaultCard { get; }

        Task<bool> UpdateDefaultCardAsync(Card defaultCard);

        /// <summary>
        /// Besides the card and holder data, adding a card passes the device's screen size, time
        /// zone and IP address.
        /// </summary>
        Task<bool> AddCardAsync(string cardNumber, string cardHolderName, string holderEmail, string holderPhone, string holderIdentifier, int expirationMonth, int expirationYear, string cardCvv,
            int deviceScreenHeight, int deviceScreenWidth, int deviceTimeZone, string deviceIp);

        /// <summary>
        /// The result pairs a success flag with an error message.
        /// </summary>
        Task<(bool Success, string ErrorMessage)> PayAsync(PaymentRequest payRequest);

        Task<bool> RemoveCardAsync(string cardIdentifier);

        Task<bool> RetrievePaymentServerStatusAsync();

        Task<bool> RemovePaymentMethodAsync(string cardIdentifier, string deviceIdentifier);
    }
}
