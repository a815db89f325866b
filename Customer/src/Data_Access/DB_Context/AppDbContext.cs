using Data_Access.Models.Admin;
using Microsoft.EntityFrameworkCore;

namespace Data_Access.DB_Context
{
    /// <summary>
    /// The portal's database: customers, their activity log and the media of each membership.
    /// </summary>
    public class AppDbContext : DbContext
    {
        public AppDbContext(DbContextOptions<AppDbContext> options) : base(options)
        {
        }

        public DbSet<Customers> Customers => Set<Customers>();
        public DbSet<Logs> Logs => Set<Logs>();
        public DbSet<MediaManager> MediaManager => Set<MediaManager>();
    }
}
