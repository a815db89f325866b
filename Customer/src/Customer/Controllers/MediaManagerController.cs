/*
 * Returns the media for the signed-in customer's membership, narrowed to one category. GetList
 * takes the category id from the Referer header, logs the view, loads the customer named by the
 * UserId claim and fetches media by that customer's MembershipId. Any exception along the way
 * yields one default MediaManager object instead of a list.
 */
using Data_Access.Customer;
using Data_Access.DB_Context;
using Data_Access.Models.Admin;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Security.Claims;

namespace Customer.Controllers
{
    [Authorize(AuthenticationSchemes = CookieAuthenticationDefaults.AuthenticationScheme)]
    [AccessControlFilter]
    public class MediaManagerController : Controller
    {
        private Data_Access.DB_Context.AppDbContext _dbContext;
        public MediaManagerController(AppDbContext dbContext)
        {
            _dbContext = dbContext; ;
        }
        public IActionResult Index()
        {
            return View();
        }

        [HttpPost]
        public async Task<JsonResult> GetList()
        {
            try
            {
                // Takes the piece between the first and second '=' of the referring URL, so
                // "...?id=7" gives 7 and "...?id=7&x=2" gives "7&x", which fails conversion. A URL
                // with no '=' also throws, and both end in the catch.
                int categoryId = Convert.ToInt32(Request.Headers.Referer.ToString().Split('=')[1]);
                await LogManagerDAL.WriteLog(new Logs { CustomerId = Convert.ToInt32(User.FindFirst("UserId").Value), LogModule = "Media Manager", LogDetails = $"View List of Media, CategoryId : {categoryId}" }, _dbContext);
                ClientManagerDAL userManagerDAL = new ClientManagerDAL(_dbContext);
                Customers user = await userManagerDAL.GetById(Convert.ToInt32(User.FindFirst("UserId").Value));
                // A customer without a membership gets an empty list.
                if (user.MembershipId == null)
                {
                    return new JsonResult(Enumerable.Empty<MediaManager>());
                }
                ClientMediaManagerDAL clientMediaManagerDAL = new ClientMediaManagerDAL(_dbContext);
                IEnumerable<MediaManager> contentList = await clientMediaManagerDAL.GetMediaList((int)user.MembershipId);
                // The Where is deferred and runs when the result is serialized. The Any check only
                // skips filtering an empty list.
                if (contentList.Any())
                {
                    contentList = contentList.Where(x => x.CategoryId == categoryId);
                }
                return new JsonResult(contentList);
            }
            catch (Exception ex)
            {
                // Failures return a single object rather than a list, so callers receive a
                // different JSON shape.
                return new JsonResult(new MediaManager());
            }
        }
    }
}
