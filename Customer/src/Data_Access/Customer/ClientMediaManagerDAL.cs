/*
 * Lists, untracked, the media items that belong to one membership.
 */
using Data_Access.DB_Context;
using Data_Access.Models.Admin;
using Microsoft.EntityFrameworkCore;

namespace Data_Access.Customer
{
    public class ClientMediaManagerDAL
    {
        private readonly AppDbContext _dbContext;

        public ClientMediaManagerDAL(AppDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        public async Task<IEnumerable<MediaManager>> GetMediaList(int membershipId)
        {
            // Ordered by MediaId; a membership with no items gives an empty list, never null.
            return await _dbContext.MediaManager.AsNoTracking().Where(m => m.MembershipId == membershipId).OrderBy(m => m.MediaId).ToListAsync();
        }
    }
}
