/*
 * Holds one system user's identity, organisation, business unit, names, email, mobile and calendar
 * ID. SystemUserMgr fills these objects from SystemUserBase query rows. The constructor sets every
 * field except the last name to an empty string.
 */
using System.Data.SqlClient;

namespace Customer
{ 
	/// <summary>
	/// 系统用户[SystemUser]
	/// </summary>    
    public class SystemUser
    {
        /// <summary>
        /// LastName is not set here, so it stays null until it is assigned or read from a row.
        /// </summary>
        public SystemUser()
        {
            _systemuserid = "";
            _organization = "";
            _businessunitid = "";
            _firstname = "";
            _fullname = "";
            _internalemailaddress = "";
            _mobilephone = "";
            _calendarid = "";
        }

        #region Model
        private string _systemuserid;
        private string _organization;
        private string _businessunitid;
        private string _firstname;
        private string _lastname;
        private string _fullname;
        private string _internalemailaddress;
        private string _mobilephone;
        private string _calendarid;
		/// <summary>
		/// 用户ID
		/// </summary>
		public string SystemUserID
		{
			set{ _systemuserid=value;}
			get{return _systemuserid;}
		}
        /// <summary>
        /// 所属公司
        /// </summary>
        public string Organization
        {
            set { _organization = value; }
            get { return _organization; }
        }
        /// <summary>
        /// 部门
        /// </summary>
        public string BusinessUnitID
        {
            // When filled by SystemUserMgr, this receives the business unit's name from a
            // subquery, not the unit's ID.
            set { _businessunitid = value; }
            get { return _businessunitid; }
        }
		/// <summary>
		/// 名字
		/// </summary>
		public string FirstName
		{
			set{ _firstname=value;}
			get{return _firstname;}
		}
        /// <summary>
        /// 姓
        /// </summary>
        public string LastName
        {
            set { _lastname = value; }
            get { return _lastname; }
        }
		/// <summary>
		/// 全称
		/// </summary>
		public string FullName
		{
			set{ _fullname=value;}
			get{return _fullname;}
		}
		/// <summary>
		/// 电子邮件
		/// </summary>
		public string InternalEMailAddress
		{
			set{ _internalemailaddress=value;}
			get{return _internalemailaddress;}
        }
		/// <summary>
		/// 手机
		/// </summary>
		public string MobilePhone
		{
			set{ _mobilephone=value;}
			get{return _mobilephone;}
        }
		/// <summary>
		/// 日历ID
		/// </summary>
		public string CalendarID
		{
			set{ _calendarid=value;}
			get{return _calendarid;}
		}
		#endregion Model

    }
}
