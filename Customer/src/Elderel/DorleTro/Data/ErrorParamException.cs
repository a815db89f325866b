/*
 * Page error that carries a page title, an error title and an error body, all set from the
 * constructor's arguments.
 */
using System.Web;
using Elderel.Library2.Exceptions;
using Elderel.Library2.Web;

namespace Elderel.DorleTro.Data
{
    public class ErrorParamException:ErrorPageException
    {
        public ErrorParamException(string pageTitle,string errorTitle,string errorBody)
        {
            PageTitle=pageTitle;
            ErrorTitle=errorTitle;
            ErrorBody=errorBody;
        }
    }
}
