/*
 * Loads the guarantee limit and repair category for one fault code into a SYS_FAULTCODE_FEE table,
 * using RP_GUARANTEE_TIME and RP_REPAIR_LEVEL as column names. The condition is either a bare code
 * or "code;customerGuaranteeTime". When the code's FF_IS_COOL flag is 1, a CD_VIP_YEAR value
 * matched on the customer's time replaces the loaded guarantee time.
 */
using System;
using System.ComponentModel;
using System.Data.OleDb;
using System.Data.SqlTypes;
using System.Web.SessionState;
using System.Data.SqlClient;

using Elderel.Library2.Configuration;
using Elderel.Library2.Data;
using Elderel.Library2.Data.IO;
using Elderel.Library2.Exceptions;
using Elderel.Library2.Resource;
using Elderel.Library2.Security;
using Elderel.Library2.Utility;


namespace Elderel.AlviZo.WorkFlowProcess
{
	/// <summary>
	/// SelectFaultCodeDataSet 的摘要说明。
	/// </summary>
	[Elderel.Library2.Data.DataSetAttribute("SelectFaultCode", Description="选择故障代码", Author="authorB", CreateDate="2004-05-21")]
	public class SelectFaultCodeDataSet: SelectItemsBaseDataSet
	{
		/// <summary>
		/// 节点的别名常量 - SelectFaultCode
		/// </summary>
		public const string CLASS_ALIAS_NAME = "SelectFaultCode";

		#region 构造函数
		public SelectFaultCodeDataSet() : base()
		{
		}
		#endregion

		#region SelectFaultCodeDataSet类的Set方法
		/// <summary>
		/// Only the first two ';' parts are used. For example, "F01;2" gives code F01 and time "2",
		/// while "F01" keeps the time at "-1".
		/// </summary>
		public override void SetData(string condition)
		{
			string[] conditions;
			string code = condition;
			string custGuaranTime ="-1";
			if(condition.IndexOf(';') >= 0)
			{
				conditions =  condition.Split(';');
				code = conditions[0];
				custGuaranTime = conditions[1];
			}

			string strSql = string.Format("select isnull(FF_IS_COOL,0) from SYS_FAULTCODE_FEE where FF_CODE = '{0}'",code.Replace("'", "''"));
			object o = DataSetUtil.ExecuteScalar(strSql, this.DbConnection);
			SQLTableInfo browseInfo = new SQLTableInfo();
			browseInfo.TableName = "SYS_FAULTCODE_FEE";
			browseInfo.ChangeSql(string.Format("SELECT FF_LIMIT AS RP_GUARANTEE_TIME, FF_CATEGORY AS RP_REPAIR_LEVEL FROM SYS_FAULTCODE_FEE WHERE FF_CODE = '{0}'", code.Replace("'", "''")), "SYS_FAULTCODE_FEE", this.DbConnection, this);
			// isnull turns a NULL flag into 0. The override writes Rows[0] without checking the
			// row count, so the fault code must exist in SYS_FAULTCODE_FEE.
			if(o != null && o.ToString().Trim()=="1")
			{// 并且为酷电器，再根据客户的保修期查具体的高端客户保修期
				strSql = string.Format("select top 1 CODE_VALUE2 from CD_VIP_YEAR where CODE_VALUE1 = '{0}'",custGuaranTime.Replace("'", "''"));
				o = DataSetUtil.ExecuteScalar(strSql, this.DbConnection);
				// If no CD_VIP_YEAR row is found, or its value is empty, FF_LIMIT stays as the
				// guarantee time.
				if (o != null && o.ToString().Trim() != string.Empty)
					base.Tables["SYS_FAULTCODE_FEE"].Rows[0]["RP_GUARANTEE_TIME"] = o;
			}
		}
		#endregion
	}
}
