/*
 * A web page that prints a repair form. InitializeData attaches RepairFormPrintDataSet and the
 * print stylesheet before the base initialisation. WritePage writes the transformed output
 * straight to the response, unless a viewxml query parameter is present, in which case the base
 * output is used.
 */
namespace Elderel.AlviZo.Data
{
	using System.Web.UI;
	using Elderel.Library2.Web;
	using Elderel.Library2.Data;
	/// <summary>
	/// RepairFormPrintPage 的摘要说明。
	/// </summary>
	[WebPage(RepairFormPrintPage.CLASS_ALIAS_NAME,Description="维修单打印",Author="dev-b",CreateDate="2004-06-03")]
	public class RepairFormPrintPage : WebDetailPage
	{
		#region 构造函数、属性及相关方法
		public const string CLASS_ALIAS_NAME = "RepairFormPrintPage";
		public RepairFormPrintPage(Page webPage): base(webPage)
		{
		}
		#endregion
      protected override void InitializeData()
		{
			this.Source = new RepairFormPrintDataSet();
			this.IeXslFile = "RepairWF/RepairFormPrint.xslt";		
			base.InitializeData ();
		}
		protected override void SetData()
		{
			base.SetData();
		}
		protected override void WritePage()
		{
			// Any viewxml value, even an empty one, selects the base output.
			if( this.Request.QueryString["viewxml"] != null )
				base.WritePage ();
			else
			{
				// Clears anything already buffered, so the response holds only the transform
				// result.
				this.Response.Clear();
				this.Response.Write(this.Transform.TransformContent(this.IsIe));
			}
		}
	}
}
