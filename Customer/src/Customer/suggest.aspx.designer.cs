namespace Customer
{
    public partial class suggest
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
