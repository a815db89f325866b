/*
 * Describes a stored payment card by identifier and last four digits, and formats an expiration
 * date: month 3 with year 27 gives "03/27".
 */
namespace Customer.Model
{
    public class Card
    {
        public string CardIdentifier { get; set; }
        public string ApplicationName { get; set; }
        public string CardLast4Digits { get; set; }


        public static string ComposeExpirationDate(int expirationMonth, int expirationYear)
        {
            return expirationMonth.ToString("00") + "/" + expirationYear.ToString("00");
        }
    }
}
