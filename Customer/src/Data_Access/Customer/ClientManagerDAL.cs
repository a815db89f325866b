/*
 * Customer lookups for the client side, both untracked, so changes to a returned entity are not
 * saved.
 */
using Data_Access.DB_Context;
using Data_Access.Models.Admin;
using Microsoft.EntityFrameworkCore;

namespace Data_Access.Customer
{
    public class ClientManagerDAL
    {
        private readonly AppDbContext _dbContext;

        public ClientManagerDAL(AppDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        /// <summary>
        /// The customer with that e-mail address, or null; the caller checks the rest.
        /// </summary>
        public async Task<Customers?> VerifyClientLogin(Customers user)
        {
            // Exact equality in the query, so the database's collation decides whether case
            // matters.
            return await _dbContext.Customers.AsNoTracking().FirstOrDefaultAsync(c => c.CustomerEmail == user.CustomerEmail);
        }

        public async Task<Customers> GetById(int customerId)
        {
            // Unlike CustomerManagerDAL.GetById, a missing id throws here instead of giving null.
            return await _dbContext.Customers.AsNoTracking().FirstAsync(c => c.CustomerId == customerId);
        }
    }
}
