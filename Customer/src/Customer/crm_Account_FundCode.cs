/*
 * Links one customer account to one fund code, with its own record ID. The constructor sets the
 * account and fund code fields to empty strings, and the record ID stays null until it is
 * assigned.
 */
using System.Data.SqlClient;
using AreSoft.CrmSdk;


namespace Customer
{
	/// <summary>
	/// 客户授权基金:crm_Account_FundCode
	/// </summary>
	public class crm_Account_FundCode
	{
        #region Model
        private string _accountid;
		private string _fundcode;
        private string _crm_Account_FundCode;
        /// <summary>
        /// 客户ID
        /// </summary>
        public string AccountID
        {
            set { _accountid = value; }
            get { return _accountid; }
        }
        /// <summary>
        /// 基金代码
        /// </summary>
        public string FundCode
        {
            set { _fundcode = value; }
            get { return _fundcode; }
        }
        /// <summary>
        /// ID
        /// </summary>
        public string Crm_Account_FundCode
        {
            set { _crm_Account_FundCode = value; }
            get { return _crm_Account_FundCode; }
        }
		#endregion Model

        #region 构造方法
		/// <summary>
		/// Crm_Account_FundCode is not set here and stays null.
		/// </summary>
		public crm_Account_FundCode()
		{
			_accountid = "";
			_fundcode = "";
		}
        #endregion
	}
}
