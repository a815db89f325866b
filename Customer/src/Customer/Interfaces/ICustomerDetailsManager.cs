/*
 * Contract holding the current customer, a flag for whether it is configured, and a method that
 * replaces it.
 */
using Customer.Model;

namespace Customer.Interfaces
{
    public interface ICustomerDetailsManager
    {
        bool IsConfigured { get; }
        CustomerDetails CurrentCustomer { get; }

        void UpdateCustomer(CustomerDetails updatedCustomer);
    }
}
