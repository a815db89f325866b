namespace Customer.Model
{
    /// <summary>
    /// The customer's name and contacts, sent with each order.
    /// </summary>
    public class CustomerDetails
    {
        public string Name { get; set; }
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
    }
}
