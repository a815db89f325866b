// Stand-in for AjaxControlToolkit (not served by NuGet here): the script manager and the two
// extenders the web site's pages declare, as plain controls on ASP.NET's own. The extenders
// render nothing; their properties are kept as the markup sets them.
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class ToolkitScriptManager : ScriptManager
    {
    }

    public class CalendarExtender : Control
    {
        public string TargetControlID { get; set; }
        public string Format { get; set; }
    }

    [System.Flags]
    public enum FilterTypes { Custom = 1, Numbers = 2, UppercaseLetters = 4, LowercaseLetters = 8 }

    public class FilteredTextBoxExtender : Control
    {
        public string TargetControlID { get; set; }
        public FilterTypes FilterType { get; set; }
        public string ValidChars { get; set; }
    }
}
