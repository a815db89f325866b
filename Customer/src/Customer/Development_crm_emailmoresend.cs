/*
 * Carries one recipient record for a bulk email or SMS send, linking send IDs to a customer along
 * with an email address and mobile number. The constructor sets only the three email and customer
 * ID fields to empty strings, so SMSmoresend_id, Email and MobilePhone start as null.
 */
using System.Data.SqlClient;
using DataHelp;

namespace Customer
{ 
	public class Development_crm_emailmoresend
	{
		#region Model
		private string _crm_emailmoresend_id;
		private string _emailmoresend_id;
		private string _Customer_id;
        private string _SMSmoresend_id;
        private string _Email;
        private string _MobilePhone;
		public Development_crm_emailmoresend()
		{
			_crm_emailmoresend_id="";
			_emailmoresend_id="";
			_Customer_id="";
		}
		public string crm_emailmoresend_id
		{
			set{ _crm_emailmoresend_id=value;}
			get{return _crm_emailmoresend_id;}
        }
        
        public string SMSmoresend_id
        {
            set { _SMSmoresend_id = value; }
            get { return _SMSmoresend_id; }
        }
		public string emailmoresend_id
		{
			set{ _emailmoresend_id=value;}
			get{return _emailmoresend_id;}
		}
		public string Customer_id
		{
			set{ _Customer_id=value;}
			get{return _Customer_id;}
        }
        public string Email
        {
            set { _Email = value; }
            get { return _Email; }
        }
        public string MobilePhone
        {
            set { _MobilePhone = value; }
            get { return _MobilePhone; }
        }
		#endregion Model

	}
}
