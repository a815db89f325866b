using System.Data;

namespace XinfeiUtil
{
	/// <summary>
	/// Bill numbers for the call centre's intake: the same rules as AlvizoUtil.StrUtil.
	/// </summary>
	public class StrUtil
	{
		public static string GenerateFixedLenStrUtil(int len, string value)
		{
			return AlvizoUtil.StrUtil.GenerateFixedLenStrUtil(len, value);
		}

		public static string GetCode(string rpId, string cpCategory, string rpCategory, IDbConnection connection)
		{
			return AlvizoUtil.StrUtil.GetCode(rpId, cpCategory, rpCategory, connection);
		}
	}
}
