/*
 * Holds one contact person's details as a plain data object with paired get/set properties and no
 * behaviour of its own. ContactMgr fills these objects from Company_Contact rows and turns them
 * back into insert or update statements, so each property matches a column of that table. The
 * constructor sets most text fields to empty strings; the ID, customer ID and creator fields are
 * left null.
 */
using System;
using System.Data.SqlClient;

namespace Customer
{
	/// <summary>
	/// 联系人[Contact]
	/// </summary>
    public class Contact
    {
        #region Model
        /// <summary>
        /// Left null by the constructor; ContactMgr.SaveContact inserts only when this is exactly
        /// "", so a caller must set it to "" to create a new row, and a null ID takes the update
        /// path.
        /// </summary>
        private string _ID;
		private string _contactname;
		private string _sex;
		private string _contactcompany;
		private string _role;
		private string _companytype;
		private int _contactlevel;
		private int _contacttype;
		private string _mobile;
		private string _workphone;
		private string _familyphone;
		private string _fax;
		/// <summary>
		/// Kept as text, not a date; SaveContact writes SQL NULL when it is null or only
		/// whitespace, and GetContactObjectByID fills it in "yyyy-mm-dd" form.
		/// </summary>
		private string _birthday;
		private string _email;
		private string _address;
		private string _hobby;
		private string _memo;
		private string _custid;
		/// <summary>
		/// Not set by the constructor, so it stays DateTime.MinValue until a caller or a loaded row
		/// gives it a value.
		/// </summary>
		private DateTime _createdate;
		private string _createuser;
        /// <summary>
        /// Sets the two integer fields to 0 and the other text fields to "". ID, CustID and
        /// CreateUser are not set here and stay null.
        /// </summary>
        public Contact()
        {
            _contactname = "";
            _sex = "";
            _contactcompany = "";
            _role = "";
            _companytype = "";
            _contactlevel = 0;
            _contacttype = 0;
            _mobile = "";
            _workphone = "";
            _familyphone = "";
            _fax = "";
            _birthday = "";
            _email = "";
            _address = "";
            _hobby = "";
            _memo = "";
        }
		/// <summary>
		/// 联系人ID
		/// </summary>
		public string ID
		{
			set{ _ID=value;}
			get{return _ID;}
		}
		/// <summary>
		/// 联系人姓名
		/// </summary>
		public string ContactName
		{
			set{ _contactname=value;}
			get{return _contactname;}
		}
		/// <summary>
		/// 性别
		/// </summary>
		public string Sex
		{
			set{ _sex=value;}
			get{return _sex;}
		}
		/// <summary>
		/// 公司名称
		/// </summary>
		public string ContactCompany
		{
			set{ _contactcompany=value;}
			get{return _contactcompany;}
		}
		/// <summary>
		/// 职务
		/// </summary>
		public string Role
		{
			set{ _role=value;}
			get{return _role;}
		}
        
        /// <summary>
        /// 公司类型
        /// </summary>
        public string CompanyType
        {
            set { _companytype = value; }
            get { return _companytype; }
        }
		/// <summary>
		/// 关键等级
		/// </summary>
		public int ContactLevel
		{
			// No range is enforced here; SaveContact writes the number into the SQL text without
			// quotes.
			set{ _contactlevel=value;}
			get{return _contactlevel;}
		}
		/// <summary>
		/// 联系人类型
		/// </summary>
		public int ContactType
		{
			set{ _contacttype=value;}
			get{return _contacttype;}
		}
		/// <summary>
		/// 手机
		/// </summary>
		public string Mobile
		{
			set{ _mobile=value;}
			get{return _mobile;}
		}
		/// <summary>
		/// 办公电话
		/// </summary>
		public string WorkPhone
		{
			set{ _workphone=value;}
			get{return _workphone;}
        }
        
        /// <summary>
        /// 家庭电话
        /// </summary>
        public string FamilyPhone
        {
            set { _familyphone = value; }
            get { return _familyphone; }
        }

        /// <summary>
        /// 传真
        /// </summary>
        public string Fax
        {
            set { _fax = value; }
            get { return _fax; }
        }
        /// <summary>
        /// 生日
        /// </summary>
        public string Birthday
        {
            set { _birthday = value; }
            get { return _birthday; }
        }
		/// <summary>
		/// 电子邮箱
		/// </summary>
		public string Email
		{
			set{ _email=value;}
			get{return _email;}
        }
        
		/// <summary>
		/// 地址
		/// </summary>
		public string Address
		{
			set{ _address=value;}
			get{return _address;}
        }
        /// <summary>
        /// 爱好
        /// </summary>
        public string Hobby
        {
            set { _hobby = value; }
            get { return _hobby; }
        }
		/// <summary>
		/// 备注
		/// </summary>
		public string Memo
		{
			set{ _memo=value;}
			get{return _memo;}
		}
		/// <summary>
		/// 客户ID
		/// </summary>
		public string CustID
		{
			set{ _custid=value;}
			get{return _custid;}
        }
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate
		{
			set{ _createdate=value;}
			get{return _createdate;}
		}
		/// <summary>
		/// 创建人
		/// </summary>
		public string CreateUser
		{
			set{ _createuser=value;}
			get{return _createuser;}
		}
		#endregion Model
    }
}
