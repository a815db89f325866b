/*
 * Builds a CP_ID equality filter with single quotes doubled; a null value gives CP_ID=''.
 * fieldName is ignored.
 */
using System;
using Elderel.Library2.Exceptions;
using Elderel.Library2.Data;
using Elderel.Library2.Utility;
using Elderel.Library2.Web;

namespace Elderel.Customer.Page
{
	public class ProdIDMidSearch : IMidSearch
	{
		public ProdIDMidSearch()
		{
		}

		public string GetCondition(string fieldName, string fieldValue)
		{
			return string.Format("CP_ID='{0}'",fieldValue==null?null:fieldValue.Replace("'","''"));		
		}
	}

}
