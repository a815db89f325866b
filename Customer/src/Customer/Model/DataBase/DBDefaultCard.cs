using SQLite;

namespace Customer.Model.DataBase
{
    /// <summary>
    /// The single row holding the default card as JSON.
    /// </summary>
    public class DBDefaultCard
    {
        [PrimaryKey]
        public string CardIdentifier { get; set; }
        public string CardObject { get; set; }
    }
}
