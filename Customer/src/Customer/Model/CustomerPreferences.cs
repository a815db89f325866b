/*
 * Holds a customer's preferred language and the promotion and smoking flags.
 */
namespace Customer.Model
{
    public class CustomerPreferences
    {
        public string PreferedLanguage { get; set; }
        public bool AllowPromotions { get; set; }
        public bool IsSmoker { get; set; }
    }
}
