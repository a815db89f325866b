/*
 * Pairs an order's identifier with its order number.
 */
namespace Customer.Model
{
    public class Order
    {
        public string OrderIdentifier { get; set; }
        public string OrderNumber { get; set; }
    }
}
