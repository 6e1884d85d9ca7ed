/*
 * Wraps a TMGlobalInfo so that its ToString gives a multi-line readable summary of the memory's
 * settings. ExtractInfo builds that text in a fixed order: an optional notice that the server no
 * longer registers the memory, then languages, author and description, then one "; "-joined line
 * of domain, subject, client and project. After that come the location with a shortened path or
 * the URL, and finally the formatting, multiple-translation and read-only settings. Every label
 * comes from a resource string that a static property loads on first use and caches. Separator
 * adds a delimiter only when the builder already holds text, so the summary never starts with a
 * line break.
 */
namespace RentaZo.TranslationMemory
{
	using System;
	using System.Windows.Forms;
	using System.Text;

	using RentaZo.Common;
	using RentaZo.TranslationMemory.Common;


	// wrapper around GlobalInfo, with custom ToString() method

	public class TMListGlobalInfo
	{

		// Data members

		private TMGlobalInfo globalInfo;


        // Localizeable strings

        private static string txtLanguages   = null;    
        private static string txtCreatedBy   = null;    
        private static string txtDescription = null;    
        private static string txtDomain      = null;    
        private static string txtSubject     = null;    
        private static string txtProject     = null;    
        private static string txtClient      = null;    
        private static string txtLocation    = null;    
        private static string txtLocal       = null;    
        private static string txtRemote      = null;    
        private static string txtPath        = null;    
        private static string txtUrl         = null;    
        private static string txtFormattingTrue     = null;    
        private static string txtFormattingFalse    = null;  
        private static string txtMultipleTrue       = null;    
        private static string txtMultipleFalse      = null;  
        private static string txtUseExisting        = null;  
        private static string txtUseLast            = null;  
        private static string txtPreferredAuthor    = null;  
        private static string txtReadOnlyTrue       = null;  
        private static string txtReadOnlyFalse      = null;  

