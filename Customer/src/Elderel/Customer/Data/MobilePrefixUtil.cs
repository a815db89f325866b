/*
 * Decides whether a digit string is a mobile number by matching it against the prefixes in
 * CD_MOBILE_PREFIX. The prefixes are loaded into a static DataSet on the first call and reused by
 * every later call.
 */
using System;
using System.Data;
using XinfeiUtil;
using Elderel.Library2.Utility;
using Elderel.Library2.Data;

namespace Elderel.Customer.Data
{
	public class MobilePrefixUtil
	{
		public MobilePrefixUtil()
		{
		}
		static DataSet fData=new DataSet();
		/// <summary>
		/// fData是存贮的数据库钟的手机前缀.
		/// </summary>
		/// <param name="strPhoneNo">输入任意一个数字串</param>
		/// <param name="retPhoneNo">返回分析后的手机号</param>
		/// <param name="dbConnection"></param>
		/// <returns></returns>
		public static bool IsMobile(string strPhoneNo,ref string retPhoneNo,IDbConnection dbConnection)
		{
			// Loads only while fData has no tables, so prefix changes made after the first call
			// are not seen.
			if(fData.Tables.Count<1)
			{
				SQLTableInfo ti=new SQLTableInfo();
				string strSQL="SELECT * FROM CD_MOBILE_PREFIX";
				ti.ChangeSql(strSQL,"CD_MOBILE_PREFIX",dbConnection,fData);
			}
			
			bool isMobile=false;
			// Rows are tried in table order and the first match wins. With prefix 13, input 13x
			// returns 13x, while 013x returns 13x without the leading 0. retPhoneNo is left
			// unchanged when nothing matches.
			foreach(DataRow dr in fData.Tables["CD_MOBILE_PREFIX"].Rows)
			{
				//检查是不是手机号.
				if(strPhoneNo.StartsWith(dr["CODE_NAME"].ToString()))
				{
					retPhoneNo=strPhoneNo;
					isMobile=true;
					break;
				}
				else
				{
					//如果是以0分开的手机号.
					if(strPhoneNo.StartsWith("0"+dr["CODE_NAME"]))
					{
						retPhoneNo=strPhoneNo.Substring(1);
						isMobile=true;
						break;
					}
				}
			}
			
			return isMobile;
		}
	}
}
