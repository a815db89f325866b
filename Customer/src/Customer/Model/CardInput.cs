using System;
using System.Linq;

namespace Customer.Model
{
    /// <summary>
    /// The card form's fields as typed, with the checks a card must pass before it is sent.
    /// </summary>
    public class CardInput
    {
        public string Number { get; set; }
        public string Name { get; set; }
        public string ExpirationMonth { get; set; }
        public string ExpirationYear { get; set; }
        public string CVV { get; set; }
        public string Type { get; set; }

        /// <summary>
        /// A named holder, a known card type whose number passes the Luhn check, an expiry month
        /// not yet past, and a CVV of three or four digits.
        /// </summary>
        public bool IsValid()
        {
            if (string.IsNullOrWhiteSpace(Name) || Type == null || Type == CardType.Unknown || !CardType.PassesLuhn(Number))
                return false;
            if (!int.TryParse(ExpirationMonth, out int month) || month < 1 || month > 12 || !int.TryParse(ExpirationYear, out int year))
                return false;
            var now = DateTime.Now;
            if (year < now.Year || (year == now.Year && month < now.Month))
                return false;
            return CVV != null && (CVV.Length == 3 || CVV.Length == 4) && CVV.All(char.IsDigit);
        }
    }

    /// <summary>
    /// The card network told by a card number's leading digits.
    /// </summary>
    public static class CardType
    {
        public const string Visa = "visa";
        public const string MasterCard = "mastercard";
        public const string Maestro = "maestro";
        public const string Unknown = "unknown";

        public static string GetTypeFromCardNumber(string number)
        {
            if (string.IsNullOrEmpty(number) || !number.All(char.IsDigit))
                return Unknown;
            if (number.StartsWith("4"))
                return Visa;
            if (number.Length >= 2)
            {
                int prefix2 = int.Parse(number.Substring(0, 2));
                if (prefix2 >= 51 && prefix2 <= 55)
                    return MasterCard;
                if (number.Length >= 4)
                {
                    int prefix4 = int.Parse(number.Substring(0, 4));
                    if (prefix4 >= 2221 && prefix4 <= 2720)
                        return MasterCard;
                }
                if (prefix2 == 50 || (prefix2 >= 56 && prefix2 <= 69))
                    return Maestro;
            }
            return Unknown;
        }

        /// <summary>
        /// 12 to 19 digits whose Luhn sum is a multiple of ten.
        /// </summary>
        public static bool PassesLuhn(string number)
        {
            if (string.IsNullOrEmpty(number) || number.Length < 12 || number.Length > 19 || !number.All(char.IsDigit))
                return false;
            int sum = 0;
            for (int i = 0; i < number.Length; i++)
            {
                int digit = number[number.Length - 1 - i] - '0';
                if (i % 2 == 1)
                {
                    digit *= 2;
                    if (digit > 9)
                        digit -= 9;
                }
                sum += digit;
            }
            return sum % 10 == 0;
        }
    }
}
