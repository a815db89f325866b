using SQLite;

namespace Customer.Model.DataBase
{
    /// <summary>
    /// One named setting, stored as text.
    /// </summary>
    public class DBPersistence
    {
        [PrimaryKey]
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
