/*
 * Checks whether a chosen repair shop may take the current repair. CheckShopBusinessConstraint
 * reads RP_CODE from the first EB_REPAIR row of its DataSet, picks an EB_SHOP flag column from the
 * code's prefix, and queries that column for the shop id being checked. A failed check stores a
 * message in fErrorMsg. NewErrorObject passes that message as the display name of a
 * CheckShopBusinessErrorObject, so it is meant to run after CheckError.
 */
using System;
using System.Data;
using Elderel.AlviZo.Data;
using Elderel.Library2.Data;

namespace Elderel.AlviZo.Data
{
	/// <summary>
	/// CheckShopBusinessErrorObject 的摘要说明。
	/// </summary>
	public class CheckShopBusinessErrorObject : Elderel.Library2.Data.BaseErrorObject
	{
		public CheckShopBusinessErrorObject(string tableName, string fieldName, string displayName, int postion) 
			:base(tableName, fieldName, displayName, postion)
		{
		}
	}

	/// <summary>
	/// CheckShopBusinessConstraint 的摘要说明。
	/// </summary>
	public class CheckShopBusinessConstraint : BaseConstraint
	{
        /// <summary>
        /// Starts empty and is set only when a check fails; a later successful check leaves it
        /// unchanged.
        /// </summary>
        private string fErrorMsg = string.Empty;

		public CheckShopBusinessConstraint(string tableName, string fieldName, string displayName) 
			: base(tableName, fieldName, displayName)
		{
        }

		public override bool CheckError(string value, int position)
		{
            //报修类别判断
            string RP_CODE = DataSet.Tables["EB_REPAIR"].Rows[0]["RP_CODE"].ToString();
            string sql_temp = "";
            // RP_CODE must be at least four characters long, and at least five when neither
            // four-letter prefix matches, or Substring throws. For example, "KTWX…" selects
            // SHOP_BUSINESS_KIND_A, and any unmatched code falls through to SHOP_BUSINESS_KIND_R.
            if (RP_CODE.Substring(0, 4) == "KTAZ")
                sql_temp = "SHOP_BUSINESS_KIND_I";
            else if (RP_CODE.Substring(0, 4) == "KTWX")
                sql_temp = "SHOP_BUSINESS_KIND_A";
            else if (RP_CODE.Substring(0, 5) == "XYJWX")
                sql_temp = "SHOP_BUSINESS_KIND_X";
            else 
                sql_temp = "SHOP_BUSINESS_KIND_R";           

            string sql = string.Format("SELECT {0} FROM EB_SHOP WHERE SHOP_ID = '{1}'", sql_temp, (value ?? string.Empty).Replace("'", "''"));
            string sql_value = Convert.ToString(Elderel.Library2.Utility.DataSetUtil.ExecuteScalar(sql, DataSet.DbConnection));


            // Only the exact string "1" passes. A missing shop row or a null column converts to an
            // empty string and fails.
            if (sql_value == "1")
                return true;
            else
            {
                fErrorMsg = "该维修站不能处理该业务，请选择其他维修站。";
                return false;
            }
		}


		public override BaseErrorObject NewErrorObject(int position)
		{
			return new CheckShopBusinessErrorObject(TableName, FieldName, fErrorMsg, position);
		}

		public override string GetJavaScript()
		{
			return string.Empty;
		}
    }
}
