/*
 * An Entity Framework entity for one log row: LogId is its key, and a new row starts with empty
 * text fields and the current UTC time unless they are set.
 */
namespace Data_Access.Models.Admin
{
    /// <summary>
    /// One line of the activity log.
    /// </summary>
    public class Logs
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int LogId { get; set; }
        public int CustomerId { get; set; }
        public string LogModule { get; set; } = "";
        public string LogDetails { get; set; } = "";
        public DateTime LogDate { get; set; } = DateTime.UtcNow;
    }
}
