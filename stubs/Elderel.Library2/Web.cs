// Stand-in for Elderel.Library2's pages (see the README): the page bases that the repair-service
// screens derive from, and the generic host pages that run a screen by its alias (?Source=) and
// write its XML. The stylesheets that the screens name are not applied: that renderer is not
// rebuilt, so each page writes the XML that a stylesheet would have been given.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.Compilation;
using Elderel.Library2.Data;
using Elderel.Library2.Exceptions;
using Elderel.Library2.Utility;
using Elderel.Library2.Xml;

namespace Elderel.Library2.Web
{
	/// <summary>
	/// The site's settings (web.config appSettings).
	/// </summary>
	public static class AppGbl
	{
		public static string ConnectionStr { get { return ConfigurationManager.AppSettings["ConnectionString"]; } }
	}

	/// <summary>
	/// The session's user: the one signed in through Library/Login.aspx, or else the site's open
	/// user (appSettings OpenUserID and OpenRoleID).
	/// </summary>
	public static class SessionGbl
	{
		public static UserInfo Info
		{
			get
			{
				HttpContext context = HttpContext.Current;
				var info = context != null && context.Session != null ? context.Session["Info"] as UserInfo : null;
				return info ?? new UserInfo { UserID = ConfigurationManager.AppSettings["OpenUserID"], RoleID = ConfigurationManager.AppSettings["OpenRoleID"] };
			}
		}

		public static string XslPath { get { return ConfigurationManager.AppSettings["XslPath"] ?? string.Empty; } }
	}

	public class XslFiles
	{
		readonly Dictionary<HtmlPosition, string> fFiles = new Dictionary<HtmlPosition, string>();
		public string this[HtmlPosition position]
		{
			get { string file; return fFiles.TryGetValue(position, out file) ? file : null; }
			set { fFiles[position] = value; }
		}
		public string Content { get; set; }
	}

	/// <summary>
	/// The page's output: the XML of its data set's tables.
	/// </summary>
	public class PageTransform
	{
		readonly WebBaseXmlPage fPage;
		readonly XslFiles fIeFiles = new XslFiles();
		internal PageTransform(WebBaseXmlPage page) { fPage = page; }
		public XslFiles IeFiles { get { return fIeFiles; } }
		public string TransformContent(bool isIe) { return DataSetUtil.ToDocument(fPage.Source.Tables); }
	}

	public class WebBaseXmlPage
	{
		readonly System.Web.UI.Page fWebPage;
		PageTransform fTransform;

		public WebBaseXmlPage(System.Web.UI.Page webPage) { fWebPage = webPage; }

		public BaseDataSet Source { get; set; }
		public bool SupportLogin { get; set; }
		public string IeXslFile { get; set; }
		public bool IsIe { get { return (Request.UserAgent ?? "").Contains("MSIE"); } }
		public HttpRequest Request { get { return fWebPage.Request; } }
		public HttpResponse Response { get { return fWebPage.Response; } }
		public PageTransform Transform { get { return fTransform ?? (fTransform = new PageTransform(this)); } }

		protected virtual void InitializeData() { }
		protected virtual void ProcessPage() { }
		protected virtual void SetData() { }
		protected virtual void WritePage() { Response.Write(Transform.TransformContent(IsIe)); }

		internal virtual void Run()
		{
			InitializeData();
			ProcessPage();
			SetData();
			WritePage();
		}

		/// <summary>
		/// The posted XML document as a data set (empty when nothing is posted).
		/// </summary>
		internal static DataSet ReadPost(HttpRequest request)
		{
			var posted = new DataSet();
			if (request.InputStream.Length > 0)
				posted.ReadXml(request.InputStream, XmlReadMode.InferSchema);
			return posted;
		}
	}

	/// <summary>
	/// A page that answers a script's request (XMLHTTP) with the posted XML in PostDataSet.
	/// </summary>
	public class WebXmlHttpPage : WebBaseXmlPage
	{
		public WebXmlHttpPage(System.Web.UI.Page webPage) : base(webPage) { }

		public DataSet PostDataSet { get; private set; }

