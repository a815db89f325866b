/*
 * String constants naming the cash and card payment methods.
 */
namespace Customer.Model
{
    public static class PaymentMethods
    {
        public const string PAYMENT_CASH = "cash";
        public const string PAYMENT_CARD = "card";
    }
}
