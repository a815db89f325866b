namespace Customer.Model
{
    /// <summary>
    /// A taxi proposed for or assigned to an order, with its driver, estimate and prices.
    /// </summary>
    public class Car
    {
        public string CarIdentifier { get; set; }
        public string CarId { get; set; }
        public string CarModel { get; set; }
        public string CarNumber { get; set; }
        public string CompanyIdentifier { get; set; }
        public CarDriver Driver { get; set; }
        public ProposedService ProposedService { get; set; }
        public CarPreferences CarPreferences { get; set; }
    }
}
