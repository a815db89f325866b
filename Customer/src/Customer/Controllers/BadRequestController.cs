/*
 * Serves the bad-request page's Index view without a model.
 */
using Microsoft.AspNetCore.Mvc;

namespace Customer.Controllers
{
    public class BadRequestController : Controller
    {
        public IActionResult Index()
        {
            return View();
        }
    }
}
