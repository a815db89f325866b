/*
 * Fills a CD_SHOP table of CODE_VALUE/CODE_NAME pairs listing the organizations directly under a
 * given parent ORG_ID, for a shop selection list. The rows are loaded into this data set through
 * SQLTableInfo.ChangeSql.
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
	/// SelectShopTypeDataSet 的摘要说明。
	/// </summary>
	[Elderel.Library2.Data.DataSetAttribute("SelectShopType", Description="选择维修站", Author="authorA", CreateDate="2004-05-20")]
	public class SelectShopType: SelectItemsBaseDataSet
	{
		/// <summary>
		/// 节点的别名常量 - SelectShopType
		/// </summary>
		public const string CLASS_ALIAS_NAME = "SelectShopType";
		
		#region 构造函数
		public SelectShopType() : base()
		{
		}
		#endregion

		#region SelectShopTypeDataSet类的Set方法
		/// <summary>
		/// The condition is the parent id, with quotes doubled. Only direct children match, so an
		/// unknown parent gives an empty table.
		/// </summary>
		public override void SetData(string condition)
		{
			SQLTableInfo browseInfo = new SQLTableInfo();
			string strSQL = string.Format("SELECT ORG_ID CODE_VALUE,ORG_NAME CODE_NAME FROM SYS_ORGANIZATION WHERE ORG_PARENT_ID = '{0}'",condition.Replace("'", "''"));
			browseInfo.ChangeSql(strSQL,"CD_SHOP",this.DbConnection,this);		
		}
		#endregion
	}
}
