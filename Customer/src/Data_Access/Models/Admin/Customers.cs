/*
 * EF Core entity for a portal customer, keyed by CustomerId.
 */
namespace Data_Access.Models.Admin
{
    /// <summary>
    /// A portal customer; the password is kept as entered.
    /// </summary>
    public class Customers
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int CustomerId { get; set; }
        /// <summary>
        /// These strings start empty, so a new instance never holds null in them.
        /// </summary>
        public string CustomerName { get; set; } = "";
        public string CustomerEmail { get; set; } = "";
        public string CustomerPassword { get; set; } = "";
        public string? CustomerProfileImage { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsActive { get; set; }
        public bool Enable2Fa { get; set; }
        /// <summary>
        /// Null means the customer has no membership.
        /// </summary>
        public int? MembershipId { get; set; }
    }
}
