/*
 * Renders a project's handoff page as HTML from named templates and reacts to clicks on the links
 * in that page. Each emit method fills the shared snippetVars dictionary and then calls
 * GetSnippet. The sub-part and attribute names that the templates ask for are answered by
 * EmitSubSnippet and EmitAttSnippet, which read the values the enclosing emit method stored. Call
 * order therefore matters: emitDeliveryStatus must store its list and ids before its element rows
 * are emitted, and emitHandoffHistory stores each history item's values before that item's detail
 * parts are emitted. HandleLinkClick changes the persisted sort settings or the handoff state of
 * the project document, then re-renders with RefreshInPage.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Bridarix.Utils.WebTools;
using RentaZo.Controls;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Project.TabDocuments.Overview;
using RentaZo.Project.ServerProject.PublishProject;
using RentaZo.Common;
using static RentaZo.Common.HtmlSnippetBuilder;
using RentaZo.Application;


namespace RentaZo.Project
{
	/// <summary>
	/// Every render and every click handler reads its data from the project document passed in; the
	/// parent form is kept so message boxes shown on a click have an owner window.
	/// </summary>
	internal class POVHandoffCtrl : HtmlControl
	{

		#region Private attributes

		/// <summary>
		/// Role numbers passed to GetGeneralHandoffConfigForRole and compared with each history
		/// entry's Role to pick the localized role label; the three values must stay distinct
		/// because they are case labels of one switch.
		/// </summary>
		private const int RoleTranslator = 1000;
		private const int RoleReviewer1 = 2000;
		private const int RoleReviewer2 = 3000;

		/// <summary>
		/// Project whose handoff info, project state and directory feed every snippet; it is never
		/// replaced after construction.
		/// </summary>
		ProjectDocument pdoc;

		#endregion // Private attributes

		/// <summary>
		/// The base control is created with the name "povHandoff"; the form and the document are
		/// only stored here, and no HTML is built until EmitHtml runs.
		/// </summary>
		public POVHandoffCtrl( Form parentForm, ProjectDocument pdoc )
			: base( "povHandoff" )
		{
			this.parentForm = parentForm;
			this.pdoc = pdoc;
		}

		#region Attribute snippets

		/// <summary>
		/// Returns the text for a named attribute placeholder, or defers to the base control for
		/// any name not listed here.
		/// </summary>
		protected override string EmitAttSnippet( string subPartName )
		{
			// This attribute and handoffsDivIsHidden test the same flag with opposite results, so
			// exactly one of the two divs carries "hidden": the empty-state div once any handoff
			// exists, the handoff div while none does.
			if ( subPartName == "noHandoffsYetDivIsHidden" )
			{
				return this.emitNoHandoffsYetDivIsHidden( );
			}
			
			if ( subPartName == "handoffsDivIsHidden" )
			{
				return this.emitHandoffsDivIsHidden( );
			}
			
			if ( subPartName == "linkPublishProjectIsHidden" )
			{
				// The publish link is hidden only for a project that is a local copy; for every
				// other project the attribute is empty.
				return this.emitPublishProjectIsHidden( );
			}

			// The sorting links are isolated to not render the handoff table, and avoid repetitive Sort actions.
			if ( subPartName == "sortByNameLinkId" )
			{
				// These four ids come from the last emitDeliveryStatus call, so each of the three
				// tables gets its own set, e.g. "sortByNameR1" for the first review table;
				// HandleLinkClick later strips the prefix to learn which table was clicked.
				return this.snippetVars["docNameSortLinkId"].ToString( );
			}
			
			if ( subPartName == "sortByStatusLinkId" )
			{
				return this.snippetVars["statusSortLinkId"].ToString( );
			}
			
			if ( subPartName == "sortByUserNameLinkId" )
			{
				return this.snippetVars["userNameSortLinkId"].ToString( );
			}
			
			if ( subPartName == "sortByDeadlineLinkId" )
			{
				return this.snippetVars["deadlineSortLinkId"].ToString( );
			}

			// Unique div ids for each handoff history element which has additional model window with details.
			if ( subPartName == "detailsDivId" )
			{
				// Uses the same index as emitShowHideLink, so history item 2 gets the div
				// "historyElementShowHideDiv2", which its link toggles.
				return "historyElementShowHideDiv" + this.snippetVars["historyItemIndex"].ToString( );
			}
			
			// The next links are clickable text where the div shown by a mouse
			// click with 'onclick' attribute and toggleDiv2.
			if ( subPartName == "handoffConfigurationShowHideIdFull" )
			{
				// workPhase is the "T", "R1" or "R2" stored by emitHandoffConfiguration, giving
				// e.g. "handoffConfigurationShowHideR1".
				return "handoffConfigurationShowHide" + (String)this.snippetVars["workPhase"];
			}
			if ( subPartName == "showHideJavaScript" )
			{
				// The quotes are written as &quot; because this value sits inside an HTML
				// attribute. A plain double quote would end the attribute early.
				string return1 = "toggleDiv2(&quot;handoffSatusDiv" + (String)this.snippetVars["workPhase"] + "&quot;)";
				return return1;
			}
			if ( subPartName == "handoffConfigDivIdFull" )
			{
				// This id has to match the toggleDiv2 argument built just above, including the
				// "Satus" spelling; for the translator block both are "handoffSatusDivT".
				return "handoffSatusDiv" + (String)this.snippetVars["workPhase"];
			}

			return base.EmitAttSnippet( subPartName );
		}

		#endregion // Attribute snippets

		#region Content snippets

		/// <summary>
		/// Returns the HTML for a named content placeholder; unknown names go to the base control.
		/// </summary>
		protected override string EmitSubSnippet( string subPartName )
		{
			// Delivery status elements for the Translator, Reviewer1 and Reviewer2.
			// Every call for emitDeliveryStatus() resets the template variables.
			// As a result, these snippets have to called in the following order.
			if ( subPartName == "deliveryStatusT" )
			{
				return this.emitDeliveryStatus( WorkPhases.Translation );
			}
			
			if ( subPartName == "deliveryStatusR1" )
			{
				return this.emitDeliveryStatus( WorkPhases.Review1 );
			}
			
			if ( subPartName == "deliveryStatusR2" )
			{
				return this.emitDeliveryStatus( WorkPhases.Review2 );
			}
			
			// Answers the row placeholder inside the delivery status template, so it always lists
			// the rows of the table whose emitDeliveryStatus call is rendering.
			if ( subPartName == "deliveryStatusElements" )
			{
				return this.emitDeliveryStatusElements( );
			}
			
			// Handoff configuration for the Translator, Reviewer1 and Reviewer2.
			if ( subPartName == "handoffConfigurationT" )
			{
				// Each configuration block reads the general handoff configuration for one role
				// and stores its own workPhase, which the attribute ids of that block then use.
				return this.emitHandoffConfiguration( WorkPhases.Translation );
			}
			
			if ( subPartName == "handoffConfigurationR1" )
			{
				return this.emitHandoffConfiguration( WorkPhases.Review1 );
			}
			
			if ( subPartName == "handoffConfigurationR2" )
			{
				return this.emitHandoffConfiguration( WorkPhases.Review2 );
			}
			
			// Create new handoff and handoff history.
			if ( subPartName == "createNewHandoff" )
			{
				// Shown while handoffs exist; the empty-state page gets its own create link from
				// noHandoffsYet instead.
				return this.emitCreateNewHandoff( );
			}
			
			if ( subPartName == "handoffHistory" )
			{
				return this.emitHandoffHistory( );
			}
			
			// These sub snippets are in the handoff history list template.
			if ( subPartName == "historyDetails" )
			{
				return this.emitHistoryDetails( );
			}

			if ( subPartName == "showHideLink" )
			{
				return this.emitShowHideLink( );
			}
			
			// These sub snippets are for the historyDetails template.
			if ( subPartName == "historyItemDocuments" )
			{
				return this.emitHistoryItemDocuments( );
			}

			if ( subPartName == "handoffPackageFiles" )
			{
				return this.emitHandoffPackageFiles( );
			}
			
			if ( subPartName == "linkCancelHandoff" )
			{
				return this.emitLinkCancelHandoff( );
			}

			// Fills the div shown while no handoff has been created yet.
			if ( subPartName == "noHandoffsYet" )
			{
				return this.emitNoHandoffsYet( );
			}

			return base.EmitSubSnippet( subPartName );
		}

		/// <summary>
		/// Builds the sorted delivery status table for one work phase: an empty list yields only an
		/// escaped localized message, otherwise the rows and per-phase ids are stored and the table
		/// template is rendered.
		/// </summary>
		private string emitDeliveryStatus( WorkPhases wf )
		{
			string result = "";

			var deliveryStatuses = this.prepareDeliveryStatusList( wf );
			if ( deliveryStatuses.Count == 0 )
			{
				return HTMLEncodingHelper.EscapeHtml( RentaZoResourceManager.Instance.GetTrickyString( "Project.POV.HandoffCtrl.NoHandoffAreAssigned" ) );
			}

			// Suffix for every element id of this table; a phase outside the three cases would
			// leave it empty and give ids such as "sortByName".
			string typeId = "";
			switch ( wf )
			{
				case WorkPhases.Translation:
					typeId = "T";
					break;
				case WorkPhases.Review1:
					typeId = "R1";
					break;
				case WorkPhases.Review2:
					typeId = "R2";
					break;
			}
			
			// The list is kept in snippetVars rather than passed along because the template's
			// deliveryStatusElements placeholder is resolved through EmitSubSnippet, which has
			// only the placeholder name.
			this.snippetVars["deliveryStatusElements"] = deliveryStatuses;
			this.snippetVars["docNameSortLinkId"] = "sortByName" + typeId;	// "sortByNameT"
			this.snippetVars["statusSortLinkId"] = "sortByStatus" + typeId;	// "sortByStatusR1"
			this.snippetVars["userNameSortLinkId"] = "sortByUserName" + typeId;	// "sortByUserNameR2"
			this.snippetVars["deadlineSortLinkId"] = "sortByDeadline" + typeId;	// "sortByDeadlineT
			this.snippetVars["typeId"] = typeId;

			result += this.GetSnippet( "pov_handoff_deliverystatus" );

			return result;
		}
		
		/// <summary>
		/// Renders one element template per row of the list stored by the last emitDeliveryStatus
		/// call, concatenating the results; an empty list yields an empty string, but
		/// emitDeliveryStatus never stores an empty one.
		/// </summary>
		private string emitDeliveryStatusElements( ) 
		{
			string result = "";

			var deliveryStatuses = (List<HandoffDocumentInfoGui>)this.snippetVars["deliveryStatusElements"];
			string typeId = (string)this.snippetVars["typeId"];
			foreach ( HandoffDocumentInfoGui row in deliveryStatuses )
			{
				// A missing document name stays null instead of being escaped, since escaping is
				// only applied to non-null text.
				this.snippetVars["documentName"] = row.DocumentName == null ? null : HTMLEncodingHelper.EscapeHtml( row.DocumentName );
				this.snippetVars["documentNameId"] = "documentName" + typeId;	// "documentNameT"

				// The type column shows a localized "view" or "document" label chosen by the row's
				// DocumentIsView flag.
				if ( row.DocumentIsView )
				{
					this.snippetVars["documentType"] = HTMLEncodingHelper.EscapeHtml( RentaZoResourceManager.Instance.GetTrickyString( "Project.POV.DocType.View" ) );
				}
				else
				{
					this.snippetVars["documentType"] = HTMLEncodingHelper.EscapeHtml( RentaZoResourceManager.Instance.GetTrickyString( "Project.POV.DocType.Document" ) );
				}
				this.snippetVars["documentTypeId"] = "documentType" + typeId;	// "documentTypeR1"

				// The language and, below, the deadline are stored as they come, without HTML
				// escaping.
				this.snippetVars["language"] = row.LanguageShortName;
				this.snippetVars["languageId"] = "documentLanguage" + typeId;	// "documentLanguageR2"

				// Each of the three delivery states maps to its own localized label, escaped
				// before storing.
				switch ( row.DeliveryStatus )
				{
					case HandoffDeliveryStatus.NotDelivered:
						this.snippetVars["status"] = HTMLEncodingHelper.EscapeHtml( RentaZoResourceManager.Instance.GetTrickyString( "Project.POV.DeliveryStatus.NotDelivered" ) );
						break;
					case HandoffDeliveryStatus.PartiallyDelivered:
						this.snippetVars["status"] = HTMLEncodingHelper.EscapeHtml( RentaZoResourceManager.Instance.GetTrickyString( "Project.POV.DeliveryStatus.PartiallyDelivered" ) );
						break;
					case HandoffDeliveryStatus.Delivered:
						this.snippetVars["status"] = HTMLEncodingHelper.EscapeHtml( RentaZoResourceManager.Instance.GetTrickyString( "Project.POV.DeliveryStatus.Delivered" ) );
						break;
				}
				this.snippetVars["statusId"] = "documentStatus" + typeId;	// "documentStatusT"

				// An unassigned row keeps a null user name, as with the document name above.
				this.snippetVars["userName"] = row.CurrentAssignmentUserName == null ? null : HTMLEncodingHelper.EscapeHtml( row.CurrentAssignmentUserName );
				this.snippetVars["userNameId"] = "documentUsername" + typeId;	// "documentUsernameR1"
						
				this.snippetVars["deadline"] = row.DeliveryDeadline;
				this.snippetVars["deadlineId"] = "documentDeadline" + typeId;	// "documentDeadlineR2"

				result += this.GetSnippet( "pov_handoff_deliverystatus_element" );
			}

			return result;
		}

		/// <summary>
		/// Renders the handoff configuration block for one role: the phase picks the role's general
		/// configuration, a missing configuration yields the escaped "no handoff assigned" message,
		/// and each boolean option is shown as "+" or "-".
		/// </summary>
		private string emitHandoffConfiguration( WorkPhases wf )
		{
			string result ="";

			HandoffConfiguration conf = null;
			string workPhase = "";
			switch ( wf )
			{
				case WorkPhases.Translation:
					conf = pdoc.HandoffInfo.GetGeneralHandoffConfigForRole( RoleTranslator );
					workPhase = "T";
					break;
				case WorkPhases.Review1:
					conf = pdoc.HandoffInfo.GetGeneralHandoffConfigForRole( RoleReviewer1 );
					workPhase = "R1";
					break;
				case WorkPhases.Review2:
					conf = pdoc.HandoffInfo.GetGeneralHandoffConfigForRole( RoleReviewer2 );
					workPhase = "R2";
					break;
			}
			
			// A phase outside the three cases leaves conf null and so also ends here.
			if ( conf == null )
			{
				return HTMLEncodingHelper.EscapeHtml( RentaZoResourceManager.Instance.GetTrickyString( "Project.POV.HandoffCtrl.NoHandoffAreAssigned" ) );
			}

			// Stored before GetSnippet because the template's id and toggle attributes read
			// workPhase back through EmitAttSnippet.
			snippetVars["workPhase"] = workPhase;
			snippetVars["showHideLinkLabel"] = HTMLEncodingHelper.EscapeHtml( RentaZoResourceManager.Instance.GetTrickyString( "Project.POV.ShowHideLinkLabel" ) );
			snippetVars["packageBaseName"] = conf.PackagesBaseName;
			snippetVars["allowJoinSplit"] = conf.AllowJoinSplitIfPossible ? "+" : "-";
			snippetVars["includeLocalTMTBs"] = conf.IncludeLocalTMTBs ? "+" : "-";
			snippetVars["includeLocalCorpora"] = conf.IncludeLocalCorpora ? "+" : "-";
			snippetVars["includePreviews"] = conf.IncludePreviews ? "+" : "-";
			snippetVars["includeSkeletons"] = conf.IncludeSkeletons ? "+" : "-";
			snippetVars["allowSourceEditing"] = conf.AllowSourceEditing ? "+" : "-";
			snippetVars["segmentLockingAllowed"] = conf.SegmentLockingAllowed ? "+" : "-";
			result += this.GetSnippet( "pov_handoff_handoffconfiguration" );
			
			return result;
		}

		/// <summary>
		/// While the last handoff check is out of date, the create link is replaced by an escaped
		/// message, so a new handoff cannot be started from this block.
		/// </summary>
		private string emitCreateNewHandoff( )
		{
			// Error message if the ProjectHandoffInfo state is out-of-date.
			if ( pdoc.HandoffInfo.LastHandoffCheckOutOfDate )
			{
				return HTMLEncodingHelper.EscapeHtml( RentaZoResourceManager.Instance.GetTrickyString( "Project.POV.HandoffCtrl.HandoffIsNotUpToDate" ) );
			}

			// The id lnkCreateNewHandoff is matched in HandleLinkClick, which checks the handoff
			// state once more before creating anything.
			return "<a href='#' id='lnkCreateNewHandoff'>" +
					HTMLEncodingHelper.EscapeHtml( RentaZoResourceManager.Instance.GetTrickyString( "Project.POV.HandoffCtrl.CreateHandoffLink.Text" ) ) + "</a>";
		}

		/// <summary>
		/// Renders one history template per entry, in the order prepareHandoffHistoryList returns
		/// them; each entry's values are stored just before its template is rendered, so the
		/// details parts inside it see that entry only.
		/// </summary>
		private string emitHandoffHistory( )
		{
			var handoffList = this.prepareHandoffHistoryList( );

			string result = "";
			// Zero-based position of the entry; it is appended to every id of the entry and shared
			// with its details div and show/hide link.
			int index = 0;
			foreach ( var handoffHistItem in handoffList )
			{
				this.snippetVars["handoffCreated"] = handoffHistItem.Created;
				this.snippetVars["handoffCreatedId"] = "handoffCreated" + index.ToString( );
				
				// A deadline earlier than the local current time is passed as text with the
				// "error" style; otherwise the DateTime itself is stored.
				if ( handoffHistItem.Deadline < DateTime.Now )
				{
					this.snippetVars["handoffDeadline"] = new TextAndStyle( handoffHistItem.Deadline.ToString( ), "error" );
				}
				else
				{
					this.snippetVars["handoffDeadline"] = handoffHistItem.Deadline;
				}
				this.snippetVars["handoffDeadlineId"] = "handoffDeadline" + index.ToString( );

				// The role number of the entry is matched against the three role constants to pick
				// the localized role label.
				switch ( handoffHistItem.Role )
				{
					case RoleTranslator:
						this.snippetVars["handoffRole"] = HTMLEncodingHelper.EscapeHtml( RentaZoResourceManager.Instance.GetTrickyString( "Project.Handoff.Role.Translator" ) );
						break;
					case RoleReviewer1:
						this.snippetVars["handoffRole"] = HTMLEncodingHelper.EscapeHtml( RentaZoResourceManager.Instance.GetTrickyString( "Project.Handoff.Role.Reviewer1" ) );
						break;
					case RoleReviewer2:
						this.snippetVars["handoffRole"] = HTMLEncodingHelper.EscapeHtml( RentaZoResourceManager.Instance.GetTrickyString( "Project.Handoff.Role.Reviewer2" ) );
						break;
				}
				this.snippetVars["handoffRoleId"] = "handoffRole" + index.ToString( );

				switch ( handoffHistItem.DeliveryStatus )
				{
					case HandoffDeliveryStatus.NotDelivered:
						this.snippetVars["handoffDeliveryStatus"] = HTMLEncodingHelper.EscapeHtml( RentaZoResourceManager.Instance.GetTrickyString( "Project.POV.HandoffCtrl.DeliveryStatus.NotDelivered" ) );
						break;
					case HandoffDeliveryStatus.PartiallyDelivered:
						this.snippetVars["handoffDeliveryStatus"] = HTMLEncodingHelper.EscapeHtml( RentaZoResourceManager.Instance.GetTrickyString( "Project.POV.HandoffCtrl.DeliveryStatus.PartiallyDelivered" ) );
						break;
					case HandoffDeliveryStatus.Delivered:
						this.snippetVars["handoffDeliveryStatus"] = HTMLEncodingHelper.EscapeHtml( RentaZoResourceManager.Instance.GetTrickyString( "Project.POV.HandoffCtrl.DeliveryStatus.Delivered" ) );
						break;
				}
				this.snippetVars["handoffDeliveryStatusId"] = "handoffDelivery" + index.ToString( );

				// These three values are read later while the same history template renders:
				// canBeCancelled by emitLinkCancelHandoff, documents by emitHistoryItemDocuments,
				// packageFileNames by emitHandoffPackageFiles.
				this.snippetVars["canBeCancelled"] = handoffHistItem.CanBeCancelled;
				this.snippetVars["documents"] = handoffHistItem.Documents;
				this.snippetVars["packageFileNames"] = handoffHistItem.PackageFileNames;

				// Stored before the increment so the template of this entry sees its own index,
				// e.g. 0 for the first entry, while the next entry gets 1.
				this.snippetVars["historyItemIndex"] = index;
				++index;
				
				result += this.GetSnippet( "pov_handoff_history" );	// this snippet contains the link to $[historyDetails] and
																	// the template to show the details of the history element
			}

			return result;
		}

		/// <summary>
		/// Renders the details template of the current history entry; its placeholders are filled
		/// from the values emitHandoffHistory stored for that entry.
		/// </summary>
		private string emitHistoryDetails( )
		{
			string result = "";

			result += this.GetSnippet( "pov_handoff_historydetails" );
			
			return result;
		}

		/// <summary>
		/// Builds the link that toggles the details div of the current entry; for index 3 it has id
		/// "historyElementShowHide3" and calls toggleDiv2 on "historyElementShowHideDiv3", the id
		/// detailsDivId gives that div.
		/// </summary>
		private string emitShowHideLink( ) 
		{
			string result = "";
			// Here the attribute is single-quoted, so the inner double quotes only need a C#
			// backslash escape, unlike showHideJavaScript, which writes them as &quot;.
			result += "<a href='#' id='historyElementShowHide" + this.snippetVars["historyItemIndex"].ToString( ) + 
				"' onclick='toggleDiv2(\"historyElementShowHideDiv" + this.snippetVars["historyItemIndex"].ToString( ) + "\");'>";
			result += HTMLEncodingHelper.EscapeHtml( RentaZoResourceManager.Instance.GetTrickyString( "Project.POV.ShowHideLinkLabel" ) ) + "</a>";
			
			return result;
		}
		
		/// <summary>
		/// Renders one document template per document of the current history entry; all its ids end
		/// with the entry's index, not a per-document number, so every document row of entry 1 uses
		/// e.g. "historyDocumentName1".
		/// </summary>
		private string emitHistoryItemDocuments( )
		{
			string result = "";

			string index = this.snippetVars["historyItemIndex"].ToString( );

			foreach ( HandoffDocumentInfoGui row in (List<HandoffDocumentInfoGui>)this.snippetVars["documents"] )
			{
				this.snippetVars["historyDocumentName"] = row.DocumentName == null ? null : HTMLEncodingHelper.EscapeHtml( row.DocumentName );
				this.snippetVars["historyDocumentNameId"] = "historyDocumentName" + index;

				if ( row.DocumentIsView )
				{
					this.snippetVars["historyDocumentType"] = HTMLEncodingHelper.EscapeHtml( RentaZoResourceManager.Instance.GetTrickyString( "Project.POV.DocType.View" ) );
				}
				else
				{
					this.snippetVars["historyDocumentType"] = HTMLEncodingHelper.EscapeHtml( RentaZoResourceManager.Instance.GetTrickyString( "Project.POV.DocType.Document" ) );
				}
				this.snippetVars["historyDocumentTypeId"] = "historyDocumentType" + index;

				this.snippetVars["historyDocumentLang"] = row.LanguageShortName;
				this.snippetVars["historyDocumentLangId"] = "historyDocumentLang" + index;

				// Shows the assignment change, e.g. previous user A and current user B give "A
				// -&gt; B", and a removed assignment gives "A -&gt; " followed by the localized
				// "no one" text; the arrow is written as an entity because the string is already
				// HTML.
				string assignees = "";
				if ( row.PreviousAssignmentUserName != null )
				{
					assignees += HTMLEncodingHelper.EscapeHtml( row.PreviousAssignmentUserName ) + " -&gt; ";
				}

				if ( row.CurrentAssignmentUserName == null )
				{
					assignees += HTMLEncodingHelper.EscapeHtml( RentaZoResourceManager.Instance.GetTrickyString( "Project.POV.Assignment.NoOne" ) );
				}
				else
				{
					assignees += HTMLEncodingHelper.EscapeHtml( row.CurrentAssignmentUserName );
				}
				this.snippetVars["historyDocumentAssignees"] = assignees;
				this.snippetVars["historyDocumentAssigneesId"] = "historyDocumentAssignees" + index;

				result += this.GetSnippet( "pov_handoff_historyitemdocument" );
			}
			
			return result;
		}

		/// <summary>
		/// Lists the package file names of the current history entry, each followed by a line
		/// break; a null entry yields only the break, and a null list yields an empty string.
		/// </summary>
		private string emitHandoffPackageFiles( ) 
		{
			string result = "";

			if ( snippetVars["packageFileNames"] != null )
			{
				foreach ( string fileName in (List<string>)snippetVars["packageFileNames"] )
				{
					if ( fileName != null )
					{
						result += HTMLEncodingHelper.EscapeHtml( fileName );
					}
					result += "<br />";
				}
			}

			return result;
		}

		/// <summary>
		/// Shows the cancel link only for an entry whose canBeCancelled flag is set; the flag is
		/// cast to bool, so emitHandoffHistory must have stored it before this runs.
		/// </summary>
		private string emitLinkCancelHandoff( )
		{
			if ( (bool)snippetVars["canBeCancelled"] )
			{
				// Every cancellable entry uses the same id, and the click handler cancels the last
				// handoff of the project whichever link was clicked.
				return "<br/><a href='#' id='lnkCancelHandoff'>" +
						HTMLEncodingHelper.EscapeHtml( RentaZoResourceManager.Instance.GetTrickyString( "Project.POV.HandoffCtrl.CancelHandoffLink.Text" ) ) + "</a>";
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Empty-state content: a missing or out-of-date handoff check gives a message, a check
		/// with no translator, first reviewer or second reviewer gives the "no document assigned"
		/// message, and otherwise a create link with a second id, lnkCreateNewHandoff2, which
		/// HandleLinkClick treats like the first.
		/// </summary>
		private string emitNoHandoffsYet( ) 
		{
			string result = "";

			if ( pdoc.HandoffInfo.LastHandoffCheck == null || pdoc.HandoffInfo.LastHandoffCheckOutOfDate )
			{
				result += HTMLEncodingHelper.EscapeHtml( RentaZoResourceManager.Instance.GetTrickyString( "Project.POV.HandoffCtrl.HandoffIsNotUpToDate" ) );
			}
			else if ( pdoc.HandoffInfo.LastHandoffCheck.Translator == null &&
					 pdoc.HandoffInfo.LastHandoffCheck.Reviewer1 == null &&
					 pdoc.HandoffInfo.LastHandoffCheck.Reviewer2 == null )
			{
				result += HTMLEncodingHelper.EscapeHtml( RentaZoResourceManager.Instance.GetTrickyString( "Project.POV.HandoffCtrl.NoDocAssigned" ) );
			}
			else
			{
				result += "<a href='#' id='lnkCreateNewHandoff2'>" +
					HTMLEncodingHelper.EscapeHtml( RentaZoResourceManager.Instance.GetTrickyString( "Project.POV.HandoffCtrl.CreateHandoffLink.Text" ) ) + "</a>";
			}

			return result;
		}

		/// <summary>
		/// Hides the empty-state div once any handoff is created; handoffsDivIsHidden is its exact
		/// opposite.
		/// </summary>
		private string emitNoHandoffsYetDivIsHidden()
		{
			if ( !pdoc.HandoffInfo.IsAnyHandoffCreated )
			{
				return string.Empty;
			}
			else
			{
				return "hidden";
			}
		}

		/// <summary>
		/// Hides the handoff div until a first handoff is created.
		/// </summary>
		private string emitHandoffsDivIsHidden( ) 
		{
			if ( pdoc.HandoffInfo.IsAnyHandoffCreated )
			{
				return string.Empty;
			}
			else
			{
				return "hidden";
			}
		}

		/// <summary>
		/// Hidden for local copy projects, visible for all others.
		/// </summary>
		private string emitPublishProjectIsHidden( )
		{
			if ( !pdoc.IsLocalCopyProject )
			{
				return string.Empty;
			}
			else
			{
				return "hidden";
			}
		}

		#endregion // Content snippets

		#region The character of the control

		/// <summary>
		/// Renders the whole control from the root template; the handoff packages folder is stored
		/// first because the root template shows it and handleOpenHandoffsFolder later reads it
		/// from snippetVars.
		/// </summary>
		protected override string EmitHtml( )
		{
			string result = "";

			// Add the directory where the handoff packages are placed.
			this.snippetVars["handoffsFolder"] = HandoffController.GetHandoffPackagesDirectoryForProject( pdoc.ProjectDirectory );
			this.snippetVars["handoffsFolderId"] = "handoffPackagesPath";

			result += this.GetSnippet( "pov_handoff" );

			// The full HTML goes to the debug output; Debug.WriteLine calls are dropped from
			// builds without the DEBUG symbol.
			System.Diagnostics.Debug.WriteLine( result );

			return result;
		}

		/// <summary>
		/// Handles a click on a link of this control, returning true when the link id is one of its
		/// own and false so other handlers can try the rest.
		/// </summary>
		public override bool HandleLinkClick( string linkId, HtmlElementEventArgs e )
		{
			ProjectStateInfo state = pdoc.ProjectInfo.StateInfo;

			if ( linkId == "lnkPublishProject" )
			{
				// The publish dialog takes the project info, directory and translation context
				// from the application's current project document rather than from pdoc, and is
				// disposed once it closes.
				using ( PublishProjectForm ppform = new PublishProjectForm( ClientApplication.Instance.CurrentProjectDocument.ProjectInfo, ClientApplication.Instance.CurrentProjectDocument.ProjectDirectory, ClientApplication.Instance.CurrentProjectDocument.GetTranslationDocumentProjectContext() ) ) 
				{
					ppform.ShowDialog( );
				}

				return true;
			}

			// The sort link ids are the prefix plus "T", "R1" or "R2", so removing the prefix
			// leaves the table to sort; "sortByUserNameR2" does not start with "sortByName", so
			// the four prefixes never collide.
			if ( linkId.StartsWith( "sortByName" ) )
			{
				this.handleSortByNameLinkClick( linkId.Replace( "sortByName", "" ) );
				return true;
			}

			if ( linkId.StartsWith( "sortByStatus" ) )
			{
				this.handleSortByStatusLinkClick( linkId.Replace( "sortByStatus", "" ) );
				return true;
			}

			if ( linkId.StartsWith( "sortByUserName" ) )
			{
				this.handleSortByUserNameLinkClick( linkId.Replace( "sortByUserName", "" ) );
				return true;
			}

			if ( linkId.StartsWith( "sortByDeadline" ) )
			{
				this.handleSortByDeadlineLinkClick( linkId.Replace( "sortByDeadline", "" ) );
				return true;
			}
			
			// Both create links, from the history block and from the empty state, lead here.
			if ( linkId == "lnkCreateNewHandoff" || linkId == "lnkCreateNewHandoff2" )
			{
				// A handoff is only created after a handoff check has run and is still current;
				// otherwise the user is asked to run the check first.
				if ( !pdoc.HandoffInfo.IsAnyHandoffCheckPerformed || pdoc.HandoffInfo.LastHandoffCheckOutOfDate )
				{
					MessageBox.Show( parentForm, RentaZoResourceManager.Instance.GetTrickyString( "Project.POV.GeneralCtrl.RunHandoffCheck.Message" ), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information );
				}
				else
				{
					HandoffController.CreateNewHandoffWithGui(pdoc);
					this.RefreshInPage( );
				}
				
				// The document-info event fires whether or not a handoff was created.
				pdoc.FireDocumentInfosChangedEvent( this );
				return true;
			}
			
			// After a delivery is received the page is refreshed inside handleReceiveDelivery and
			// the change event is fired for other listeners.
			if ( linkId == "lnkReceiveDelivery" )
			{
				this.handleReceiveDelivery( );
				pdoc.FireDocumentInfosChangedEvent( this );
				return true;
			}

			if ( linkId == "lnkOpenHandoffsFolder" )
			{
				this.handleOpenHandoffsFolder( );
				return true;
			}
				
			if ( linkId == "lnkClearHandoffHistory" )
			{
				this.handleClearHandoffHistory( );
				return true;
			}
			
			if ( linkId == "lnkCancelHandoff" )
			{
				this.handleCancelHandoff( );
				return true;
			}

			return false;
		}

		/// <summary>
		/// Clicking the active sort column flips the order; clicking another column switches to it
		/// and keeps the current order. E.g. sorted by status ascending, a click on the name gives
		/// name ascending and a second click name descending; an unknown table suffix changes
		/// nothing but still refreshes.
		/// </summary>
		private void handleSortByNameLinkClick( string type )
		{
			ProjectStateInfo projState = this.pdoc.ProjectInfo.StateInfo;
			switch ( type )
			{
				case "T":
					if ( projState.TranslatorDeliveryStatusSortDimension == HandoffDocumentInfoSortDimension.DocumentName )
					{
						if ( projState.TranslatorDeliveryStatusSortOrder == HandoffDocumentInfoSortOrder.Descending )
						{
							projState.TranslatorDeliveryStatusSortOrder = HandoffDocumentInfoSortOrder.Ascending;
						}
						else
						{
							projState.TranslatorDeliveryStatusSortOrder = HandoffDocumentInfoSortOrder.Descending;
						}
					}
					else
					{
						projState.TranslatorDeliveryStatusSortDimension = HandoffDocumentInfoSortDimension.DocumentName;
					}
					break;
				case "R1":
					if ( projState.Review1DeliveryStatusSortDimension == HandoffDocumentInfoSortDimension.DocumentName )
					{
						if ( projState.Review1DeliveryStatusSortOrder == HandoffDocumentInfoSortOrder.Descending )
						{
							projState.Review1DeliveryStatusSortOrder = HandoffDocumentInfoSortOrder.Ascending;
						}
						else
						{
							projState.Review1DeliveryStatusSortOrder = HandoffDocumentInfoSortOrder.Descending;
						}
					}
					else
					{
						projState.Review1DeliveryStatusSortDimension = HandoffDocumentInfoSortDimension.DocumentName;
					}
					break;
				case "R2":
					if ( projState.Review2DeliveryStatusSortDimension == HandoffDocumentInfoSortDimension.DocumentName )
					{
						if ( projState.Review2DeliveryStatusSortOrder == HandoffDocumentInfoSortOrder.Descending )
						{
							projState.Review2DeliveryStatusSortOrder = HandoffDocumentInfoSortOrder.Ascending;
						}
						else
						{
							projState.Review2DeliveryStatusSortOrder = HandoffDocumentInfoSortOrder.Descending;
						}
					}
					else
					{
						projState.Review2DeliveryStatusSortDimension = HandoffDocumentInfoSortDimension.DocumentName;
					}
					break;
			}
			this.RefreshInPage( );
		}
		
		/// <summary>
		/// Same toggle rule as sorting by name, applied to the status column of the chosen table.
		/// </summary>
		private void handleSortByStatusLinkClick( string type )
		{
			ProjectStateInfo projState = this.pdoc.ProjectInfo.StateInfo;
			switch ( type )
			{
				case "T":
					if ( projState.TranslatorDeliveryStatusSortDimension == HandoffDocumentInfoSortDimension.Status )
					{
						if ( projState.TranslatorDeliveryStatusSortOrder == HandoffDocumentInfoSortOrder.Descending )
						{
							projState.TranslatorDeliveryStatusSortOrder = HandoffDocumentInfoSortOrder.Ascending;
						}
						else
						{
							projState.TranslatorDeliveryStatusSortOrder = HandoffDocumentInfoSortOrder.Descending;
						}
					}
					else
					{
						projState.TranslatorDeliveryStatusSortDimension = HandoffDocumentInfoSortDimension.Status;
					}
					break;
				case "R1":
					if ( projState.Review1DeliveryStatusSortDimension == HandoffDocumentInfoSortDimension.Status )
					{
						if ( projState.Review1DeliveryStatusSortOrder == HandoffDocumentInfoSortOrder.Descending )
						{
							projState.Review1DeliveryStatusSortOrder = HandoffDocumentInfoSortOrder.Ascending;
						}
						else
						{
							projState.Review1DeliveryStatusSortOrder = HandoffDocumentInfoSortOrder.Descending;
						}
					}
					else
					{
						projState.Review1DeliveryStatusSortDimension = HandoffDocumentInfoSortDimension.Status;
					}
					break;
				case "R2":
					if ( projState.Review2DeliveryStatusSortDimension == HandoffDocumentInfoSortDimension.Status )
					{
						if ( projState.Review2DeliveryStatusSortOrder == HandoffDocumentInfoSortOrder.Descending )
						{
							projState.Review2DeliveryStatusSortOrder = HandoffDocumentInfoSortOrder.Ascending;
						}
						else
						{
							projState.Review2DeliveryStatusSortOrder = HandoffDocumentInfoSortOrder.Descending;
						}
					}
					else
					{
						projState.Review2DeliveryStatusSortDimension = HandoffDocumentInfoSortDimension.Status;
					}
					break;
			}
			this.RefreshInPage( );
		}
		
		/// <summary>
		/// Same toggle rule, applied to the user name column of the chosen table.
		/// </summary>
		private void handleSortByUserNameLinkClick( string type )
		{
			ProjectStateInfo projState = this.pdoc.ProjectInfo.StateInfo;
			switch ( type )
			{
				case "T":
					if ( projState.TranslatorDeliveryStatusSortDimension == HandoffDocumentInfoSortDimension.UserName )
					{
						if ( projState.TranslatorDeliveryStatusSortOrder == HandoffDocumentInfoSortOrder.Descending )
						{
							projState.TranslatorDeliveryStatusSortOrder = HandoffDocumentInfoSortOrder.Ascending;
						}
						else
						{
							projState.TranslatorDeliveryStatusSortOrder = HandoffDocumentInfoSortOrder.Descending;
						}
					}
					else
					{
						projState.TranslatorDeliveryStatusSortDimension = HandoffDocumentInfoSortDimension.UserName;
					}
					break;
				case "R1":
					if ( projState.Review1DeliveryStatusSortDimension == HandoffDocumentInfoSortDimension.UserName )
					{
						if ( projState.Review1DeliveryStatusSortOrder == HandoffDocumentInfoSortOrder.Descending )
						{
							projState.Review1DeliveryStatusSortOrder = HandoffDocumentInfoSortOrder.Ascending;
						}
						else
						{
							projState.Review1DeliveryStatusSortOrder = HandoffDocumentInfoSortOrder.Descending;
						}
					}
					else
					{
						projState.Review1DeliveryStatusSortDimension = HandoffDocumentInfoSortDimension.UserName;
					}
					break;
				case "R2":
					if ( projState.Review2DeliveryStatusSortDimension == HandoffDocumentInfoSortDimension.UserName )
					{
						if ( projState.Review2DeliveryStatusSortOrder == HandoffDocumentInfoSortOrder.Descending )
						{
							projState.Review2DeliveryStatusSortOrder = HandoffDocumentInfoSortOrder.Ascending;
						}
						else
						{
							projState.Review2DeliveryStatusSortOrder = HandoffDocumentInfoSortOrder.Descending;
						}
					}
					else
					{
						projState.Review2DeliveryStatusSortDimension = HandoffDocumentInfoSortDimension.UserName;
					}
					break;
			}
			this.RefreshInPage( );
		}
		
		/// <summary>
		/// Same toggle rule, applied to the deadline column of the chosen table.
		/// </summary>
		private void handleSortByDeadlineLinkClick( string type )
		{
			ProjectStateInfo projState = this.pdoc.ProjectInfo.StateInfo;
			switch ( type )
			{
				case "T":
					if ( projState.TranslatorDeliveryStatusSortDimension == HandoffDocumentInfoSortDimension.Deadline )
					{
						if ( projState.TranslatorDeliveryStatusSortOrder == HandoffDocumentInfoSortOrder.Descending )
						{
							projState.TranslatorDeliveryStatusSortOrder = HandoffDocumentInfoSortOrder.Ascending;
						}
						else
						{
							projState.TranslatorDeliveryStatusSortOrder = HandoffDocumentInfoSortOrder.Descending;
						}
					}
					else
					{
						projState.TranslatorDeliveryStatusSortDimension = HandoffDocumentInfoSortDimension.Deadline;
					}
					break;
				case "R1":
					if ( projState.Review1DeliveryStatusSortDimension == HandoffDocumentInfoSortDimension.Deadline )
					{
						if ( projState.Review1DeliveryStatusSortOrder == HandoffDocumentInfoSortOrder.Descending )
						{
							projState.Review1DeliveryStatusSortOrder = HandoffDocumentInfoSortOrder.Ascending;
						}
						else
						{
							projState.Review1DeliveryStatusSortOrder = HandoffDocumentInfoSortOrder.Descending;
						}
					}
					else
					{
						projState.Review1DeliveryStatusSortDimension = HandoffDocumentInfoSortDimension.Deadline;
					}
					break;
				case "R2":
					if ( projState.Review2DeliveryStatusSortDimension == HandoffDocumentInfoSortDimension.Deadline )
					{
						if ( projState.Review2DeliveryStatusSortOrder == HandoffDocumentInfoSortOrder.Descending )
						{
							projState.Review2DeliveryStatusSortOrder = HandoffDocumentInfoSortOrder.Ascending;
						}
						else
						{
							projState.Review2DeliveryStatusSortOrder = HandoffDocumentInfoSortOrder.Descending;
						}
					}
					else
					{
						projState.Review2DeliveryStatusSortDimension = HandoffDocumentInfoSortDimension.Deadline;
					}
					break;
			}
			this.RefreshInPage( );
		}

		/// <summary>
		/// Takes in a delivery for the project through the handoff controller and re-renders so the
		/// delivery states are current.
		/// </summary>
		private void handleReceiveDelivery()
		{
			HandoffController.ReceiveDelivery(pdoc);
			this.RefreshInPage();
		}

		/// <summary>
		/// Opens the handoff packages folder in the file explorer, creating it first when it does
		/// not exist; the path is the one EmitHtml stored, so EmitHtml must have run before this
		/// click.
		/// </summary>
		private void handleOpenHandoffsFolder()
		{
			if ( !System.IO.Directory.Exists( this.snippetVars["handoffsFolder"].ToString() ) )
			{
				System.IO.Directory.CreateDirectory( this.snippetVars["handoffsFolder"].ToString() );
			}

			System.Diagnostics.Process.Start( "explorer.exe", this.snippetVars["handoffsFolder"].ToString() );
		}

		/// <summary>
		/// Clears the handoff history of the project and re-renders, which may switch the page to
		/// its empty state.
		/// </summary>
		private void handleClearHandoffHistory( )
		{
			pdoc.ClearHandoffHistory( );
			this.RefreshInPage( );
		}

		/// <summary>
		/// Cancels the last handoff of the project, whichever history entry showed the cancel link,
		/// and re-renders.
		/// </summary>
		private void handleCancelHandoff( )
		{
			pdoc.HandoffInfo.CancelLastHandoff( pdoc );
			this.RefreshInPage( );
		}

		#endregion // The character of the control

		/// <summary>
		/// Converts the internal structures into 'gui' type for displaying and
		/// at the same time sorts the list according to the persisted project config.
		/// </summary>
		/// <param name="wf"></param>
		/// <returns></returns>
		private List<HandoffDocumentInfoGui> prepareDeliveryStatusList(WorkPhases wf)
		{
			// The sort column and order come from the persisted settings for the phase, with name
			// ascending kept for any other phase; each entry carries them, so the parameterless
			// Sort below uses the entries' own comparison.
			HandoffDocumentInfoSortDimension dimension = HandoffDocumentInfoSortDimension.DocumentName;
			HandoffDocumentInfoSortOrder order = HandoffDocumentInfoSortOrder.Ascending;
			switch ( wf )
			{
				case WorkPhases.Translation:
					dimension = this.pdoc.ProjectInfo.StateInfo.TranslatorDeliveryStatusSortDimension;
					order = this.pdoc.ProjectInfo.StateInfo.TranslatorDeliveryStatusSortOrder;
					break;
				case WorkPhases.Review1:
					dimension = this.pdoc.ProjectInfo.StateInfo.Review1DeliveryStatusSortDimension;
					order = this.pdoc.ProjectInfo.StateInfo.Review1DeliveryStatusSortOrder;
					break;
				case WorkPhases.Review2:
					dimension = this.pdoc.ProjectInfo.StateInfo.Review2DeliveryStatusSortDimension;
					order = this.pdoc.ProjectInfo.StateInfo.Review2DeliveryStatusSortOrder;
					break;
			}

			var deliveryStatusList = new List<HandoffDocumentInfoGui>( );
			// Documents with no assignment for the requested phase produce no entry, so a phase
			// nobody is assigned to yields an empty list.
			foreach ( var handoffInfo in pdoc.HandoffInfo.CurrentState )
			{
				HandoffDocumentInfoGui entry = null;
				switch ( wf )
				{
					case WorkPhases.Translation:
						if ( handoffInfo.Translator != null )
						{
							entry = new HandoffDocumentInfoGui( handoffInfo.DocumentName, handoffInfo.DocumentIsView, handoffInfo.LanguageShortName,
																handoffInfo.Translator.DeliveryStatus,
																handoffInfo.Translator.CurrentAssignmentUserName,
																handoffInfo.Translator.Deadline,
																dimension, order );
						}
						break;
					case WorkPhases.Review1:
						if ( handoffInfo.Reviewer1 != null )
						{
							entry = new HandoffDocumentInfoGui( handoffInfo.DocumentName, handoffInfo.DocumentIsView, handoffInfo.LanguageShortName,
																handoffInfo.Reviewer1.DeliveryStatus,
																handoffInfo.Reviewer1.CurrentAssignmentUserName,
																handoffInfo.Reviewer1.Deadline,
																dimension, order );
						}
						break;
					case WorkPhases.Review2:
						if ( handoffInfo.Reviewer2 != null )
						{
							entry = new HandoffDocumentInfoGui( handoffInfo.DocumentName, handoffInfo.DocumentIsView, handoffInfo.LanguageShortName,
																handoffInfo.Reviewer2.DeliveryStatus,
																handoffInfo.Reviewer2.CurrentAssignmentUserName,
																handoffInfo.Reviewer2.Deadline,
																dimension, order );
						}
						break;
				}

				if ( entry != null )
				{
					deliveryStatusList.Add( entry );
				}
			}
			
			// Sort the items by document name or delivery status or ...
			deliveryStatusList.Sort( );

			return deliveryStatusList;
		}

		/// <summary>
		/// Converts the internal structures into 'gui' type for displaying.
		/// </summary>
		/// <returns></returns>
		private List<HandoffHistoryEntryGui> prepareHandoffHistoryList()
		{
			// History entries keep their order, and each document is built with the constructor
			// that takes the current and the previous assignment user names, which
			// emitHistoryItemDocuments shows as the assignment change.
			var guiList = new List<HandoffHistoryEntryGui>( );
			foreach ( var historyItem in pdoc.HandoffInfo.History )
			{
				var guiDocumentList = new List<HandoffDocumentInfoGui>( );
				foreach ( var doc in historyItem.Documents )
				{
					guiDocumentList.Add( new HandoffDocumentInfoGui( doc.DocumentName, doc.DocumentIsView, doc.LanguageShortName,
																	 doc.CurrentAssignmentUserName, doc.PreviousAssignmentUserName ) );
				}

				HandoffHistoryEntryGui guiItem = new HandoffHistoryEntryGui( historyItem.Created, historyItem.Deadline, historyItem.Role,
																			 historyItem.DeliveryStatus, historyItem.CanBeCancelled, historyItem.PackageFileNames,
																			 guiDocumentList );
				guiList.Add( guiItem );
			}

			return guiList;
		}
	}
}
