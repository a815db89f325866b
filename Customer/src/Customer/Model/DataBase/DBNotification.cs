using SQLite;

namespace Customer.Model.DataBase
{
    /// <summary>
    /// The identifier of a notification already shown.
    /// </summary>
    public class DBNotification
    {
        [PrimaryKey]
        public string NotificationIdentifier { get; set; }
    }
}
