namespace Customer.Models
{
    /// <summary>
    /// A phone operator's dispatch numbers, one row of DispatchNumbersPage.
    /// </summary>
    public class PhonesByOperator
    {
        public string Name { get; set; }
        public string Image { get; set; }
        public string Number01 { get; set; }
        public string Number02 { get; set; }
        public string Number03 { get; set; }
        public string Number04 { get; set; }
        public string Number05 { get; set; }
        public string Number06 { get; set; }
    }
}
