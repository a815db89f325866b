/*
 * Carries a car's card-payment flag and its per-kilometre and per-minute prices.
 */
namespace Customer.Model
{
    public class CarPreferences
    {
        public bool CanPayByCard { get; set; }
        public double PricePerKm { get; set; }
        public double PricePerMinute { get; set; }
    }
}
