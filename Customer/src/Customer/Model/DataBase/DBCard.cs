using SQLite;

namespace Customer.Model.DataBase
{
    /// <summary>
    /// A stored card as JSON.
    /// </summary>
    public class DBCard
    {
        [PrimaryKey]
        public string CardIdentifier { get; set; }
        public string CardObject { get; set; }
    }
}
