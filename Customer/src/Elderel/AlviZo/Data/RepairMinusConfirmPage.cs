/*
 * Handles the confirm request for a repair-minus bill. InitializeData makes a RepairMinusDataSet
 * the page source and requires login. ProcessPage passes the trimmed ID query value to that
 * dataset's ConfirmBill and then redirects to the RepairMinus list.
 */
#region Auto Generated Code ----------Begin, Version:1.2951.2306.17400,Template:Default.cs.xslt

using System;
using System.Data.SqlClient;
using System.Web.UI;
using Elderel.Library2.Utility;
using Elderel.Library2.Exceptions;

using Elderel.Library2.Data;
using Elderel.Library2.Web;

namespace Elderel.AlviZo.Data
{
	/// <summary>
	/// 维修单冲红确认
	/// </summary>
	[WebPageAttribute("RepairMinusConfirm", Description="维修单冲红确认", Author="DeveloperB")]
	public class RepairMinusConfirmPage : WebXmlHttpPage
	{
		public const string CLASS_ALIAS_NAME = "RepairMinusConfirm";
		public RepairMinusConfirmPage( System.Web.UI.Page webPage) : base(webPage)
        {
			
		}

		protected override void InitializeData()
		{
			base.InitializeData ();
			Source = new RepairMinusDataSet();
			SupportLogin = true;
		}

		protected override void ProcessPage()
		{
			string id = WebUtil.GetDefaultStr(Request.QueryString["ID"]).Trim();
			((RepairMinusDataSet)(Source)).ConfirmBill(id);
			// The redirect runs only if ConfirmBill returns; any exception it throws, such as the
			// concurrency error page, skips it.
			Response.Redirect("../Library/WebListPage.aspx?Source=RepairMinus");
		}
		
		protected override void SetData()
		{
		}
	}
}
#endregion
