using System;
using SQLite;

namespace Customer.Model.DataBase
{
    /// <summary>
    /// A saved address stored as JSON.
    /// </summary>
    public class DBAddress
    {
        [PrimaryKey]
        public string AddressIdentifier { get; set; }
        public DateTime AddressEntryDate { get; set; }
        public string AddressObject { get; set; }
    }
}
