/*
 * Turns a termbase's global-info object into a multi-line text that ToString returns. The label
 * strings come from the resource manager on first use and stay cached in static fields, which all
 * instances share. ExtractInfo builds the text in one of two forms, depending on the status. The
 * full form lists the author, an optional description, one semicolon-joined line of domain,
 * subject, client and project, then the location, path or URL, and the read-only state.
 */
namespace RentaZo.Termbase
{
	public class TBListGlobalInfo
	{
		/// <summary>
		/// Each cached label stays null until its property first reads it from the resource
		/// manager; later reads reuse that string across every instance.
		/// </summary>
		private static string txtCreatedBy;

		private static string txtDescription;

		private static string txtDomain;

		private static string txtSubject;

		private static string txtProject;

		private static string txtClient;

		private static string txtLocation;

		private static string txtLocal;

		private static string txtRemote;

		private static string txtPath;

		private static string txtUrl;

		private static string txtReadOnlyTrue;

		private static string txtReadOnlyFalse;

		private RentaZo.Termbase.Common.TBGlobalInfo globalInfo;

		/// <summary>
		/// Because the check is on null, a lookup that returns null is repeated on the next read
		/// instead of being cached.
		/// </summary>
		protected static string TxtCreatedBy => txtCreatedBy ?? (txtCreatedBy = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.CreatedBy"));

		protected static string TxtDescription => txtDescription ?? (txtDescription = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.Description"));

		protected static string TxtDomain => txtDomain ?? (txtDomain = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.Domain"));

		protected static string TxtSubject => txtSubject ?? (txtSubject = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.Subject"));

		protected static string TxtProject => txtProject ?? (txtProject = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.Project"));

		protected static string TxtClient => txtClient ?? (txtClient = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.Client"));

		protected static string TxtLocation => txtLocation ?? (txtLocation = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.Location"));

		protected static string TxtLocal => txtLocal ?? (txtLocal = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.Local"));

		protected static string TxtRemote => txtRemote ?? (txtRemote = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.Remote"));

		protected static string TxtPath => txtPath ?? (txtPath = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.Path"));

		protected static string TxtUrl => txtUrl ?? (txtUrl = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.Url"));

		protected static string TxtReadOnlyTrue => txtReadOnlyTrue ?? (txtReadOnlyTrue = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.ReadOnlyTrue"));

		protected static string TxtReadOnlyFalse => txtReadOnlyFalse ?? (txtReadOnlyFalse = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.ReadOnlyFalse"));

		public TBListGlobalInfo(RentaZo.Termbase.Common.TBGlobalInfo globalInfo)
		{
			this.globalInfo = globalInfo;
		}

		/// <summary>
		/// The text is rebuilt from the wrapped info on every call, so changes to that object show
		/// up without recreating this wrapper.
		/// </summary>
		public override string ToString()
		{
			return ExtractInfo(globalInfo);
		}

		public RentaZo.Termbase.Common.TBGlobalInfo GlobalInfo => globalInfo;

		/// <summary>
		/// Appends the separator only when the builder already holds text, so the first entry never
		/// gets a leading newline or "; ".
		/// </summary>
		private static void Separator(System.Text.StringBuilder sb, string s)
		{
			if (sb.Length != 0)
			{
				sb.Append(s);
			}
		}

		/// <summary>
		/// Paths of 32 characters or fewer are returned unchanged. Otherwise the last segment is
		/// kept from its backslash on. For a 40-character path ending in a 9-character segment such
		/// as "\\terms.db", the result is the first 23 characters, then "...", then the segment, 35
		/// characters in all.
		/// </summary>
		private static string ShortenPath(string path)
		{
			if (path.Length <= 32)
			{
				return path;
			}
			int num = path.LastIndexOf('\\');
			string text = ((num == -1) ? path : path.Substring(num));
			string text2;
			// With no backslash the segment is the whole path, so the prefix is empty and the long
			// path comes back as is. A segment of 32 or more characters is returned alone, without
			// a prefix.
			if (text.Length < 32 && text.Length < path.Length)
			{
				text2 = path.Substring(0, 32 - text.Length);
			}
			else
			{
				text2 = "";
			}
			if (text2.Length == 0)
			{
				return text;
			}
			return text2 + "..." + text;
		}

		private static string ExtractInfo(RentaZo.Termbase.Common.TBGlobalInfo info)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			// When Status equals enum value 1, only the message and the local or remote location
			// are shown. Author, description, path and read-only lines are left out.
			if (((RentaZo.Common.ResFx.GlobalInfo)info).Status == (RentaZo.Common.ResFx.GlobalInfo.StatusEnum)1)
			{
				stringBuilder.Append(RentaZo.Common.RentaZoResourceManager.Instance.GetString("TB.NoLongerExistsOnServer"));
				Separator(stringBuilder, "\n");
				stringBuilder.Append(TxtLocation);
				stringBuilder.Append(((RentaZo.Common.ResFx.GlobalInfo)info).IsLocal() ? TxtLocal : TxtRemote);
			}
			else
			{
				// The builder is still empty here, so no newline is added and the author label
				// starts the text.
				Separator(stringBuilder, "\n");
				stringBuilder.Append(TxtCreatedBy);
				stringBuilder.Append(((RentaZo.Common.ResFx.GlobalInfo)info).AuthorInfo);
				// The description line appears only for a non-null, non-empty description; the
				// same test gates each of the four fields below.
				if (((RentaZo.Common.ResFx.GlobalInfo)info).Description != null && ((RentaZo.Common.ResFx.GlobalInfo)info).Description.Length != 0)
				{
					Separator(stringBuilder, "\n");
					stringBuilder.Append(TxtDescription);
					stringBuilder.Append(((RentaZo.Common.ResFx.GlobalInfo)info).Description);
				}
				// Domain, subject, client and project are gathered in a separate builder and
				// joined with "; ", so any that are set share one line. If none are set, the line
				// is omitted.
				System.Text.StringBuilder stringBuilder2 = new System.Text.StringBuilder();
				if (((RentaZo.Common.ResFx.GlobalInfo)info).DefaultDomain != null && ((RentaZo.Common.ResFx.GlobalInfo)info).DefaultDomain.Length != 0)
				{
					Separator(stringBuilder2, "; ");
					stringBuilder2.Append(TxtDomain);
					stringBuilder2.Append(((RentaZo.Common.ResFx.GlobalInfo)info).DefaultDomain);
				}
				if (((RentaZo.Common.ResFx.GlobalInfo)info).DefaultSubject != null && ((RentaZo.Common.ResFx.GlobalInfo)info).DefaultSubject.Length != 0)
				{
					Separator(stringBuilder2, "; ");
					stringBuilder2.Append(TxtSubject);
					stringBuilder2.Append(((RentaZo.Common.ResFx.GlobalInfo)info).DefaultSubject);
				}
				if (((RentaZo.Common.ResFx.GlobalInfo)info).ClientID != null && ((RentaZo.Common.ResFx.GlobalInfo)info).ClientID.Length != 0)
				{
					Separator(stringBuilder2, "; ");
					stringBuilder2.Append(TxtClient);
					stringBuilder2.Append(((RentaZo.Common.ResFx.GlobalInfo)info).ClientID);
				}
				if (((RentaZo.Common.ResFx.GlobalInfo)info).ProjectID != null && ((RentaZo.Common.ResFx.GlobalInfo)info).ProjectID.Length != 0)
				{
					Separator(stringBuilder2, "; ");
					stringBuilder2.Append(TxtProject);
					stringBuilder2.Append(((RentaZo.Common.ResFx.GlobalInfo)info).ProjectID);
				}
				if (stringBuilder2.Length != 0)
				{
					Separator(stringBuilder, "\n");
					stringBuilder.Append((object)stringBuilder2);
				}
				Separator(stringBuilder, "\n");
				stringBuilder.Append(TxtLocation);
				stringBuilder.Append(((RentaZo.Common.ResFx.GlobalInfo)info).IsLocal() ? TxtLocal : TxtRemote);
				Separator(stringBuilder, "\n");
				// Local termbases show the path label with the shortened directory, while remote
				// ones show the URL label with the full, unshortened URL.
				stringBuilder.Append(((RentaZo.Common.ResFx.GlobalInfo)info).IsLocal() ? TxtPath : TxtUrl);
				stringBuilder.Append(((RentaZo.Common.ResFx.GlobalInfo)info).IsLocal() ? ShortenPath(((RentaZo.Common.ResFx.GlobalInfo)info).Directory) : ((RentaZo.Common.ResFx.GlobalInfo)info).Url);
				Separator(stringBuilder, "\n");
				stringBuilder.Append(((RentaZo.Common.ResFx.GlobalInfo)info).ReadOnly ? TxtReadOnlyTrue : TxtReadOnlyFalse);
			}
			return stringBuilder.ToString();
		}
	}
}
