/*
 * Builds the source data for a search page shown before a bill is filled in, and supplies three
 * search-condition builders. Each builder turns one input value into a parenthesised SQL OR clause
 * over several columns, with single quotes doubled so the value stays inside its literal. The
 * page's SetData copies the required Telephone parameter and an optional BillKind into one-row
 * tables named Tel and BillKind.
 */
using System;
using Elderel.Library2.Web;
using System.Web.UI;
using Elderel.Library2.Data;
using System.Data;
using Elderel.Customer.Page;
using Elderel.Library2.Exceptions;

namespace Elderel.AlviZo.Data
{
	[WebPage(   "CusSearchConPage",
		Description="填写单据之前的搜索页面例子",
		Author="devC",
		CreateDate="2004-3-8")]
	public class CusSearchConPage : IFSearchConBasePage
	{
		public const string ALIAS_NAME = "CusSearchConPage";
		public CusSearchConPage(System.Web.UI.Page webPage) :base(webPage)
		{
		}
		protected override void InitializeData()
		{
			base.InitializeData();
			SupportLogin = true;
			IeXslFile = @"CustomerCall\SearchCus.xslt";
		}
		protected override void SetData()
		{
			System.GC.Collect();
			string telephone = "";
			try
			{
				// A missing Telephone parameter makes the indexer return null, so ToString throws
				// and the catch turns it into a plain Exception.
				telephone = Request.QueryString["Telephone"].ToString();
			}
			catch
			{
				throw new Exception("无Telephone");
			}
			DataTable tmpTable = new DataTable("Tel");
			tmpTable.Columns.Add("Telephone",typeof(string));
			Source.Tables.Add(tmpTable);
			DataRow tmpRow = Source.Tables["Tel"].NewRow();
			tmpRow["Telephone"] = telephone;
			Source.Tables["Tel"].Rows.Add(tmpRow);			
			
			string billKind =  Request.QueryString["BillKind"];
			// A null or empty BillKind falls back to "01", so the BillKind table always gets one
			// non-empty value.
			if(billKind == null || billKind.Length < 1)
				billKind = "01";
			
			DataTable backInf = new DataTable("BillKind");
			backInf.Columns.Add(new DataColumn("Kind",typeof(string)));
			backInf.Rows.Add(backInf.NewRow());
			backInf.Rows[0][0] = billKind;
			Source.Tables.Add(backInf);
		}
	}

	public class ConNameMidSearch : IMidSearch
	{

		public string GetCondition(string fieldName,string fieldValue)
		{
			// The value is compared in its fully upper-case and fully lower-case forms, each with
			// quotes doubled.
			return string.Format("(CUS_NAME='{0}' OR CUS_NAME='{1}')",fieldValue.ToUpper().Replace("'", "''"),fieldValue.ToLower().Replace("'", "''"));
		}
	}
	public class ConPhoneMidSearch : IMidSearch
	{
		public string CUS_REGION_CODE = "";
		public string GetCondition(string fieldName,string fieldValue)
		{
			string s =string.Format("(CUS_HOME_PHONE = '{0}' OR  CUS_OFFICE_PHONE = '{0}' OR CUS_MOBILE_PHONE = '{0}')",fieldValue.Replace("'", "''"));
			// When a region code is set, the phone clause and an AND on CUS_REGION_CODE are
			// wrapped in one more pair of parentheses.
			if(CUS_REGION_CODE.Length > 0)
				s = "(" + s + string.Format(" AND CUS_REGION_CODE = '{0}')",CUS_REGION_CODE.Replace("'", "''"));
			return s;
		}
	}

	public class MachineNoMidSearch : IMidSearch
	{

		public string GetCondition(string fieldName,string fieldValue)
		{
			// This condition has outer parentheses, so combining it with AND keeps what it
			// means.
			return  string.Format("(CP_MACHINE_NO = '{0}' OR CP_INNER_NO = '{0}' OR CP_OUTTER_NO = '{0}')",fieldValue.Replace("'", "''"));
		}
	}
}
