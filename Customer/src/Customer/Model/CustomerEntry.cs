/*
 * Pairs a customer's base record with that customer's preferences.
 */
namespace Customer.Model
{
    public class CustomerEntry
    {
        public CustomerBase Base { get; set; }
        public CustomerPreferences Preferences { get; set; }
    }
}
