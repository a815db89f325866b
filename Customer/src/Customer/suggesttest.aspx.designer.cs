namespace Customer
{
    public partial class suggesttest
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
