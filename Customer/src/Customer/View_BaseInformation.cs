/*
 * Holds a customer view's header data: its ID, name, customer table name, customer type, creator
 * and status. The constructor sets the text fields to empty strings and Status to 0. CreateDate is
 * stamped with the local time at the moment the object is built, so a record loaded from storage
 * needs its stored date assigned over that default.
 */
using System;
using System.Data.SqlClient;

namespace Customer
{
	/// <summary>
	/// 视图基础信息[View_BaseInformation]
	/// </summary>
    public class View_BaseInformation
    {
        #region Model
        private string _ViewID;
		private string _ViewName;
		private string _CustomerTableName;
		private string _CustomerType;
		private DateTime _CreateDate;
		private string _CreateUser;
		private string _CreateUserName;
        private int _status;
        public View_BaseInformation()
        {
            _ViewID = "";
            _ViewName = "";
            _CustomerTableName = "";
            _CustomerType = "";
            // Local time from DateTime.Now, taken when the object is constructed, not when it is
            // saved.
            _CreateDate = DateTime.Now;
            _CreateUser = "";
            _CreateUserName = "";
            _status = 0;
        }
        /// <summary>
        /// 视图ID
        /// </summary>
        public string ViewID
		{
			set{ _ViewID=value;}
			get{return _ViewID;}
		}
		/// <summary>
		/// 客户视图
		/// </summary>
		public string ViewName
		{
			set{ _ViewName=value;}
			get{return _ViewName;}
		}
        /// <summary>
        /// 客户表名
        /// </summary>
        public string CustomerTableName
        {
            set { _CustomerTableName = value; }
            get { return _CustomerTableName; }
        }
		/// <summary>
		/// 客户类型
		/// </summary>
		public string CustomerType
		{
			set{ _CustomerType=value;}
			get{return _CustomerType;}
		}
		/// <summary>
		/// 创建日期
		/// </summary>
		public DateTime CreateDate
		{
			set{ _CreateDate=value;}
			get{return _CreateDate;}
		}
		/// <summary>
		/// 创建人
		/// </summary>
		public string CreateUser
		{
			set{ _CreateUser=value;}
			get{return _CreateUser;}
        }
        /// <summary>
        /// 创建人姓名
        /// </summary>
        public string CreateUserName
        {
            set { _CreateUserName = value; }
            get { return _CreateUserName; }
        }
        /// <summary>
        /// 状态
        /// </summary>
        public int Status
        {
            set { _status = value; }
            get { return _status; }
        }
        #endregion Model
    }
}
