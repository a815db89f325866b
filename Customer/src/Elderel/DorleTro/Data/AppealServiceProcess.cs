/*
 * Connects the EB_APPEAL_PROCESS table, keyed by APP_ID, to the XmlDataSet page flow so that
 * process notes can be recorded under an appeal. An insert page first copies the parent appeal id
 * from the AP_ID query parameter into APP_AP_ID. When a new row is saved, OnUpdating fills in its
 * id, the current time and the user. After the post, the page returns to the parent appeal's
 * detail page.
 */
using System;
using System.Data.SqlClient;
using Elderel.Library2;
using Elderel.Library2.Data;
using Elderel.Library2.Utility;
using Elderel.Library2.FacadeUtil;
using Elderel.Library2.Right;

namespace Elderel.DorleTro.Data
{
	[DataSetAttribute("AppealServiceProcess", Description="投诉服务进程", Author="dev1", CreateDate="2005-1-13")]
	public class AppealServiceProcess : XmlDataSet
	{
		public const string CLASS_ALIAS_NAME = "AppealServiceProcess";

		private const string CHAR_ORDER_FIELD_NAME = "APP_AP_ID";

		private string[] IeXslFiles = new string[] { 
			"",  
			"AppealServiceProcess/AppealProcessInsert.xslt", 
			"AppealServiceProcess/AppealProcessUpdate.xslt", 
			"", 
			"AppealServiceProcess/AppealProcessDetail.xslt", 
			"AppealServiceProcess/AppealProcessList.xslt"}; 

		private string[] fFieldNames = new string[] { 
			CHAR_ORDER_FIELD_NAME, 
			"APP_PROCESS_NOTE", 
			"APP_PROCESS_DATE"}; 

		public AppealServiceProcess() : base()
		{
			TableName = "EB_APPEAL_PROCESS";
			KeyFields = "APP_ID";
			Fields = "*";
			TableInfo.ResolveDataSet = this;
			DateSpanSearch.Add(MidSearches, "APP_PROCESS_DATE");

			ResourceFile = "";
			ResourceName = "Resx.RepairProcess";
		}
		protected override void FillInsertTables(bool isPost)
		{
			base.FillInsertTables (isPost);
			if (!isPost)
			{		
				// This runs only on the first render, not the post. The base call has already
				// created row 0, and the AP_ID query parameter must be present.
				string lAP_ID = Request.QueryString["AP_ID"].ToString();
				Tables[TableName].Rows[0][CHAR_ORDER_FIELD_NAME] = lAP_ID;
			}
		}
		protected override void OnUpdating(UpdatingEventArgs e)
		{
			switch (e.Status)
			{
				case UpdateKind.New:
					// New rows get their key, date and author here, not from the form. Every other
					// status, deletes included, leaves the row as it was posted.
					e.Row["APP_ID"] = UniIdProc.Execute(this.DbConnection, "EB_APPEAL_PROCESS");
					e.Row["APP_PROCESS_DATE"] = DateTime.Now;
					e.Row["APP_PROCESS_MAN"] = this.Info.UserID;
					break;
				case UpdateKind.Delete:
					break;
			}
		}
		#region IXmlData 成员

		public override string GetXslFile(PageStyle style, bool isIe)
		{
			return IeXslFiles[(int)style];
		}
		public override string CharOrderFieldName    //自定义一个存储
		{
			get {return CHAR_ORDER_FIELD_NAME;}
		}

		public override string GetOrderFieldName(int index)
		{
			// Index 0, negative indexes and indexes from 3 up all fall back to APP_AP_ID. For
			// example, -1 or 3 gives APP_AP_ID, and 2 gives APP_PROCESS_DATE.
			if ( index < 1 || index >= fFieldNames.Length) return fFieldNames[0];
			return fFieldNames[index];
		}

		public override string  GetDefaultPage(PageStyle style, bool isPost)
		{
			if(isPost)
				return "../Library/WebDetailPage.aspx?Source=AppealService&ID="+Tables[TableName].Rows[0][CHAR_ORDER_FIELD_NAME].ToString();
			else 
				return base.GetDefaultPage(style, isPost);
		}
		#endregion

	}
}
