/*
 * Reads and writes contact rows in the Company_Contact table by building SQL text and running it
 * through a shared DataHelper. Values taken from a Contact are passed through SqlEscape and placed
 * inside quoted literals. SaveContact chooses between insert and update based on the contact's ID.
 * The two read methods map each returned column onto a Contact, skipping DBNull values so that
 * those properties keep their constructor defaults.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using DataHelp;
using System.Collections;

namespace Customer
{
	/// <summary>
	/// ContactMgr 的摘要说明。
	/// </summary>
	public class ContactMgr
	{
		/// <summary>
		/// One helper per manager instance, used by every method here for both queries and updates.
		/// </summary>
		DataHelper dh = new DataHelper();

		/// <summary>
		/// 转义SQL字符串中的单引号
		/// </summary>
		private static string SqlEscape(string value)
		{
			// Doubles each single quote so a value can sit inside a '...' literal; for example
			// O'Brien becomes O''Brien. Null is returned as null, and C# string concatenation
			// turns that into empty text, so a null field is written as ''.
			return value == null ? null : value.Replace("'", "''");
		}
		
		/// <summary>
		/// 保存关键联系人
		/// </summary>
		/// <param name="ct"></param>
		/// <returns></returns>
		public bool SaveContact(Contact ct)
		{
			StringBuilder sb = new StringBuilder();
			
			// An empty-string ID means a new contact. Any other value, including null, leads to an
			// UPDATE against that ID.
			if(ct.ID == "")
			{                
				// Assigns the new GUID to the caller's object before the insert runs, so the
				// caller can read the generated ID afterwards.
				ct.ID = System.Guid.NewGuid().ToString();
                sb.Append(
                    @"insert into Company_Contact(ID,CustID,CreateDate,CreateUser,contactname,sex,contactcompany,role,companytype,contactlevel,contacttype,mobile,workphone,familyphone,fax,birthday,email,address,hobby,memo)");

                // CreateDate is concatenated with DateTime's default ToString, so its text follows
                // the current culture's date format rather than a fixed one.
                sb.Append(" values('" + SqlEscape(ct.ID) + "','" + SqlEscape(ct.CustID) + "','" + ct.CreateDate + "','" + SqlEscape(ct.CreateUser) + "',");
                sb.Append("'" + SqlEscape(ct.ContactName) + "','" + SqlEscape(ct.Sex) + "','" + SqlEscape(ct.ContactCompany) + "','" + SqlEscape(ct.Role) + "','" + SqlEscape(ct.CompanyType) + "'," + ct.ContactLevel + "," + ct.ContactType + ",");
                // A null or whitespace-only Birthday is written as an unquoted NULL; any other
                // value is quoted. For example, "  " gives NULL, while "1980-05-17" gives
                // '1980-05-17'.
                sb.Append("'" + SqlEscape(ct.Mobile) + "','" + SqlEscape(ct.WorkPhone) + "','" + SqlEscape(ct.FamilyPhone) + "','" + SqlEscape(ct.Fax) + "'," + ((ct.Birthday == null || ct.Birthday.Trim() == "") ? "NULL" : "'" + SqlEscape(ct.Birthday) + "'") + ",'" + SqlEscape(ct.Email) + "','" + SqlEscape(ct.Address) + "','" + SqlEscape(ct.Hobby) + "','" + SqlEscape(ct.Memo) + "')");
            }
			else
			{
				// The update rewrites every editable column but leaves CustID, CreateDate and
				// CreateUser as they are in the row.
				sb.Append("Update Company_Contact Set contactname = '"+SqlEscape(ct.ContactName) +"',sex = '"+ SqlEscape(ct.Sex) +"',contactcompany = '"+ SqlEscape(ct.ContactCompany) +"',role = '"+ SqlEscape(ct.Role) +"',companytype = '"+ SqlEscape(ct.CompanyType) +"',contactlevel = "+ ct.ContactLevel +",contacttype = "+ ct.ContactType +",mobile = '"+ SqlEscape(ct.Mobile) +"',workphone = '"+ SqlEscape(ct.WorkPhone) +"',familyphone = '"+ SqlEscape(ct.FamilyPhone) +"',fax = '"+ SqlEscape(ct.Fax) +"',birthday = "+ ((ct.Birthday == null || ct.Birthday.Trim() == "") ? "NULL" : "'"+ SqlEscape(ct.Birthday) +"'") +",email = '"+ SqlEscape(ct.Email) +"',address = '"+ SqlEscape(ct.Address) +"',hobby = '"+ SqlEscape(ct.Hobby) +"',memo = '"+ SqlEscape(ct.Memo) +"'");
				sb.Append(" where id = '"+ SqlEscape(ct.ID) +"'");
			}
			
			// Returns true only when ExecuteSql reports exactly 1. Any other result, such as 0 for
			// an update whose ID matches no row, gives false.
			if(dh.ExecuteSql(sb.ToString()) == 1)
				return true;
			else
				return false;
		}
		
		/// <summary>
		/// 删除关键联系人
		/// </summary>
		/// <param name="ID"></param>
		/// <returns></returns>
		public bool DeleteContact(string ID)
		{
			StringBuilder sb = new StringBuilder();
			// Matches on id only, so the result is true only when ExecuteSql reports exactly 1.
			sb.Append("delete from Company_Contact where id = '" + SqlEscape(ID) +"'");
			if(dh.ExecuteSql(sb.ToString()) == 1)
				return true;
			else
				return false;
		}

		/// <summary>
		/// 获取关键联系人列表
		/// </summary>
		/// <param name="CustID">客户ID</param>
		/// <returns></returns>
		public ArrayList GetContactListByCustID(string CustID)
		{
			StringBuilder sb = new StringBuilder();
			Contact ct = null;
			ArrayList myal = new ArrayList();
			sb.Append("select * from Company_Contact where CustID = '"+ SqlEscape(CustID) +"'");
			// Uses SELECT *, so the row lookups below throw if any named column is missing from
			// the table.
			DataTable dt = dh.GetDataTableBySQL(sb.ToString());
			
			// A null table or a table with no rows returns an empty list, never null.
			if(dt != null)
			{
				if(dt.Rows.Count > 0)
				{
					foreach(DataRow drow in dt.Rows)
					{
						ct = new Contact();
						
						// The null check guards the indexer result, and the DBNull check leaves
						// the property at its constructor default. For example, a NULL mobile
						// stays "", while a NULL CustID stays null.
						if(drow["ID"]!= null)
							if(!object.Equals(System.DBNull.Value, drow["ID"]))
						ct.ID = System.Convert.ToString(drow["ID"]);

						if(drow["CustID"]!= null)
							if(!object.Equals(System.DBNull.Value, drow["CustID"]))
						ct.CustID = System.Convert.ToString(drow["CustID"]);
						
						if(drow["CreateDate"]!= null)
							if(!object.Equals(System.DBNull.Value, drow["CreateDate"]))
						ct.CreateDate = System.Convert.ToDateTime(drow["CreateDate"]);
						
						if(drow["CreateUser"]!= null)
							if(!object.Equals(System.DBNull.Value, drow["CreateUser"]))
						ct.CreateUser = System.Convert.ToString(drow["CreateUser"]);
						
						if(drow["contactname"]!= null)
							if(!object.Equals(System.DBNull.Value, drow["contactname"]))
						ct.ContactName = System.Convert.ToString(drow["contactname"]);
						
						if(drow["sex"]!= null)
							if(!object.Equals(System.DBNull.Value, drow["sex"]))
						ct.Sex = System.Convert.ToString(drow["sex"]);
						
						if(drow["contactcompany"]!= null)
							if(!object.Equals(System.DBNull.Value, drow["contactcompany"]))
						ct.ContactCompany = System.Convert.ToString(drow["contactcompany"]);
						
						if(drow["role"]!= null)
							if(!object.Equals(System.DBNull.Value, drow["role"]))
						ct.Role = System.Convert.ToString(drow["role"]);
						
						if(drow["companytype"]!= null)
							if(!object.Equals(System.DBNull.Value, drow["companytype"]))
						ct.CompanyType = System.Convert.ToString(drow["companytype"]);
						
						if(drow["contactlevel"]!= null)
							if(!object.Equals(System.DBNull.Value, drow["contactlevel"]))
						ct.ContactLevel = System.Convert.ToInt32(drow["contactlevel"]);
						
						if(drow["contacttype"]!= null)
							if(!object.Equals(System.DBNull.Value, drow["contacttype"]))
						ct.ContactType = System.Convert.ToInt32(drow["contacttype"]);
						
						if(drow["mobile"]!= null)
							if(!object.Equals(System.DBNull.Value, drow["mobile"]))
						ct.Mobile = System.Convert.ToString(drow["mobile"]);
						
						if(drow["workphone"]!= null)
							if(!object.Equals(System.DBNull.Value, drow["workphone"]))
						ct.WorkPhone = System.Convert.ToString(drow["workphone"]);
						
						if(drow["familyphone"]!= null)
							if(!object.Equals(System.DBNull.Value, drow["familyphone"]))
						ct.FamilyPhone = System.Convert.ToString(drow["familyphone"]);
						
						if(drow["fax"]!= null)
							if(!object.Equals(System.DBNull.Value, drow["fax"]))
						ct.Fax = System.Convert.ToString(drow["fax"]);
						
						// Here the raw birthday column is converted with Convert.ToString, so a
						// date column comes back in the culture's default date-and-time text.
						// GetContactObjectByID instead reads the formatted "birth" column.
						if(drow["birthday"]!= null)
							if(!object.Equals(System.DBNull.Value, drow["birthday"]))
						ct.Birthday = System.Convert.ToString(drow["birthday"]);
						
						if(drow["email"]!= null)
							if(!object.Equals(System.DBNull.Value, drow["email"]))
						ct.Email = System.Convert.ToString(drow["email"]);
						
						if(drow["address"]!= null)
							if(!object.Equals(System.DBNull.Value, drow["address"]))
						ct.Address = System.Convert.ToString(drow["address"]);
						
						if(drow["hobby"]!= null)
							if(!object.Equals(System.DBNull.Value, drow["hobby"]))
						ct.Hobby = System.Convert.ToString(drow["hobby"]);
						
						if(drow["memo"]!= null)
							if(!object.Equals(System.DBNull.Value, drow["memo"]))
						ct.Memo = System.Convert.ToString(drow["memo"]);


						// The list is untyped, so callers cast each item back to Contact.
						myal.Add(ct);
					}
				}
			}
			
			return myal;
		}
		
		/// <summary>
		/// 根据ID获取联系客户信息
		/// </summary>
		/// <param name="ID">联系人信息ID</param>
		/// <returns></returns>
		public Contact GetContactObjectByID(string ID)
		{
			StringBuilder sb = new StringBuilder();
			Contact ct = null;
			ArrayList myal = new ArrayList();
			// Adds a computed "birth" column: SQL Server's convert style 120 cut to 10 characters
			// yields yyyy-mm-dd. For example, a stored 1980-05-17 00:00:00 becomes "1980-05-17".
			sb.Append("select *,convert(varchar(10),birthday,120) as birth from Company_Contact where ID = '"+ SqlEscape(ID) +"'");
			DataTable dt = dh.GetDataTableBySQL(sb.ToString());
			
			if(dt != null)
			{
				if(dt.Rows.Count > 0)
				{
					// Only the first row is mapped; if more rows share the ID, the rest are
					// ignored.
					ct = new Contact();
					
					if(dt.Rows[0]["ID"]!= null)
						if(!object.Equals(System.DBNull.Value, dt.Rows[0]["ID"]))
					ct.ID = System.Convert.ToString(dt.Rows[0]["ID"]);

					if(dt.Rows[0]["CustID"]!= null)
						if(!object.Equals(System.DBNull.Value, dt.Rows[0]["CustID"]))
					ct.CustID = System.Convert.ToString(dt.Rows[0]["CustID"]);
					
					if(dt.Rows[0]["CreateDate"]!= null)
						if(!object.Equals(System.DBNull.Value, dt.Rows[0]["CreateDate"]))
					ct.CreateDate = System.Convert.ToDateTime(dt.Rows[0]["CreateDate"]);
					
					if(dt.Rows[0]["CreateUser"]!= null)
						if(!object.Equals(System.DBNull.Value, dt.Rows[0]["CreateUser"]))
					ct.CreateUser = System.Convert.ToString(dt.Rows[0]["CreateUser"]);
					
					if(dt.Rows[0]["contactname"]!= null)
						if(!object.Equals(System.DBNull.Value, dt.Rows[0]["contactname"]))
					ct.ContactName = System.Convert.ToString(dt.Rows[0]["contactname"]);
					
					if(dt.Rows[0]["sex"]!= null)
						if(!object.Equals(System.DBNull.Value, dt.Rows[0]["sex"]))
					ct.Sex = System.Convert.ToString(dt.Rows[0]["sex"]);
					
					if(dt.Rows[0]["contactcompany"]!= null)
						if(!object.Equals(System.DBNull.Value, dt.Rows[0]["contactcompany"]))
					ct.ContactCompany = System.Convert.ToString(dt.Rows[0]["contactcompany"]);
					
					if(dt.Rows[0]["role"]!= null)
						if(!object.Equals(System.DBNull.Value, dt.Rows[0]["role"]))
					ct.Role = System.Convert.ToString(dt.Rows[0]["role"]);
					
					if(dt.Rows[0]["companytype"]!= null)
						if(!object.Equals(System.DBNull.Value, dt.Rows[0]["companytype"]))
					ct.CompanyType = System.Convert.ToString(dt.Rows[0]["companytype"]);
					
					if(dt.Rows[0]["contactlevel"]!= null)
						if(!object.Equals(System.DBNull.Value, dt.Rows[0]["contactlevel"]))
					ct.ContactLevel = System.Convert.ToInt32(dt.Rows[0]["contactlevel"]);
					
					if(dt.Rows[0]["contacttype"]!= null)
						if(!object.Equals(System.DBNull.Value, dt.Rows[0]["contacttype"]))
					ct.ContactType = System.Convert.ToInt32(dt.Rows[0]["contacttype"]);
					
					if(dt.Rows[0]["mobile"]!= null)
						if(!object.Equals(System.DBNull.Value, dt.Rows[0]["mobile"]))
					ct.Mobile = System.Convert.ToString(dt.Rows[0]["mobile"]);
					
					if(dt.Rows[0]["workphone"]!= null)
						if(!object.Equals(System.DBNull.Value, dt.Rows[0]["workphone"]))
					ct.WorkPhone = System.Convert.ToString(dt.Rows[0]["workphone"]);
					
					if(dt.Rows[0]["familyphone"]!= null)
						if(!object.Equals(System.DBNull.Value, dt.Rows[0]["familyphone"]))
					ct.FamilyPhone = System.Convert.ToString(dt.Rows[0]["familyphone"]);
					
					if(dt.Rows[0]["fax"]!= null)
						if(!object.Equals(System.DBNull.Value, dt.Rows[0]["fax"]))
					ct.Fax = System.Convert.ToString(dt.Rows[0]["fax"]);
					
					// Birthday comes from the formatted "birth" column rather than the raw
					// "birthday" column.
					if(dt.Rows[0]["birth"]!= null)
						if(!object.Equals(System.DBNull.Value, dt.Rows[0]["birth"]))
					ct.Birthday = System.Convert.ToString(dt.Rows[0]["birth"]);
					
					if(dt.Rows[0]["email"]!= null)
						if(!object.Equals(System.DBNull.Value, dt.Rows[0]["email"]))
					ct.Email = System.Convert.ToString(dt.Rows[0]["email"]);
					
					if(dt.Rows[0]["address"]!= null)
						if(!object.Equals(System.DBNull.Value, dt.Rows[0]["address"]))
					ct.Address = System.Convert.ToString(dt.Rows[0]["address"]);
					
					if(dt.Rows[0]["hobby"]!= null)
						if(!object.Equals(System.DBNull.Value, dt.Rows[0]["hobby"]))
					ct.Hobby = System.Convert.ToString(dt.Rows[0]["hobby"]);
					
					if(dt.Rows[0]["memo"]!= null)
						if(!object.Equals(System.DBNull.Value, dt.Rows[0]["memo"]))
					ct.Memo = System.Convert.ToString(dt.Rows[0]["memo"]);
				}
			}
			
			// Null when the query returns no table or no rows.
			return ct;
		}
		
	}
}
