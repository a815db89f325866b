/*
 * Handles a customer's password reset link. The encrypted key in the link is decrypted to a
 * customer id, and that customer must exist, must not be deleted and must be active. Index runs
 * this check before showing the reset view. UpdateNewPassword repeats the check, then writes a log
 * entry and stores the new password, answering with the plain text "OK" or "Invalid". Both actions
 * use the injected database context and pass it to a new data-access object on each call.
 */
using Data_Access.Admin;
using Data_Access.Customer;
using Data_Access.DB_Context;
using Data_Access.Helper;
using Data_Access.Models.Admin;
using Microsoft.AspNetCore.Mvc;

namespace Customer.Controllers
{
    public class ResetPasswordController : Controller
    {
        private Data_Access.DB_Context.AppDbContext _dbContext;
        private readonly Microsoft.Extensions.Configuration.IConfiguration _configuration;
        public ResetPasswordController(AppDbContext dbContext, Microsoft.Extensions.Configuration.IConfiguration configuration)
        {
            _dbContext = dbContext;
            _configuration = configuration;
        }
        /// <summary>
        /// Any failed check sends the user to the bad-request page, and only a valid customer gets
        /// the view. This includes a key that fails to decrypt or that is not a number, since the
        /// catch turns that exception into the same redirect.
        /// </summary>
        public async Task<IActionResult> Index(string key)
        {
            try
            {
                if (string.IsNullOrEmpty(key))
                {
                    return RedirectToAction("Index", "BadRequest");
                }
                string UserID = Encryption.DecryptQueryString(key);
                CustomerManagerDAL userManagerDAL = new CustomerManagerDAL(_dbContext);
                Customers verifyUser = await userManagerDAL.GetById(Convert.ToInt32(UserID));
                if (verifyUser == null)
                {
                    return RedirectToAction("Index", "BadRequest");
                }
                if (verifyUser.IsDeleted)
                {
                    return RedirectToAction("Index", "BadRequest");
                }
                if (!verifyUser.IsActive)
                {
                    return RedirectToAction("Index", "BadRequest");
                }
                return View();
            }
            catch (Exception er)
            {
                return RedirectToAction("Index", "BadRequest");
            }
        }

        /// <summary>
        /// Unlike Index, this action appends "==" to the key before decrypting it. It reports
        /// failure as the string "Invalid" rather than redirecting.
        /// </summary>
        public async Task<string> UpdateNewPassword(string NewPassword, string key)
        {
            try
            {
                string UserID = Encryption.DecryptQueryString(key + "==");
                CustomerManagerDAL customerManagerDAL = new CustomerManagerDAL(_dbContext);
                Customers verifyUser = await customerManagerDAL.GetById(Convert.ToInt32(UserID));
                if (verifyUser == null || verifyUser.IsDeleted || !verifyUser.IsActive)
                {
                    return "Invalid";
                }

                await LogManagerDAL.WriteLog(new Logs { CustomerId = Convert.ToInt32(UserID), LogModule = "Reset Password", LogDetails = "Password Set Successfully" }, _dbContext);

                await customerManagerDAL.ResetPassword(Convert.ToInt32(UserID), NewPassword);
                return "OK";
            }
            catch (Exception er)
            {
                return "Invalid";
            }
        }
    }
}
