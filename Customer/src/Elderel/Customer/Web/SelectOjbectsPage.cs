/*
 * Serves an XML-over-HTTP selection page where the Kind query value picks both the XSLT and the
 * query. Assump loads the CD_PERSONAL_SERVICE description for the ID, and RepairLevel loads the
 * CD_REPAIR_LEVEL rows matching the fault code's category. InitializeData sets
 * SelectOjbectsDataSet as the source, and ProcessPostPage fills it and then calls WritePage.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Elderel.Library2.Data;
using Elderel.Library2.Configuration;
using Elderel.Library2.Exceptions;
using Elderel.Library2.Resource;
using Elderel.Library2.Utility;
using Elderel.Library2.Data.IO;
using Elderel.Library2.Security;
using Elderel.Library2.Data.Css;
using Elderel.Library2.Web;

namespace Elderel.Customer.Web
{
	/// <summary>
	/// 选择对象页面类 的摘要说明。
	/// </summary>
	[Elderel.Library2.Data.WebPageAttribute("SelectOjbects", Description="很shit的说",Author="authorC")]

	public class SelectOjbectsPage: WebXmlHttpPage
	{
		public const string CLASS_ALIAS_NAME = "SelectOjbects";	
		/// <summary>
		/// 构造函数
		/// </summary>
		public SelectOjbectsPage(System.Web.UI.Page webPage):base(webPage)
		{
			
		}
		/// <summary>
		/// 设置数据集为HttpPage的Source属性
		/// </summary>
		protected override void InitializeData()
		{
			base.InitializeData();
			this.Source = new SelectOjbectsDataSet();
			this.SupportLogin = true;	
		}
		protected override void ProcessPostPage()
		{
			
			// Kind and ID must both be in the query string, because ToString on a missing value
			// throws.
			string kind = this.Request.QueryString["Kind"].ToString();
			string id = this.Request.QueryString["ID"].ToString();
			switch(kind)
			{
				case "Assump":
				{
					this.Transform.IeFiles.Content = "CustomerCall\\SelectAssump.xslt";
					((SelectOjbectsDataSet)this.Source).GetContent(id);
					break;
				}
				case "RepairLevel":
				{
					string custGuaTime;
					custGuaTime = this.Request.QueryString["ID"].ToString();
					this.Transform.IeFiles.Content = "RepairWF\\SelectFaultCode.xslt";
					((SelectOjbectsDataSet)this.Source).GetFaultCode(id);
					break;
				}
				// An unknown Kind still writes the page, with no data loaded.
				default:
				{
					break;
				}
			}
			this.WritePage();
		}
		protected override void WritePage()
		{
			// The transform result for the current browser type is written straight to the
			// response.
			this.Response.Write(this.Transform.TransformContent(this.IsIe));
		}

		protected override void SetData()
		{
		}
	}

	/// <summary>
	/// Each Get method replaces the browse query through BrowseInfo.ChangeSql, and the result lands
	/// in this data set under the named table.
	/// </summary>
	public class SelectOjbectsDataSet : XmlDataSet
	{
		public SelectOjbectsDataSet()
		{
		}

		public void GetContent(string id)
		{
			this.BrowseInfo.ChangeSql(string.Format("SELECT CODE_DESC FROM CD_PERSONAL_SERVICE WHERE CODE_VALUE = '{0}'", id.Replace("'", "''")), "RP_HEAD_ASSUMP" , this.DbConnection, this);
		}

		public void GetFaultCode(string id)
		{
			// The join returns every CD_REPAIR_LEVEL column for the level stored in the fault
			// code's FF_CATEGORY. An unknown code gives no rows.
			this.BrowseInfo.ChangeSql(string.Format("SELECT CD_REPAIR_LEVEL.* FROM SYS_FAULTCODE_FEE JOIN CD_REPAIR_LEVEL ON FF_CATEGORY = CODE_VALUE WHERE FF_CODE='{0}'", id.Replace("'", "''")), "CD_REPAIR_LEVEL" , this.DbConnection, this);
		}
	}
}
