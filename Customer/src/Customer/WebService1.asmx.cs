/*
 * ASMX web service that script can also call, exposing one web method that always returns the
 * fixed string "Hello World"; the constructor does nothing.
 */
using System.Web;
using System.Web.Services;

namespace Customer
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class WebService1 : System.Web.Services.WebService
    {

        [WebMethod]
        public string HelloWorld()
        {
            return "Hello World";
        }

        public WebService1()
        {
        }
    }
}
