/*
 * Renders a terminology lookup panel as HTML, choosing what to show from the current state. In the
 * READY state it builds one entry snippet per result, and each entry's language sets come from
 * currentEntry, which is set just before that entry's snippet is requested. In the message states
 * it emits one messages snippet. That snippet's paired open/close sub-parts are wrapped in HTML
 * comment markers for every state except the current one, so only the matching message stays
 * visible. State, Results and Subjects are set from outside before rendering, and Subjects must be
 * non-null whenever an entry has subject IDs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Bridarix.Utils.WebTools;
using RentaZo.Common;
using RentaZo.TBInterfaces;
using RentaZo.Controls;

namespace RentaZo.EuroTermBank
{
	internal class ManualLookupHTMLControl : HtmlControl
	{
		public ManualLookupHTMLControl( RentaZo.TBInterfaces.TerminologyResult data )
			: base( "terminologyResults" )
		{
		}

		/// <summary>
		/// Write-only; it only picks the branch EmitHtml takes on the next render and does not
		/// refresh the page by itself.
		/// </summary>
		public ManualLookupState State
		{
			set
			{
				this.state = value;
			}
		}

		public List<Entry> Results
		{
			set
			{
				this.results = value;
			}
		}

		/// <summary>
		/// Maps two-character subject codes to display names; emitReadyHtml looks up only the first
		/// two characters of each subject ID.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, string> Subjects
		{
			set
			{
				this.subjects = value;
			}
		}

		/// <summary>
		/// Sets the error state and re-renders at once.
		/// </summary>
		public void DisplayErrorMessage(string msg)
		{
			this.state = ManualLookupState.MSG_ERROR;
			this.errorMsg = msg;
			this.RefreshInPage();
		}



		protected override string EmitSubSnippet(string subPartName)
		{
			// Each message block has an open and a close sub-part. Both return "" when the state
			// matches, which leaves that block visible, and otherwise return "<!--" and "-->",
			// which comment the block out.
			switch( subPartName )
			{
				case "showInProgressOpenComment":
					if (this.state == ManualLookupState.MSG_INPROGRESS)
						return "";
					return this.emitOpenComment();
				case "showInProgressCloseComment":
					if( this.state == ManualLookupState.MSG_INPROGRESS )
						return "";
					return this.emitCloseComment();
				case "showNotFoundOpenComment":
					if (this.state == ManualLookupState.MSG_NOTFOUND)
						return "";
					return this.emitOpenComment();
				case "showNotFoundCloseComment":
					if( this.state == ManualLookupState.MSG_NOTFOUND )
						return "";
					return this.emitCloseComment();
				case "showErrorOccuredOpenComment":
					if( this.state == ManualLookupState.MSG_ERROR )
						return "";
					return this.emitOpenComment();
				case "showErrorOccuredCloseComment":
					if( this.state == ManualLookupState.MSG_ERROR )
						return "";
					return this.emitCloseComment();
				case "showLoginUnsuccessfullOpenComment":
					if( this.state == ManualLookupState.MSG_LOGINUNSUCC )
						return "";
					return this.emitOpenComment();
				case "showLoginUnsuccessfullCloseComment":
					if( this.state == ManualLookupState.MSG_LOGINUNSUCC )
						return "";
					return this.emitCloseComment();
				case "showMissingAccountInfoOpenComment":
					if( this.state == ManualLookupState.MSG_MISSINGACCINFO )
						return "";
					return this.emitOpenComment();
				case "showMissingAccountInfoCloseComment":
					if( this.state == ManualLookupState.MSG_MISSINGACCINFO )
						return "";
					return this.emitCloseComment();
				case "showBadResponseOpenComment":
					if( this.state == ManualLookupState.MSG_BADRESPONSE )
						return "";
					return this.emitOpenComment();
				case "showBadResponseCloseComment":
					if( this.state == ManualLookupState.MSG_BADRESPONSE )
						return "";
					return this.emitCloseComment();
				// Produces the language sets of currentEntry, or nothing when no entry has been
				// rendered yet.
				case "langsets":
					return this.emitLangSets();

				default:
					return "";
			}
		}


		/// <summary>
		/// A null list renders nothing. An empty list switches the state to NOTFOUND, which stays
		/// set for later renders, and shows the not-found message.
		/// </summary>
		private string emitReadyHtml()
		{
			string results = "";
			if( this.results == null )
				return "";
			if( this.results.Count == 0 )
			{
				this.state = ManualLookupState.MSG_NOTFOUND;
				return this.emitMessageHtml();
			}

			foreach( Entry entry in this.results )
			{
				// Clearing drops the variables of the previous entry, including those emitLangSets
				// set, so they cannot leak into this entry.
				this.snippetVars.Clear();
				this.snippetVars[ "srcterm" ] = HTMLEncodingHelper.EscapeHtml( entry.SourceTerm );
				this.snippetVars[ "rank" ] = HTMLEncodingHelper.EscapeHtml( entry.Rank.ToString() );
				this.snippetVars[ "entryid" ] = HTMLEncodingHelper.EscapeHtml( "#" + entry.ID.ToString() );
				string subjectString = "";
				// Subject IDs "1234" and "56" look up keys "12" and "56" and are joined with "; ",
				// with unknown keys replaced by a resource label. An ID shorter than two
				// characters makes Substring throw ArgumentOutOfRangeException.
				foreach( string sub in entry.SubjectIDs )
				{
					if( subjectString != "" )
						subjectString += "; ";
					string subName;
					if( this.subjects.TryGetValue( sub.Substring(0, 2), out subName ) )
						subjectString += subName;
					else
						subjectString += RentaZoResourceManager.Instance.GetString( "EuroTermBank.ManualLookup.Subject.Unknown" );
				}
				// The subject names are joined unescaped; the snippet escapes the value once.
				this.snippetVars[ "subjects" ] = subjectString;

                // Must precede GetSnippet so that the langsets sub-part renders this entry and not
                // the previous one.
                this.currentEntry = entry;
				results += this.GetSnippet( "etbmanual_entry" );
			}

			return results;
		}

		/// <summary>
		/// Example: term "a" with notes ["x","y"] and term "b" with none give terms "a, b" and
		/// termnotes " &lt;span class='termnotes'&gt;x; y&lt;/span&gt;".
		/// </summary>
		private string emitLangSets()
		{
			if (this.currentEntry == null)
				return "";
            string results = "";
			foreach( LangSet lang in currentEntry.LangSets )
			{
				// The invariant culture gives the same upper-case code whatever the UI culture, so
				// "lv" becomes "LV".
				this.snippetVars[ "lang" ] = HTMLEncodingHelper.EscapeHtml( lang.Language.ToUpper(System.Globalization.CultureInfo.InvariantCulture) );
				string terms = "";
				string termNotes = "";
				foreach( Term term in lang.Terms )
				{
					if( terms != "" )
						terms += ", ";
					terms += HTMLEncodingHelper.EscapeHtml( term.TermText );
					string tnSnippet = " <span class='termnotes'>";
					// Stays true for a term without notes, and the empty span is then dropped.
					bool firstTN = true;
					foreach( string tn in term.TermNotes )
					{
						if( firstTN )
							firstTN = false;
						else
							tnSnippet += "; ";
						tnSnippet += HTMLEncodingHelper.EscapeHtml( tn );
					}
					tnSnippet += "</span>";
					// The notes of every term are collected, so none are lost. DirectHtml inserts
					// the spans unescaped, and their contents were escaped above.
					if( !firstTN )
						termNotes += tnSnippet;
				}
				if( termNotes != "" )
					this.snippetVars[ "termnotes" ] =new HtmlSnippetBuilder.DirectHtml( termNotes );
				else
					this.snippetVars[ "termnotes" ] = "";
				this.snippetVars[ "terms" ] = terms;
				results += this.GetSnippet( "etbmanual_lang" );

				// Only metadata named "definition" or "explanation" is shown, under a localized
				// label with the value escaped. Other names are skipped.
				foreach( RentaZo.TBInterfaces.Metadata meta in lang.LangMetas )
				{
					string name = null;
					if( meta.Name == "definition" )
						name = RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.ResultLabel.Definition");
					else if( meta.Name == "explanation" )
						name = RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.ResultLabel.Explanation");
					if( name != null )
					{
						this.snippetVars[ "metaname" ] = name;
						this.snippetVars[ "metaval" ] = HTMLEncodingHelper.EscapeHtml( meta.Value );
						results += this.GetSnippet( "etbmanual_langmeta" );
					}
				}
			}

			return results;
		}


		protected override string EmitHtml()
		{
			switch (this.state)
			{
                case ManualLookupState.READY:
					return this.emitReadyHtml();
				case ManualLookupState.DISABLED:
					return this.emitDisabledHtml();
				case ManualLookupState.MSG_INPROGRESS:
				case ManualLookupState.MSG_ERROR:
				case ManualLookupState.MSG_NOTFOUND:
				case ManualLookupState.MSG_BADRESPONSE:
				case ManualLookupState.MSG_LOGINUNSUCC:
				case ManualLookupState.MSG_MISSINGACCINFO:
					return this.emitMessageHtml();
				default:
					return "";
			}
		}



		/// <summary>
		/// Which message is visible is decided by EmitSubSnippet, not here.
		/// </summary>
		private string emitMessageHtml()
		{
			string results = "";
			results += this.GetSnippet( "etbmanual_messages" );

			return results;
		}

		private string emitOpenComment()
		{
			string results = "";
			results += "<!--";
			return results;
		}

		private string emitCloseComment()
		{
			string results = "";
			results += "-->";
			return results;
		}

		private string emitDisabledHtml()
		{
			string results = "";
			results += this.GetSnippet( "etbmanual_disabled" );

			return results;
		}






		/// <summary>
		/// Null until Results is set, and then nothing is rendered in READY.
		/// </summary>
		private List<Entry> results;
		/// <summary>
		/// Keeps the last rendered entry after the loop ends.
		/// </summary>
		private Entry currentEntry;
		private System.Collections.Generic.Dictionary<string, string> subjects;
		private ManualLookupState state ;
		private string errorMsg;
	}
}
