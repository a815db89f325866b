/*
 * Serves the new-product form. IFNewProdPage uses NewProductDataSet as its source. On a post, it
 * points the script XSLT at the posted NewProdXsltFile, calls Insert and writes the transformed
 * content to the response. Insert creates the EB_CUSTOMER_PRODUCT row with a default category and
 * loads four code tables into the same dataset.
 */
using System;
using Elderel.Library2.Exceptions;
using Elderel.Library2.Data;
using Elderel.Library2.Utility;
using Elderel.Library2.Web;
using Elderel.Library2.Xml;
using System.Web.SessionState;

namespace Elderel.Customer.Page
{
	public class NewProductDataSet:XmlDataSet
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public NewProductDataSet()
		{
			//设置XmlDataSet默认的属性
			TableName="EB_CUSTOMER_PRODUCT";
			KeyFields="CP_ID";
			Fields="*";
			TableInfo.ResolveDataSet=this;
		}

		/// <summary>
		/// 增加操作
		/// </summary>
		public void Insert()
		{
			TableInfo.InsertData(DbConnection);
			// Sets the default category 4106 on the table's first row.
			Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_CATEGORY"]="4106";
			SQLTableInfo ti=new SQLTableInfo();
			ti.ChangeSql("SELECT * FROM CD_REPAIR_CATEGORY","CD_REPAIR_CATEGORY",DbConnection,this);
			// Product categories whose PC_LAYER is three characters long, with their columns
			// renamed to CODE_VALUE and CODE_NAME to match the other code tables.
			string sql1 = String.Format("SELECT CODE_VALUE=PC_ID,CODE_NAME=PC_NAME FROM SYS_PRODUCT_CATEGORY WHERE LEN(PC_LAYER) = 3");
			ti.ChangeSql(sql1,"CD_PROD_CATEGORY",DbConnection,this);
			//冷柜类型
			sql1=String.Format("SELECT CODE_VALUE,CODE_NAME FROM CD_COLD_CATE ");
			ti.ChangeSql(sql1,"CD_COLD_CATE",DbConnection,this);
			sql1=String.Format("SELECT CODE_VALUE,CODE_NAME FROM CD_PRODUCT_LEVEL");
			ti.ChangeSql(sql1,"CD_PRODUCT_LEVEL",DbConnection,this);


		}
	}
	/// <summary>
	/// 得到新建的产品信息的页面
	/// </summary>
	[WebPageAttribute("IFNewProdPage", Description = "得到新建的产品信息的页面",
		 Author = "devuser", CreateDate = "2004-2-5")]
	public class IFNewProdPage:WebXmlHttpPage
	{
		public const string ALIAS_NAME = "IFNewProdPage";

		public IFNewProdPage(System.Web.UI.Page webPage) : base(webPage)
		{
		}

		/// <summary>
		/// Initialize the data source and the xslt file.
		/// </summary>
		protected override void InitializeData()
		{
			base.InitializeData();
			Source = new NewProductDataSet();
			IeXslFile = @"ChaiInputForm\IFNewProd.xslt";
		}

		/// <summary>
		/// Set the data for this page.
		/// </summary>
		protected override void SetData()
		{

		}

		/// <summary>
		/// 处理页面POST过来的数据
		/// </summary>
		protected override void ProcessPostPage()
		{
			// The script file is taken from the posted Other table and has to be set before the
			// transform is run.
			Transform.IeFiles[HtmlPosition.SCRIPT_FILE] = PostDataSet.Tables["Other"].Rows[0]["NewProdXsltFile"].ToString();
			((NewProductDataSet)Source).Insert();
			Response.Write(Transform.TransformContent(IsIe));
		}
	}
}
