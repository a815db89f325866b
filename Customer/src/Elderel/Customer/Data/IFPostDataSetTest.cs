/*
 * Handles what follows a customer-process submission. GetDefaultPage chooses the next page from
 * whichever one of EB_REPAIR, EB_APPEAL or EB_CONSULTING is present, and GetXslFile maps each page
 * style to an XSLT from a fixed array. Before a new EB_CUSTOMER row is saved with a repair or
 * appeal, OnUpdating rejects it when another customer already has the same region code and home
 * phone, or the same mobile phone. The rejection is an ErrorPageException whose body repeats the
 * posted customer, product and request fields. The constructor adds EB_CUSTOMER_PRODUCT.CP_CODE as
 * an extra search field, with its caption taken from the resources.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlTypes;
using System.Text;
using System.Web.SessionState;
using System.Data.SqlClient;
using Elderel.Library2.Configuration;
using Elderel.Library2.Data;
using Elderel.Library2.Data.IO;
using Elderel.Library2.Exceptions;
using Elderel.Library2.Resource;
using Elderel.Library2.Utility;
using Elderel.Library2.Security;


namespace Elderel.Customer.Data
{
	/// <summary>
	/// IFPostDataSet 的摘要说明。
	/// </summary>
	[Elderel.Library2.Data.DataSetAttribute("IFCustomerProcess", Description="提交数据",Author="authorA",CreateDate="2004-06-10")]
	public class IFPostDataSetTest: IFPostBaseDataSet
	{
		/// <summary>
		/// 节点的别名常量 - IFCustomerProcess
		/// </summary>
		public const string CLASS_ALIAS_NAME = "IFCustomerProcess";	

		/// <summary>
		/// GetXslFile uses the PageStyle value as the position in this array, so the entries must
		/// stay in enum order. Styles with an empty entry get an empty file name.
		/// </summary>
		private string[] IeXslFiles = new string[] { "",					//	OneCustomerFrame,
													 "CustomerCall/OneCustomerForm.xslt",					//	OneCustomerFormView
													 "CustomerCall/RepairServiceUpdate.xslt",				//	RepairService
													 "",					//	RepairServiceFrame
													 "CustomerCall/RepairServiceDetail.xslt",				//	RepairServiceDetail
													 "CustomerCall/RepairServiceList.xslt",					//	RepairServiceList
		};

		#region 构造函数
		/// <summary>
		/// The resource name is set here, before the search field caption is read through
		/// RcManager.
		/// </summary>
		public IFPostDataSetTest() : base()
		{
			this.ResourceFile = "";
			this.ResourceName = "Resx.Repair";

			// 增加业务数据集中用到的其它固定信息字段
			base.MidSearchFields.Add("EB_CUSTOMER_PRODUCT", "CP_CODE", this.RcManager.GetString("CP_CODE"),"CPCODE");
		}
		#endregion

		#region IFPostDataSet 成员
		/// <summary>
		/// For a post, exactly one of the three service tables picks the detail page, and the ID
		/// comes from that table's first row. For example, if only EB_REPAIR is present with RP_ID
		/// 42, the result is ../Library/WebDetailPage.aspx?Source=RepairService&amp;ID=42. If none
		/// is present the search init page is returned, and if two or more are present an exception
		/// is thrown.
		/// </summary>
		public override string GetDefaultPage(Elderel.Library2.Data.PageStyle style, bool isPost)
		{
			if (isPost)
			{
				if ( this.Tables["EB_REPAIR"] == null && this.Tables["EB_APPEAL"] == null && this.Tables["EB_CONSULTING"] == null)
			//			是否为查询
					return "../Library/WebInitPage.aspx?Source=CusSearchConPage";
				else if (this.Tables["EB_REPAIR"] != null && this.Tables["EB_APPEAL"] == null && this.Tables["EB_CONSULTING"] == null)
					return string.Format("../Library/WebDetailPage.aspx?Source=RepairService&ID={0}",this.Tables["EB_REPAIR"].Rows[0]["RP_ID"].ToString());
				else if (this.Tables["EB_REPAIR"] == null && this.Tables["EB_APPEAL"] != null && this.Tables["EB_CONSULTING"] == null)
					return string.Format("../Library/WebDetailPage.aspx?Source=AppealService&ID={0}",this.Tables["EB_APPEAL"].Rows[0]["AP_ID"].ToString());
				else if (this.Tables["EB_REPAIR"] == null && this.Tables["EB_APPEAL"] == null && this.Tables["EB_CONSULTING"] != null)
					return string.Format("../Library/WebDetailPage.aspx?Source=ConsultService&ID={0}",this.Tables["EB_CONSULTING"].Rows[0]["CST_ID"].ToString());
						
				else
					throw new Exception("有多张表同时提交");
			}
			// Requests that are not posts use the base class's page choice.
			return base.GetDefaultPage(style, isPost);
		}
		#endregion

		/// <summary>
		/// Only new rows in EB_CUSTOMER are checked. Edits, and new rows in other tables, pass
		/// through after the base handler.
		/// </summary>
		protected override void OnUpdating(UpdatingEventArgs e)
		{
			// The base handling runs first, so it has already finished even when a duplicate check
			// below throws.
			base.OnUpdating(e);
			if ((e.Status == UpdateKind.New))		// 判断是新建，还是修改
			{
				switch (e.TableName)
				{
					case "EB_CUSTOMER":
					{
						// A consulting-only submission skips both uniqueness checks.
						if (this.Tables["EB_REPAIR"] != null || this.Tables["EB_APPEAL"] != null)//维修或抱怨提交时
						{
							// This pair is checked only when both values are filled in. The CUS_ID
							// != filter leaves out the row being saved, so a customer never
							// matches itself.
							if(e.Row["CUS_REGION_CODE"].ToString() != "" && e.Row["CUS_HOME_PHONE"].ToString() != "")
							{
								//	判断区域与住宅电话唯一
								int cusPhCount = int.Parse(DataSetUtil.ExecuteScalar(string.Format("SELECT COUNT(1) FROM EB_CUSTOMER WHERE CUS_ID != '{0}' AND CUS_REGION_CODE = '{1}' AND CUS_HOME_PHONE = '{2}'",e.Row["CUS_ID"].ToString().Replace("'", "''"),e.Row["CUS_REGION_CODE"].ToString().Replace("'", "''"),e.Row["CUS_HOME_PHONE"].ToString().Replace("'", "''")), this.DbConnection).ToString());
								// A match stops the update. The message body depends on which
								// service table exists: the repair version ends with EB_REPAIR's
								// report content and memo, and the appeal version ends with the
								// appeal note. Both versions read row 0 of EB_CUSTOMER_PRODUCT
								// from PostDataSet, so that row must be posted.
								if(cusPhCount > 0)
								{
									ErrorPageException ex = new ErrorPageException();
									ex.ErrorTitle = "输入错误";
									if (this.Tables["EB_REPAIR"] != null)
										ex.ErrorBody = string.Format("此用户资料系统中已做登记，请输入已登记的电话后，点击“新建产品”增加服务信息。\n客户姓名：{0}  区号：{1} \n详细地址：{2}  邮编：{3} \n住宅电话：{4}  办公室电话：{5}\n手机：{6}      email：{7}\n产品型号：{8}  购买日期：{9}\n发票号码：{10}  生产日期：{11}\n产品备注：{12} \n报修内容：{13}\n备注：{14}",
																	e.Row["CUS_NAME"].ToString(), e.Row["CUS_REGION_CODE"].ToString(), e.Row["CUS_ADDRESS"].ToString(), e.Row["CUS_POST"].ToString(), e.Row["CUS_HOME_PHONE"].ToString(), e.Row["CUS_OFFICE_PHONE"].ToString(), e.Row["CUS_MOBILE_PHONE"].ToString(), e.Row["CUS_EMAIL"].ToString(), this.PostDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_CODE"].ToString(), this.PostDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_BUY_DATE"].ToString(), this.PostDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_INVOICE_NO"].ToString(), this.PostDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_PRODUCE_DATE"].ToString(), this.PostDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_MEMO"].ToString(), this.PostDataSet.Tables["EB_REPAIR"].Rows[0]["RP_REPORT_CONTENT"].ToString(), this.PostDataSet.Tables["EB_REPAIR"].Rows[0]["RP_MEMO"].ToString());
									else
										ex.ErrorBody = string.Format("此用户资料系统中已做登记，请输入已登记的电话后，点击“新建产品”增加服务信息。\n客户姓名：{0}  区号：{1} \n详细地址：{2}  邮编：{3} \n住宅电话：{4}  办公室电话：{5}\n手机：{6}      email：{7}\n产品型号：{8}  购买日期：{9}\n发票号码：{10}  生产日期：{11}\n产品备注：{12} \n抱怨内容：{13}\n",
											e.Row["CUS_NAME"].ToString(), e.Row["CUS_REGION_CODE"].ToString(), e.Row["CUS_ADDRESS"].ToString(), e.Row["CUS_POST"].ToString(), e.Row["CUS_HOME_PHONE"].ToString(), e.Row["CUS_OFFICE_PHONE"].ToString(), e.Row["CUS_MOBILE_PHONE"].ToString(), e.Row["CUS_EMAIL"].ToString(), this.PostDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_CODE"].ToString(), this.PostDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_BUY_DATE"].ToString(), this.PostDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_INVOICE_NO"].ToString(), this.PostDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_PRODUCE_DATE"].ToString(), this.PostDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_MEMO"].ToString(), this.PostDataSet.Tables["EB_APPEAL"].Rows[0]["AP_APPEAL_NOTE"].ToString());
									throw ex;
								}
							}
							//	判断手机唯一
							if(e.Row["CUS_MOBILE_PHONE"].ToString() != "")
							{
								// The mobile number is checked against all other customers
								// whatever their region. An empty mobile skips this check.
								int cusMphCount = int.Parse(DataSetUtil.ExecuteScalar(string.Format("SELECT COUNT(1) FROM EB_CUSTOMER WHERE CUS_ID != '{0}' AND CUS_MOBILE_PHONE = '{1}'",e.Row["CUS_ID"].ToString().Replace("'", "''"),e.Row["CUS_MOBILE_PHONE"].ToString().Replace("'", "''")), this.DbConnection).ToString());
								if(cusMphCount > 0)
								{
									ErrorPageException ex = new ErrorPageException();
									ex.ErrorTitle = "输入错误";
									// Same message choice as the home-phone check; the throw
									// happens before the row is written.
									if (this.Tables["EB_REPAIR"] != null)
										ex.ErrorBody = string.Format("此用户资料系统中已做登记，请输入已登记的电话后，点击“新建产品”增加服务信息。\n客户姓名：{0}  区号：{1} 详细地址：{2}  邮编：{3} \n住宅电话：{4}  办公室电话：{5}\n手机：{6}      email：{7}\n产品型号：{8}  购买日期：{9}\n发票号码：{10}  生产日期：{11}\n产品备注：{12} \n报修内容：{13}\n备注：{14}",
											e.Row["CUS_NAME"].ToString(), e.Row["CUS_REGION_CODE"].ToString(), e.Row["CUS_ADDRESS"].ToString(), e.Row["CUS_POST"].ToString(), e.Row["CUS_HOME_PHONE"].ToString(), e.Row["CUS_OFFICE_PHONE"].ToString(), e.Row["CUS_MOBILE_PHONE"].ToString(), e.Row["CUS_EMAIL"].ToString(), this.PostDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_CODE"].ToString(), this.PostDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_BUY_DATE"].ToString(), this.PostDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_INVOICE_NO"].ToString(), this.PostDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_PRODUCE_DATE"].ToString(), this.PostDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_MEMO"].ToString(), this.PostDataSet.Tables["EB_REPAIR"].Rows[0]["RP_REPORT_CONTENT"].ToString(), this.PostDataSet.Tables["EB_REPAIR"].Rows[0]["RP_MEMO"].ToString());
									else
										ex.ErrorBody = string.Format("此用户资料系统中已做登记，请输入已登记的电话后，点击“新建产品”增加服务信息。\n客户姓名：{0}  区号：{1} \n详细地址：{2}  邮编：{3} \n住宅电话：{4}  办公室电话：{5}\n手机：{6}      email：{7}\n产品型号：{8}  购买日期：{9}\n发票号码：{10}  生产日期：{11}\n产品备注：{12} \n抱怨内容：{13}\n",
											e.Row["CUS_NAME"].ToString(), e.Row["CUS_REGION_CODE"].ToString(), e.Row["CUS_ADDRESS"].ToString(), e.Row["CUS_POST"].ToString(), e.Row["CUS_HOME_PHONE"].ToString(), e.Row["CUS_OFFICE_PHONE"].ToString(), e.Row["CUS_MOBILE_PHONE"].ToString(), e.Row["CUS_EMAIL"].ToString(), this.PostDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_CODE"].ToString(), this.PostDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_BUY_DATE"].ToString(), this.PostDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_INVOICE_NO"].ToString(), this.PostDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_PRODUCE_DATE"].ToString(), this.PostDataSet.Tables["EB_CUSTOMER_PRODUCT"].Rows[0]["CP_MEMO"].ToString(), this.PostDataSet.Tables["EB_APPEAL"].Rows[0]["AP_APPEAL_NOTE"].ToString());
									throw ex;
								}
							}
						}
							// Other table names leave the switch without any check.
							break;
					}
				}
			}
		}

		#region IFPostDataSet 成员
		public override string GetXslFile(Elderel.Library2.Data.PageStyle style, bool isIe)
		{
			// isIe is not used, so every browser gets the same file. The six entries cover only
			// PageStyle values 0 to 5.
			return this.IeXslFiles[(int)style];
		}
		#endregion
	}
}
