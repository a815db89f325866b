/*
 * Fills a CD_VILLAGE table of CODE_VALUE/CODE_NAME pairs from the SYS_PCR entries under a given
 * parent, for a selection list. The condition is the parent PCR_ID, and the rows are loaded into
 * this data set through SQLTableInfo.ChangeSql.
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
using Elderel.Library2.Utility;
using Elderel.Library2.Security;


namespace Elderel.Customer.Web
{
	/// <summary>
	/// SelectVillage 的摘要说明。
	/// </summary>
	[Elderel.Library2.Data.DataSetAttribute("SelectVillage", Description="选择乡", Author="authorA", CreateDate="2004-05-20")]
	public class SelectVillage: SelectItemsBaseDataSet
	{
		/// <summary>
		/// 节点的别名常量 - SelectVillage
		/// </summary>
		public const string CLASS_ALIAS_NAME = "SelectVillage";
		
		#region 构造函数
		public SelectVillage() : base()
		{
		}
		#endregion

		#region SelectVillage类的Set方法
		/// <summary>
		/// The parent id has its quotes doubled. Only children with a twelve-character PCR_LAYER
		/// match, and a parent without them gives an empty table.
		/// </summary>
		public override void SetData(string condition)
		{
			SQLTableInfo browseInfo = new SQLTableInfo();
			string strSQL = string.Format("SELECT CODE_VALUE=PCR_ID,CODE_NAME=PCR_NAME FROM SYS_PCR WHERE LEN(PCR_LAYER) = 12 AND PCR_PARENT = '{0}'",condition.Replace("'", "''"));			
			browseInfo.ChangeSql(strSQL,"CD_VILLAGE",this.DbConnection,this);		
		}
		#endregion
	}
}
