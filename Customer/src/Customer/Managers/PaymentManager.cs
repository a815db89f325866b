/*
 * Manages the customer's payment cards against a payment server and a local card store. Every
 * server call goes through Call, which posts JSON to a method path on the dispatch server URL with
 * a 30-second timeout and turns any failure into null. Callers treat null or a non-zero StatusCode
 * as failure. Cards are stored locally only after the server accepts them, and on removal the
 * server is asked before the local entry is deleted.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Customer.Helpers;
using Customer.Interfaces;
using Customer.Model;
using Customer.Model.ExchangedMessages;
using Newtonsoft.Json;

namespace Customer.Managers
{
	/// <summary>
	/// The customer's cards and payments with them. The payment provider keeps each card's data;
	/// the app keeps only its identifier, type and last four digits, through the persistence
	/// manager.
	/// </summary>
	public class PaymentManager : IPaymentManager
	{
        private const string METHOD_SERVERSTATUS = "soc-payment/v1/serverstatus";
        private const string METHOD_STOREPAYMENTMETHOD = "soc-payment/v1/storepaymentmethod";
        private const string METHOD_REMOVEPAYMENTMETHOD = "soc-payment/v1/removepaymentmethod";
        private const string METHOD_PAY = "soc-payment/v1/pay";
        /// <summary>
        /// The timeout is in milliseconds, so 30000 is 30 seconds, and it applies to every payment
        /// call.
        /// </summary>
        private const int TIMEOUT_PAYMENT_MS = 30000;

        private IPersistenceManager _persistenceManager { get; set; }

        public PaymentManager()
        {
            _persistenceManager = Xamarin.Forms.DependencyService.Get<IPersistenceManager>();
        }

        public List<Card> AvailableCards => _persistenceManager.AllCardEntries();

        public Card DefaultCard => _persistenceManager.GetDefaultCard();

        /// <summary>
        /// Null, or an answer that does not parse, reads as failed.
        /// </summary>
        private static async Task<T> Call<T>(string method, object request) where T : StatusResponse
        {
            try
            {
                // A null request sends a null body, as the server status check does.
                string jsonToSend = request == null ? null : JsonConvert.SerializeObject(request);
                string responseString = await WebCallUtils.SendPostApplicationJSONAsync(ServerSettings.DispatchServerUrl, method, jsonToSend, null, TIMEOUT_PAYMENT_MS);
                return JsonConvert.DeserializeObject<T>(responseString);
            }
            catch (Exception)
            {
                // Exceptions from serializing, from the web call and from parsing all end here, so
                // callers see only null and never the error.
                return null;
            }
        }

        public Task<bool> UpdateDefaultCardAsync(Card defaultCard)
        {
            // A null card returns false without touching the store. The result is wrapped in a
            // completed task, so nothing runs asynchronously.
            return Task.FromResult(defaultCard != null && _persistenceManager.UpsertDefaultCard(defaultCard));
        }

        public async Task<bool> AddCardAsync(string cardNumber, string cardHolderName, string holderEmail, string holderPhone, string holderIdentifier, int expirationMonth, int expirationYear, string cardCvv,
            int deviceScreenHeight, int deviceScreenWidth, int deviceTimeZone, string deviceIp)
        {
            // The identifier is a fresh GUID in N format, 32 hex digits without dashes, and it is
            // sent to the server so both sides name the card the same way. A card number shorter
            // than four characters makes Substring throw before any call.
            var card = new Card
            {
                CardIdentifier = Guid.NewGuid().ToString("N"),
                ApplicationName = CardType.GetTypeFromCardNumber(cardNumber),
                CardLast4Digits = cardNumber.Substring(cardNumber.Length - 4)
            };
            var response = await Call<StorePaymentMethodResponse>(METHOD_STOREPAYMENTMETHOD, new
            {
                card.CardIdentifier,
                CardNumber = cardNumber,
                CardHolderName = cardHolderName,
                HolderEmail = holderEmail,
                HolderPhone = holderPhone,
                ExpirationDate = Card.ComposeExpirationDate(expirationMonth, expirationYear),
                CardCvv = cardCvv,
                DeviceInfo = new DeviceInfo
                {
                    DeviceIdentifier = holderIdentifier,
                    DeviceIpAddress = deviceIp,
                    DeviceScreenHeight = deviceScreenHeight,
                    DeviceScreenWidth = deviceScreenWidth,
                    DeviceTimeZone = deviceTimeZone
                }
            });
            // The card is stored locally only when the server answered with StatusCode 0. The
            // local card holds just its identifier, type and last four digits; the full number and
            // the CVV exist only in the request.
            return response != null && response.StatusCode == 0 && _persistenceManager.UpsertCard(card);
        }

        public async Task<(bool Success, string ErrorMessage)> PayAsync(PaymentRequest payRequest)
        {
            var response = await Call<PaymentResponse>(METHOD_PAY, payRequest);
            // With no answer at all, a fixed message is returned. Otherwise the server's
            // StatusMessage is passed through, on success as well.
            if (response == null)
                return (false, "Momentan nu se pot efectua plati cu cardul.");
            return (response.StatusCode == 0, response.StatusMessage);
        }

        /// <summary>
        /// Forgets the card here; a card that was the default stops being it.
        /// </summary>
        public Task<bool> RemoveCardAsync(string cardIdentifier)
        {
            var defaultCard = _persistenceManager.GetDefaultCard();
            bool removed = _persistenceManager.RemoveCardByIdentifier(cardIdentifier);
            // When the removed card was the default, the first remaining card becomes the new
            // default. With no card left, no new default is set.
            if (removed && defaultCard != null && defaultCard.CardIdentifier == cardIdentifier)
            {
                var remaining = _persistenceManager.AllCardEntries();
                if (remaining.Count > 0)
                    _persistenceManager.UpsertDefaultCard(remaining[0]);
            }
            return Task.FromResult(removed);
        }

        public async Task<bool> RetrievePaymentServerStatusAsync()
        {
            var response = await Call<PaymentServerStatusResponse>(METHOD_SERVERSTATUS, null);
            return response != null && response.StatusCode == 0;
        }

        /// <summary>
        /// The provider forgets the card first; only then is it removed here.
        /// </summary>
        public async Task<bool> RemovePaymentMethodAsync(string cardIdentifier, string deviceIdentifier)
        {
            var response = await Call<StatusResponse>(METHOD_REMOVEPAYMENTMETHOD, new RemovePaymentMethodRequest { CardIdentifier = cardIdentifier, DeviceIdentifier = deviceIdentifier });
            // The && chain runs the local removal only after the server has confirmed with
            // StatusCode 0.
            return response != null && response.StatusCode == 0 && await RemoveCardAsync(cardIdentifier);
        }
	}
}
