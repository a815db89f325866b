/*
 * Handles a forgot-password request by first logging it, then looking up the customer by email. It
 * returns a plain status string: an invalid address, a deleted account, an inactive user, or OK.
 * Only on OK does it set an HttpOnly, strict same-site cookie holding the customer id and email.
 */
using Data_Access.Customer;
using Data_Access.Models.Admin;
using Data_Access.DB_Context;
using Microsoft.AspNetCore.Mvc;

namespace Customer.Controllers
{
    public class ForgotPasswordController : Controller
    {
        private AppDbContext _dbContext;

        public ForgotPasswordController(AppDbContext dbContext)
        {
            _dbContext = dbContext;
        }
        public IActionResult Index()
        {
            return View();
        }

        public async Task<string> SendForgotPasswordLink(string email)
        {
            // The request is logged before the lookup with CustomerId 0, so unknown addresses are
            // recorded too.
            await LogManagerDAL.WriteLog(
                                                new Logs { CustomerId = 0, LogModule = "ForgotPassword", LogDetails = email + " Request to Generate ForgotPassword Link" },
                                                _dbContext);
            ClientManagerDAL _clientmanager = new ClientManagerDAL(_dbContext);


            Customers? clientdetails = await _clientmanager.VerifyClientLogin(new Customers { CustomerEmail = email });

            if (clientdetails == null)
            {
                return "Invalid Email Address";
            }

            // The deleted check runs first, so an account that is both deleted and inactive
            // reports Deleted Account.
            if (clientdetails.IsDeleted)
            {
                return "Deleted Account";
            }

            if (!clientdetails.IsActive)
            {
                return "Inactive User";
            }

            Response.Cookies.Append("GAData", clientdetails.CustomerId.ToString() + ";" + email,
                     new CookieOptions()
                     {
                         Path = "/",
                         HttpOnly = true,
                         SameSite = SameSiteMode.Strict
                     });

            return "OK";
        }
    }
}
