/*
 * Search-condition page that has no data of its own: its source is an EmptyXmlDataSet, and SetData
 * does nothing.
 */
using Elderel.Library2.Exceptions;
using Elderel.Library2.Utility;
using Elderel.Library2.Data;
using Elderel.Library2.Web;
using Elderel.Customer.Data;

namespace Elderel.Customer.Page
{
	public class IFSearchConBasePage:WebBaseXmlPage
	{
		public IFSearchConBasePage(System.Web.UI.Page webPage) : base(webPage)
		{
		}

		protected override void InitializeData()
		{
			base.InitializeData();
			Source=new EmptyXmlDataSet();		
		}
		protected override void SetData()
		{
			
		}
	}
}