		protected override void ProcessPage()
		{
			PostDataSet = ReadPost(Request);
			ProcessPostPage();
		}

		protected virtual void ProcessPostPage() { }

		internal override void Run()
		{
			InitializeData();
			ProcessPage();
		}
	}

	/// <summary>
	/// A page that shows one record of its data set, by ?ID=.
	/// </summary>
	public class WebDetailPage : WebBaseXmlPage
	{
		public WebDetailPage(System.Web.UI.Page webPage) : base(webPage) { }

		protected override void SetData() { ((XmlDataSet)Source).FillDetail(Request.QueryString["ID"]); }
	}

	/// <summary>
	/// The generic host page (Library/Web*Page.aspx): finds the screen registered as ?Source= and
	/// runs it, for the page style that the page's name gives.
	/// </summary>
	public class HostPage : System.Web.UI.Page
	{
		static Dictionary<string, Type> fScreens;

		static Type Find(string alias)
		{
			lock (typeof(HostPage))
			{
				if (fScreens == null)
				{
					fScreens = new Dictionary<string, Type>();
					foreach (Assembly assembly in BuildManager.GetReferencedAssemblies())
						foreach (Type type in assembly.GetExportedTypes())
							foreach (DataSetAttribute attribute in type.GetCustomAttributes(typeof(DataSetAttribute), false))
								fScreens[attribute.AliasName] = type;
				}
				Type screen;
				return alias != null && fScreens.TryGetValue(alias, out screen) ? screen : null;
			}
		}

		PageStyle Style
		{
			get
			{
				switch (Path.GetFileNameWithoutExtension(Request.Path))
				{
					case "WebInsertPage": return PageStyle.Insert;
					case "WebUpdatePage": return PageStyle.Update;
					case "WebDetailPage": return PageStyle.Detail;
					case "WebDeletePage": return PageStyle.Delete;
					default: return PageStyle.List;
				}
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			Response.ContentType = "text/xml";
			Response.ContentEncoding = System.Text.Encoding.UTF8;
			Type screen = Find(Request.QueryString["Source"]);
			if (screen == null)
				throw new HttpException(404, "no screen is registered as " + Request.QueryString["Source"]);
			try
			{
				if (typeof(WebBaseXmlPage).IsAssignableFrom(screen))
					((WebBaseXmlPage)Activator.CreateInstance(screen, this)).Run();
				else if (typeof(SelectItemsBaseDataSet).IsAssignableFrom(screen))
				{
					var items = (SelectItemsBaseDataSet)Activator.CreateInstance(screen);
					items.SetData(WebUtil.GetDefaultStr(Request.QueryString["Condition"]));
					Response.Write(DataSetUtil.ToDocument(items.Tables));
				}
				else
					((XmlDataSet)Activator.CreateInstance(screen)).Run(Style, Response);
			}
			catch (ErrorPageException ex)
			{
				WriteError(ex);
			}
		}

		void WriteError(ErrorPageException error)
		{
			Response.Clear();
			Response.ContentType = "text/xml";
			DataTable table = DataSetUtil.CreateDataTable("ErrorPage", "PageTitle", "ErrorTitle", "ErrorBody");
			table.Rows.Add(error.PageTitle, error.ErrorTitle, error.ErrorBody);
			var tables = new DataSet().Tables;
			tables.Add(table);
			Response.Write(DataSetUtil.ToDocument(tables));
		}
	}

	/// <summary>
	/// Stand-in for the sign-in (not rebuilt): Library/Login.aspx?UserID= makes that user of
	/// UR_USERS, with the organisation they work for as the role, the session's user.
	/// </summary>
	public class LoginPage : System.Web.UI.Page
	{
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			string userId = WebUtil.GetDefaultStr(Request.QueryString["UserID"]);
			object role = Db.Scalar(new System.Data.SqlClient.SqlConnection(AppGbl.ConnectionStr), "SELECT USER_ORG_ID FROM UR_USERS WHERE USER_ID = @p0", userId);
			if (role == DBNull.Value)
				throw new HttpException(403, "no such user");
			Session["Info"] = new UserInfo { UserID = userId, RoleID = role.ToString() };
			Response.Write("OK");
		}
	}
}
