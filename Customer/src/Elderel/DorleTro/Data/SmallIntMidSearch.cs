/*
 * Builds a SQL condition for a flag column. The value "1" gives field = 1, and any other value
 * matches 0 or NULL.
 */
using Elderel.Library2.Data;

namespace Elderel.DorleTro.Data
{
	public class SmallIntMidSearch : IMidSearch
	{
		public SmallIntMidSearch()
		{
			
		}
		#region IMidSearch 成员

		public string GetCondition(string fieldName, string fieldValue)
		{
			if (fieldValue == "1")
				return string.Format("{0} = 1", fieldName);
			else
				return string.Format("({0} = 0 OR {0} IS NULL)", fieldName);
		}

		#endregion
	}
}
