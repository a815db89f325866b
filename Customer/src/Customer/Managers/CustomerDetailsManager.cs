/*
 * Keeps the current customer's details in memory and stores them as JSON in a persisted setting
 * named DBNative.NATIVE_CUSTOMER_DETAILS_FIELD. The constructor loads any saved copy once, and
 * UpdateCustomer replaces the in-memory object and writes it back under the same name.
 */
using Xamarin.Forms;
using Newtonsoft.Json;
using Customer.Model;
using Customer.Interfaces;
using Customer.Model.DataBase;

namespace Customer.Managers
{
    public class CustomerDetailsManager : ICustomerDetailsManager
    {
        private IPersistenceManager _persistenceManager { get; set; }

        public CustomerDetails CurrentCustomer
        {
            get { return _currentCustomerDetails; }
        }

        public bool IsConfigured
        {
            // True only when name, phone and email are all non-empty; no other field is checked.
            get { return !string.IsNullOrEmpty(_currentCustomerDetails.Name) && !string.IsNullOrEmpty(_currentCustomerDetails.PhoneNumber) && !string.IsNullOrEmpty(_currentCustomerDetails.Email); }
        }

        /// <summary>
        /// Starts as an empty CustomerDetails, so CurrentCustomer has an object before anything has
        /// been saved.
        /// </summary>
        private CustomerDetails _currentCustomerDetails = new CustomerDetails();

        public CustomerDetailsManager()
        {
            _persistenceManager = DependencyService.Get<IPersistenceManager>();
            DBPersistence customerDetailsDB = _persistenceManager.SettingByName(DBNative.NATIVE_CUSTOMER_DETAILS_FIELD);
            if (customerDetailsDB != null)
            {
                _currentCustomerDetails = JsonConvert.DeserializeObject<CustomerDetails>(customerDetailsDB.Value);
            }
        }

        public void UpdateCustomer(CustomerDetails updatedCustomer)
        {
            // The passed object itself becomes current, so later changes the caller makes to it
            // show through CurrentCustomer but reach storage only on the next UpdateCustomer.
            _currentCustomerDetails = updatedCustomer;

            string newCustomer = JsonConvert.SerializeObject(_currentCustomerDetails);
            DBPersistence customerDb = new DBPersistence()
            {
                Name = DBNative.NATIVE_CUSTOMER_DETAILS_FIELD,
                Value = newCustomer
            };
            _persistenceManager.UpdateSetting(customerDb);
        }
    }
}
