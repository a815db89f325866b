using System.Collections.Generic;
using System.Threading.Tasks;
using Customer.Interfaces;
using Customer.Model;
using Customer.Model.ExchangedMessages;

namespace Customer.Managers
{
	/// <summary>
	/// The customer's cards, kept through the persistence manager, and payments with them.
	/// </summary>
	public class PaymentManager : IPaymentManager
	{
        private IPersistenceManager _persistenceManager { get; set; }

        public PaymentManager()
        {
            _persistenceManager = Xamarin.Forms.DependencyService.Get<IPersistenceManager>();
        }

        public List<Card> AvailableCards => _persistenceManager.AllCardEntries();

        public Card DefaultCard => _persistenceManager.GetDefaultCard();

        public Task<bool> UpdateDefaultCardAsync(Card defaultCard)
        {
            return Task.FromResult(defaultCard != null && _persistenceManager.UpsertDefaultCard(defaultCard));
        }

        public Task<bool> AddCardAsync(string cardNumber, string cardHolderName, string holderEmail, string holderPhone, string holderIdentifier, int expirationMonth, int expirationYear, string cardCvv,
            int deviceScreenHeight, int deviceScreenWidth, int deviceTimeZone, string deviceIp)
        {
            return Task.FromResult(false);
        }

        public Task<(bool Success, string ErrorMessage)> PayAsync(PaymentRequest payRequest)
        {
            return Task.FromResult((false, "Momentan nu se pot efectua plati cu cardul."));
        }

        /// <summary>
        /// Forgets the card here; a card that was the default stops being it.
        /// </summary>
        public Task<bool> RemoveCardAsync(string cardIdentifier)
        {
            var defaultCard = _persistenceManager.GetDefaultCard();
            bool removed = _persistenceManager.RemoveCardByIdentifier(cardIdentifier);
            if (removed && defaultCard != null && defaultCard.CardIdentifier == cardIdentifier)
            {
                var remaining = _persistenceManager.AllCardEntries();
                if (remaining.Count > 0)
                    _persistenceManager.UpsertDefaultCard(remaining[0]);
            }
            return Task.FromResult(removed);
        }

        public Task<bool> RetrievePaymentServerStatusAsync()
        {
            return Task.FromResult(false);
        }

        public Task<bool> RemovePaymentMethodAsync(string cardIdentifier, string deviceIdentifier)
        {
            return RemoveCardAsync(cardIdentifier);
        }
	}
}
