/*
 * Runs before each decorated action and looks up the signed-in user's account by their email
 * claim. The action proceeds only when that account exists, is not deleted and is active. Every
 * other outcome sets a redirect to /Home/Logout, which skips the action. The lookup's task is
 * waited on synchronously, so the request thread blocks until the database answers.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using System.Security.Claims;
using Data_Access.Customer;
using Data_Access.DB_Context;
using Microsoft.Extensions.DependencyInjection;

namespace Customer;

public class AccessControlFilter : ActionFilterAttribute
{
	// check that the signed-in user's account is still valid
	public override void OnActionExecuting(ActionExecutingContext filterContext)
    {
		try
		{
			//get email claims
			var appEmail = filterContext.HttpContext.User.FindFirstValue(ClaimTypes.Email).ToString();

			AppDbContext con = filterContext.HttpContext.RequestServices.GetService<AppDbContext>();
			ClientManagerDAL _manager = new ClientManagerDAL(con);

			var clientdetails = _manager.VerifyClientLogin(new Data_Access.Models.Admin.Customers { CustomerEmail = appEmail }).GetAwaiter().GetResult();

			//check user is deleted or not
			if (clientdetails != null)
			{
				// Deleted or inactive accounts fall past these checks into the block below.
				if (!clientdetails.IsDeleted)
				{
					//check user is active or not
					if (clientdetails.IsActive)
					{
						//provide user access to accessed url
						return;
					}
				}
				{
					//redirect to logout
					filterContext.Result = new RedirectResult($"/Home/Logout");
				}
			}
			else
			{
				//redirect to logout
				filterContext.Result = new RedirectResult($"/Home/Logout");
			}
			
		}
		catch
		{
			//redirect to logout
			filterContext.Result = new RedirectResult($"/Home/Logout");
		}
    }
}
