/*
 * Reads a customer without change tracking, and resets a password by loading the tracked entity
 * and saving it.
 */
using Data_Access.DB_Context;
using Data_Access.Models.Admin;
using Microsoft.EntityFrameworkCore;

namespace Data_Access.Admin
{
    public class CustomerManagerDAL
    {
        private readonly AppDbContext _dbContext;

        public CustomerManagerDAL(AppDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        /// <summary>
        /// Null when there is no such customer.
        /// </summary>
        public async Task<Customers> GetById(int customerId)
        {
            return await _dbContext.Customers.AsNoTracking().FirstOrDefaultAsync(c => c.CustomerId == customerId);
        }

        public async Task ResetPassword(int customerId, string newPassword)
        {
            // FirstAsync throws when no customer has the id; the entity must be tracked for
            // SaveChangesAsync to write the new password.
            var customer = await _dbContext.Customers.FirstAsync(c => c.CustomerId == customerId);
            customer.CustomerPassword = newPassword;
            await _dbContext.SaveChangesAsync();
        }
    }
}
