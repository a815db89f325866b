namespace Customer.Model
{
    /// <summary>
    /// The customer's base record in CustomerEntry.
    /// </summary>
    public class CustomerBase
    {
    }
}
