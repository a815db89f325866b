/*
 * Resolves the client IP from the CF-CONNECTING-IP header if present. Otherwise it uses the last
 * X-Forwarded-For entry, and failing both, the socket's remote address.
 */
namespace Customer;

public static class HttpContextAccessorExtensions
{
    public static string GetIpAddress(this IHttpContextAccessor accessor)
    {
        if (!string.IsNullOrEmpty(accessor.HttpContext!.Request.Headers["CF-CONNECTING-IP"]))
        {
            return accessor.HttpContext!.Request.Headers["CF-CONNECTING-IP"]!;
        }

        var ip = accessor.HttpContext!.GetServerVariable("HTTP_X_FORWARDED_FOR");
        if (!string.IsNullOrEmpty(ip))
        {
            string[] addresses = ip.Split(',');
            if (addresses.Length != 0)
            {
                return addresses.Last();
            }
        }

        return accessor.HttpContext.Connection.RemoteIpAddress!.ToString();
    }
}