        /// <summary>
        /// Each Txt property looks up its resource string on the first call and returns the cached
        /// value afterwards; a lookup that yields null is repeated on every call.
        /// </summary>
        protected static string TxtLanguages
        {
            get
            {
                if (txtLanguages == null) { txtLanguages = RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.Languages"); }
                return txtLanguages;
            }
        }

        protected static string TxtCreatedBy
        {
            get
            {
                if (txtCreatedBy == null) { txtCreatedBy = RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.CreatedBy"); }
                return txtCreatedBy;
            }
        }

        protected static string TxtDescription
        {
            get
            {
                if (txtDescription == null) { txtDescription = RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.Description"); }
                return txtDescription;
            }
        }

        protected static string TxtDomain
        {
            get
            {
                if (txtDomain == null) { txtDomain = RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.Domain"); }
                return txtDomain;
            }
        }

        protected static string TxtSubject
        {
            get
            {
                if (txtSubject == null) { txtSubject = RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.Subject"); }
                return txtSubject;
            }
        }

        protected static string TxtProject
        {
            get
            {
                if (txtProject == null) { txtProject = RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.Project"); }
                return txtProject;
            }
        }

        protected static string TxtClient
        {
            get
            {
                if (txtClient == null) { txtClient = RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.Client"); }
                return txtClient;
            }
        }

        protected static string TxtLocation
        {
            get
            {
                if (txtLocation == null) { txtLocation = RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.Location"); }
                return txtLocation;
            }
        }

        protected static string TxtLocal
        {
            get
            {
                if (txtLocal == null) { txtLocal = RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.Local"); }
                return txtLocal;
            }
        }

        protected static string TxtRemote
        {
            get
            {
                if (txtRemote == null) { txtRemote = RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.Remote"); }
                return txtRemote;
            }
        }

        protected static string TxtPath
        {
            get
            {
                if (txtPath == null) { txtPath = RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.Path"); }
                return txtPath;
            }
        }

        protected static string TxtUrl
        {
            get
            {
                if (txtUrl == null) { txtUrl = RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.Url"); }
                return txtUrl;
            }
        }

        protected static string TxtFormattingTrue
        {
            get
            {
                if (txtFormattingTrue == null) { txtFormattingTrue = RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.FormattingTrue"); }
                return txtFormattingTrue;
            }
        }

        protected static string TxtFormattingFalse
        {
            get
            {
                if (txtFormattingFalse == null) { txtFormattingFalse = RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.FormattingFalse"); }
                return txtFormattingFalse;
            }
        }

        protected static string TxtMultipleTrue
        {
            get
            {
                if (txtMultipleTrue == null) { txtMultipleTrue = RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.MultipleTrue"); }
                return txtMultipleTrue;
            }
        }

        protected static string TxtMultipleFalse
        {
            get
            {
                if (txtMultipleFalse == null) { txtMultipleFalse = RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.MultipleFalse"); }
                return txtMultipleFalse;
            }
        }

        protected static string TxtUseExisting
        {
            get
            {
                if (txtUseExisting == null) { txtUseExisting = RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.UseExisting"); }
                return txtUseExisting;
            }
        }

        protected static string TxtUseLast
        {
            get
            {
                if (txtUseLast == null) { txtUseLast = RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.UseLast"); }
                return txtUseLast;
            }
        }

        protected static string TxtPreferredAuthor
        {
            get
            {
                if (txtPreferredAuthor == null) { txtPreferredAuthor = RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.PreferredAuthor"); }
                return txtPreferredAuthor;
            }
        }

        protected static string TxtReadOnlyTrue
        {
            get
            {
                if (txtReadOnlyTrue == null) { txtReadOnlyTrue = RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.ReadOnlyTrue"); }
                return txtReadOnlyTrue;
            }
        }

        protected static string TxtReadOnlyFalse
        {
            get
            {
                if (txtReadOnlyFalse == null) { txtReadOnlyFalse = RentaZoResourceManager.Instance.GetString("Common.GlobalInfo.ToolTip.ReadOnlyFalse"); }
                return txtReadOnlyFalse;
            }
        }


		// Constructor

		public TMListGlobalInfo( TMGlobalInfo globalInfo )
		{
			this.globalInfo = globalInfo;
		}


		// readable summary of the wrapped info

		public override string ToString()
		{
			// The summary is rebuilt on every call; only the label strings are cached.
			return ExtractInfo( globalInfo );
		}



		// .. a public accessor

		public TMGlobalInfo GlobalInfo
		{
			get
			{
				return globalInfo;
			}
		}


		// Helper method

		private static void Separator( StringBuilder sb, string s )
		{
			// Nothing is appended to an empty builder, so a section that happens to come first
			// gets no leading delimiter.
			if (sb.Length > 0) sb.Append( s );
		}


		/// <summary>
		/// Keeps the last backslash and file name and fills the rest of a 32-character budget with
		/// the start of the path. For example, a 50-character path ending in "\memory.tmx" (11
		/// characters) keeps its first 21 characters and becomes 21 + 3 + 11 = 35 characters,
		/// ellipsis included.
		/// </summary>
		private static string ShortenPath( string path )
		{
			// Paths of 32 characters or fewer are returned untouched; path must not be null
			// because Length is read first.
			if (path.Length <= 32) return path;

			// With no backslash, the whole path counts as the file part. It is then longer than 32
			// and not shorter than the path, so the head stays empty and the path comes back
			// unchanged.
			int lastIndexOfBackslash = path.LastIndexOf( '\\' );

			string backslashPlusFilename = 
                (lastIndexOfBackslash == -1) 
                ? path
                : path.Substring( lastIndexOfBackslash );

			string head;
			// A file part of 32 characters or more leaves no room for a head, so only the
			// backslash and file name are returned, even if that is longer than 32.
			if (backslashPlusFilename.Length < 32 && backslashPlusFilename.Length < path.Length)
				head = path.Substring( 0, 32 - backslashPlusFilename.Length );
			else
				head = string.Empty;

			if (head.Length == 0) return backslashPlusFilename;

			return head + "..." + backslashPlusFilename;

		}

		
		// "global" method: creates a string from GlobalInfo

		private static string ExtractInfo( TMGlobalInfo info )
		{

			// sbTotal collects the whole summary, with paragraphs separated by "\n".
			StringBuilder sbTotal = new StringBuilder();



            // ------------------------------------------ RemoteBroken info

            if (info.Status == RentaZo.Common.ResFx.GlobalInfo.StatusEnum.NoLongerRegisteredOnServer)
            {
                // For a memory the server no longer registers, the notice and its location lead
                // the text; the location is repeated again in the second paragraph.
                sbTotal.Append(RentaZoResourceManager.Instance.GetString("TM.NoLongerExistsOnServer"));
                Separator(sbTotal, "\n");
                sbTotal.Append(TxtLocation);
                sbTotal.Append(info.IsLocal() ? TxtLocal : TxtRemote);
                
            }

            // ------------------------------------------ 1st paragraph


			// language ;        author ;       description

            Separator( sbTotal, "\n" );

			// A missing language pair is skipped entirely. The newline after it puts the author on
			// its own line.
			if (info.LanguagePair != null)
			{
				sbTotal.Append( TxtLanguages );
				sbTotal.Append( info.LanguagePair.Source.LongName );
				sbTotal.Append( " -> " );
				sbTotal.Append( info.LanguagePair.Target.LongName );
				Separator( sbTotal, "\n" );
			}

			// No delimiter follows the author; the description adds its own line break, and the
			// domain line is separated by the check at 469.
			if (info.AuthorInfo != null)
			{
				sbTotal.Append( TxtCreatedBy );
				sbTotal.Append( info.AuthorInfo );
			}

			// Null and empty descriptions are both skipped, so no label is shown without a value.
			if (info.Description != null && info.Description.Length > 0)
			{
                Separator( sbTotal, "\n" );
				sbTotal.Append( TxtDescription );
				sbTotal.Append( info.Description );
			}

			// Domain, subject, client and project are collected separately so that they share one
			// line joined by "; ". Separator works on this builder, so the first of them gets no
			// leading "; ".
			StringBuilder sbOtherTotal = new StringBuilder();


			// domain ;       subject ;       client ;       project

			if (info.DefaultDomain != null && info.DefaultDomain.Length > 0)
			{
				Separator( sbOtherTotal, "; " );
				sbOtherTotal.Append( TxtDomain );
				sbOtherTotal.Append( info.DefaultDomain );
			}

			if (info.DefaultSubject != null && info.DefaultSubject.Length > 0)
			{
				Separator( sbOtherTotal, "; " );
				sbOtherTotal.Append( TxtSubject );
				sbOtherTotal.Append( info.DefaultSubject );
			}

		
			if (info.ClientID != null && info.ClientID.Length > 0)
			{
				Separator( sbOtherTotal, "; " );
				sbOtherTotal.Append( TxtClient );
				sbOtherTotal.Append( info.ClientID );
			}

			if (info.ProjectID != null && info.ProjectID.Length > 0)
			{
				Separator( sbOtherTotal, "; " );
				sbOtherTotal.Append( TxtProject );
				sbOtherTotal.Append( info.ProjectID );
			}

			// The extra line is added only when at least one of the four values is non-empty. If
			// all four are empty, no blank line appears.
			if (sbOtherTotal.Length > 0)
			{
                Separator( sbTotal, "\n" );
				sbTotal.Append( sbOtherTotal );
			}



			// ------------------------------------------ 2nd Paragraph


			// Location:    (empty line)
			// Local | Remote

            Separator(sbTotal, "\n");
			// Unlike the optional fields above, location is always written.
			sbTotal.Append( TxtLocation );
			sbTotal.Append( info.IsLocal() ? TxtLocal : TxtRemote );

			Separator( sbTotal, "\n" );

			// Path : | Url :      (empty line)
			// <path>  |  <url>

			sbTotal.Append( info.IsLocal() ? TxtPath : TxtUrl );

			// Local memories show their Directory passed through ShortenPath, which needs a
			// non-null value. Remote ones show the Url in full.
			sbTotal.Append( info.IsLocal() ? 
				ShortenPath(info.Directory) : info.Url );


			// 3rd paragraph

			// formatting ; allow ; use existing translation ; preferred author name

			Separator( sbTotal, "\n" );

            // Keep formatting;  Do not keep formatting
			sbTotal.Append( info.StoreFormatting ? TxtFormattingTrue : TxtFormattingFalse );


            // This "; " is unconditional because one of the formatting texts always comes just
            // before it.
            sbTotal.Append("; ");

            // Allow for multiple translations     Do not...

            sbTotal.Append(info.MultipleTranslationSetting.AllowForMultipleTranslation ? TxtMultipleTrue : TxtMultipleFalse);


            // The use-existing or use-last choice and the preferred author get their own line only
            // when multiple translations are allowed. Otherwise only the "do not allow" text is
            // shown.
            if (info.MultipleTranslationSetting.AllowForMultipleTranslation)
            {

                Separator(sbTotal, "\n");

                // Use existing ; Use last
                sbTotal.Append(info.MultipleTranslationSetting.UseExisting ? TxtUseExisting : TxtUseLast);

                // preferred author: ...
                sbTotal.Append("; " + TxtPreferredAuthor );
                // PreferredAuthor is appended as it is, so an empty value leaves the label with
                // nothing after it.
                sbTotal.Append(info.MultipleTranslationSetting.PreferredAuthor);

            }

			// The read-only state always closes the summary on its own line, whatever branches ran
			// above.
			Separator(sbTotal, "\n");

			// Read only; Read-write
			sbTotal.Append(info.ReadOnly ? TxtReadOnlyTrue : TxtReadOnlyFalse);
                


			// The result always contains at least the location, path or URL, formatting,
			// multiple-translation and read-only parts, because those are written without
			// conditions.
			return sbTotal.ToString();

		}


	}

}
