/*
 * Queries system users and business units through a DataHelper by building SQL text.
 * GetSystemUserListByCondition selects one of three queries from its arguments and maps each row
 * onto a SystemUser, skipping DBNull columns. GetDepartment returns the business units as HTML
 * option elements, ready to be placed inside a select list.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Collections;
using DataHelp;

namespace Customer
{
	/// <summary>
	/// 系统用户 管理类
	/// </summary>
	public class SystemUserMgr
	{
		DataHelper dh = new DataHelper();

		/// <summary>
		/// 转义SQL字符串中的单引号
		/// </summary>
		private static string SqlEscape(string value)
		{
			// Doubles single quotes so that the name or department text can sit inside a quoted
			// SQL literal.
			return value == null ? null : value.Replace("'", "''");
		}
		
		/// <summary>
		/// 获取系统用户列表
		/// </summary>
		/// <returns></returns>
		public ArrayList GetSystemUserListByCondition(string UserName,string DeptId)
		{
			StringBuilder sb = new StringBuilder();

			// UserName must not be null, or .Length throws. A non-empty name other than "all"
			// filters by a FULLNAME substring, "all" returns every user, and an empty name ignores
			// UserName and filters by DeptId instead.
			if(UserName.Length > 0)
			{
                if (UserName != "all")
                    sb.Append("SELECT SystemUserId, OrganizationId, (select name from BusinessUnitBase where  BusinessUnitId = SystemUserBase.BusinessUnitId) as BusinessUnit, FirstName, LastName, FullName, InternalEMailAddress, CalendarId, MobilePhone FROM SystemUserBase WHERE FULLNAME LIKE '%" + SqlEscape(UserName) + "%'");
                else
                    sb.Append("SELECT SystemUserId, OrganizationId, (select name from BusinessUnitBase where  BusinessUnitId = SystemUserBase.BusinessUnitId) as BusinessUnit, FirstName, LastName, FullName, InternalEMailAddress, CalendarId, MobilePhone FROM SystemUserBase");
			}
			else
				sb.Append("SELECT SystemUserId, OrganizationId, (select name from BusinessUnitBase where  BusinessUnitId = SystemUserBase.BusinessUnitId) as BusinessUnit, FirstName, LastName, FullName, InternalEMailAddress, CalendarId, MobilePhone FROM SystemUserBase WHERE BusinessUnitId = '"+ SqlEscape(DeptId) +"'");
		
			
			DataTable dt= dh.GetDataTableBySQL(sb.ToString());
			SystemUser sysInfo = null;
			// Stays null when the query yields no table, so unlike ContactMgr's list method this
			// can return null. A table with no rows gives an empty list.
			ArrayList myal = null; 
			if(dt != null)
			{
				myal = new ArrayList();
				foreach(DataRow drow in dt.Rows)            
				{
					sysInfo = new SystemUser();
					
					if(drow["SystemUserId"]!= null)
						if(!object.Equals(System.DBNull.Value, drow["SystemUserId"]))
							sysInfo.SystemUserID = System.Convert.ToString(drow["SystemUserId"]);

					if(drow["OrganizationId"]!= null)
						if(!object.Equals(System.DBNull.Value, drow["OrganizationId"]))
							sysInfo.Organization = System.Convert.ToString(drow["OrganizationId"]);
					
					// The BusinessUnit column is the business unit's name from the subquery, and
					// it is stored into BusinessUnitID.
					if(drow["BusinessUnit"]!= null)
						if(!object.Equals(System.DBNull.Value, drow["BusinessUnit"]))
							sysInfo.BusinessUnitID = System.Convert.ToString(drow["BusinessUnit"]);

					if(drow["FirstName"]!= null)
						if(!object.Equals(System.DBNull.Value, drow["FirstName"]))
							sysInfo.FirstName = System.Convert.ToString(drow["FirstName"]);

					if(drow["LastName"]!= null)
						if(!object.Equals(System.DBNull.Value, drow["LastName"]))
							sysInfo.LastName = System.Convert.ToString(drow["LastName"]);
					
					if(drow["FullName"]!= null)
						if(!object.Equals(System.DBNull.Value, drow["FullName"]))
							sysInfo.FullName = System.Convert.ToString(drow["FullName"]);
					
					if(drow["InternalEMailAddress"]!= null)
						if(!object.Equals(System.DBNull.Value, drow["InternalEMailAddress"]))
							sysInfo.InternalEMailAddress = System.Convert.ToString(drow["InternalEMailAddress"]);
					
					if(drow["CalendarId"]!= null)
						if(!object.Equals(System.DBNull.Value, drow["CalendarId"]))
							sysInfo.CalendarID = System.Convert.ToString(drow["CalendarId"]);
					
					if(drow["MobilePhone"]!= null)
						if(!object.Equals(System.DBNull.Value, drow["MobilePhone"]))
							sysInfo.MobilePhone = System.Convert.ToString(drow["MobilePhone"]);
					
					
					myal.Add(sysInfo);
				}
			}
			return myal;
		}

		/// <summary>
		/// 获取部门
		/// </summary>
		/// <returns></returns>
		public string GetDepartment()
		{
			StringBuilder sb = new StringBuilder();
			// Takes every business unit with no filter or ORDER BY, so the order is whatever the
			// database returns.
			sb.Append("SELECT     BusinessUnitId, Name FROM         BusinessUnitBase");

			DataTable dt= dh.GetDataTableBySQL(sb.ToString());
			string str = "";

			if(dt != null)
			{
				foreach(DataRow drow in dt.Rows)            
				{
					// Each row becomes <option value='id'>name</option>, with the text placed in
					// as it is. ToString is called without a DBNull check, so a NULL value turns
					// into empty text.
					str = str + "<option value='"+ drow["BusinessUnitId"].ToString() +"'>"+ drow["Name"].ToString() +"</option>";				
				}
			}
			// Empty string when the table is null or has no rows.
			return str;
		}
	}
}
