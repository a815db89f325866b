/*
 * Adds one log row to the given context and saves it at once, with any other pending changes.
 */
using Data_Access.DB_Context;
using Data_Access.Models.Admin;

namespace Data_Access.Customer
{
    public static class LogManagerDAL
    {
        public static async Task WriteLog(Logs log, AppDbContext dbContext)
        {
            dbContext.Logs.Add(log);
            await dbContext.SaveChangesAsync();
        }
    }
}
