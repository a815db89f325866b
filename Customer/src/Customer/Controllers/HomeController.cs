/*
 * Serves the public landing page, checks customer logins, and signs customers in and out with the
 * cookie authentication scheme. VerifyClientLogin logs the attempt, loads the customer through
 * ClientManagerDAL and runs its checks in a fixed order, returning the first failing AlertTypes
 * value as an int. Only a customer who passes every check and does not have Enable2Fa set is
 * signed in, through CreateAuthenticationTicket. Customers with Enable2Fa set get a GAData cookie
 * holding their id instead of a sign-in. CaptchaVerification reports the DNTCaptcha result as a
 * JSON string.
 */
using Microsoft.AspNetCore.Mvc;

using System.Security.Claims;

using Microsoft.Extensions.Options;


using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;

using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.FileProviders;
using DNTCaptcha.Core;
using Data_Access.Helper;
using Data_Access.Customer;
using Data_Access.Models.Admin;
using Data_Access.DB_Context;
using System.Net.Http;
using System.Text.Json.Serialization;
using Data_Access.CommonFunctions;
using Data_Access.Admin;

namespace Customer.Controllers
{
    public class HomeController : Controller
    {
        private Data_Access.DB_Context.AppDbContext _dbContext;
        private readonly IHttpContextAccessor _accessor;
        private readonly IDNTCaptchaValidatorService _validatorService;
        private readonly DNTCaptchaOptions _captchaOptions;

        public HomeController(AppDbContext dbContext, IHttpContextAccessor accessor, IDNTCaptchaValidatorService validatorService, IOptions<DNTCaptchaOptions> options)
        {
            _dbContext = dbContext;
            _accessor = accessor;
            _validatorService = validatorService;
            // Unwraps the options once so that CaptchaVerification can read the captcha input
            // name; a null options object makes construction throw.
            _captchaOptions = options?.Value ?? throw new ArgumentNullException(nameof(options));
        }

        public IActionResult Index(CancellationToken token)
        {
            // Signed-in visitors skip the landing page and go straight to MediaManager.
            if (User.Identity != null && User.Identity.IsAuthenticated)
            {
                return RedirectToAction("Index", "MediaManager");
            }
            return View();
        }

        public IActionResult Privacy()
        {
            return View();
        }

        /// <summary>
        /// Returns an AlertTypes code as an int rather than a view, so the caller decides what to
        /// show. The first match wins, so a deleted account with a wrong password returns
        /// CustomerIsDeleted, not CustomerPasswordIncorrect.
        /// </summary>
        [HttpPost]
        public async Task<int> VerifyClientLogin(Customers user)
        {
            // Written before any check, with customer id 0 because the customer is not known yet,
            // so failed attempts are recorded as well.
            await LogManagerDAL.WriteLog(new Logs { CustomerId = 0, LogModule = "Login", LogDetails = user.CustomerEmail + " Try to Login, Ip : " + _accessor.GetIpAddress() }, _dbContext);

            ClientManagerDAL userManagerDAL = new ClientManagerDAL(_dbContext);
            Customers verifyClient = await userManagerDAL.VerifyClientLogin(user);

            if (verifyClient == null)
            {
                return Convert.ToInt32(AlertTypes.CustomerNotFound);
            }

            if (verifyClient.IsDeleted)
            {
                return Convert.ToInt32(AlertTypes.CustomerIsDeleted);
            }
            if (!verifyClient.IsActive)
            {
                return Convert.ToInt32(AlertTypes.CustomerInActive);
            }

            // Exact string comparison between the stored value and the submitted one.
            if (verifyClient.CustomerPassword != user.CustomerPassword)
            {
                return Convert.ToInt32(AlertTypes.CustomerPasswordIncorrect);
            }

            if (verifyClient.Enable2Fa)
            {
                // This path issues only the id cookie and no authentication ticket, so the
                // customer stays signed out after this call.
                this.Response.Cookies.Append("GAData", verifyClient.CustomerId.ToString(), new CookieOptions() { Path = "/", HttpOnly = true, SameSite = SameSiteMode.Strict });
                return Convert.ToInt32(AlertTypes.CustomerEnable2FA);
            }
            // Success follows this call in every case, because CreateAuthenticationTicket catches
            // its own exceptions.
            await CreateAuthenticationTicket(verifyClient);
            return Convert.ToInt32(AlertTypes.Success);
        }

        public async Task<IActionResult> Logout(CancellationToken token)
        {
            try
            {
                // Reads the UserId claim that CreateAuthenticationTicket set. When the claim is
                // missing the exception is caught here, so sign-out still runs.
                await LogManagerDAL.WriteLog(new Logs { CustomerId = Convert.ToInt32(User.FindFirst("UserId").Value), LogModule = "Login", LogDetails = "Logged out" }, _dbContext);

            }
            catch (Exception ex)
            {
            }
            // Clears the authentication cookie; the redirect then lands on Index, which now shows
            // the landing page.
            await HttpContext.SignOutAsync(CookieAuthenticationDefaults.AuthenticationScheme);
            return RedirectToAction("Index", "Home");
        }

        private async Task CreateAuthenticationTicket(Customers verifyClient)
        {
            try
            {
                // The UserId claim is what Logout and MediaManagerController read back. Format
                // turns a null name or email into an empty string, and a null profile image also
                // becomes an empty string.
                Claim[] principals = new[]
                    {
                        new Claim("UserId", verifyClient.CustomerId.ToString()),
                        new Claim(ClaimTypes.Name, String.Format("{0}",verifyClient.CustomerName)),
                        new Claim(ClaimTypes.Email, String.Format("{0}",verifyClient.CustomerEmail)),
                        new Claim("UserProfilePicture", (verifyClient.CustomerProfileImage == null) ?"" : verifyClient.CustomerProfileImage),
                    };
                var identity = new ClaimsIdentity(principals, CookieAuthenticationDefaults.AuthenticationScheme);

                // IsPersistent keeps the cookie across browser sessions, and AllowRefresh lets the
                // cookie handler renew it.
                var accPricipal = new AuthenticationProperties
                {
                    AllowRefresh = true,
                    IsPersistent = true
                };

                await HttpContext.SignInAsync(CookieAuthenticationDefaults.AuthenticationScheme, new ClaimsPrincipal(identity), accPricipal);
            }
            catch (Exception ex)
            {
            }
        }

        [HttpPost]
        public JsonResult CaptchaVerification()
        {
            // Checks the captcha fields posted with the current request.
            if (_validatorService.HasRequestValidCaptchaEntry())
            {
                return new JsonResult("success");
            }
            else
            {
                // The caller only sees the string "error"; the ModelState entry is keyed by the
                // captcha input name taken from options.
                ModelState.AddModelError(_captchaOptions.CaptchaComponent.CaptchaInputName, "Please enter the security code as a number.");
                return new JsonResult("error");
            }
        }
    }
}
