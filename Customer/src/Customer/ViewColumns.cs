/*
 * Maps one source column to one target column within a view. Each new instance generates its own
 * GUID as its ID, and the view and column fields start empty.
 */
using System;
using System.Data.SqlClient;

namespace Customer
{
	/// <summary>
	/// 视图列[ViewColumns]
	/// </summary>
    public class ViewColumns
    {
        #region Model
        private string _ViewColumnsID;
		private string _ViewID;
		private string _ListSource;
		private string _ListTarget;
        public ViewColumns()
        {
            // A fresh GUID on every construction, so a caller loading an existing row must
            // overwrite it with the stored ID.
            _ViewColumnsID = System.Guid.NewGuid().ToString();
            _ViewID = "";
            _ListSource = "";
            _ListTarget = "";
        }
		public string ViewColumnsID
		{
			set{ _ViewColumnsID=value;}
			get{return _ViewColumnsID;}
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
		/// 来源列
		/// </summary>
		public string ListSource
		{
			set{ _ListSource=value;}
			get{return _ListSource;}
		}
		/// <summary>
		/// 目标列
		/// </summary>
		public string ListTarget
		{
			set{ _ListTarget=value;}
			get{return _ListTarget;}
		}
		#endregion Model
    }
}
