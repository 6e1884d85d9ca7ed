/*
 * Drives a quoting panel for a project connected to a remote project service. It turns a quoting
 * status and a price offer into titles, messages, button labels and a statistics table, and it
 * lets the user accept, reject, refresh or counter an offer. Data comes in through RefreshData, or
 * through refreshData, which fetches the offer and status from the service by the model's project
 * GUID. refreshPage then resets the panel and picks a handler by status, and the ltQuotingStatus
 * and ltPriceOfferInfo fields are the state that every command and display method reads. Accepting
 * or rejecting with a comment takes two steps: executeAccept or executeReject opens the comment
 * area, and the matching comment command sends the decision on a background task.
 */
#region USINGS

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService;
using RentaZo.Controls.WPF.Common;
using RentaZo.Project.Dialogs.LanguageTerminal;
using RentaZo.Project.LogicAndData.LanguageTerminal;
using RentaZo.Project.POVReports;

#endregion

namespace RentaZo.Project
{
	/// <summary>
	/// Each property setter raises a change notification using its name as a string literal, so
	/// renaming a property means changing that string too.
	/// </summary>
	internal class QuotingViewModel: ViewModelBase
	{
		#region FIELDS

		/// <summary>
		/// displayQuoteSummary compares these exactly against the offer's pricingUnit; any other
		/// unit string leaves UnitPrice unchanged.
		/// </summary>
		private const string PRICING_UNIT_CHARACTER = "Character";
		private const string PRICING_UNIT_WORD = "Word";

		/// <summary>
		/// Before the first refresh the layout uses the Create variant; the handle methods
		/// overwrite these button fields on each refresh that reaches them.
		/// </summary>
		private QuotingButtonTypes acceptButtonType = QuotingButtonTypes.Create;
		private string acceptButtonText = String.Empty;
		private bool isAcceptCommentButtonVisible = false;
		private string comment = String.Empty;
		/// <summary>
		/// executeAccept and executeReject replace this through CommentColor, so the comment area's
		/// colour depends on which decision it will send.
		/// </summary>
		private string commentColor = "#64829C";
		private string counterOfferLinkText = String.Empty;
		/// <summary>
		/// The accept and open-page commands open this with Process.Start when the model is not
		/// connected; executeSendCounterOffer gets its page from the account manager instead.
		/// </summary>
		private string urlOfBenefitsPage = "https://rc.quoteportal.example/Portal/Benefits";
		private string errorMessage = String.Empty;
		private bool isCommentingEnabled = true;
		private bool isCommentVisible = false;
		private bool isInteractive = true;
		private bool isProgressbarVisible = false;
		private bool isRefreshInProgress = false;
		private bool isRejectButtonVisible = true;
		private bool isRejectCommentButtonVisible = false;
		private bool isStatisticsVisible = false;
		private string message = String.Empty;
		private string rejectButtonText = String.Empty;
		private QuotingButtonTypes rejectButtonType = QuotingButtonTypes.Reject;
		private string size = String.Empty;
		private ObservableCollection<StatisticsRow> statistics = new ObservableCollection<StatisticsRow>();
		private IQuotingModel model;
		/// <summary>
		/// Current offer and status, written by RefreshData and refreshData and read by every
		/// command and display method; the accept and counter-offer commands treat a null offer as
		/// having no quote yet.
		/// </summary>
		private priceOfferInfo ltPriceOfferInfo;
		private quotingStatus ltQuotingStatus;
		private string successMessage = String.Empty;
		private string title = String.Empty;
		private string totalPrice = String.Empty;
		private string unitPrice = String.Empty;
		
		#endregion

		#region PROPERTIES

		/// <summary>
		/// The constructor sets each command once; each one pairs an execute method with a
		/// canExecute method defined below.
		/// </summary>
		public RelayCommand AcceptCommand
		{
			get;
			private set;
		}

		public RelayCommand AcceptCommentCommand
		{
			get;
			private set;
		}

		public RelayCommand CancelCommentCommand
		{
			get;
			private set;
		}

		public RelayCommand OpenLTQuotingPageCommand
		{
			get;
			private set;
		}

		public RelayCommand RefreshCommand
		{
			get;
			private set;
		}

		public RelayCommand RejectCommand
		{
			get;
			private set;
		}

		public RelayCommand RejectCommentCommand
		{
			get;
			private set;
		}

		public RelayCommand SendCounterOfferCommand
		{
			get;
			private set;
		}

		public string AcceptButtonText 
		{ 
			get 
			{ 
				return acceptButtonText; 
			}
			set 
			{ 
				acceptButtonText = value;
				RaisePropertyChanged("AcceptButtonText"); 
			} 
		}
		
		public QuotingButtonTypes AcceptButtonType 
		{ 
			get
			{ 
				return acceptButtonType; 
			}
			set 
			{ 
				acceptButtonType = value; 
				RaisePropertyChanged("AcceptButtonType"); 
			} 
		}

		public string CounterOfferLinkText 
		{ 
			get
			{ 
				return counterOfferLinkText; 
			}		
			set 
			{ 
				counterOfferLinkText = value; 
				RaisePropertyChanged("CounterOfferLinkText"); 
			} 
		}

		public string RejectButtonText 
		{ 
			get 
			{ 
				return rejectButtonText; 
			}
			set 
			{ 	
				rejectButtonText = value; 
				RaisePropertyChanged("RejectButtonText"); 
			} 
		}

		public string Comment 
		{ 
			get
			{ 
				return comment; 
			}
			set 
			{ 
				comment = value; 
				RaisePropertyChanged("Comment"); 
			}
		}

		public string CommentColor 
		{ 
			get
			{ 
				return commentColor; 
			}
			private set 
			{ 
				commentColor = value; 
				RaisePropertyChanged("CommentColor"); 
			}
		}

		public string ErrorMessage 
		{ 
			get
			{ 
				return errorMessage; 
			}
			private set 
			{ 
				errorMessage = value; 
				RaisePropertyChanged("ErrorMessage"); 
			}
		}

		public bool IsAcceptCommentButtonVisible 
		{ 
			get 
			{ 
				return isAcceptCommentButtonVisible; 
			}
			set 
			{ 
				isAcceptCommentButtonVisible = value;
				RaisePropertyChanged("IsAcceptCommentButtonVisible"); 
			} 
		}

		public bool IsCommentingEnabled 
		{ 
			get 
			{ 
				return isCommentingEnabled; 
			}
			set 
			{ 
				isCommentingEnabled = value;
				RaisePropertyChanged("IsCommentingEnabled"); 
			} 
		}

		public bool IsCommentVisible 
		{ 
			get 
			{ 
				return isCommentVisible; 
			}
			set 
			{ 
				isCommentVisible = value;
				RaisePropertyChanged("IsCommentVisible"); 
			} 
		}

		/// <summary>
		/// The read-only layouts clear this, and so does a successful accept or reject; refreshPage
		/// sets it back to true before it chooses a layout.
		/// </summary>
		public bool IsInteractive 
		{ 
			get
			{ 
				return isInteractive; 
			}
			set 
			{ 
				isInteractive = value; 
				RaisePropertyChanged("IsInteractive"); 
			} 
		}

		public bool IsProgressBarVisible 
		{ 
			get 
			{ 
				return isProgressbarVisible; 
			}
			set 
			{ 
				isProgressbarVisible = value; 
				RaisePropertyChanged("IsProgressBarVisible"); 
			} 
		}

		public bool IsRefreshInProgress 
		{ 
			get
			{ 
				return isRefreshInProgress; 
			}
			set 
			{ 
				isRefreshInProgress = value; 
				RaisePropertyChanged("IsRefreshInProgress"); 
			}
		}

		public bool IsRejectButtonVisible 
		{ 
			get 
			{ 
				return isRejectButtonVisible; 
			}
			set 
			{ 
				isRejectButtonVisible = value;
				RaisePropertyChanged("IsRejectButtonVisible"); 
			} 
		}

		public bool IsRejectCommentButtonVisible 
		{ 
			get 
			{ 
				return isRejectCommentButtonVisible; 
			}
			set 
			{ 
				isRejectCommentButtonVisible = value;
				RaisePropertyChanged("IsRejectCommentButtonVisible"); 
			} 
		}

		public bool IsStatisticsVisible 
		{ 
			get
			{ 
				return isStatisticsVisible; 
			}
			private set 
			{ 
				isStatisticsVisible = value; 
				RaisePropertyChanged("IsStatisticsVisible"); 
			}
		}

		public string Message 
		{ 
			get
			{ 
				return message; 
			}
			private set
			{ 
				message = value; 
				RaisePropertyChanged("Message"); 
			}
		}

		public QuotingButtonTypes RejectButtonType 
		{ 
			get 
			{ 
				return rejectButtonType; 
			}
			set 
			{ 
				rejectButtonType = value; 
				RaisePropertyChanged("RejectButtonType"); 
			} 
		}

		public string Size 
		{ 
			get
			{ 
				return size; 
			}
			private set
			{ 
				size = value; 
				RaisePropertyChanged("Size"); 
			}
		}

		/// <summary>
		/// refreshPage replaces the whole collection on each refresh, so rows added by
		/// displayPriceMatrix never build up across refreshes, and the setter tells bindings about
		/// the new instance.
		/// </summary>
		public ObservableCollection<StatisticsRow> Statistics 
		{ 
			get 
			{ 
				return statistics; 
			}
			private set 
			{ 
				statistics = value;
				RaisePropertyChanged("Statistics"); 
			} 
		}

		public string SuccessMessage 
		{ 
			get
			{ 
				return successMessage; 
			}
			private set
			{ 
				successMessage = value; 
				RaisePropertyChanged("SuccessMessage");
			}
		}

		public string Title 
		{ 
			get
			{ 
				return title; 
			}
			private set
			{ 
				title = value; 
				RaisePropertyChanged("Title"); 
			}
		}

		public string TotalPrice 
		{ 
			get
			{ 
				return totalPrice; 
			}
			private set
			{ 
				totalPrice = value; 
				RaisePropertyChanged("TotalPrice"); 
			}
		}

		public string UnitPrice 
		{ 
			get
			{ 
				return unitPrice; 
			}
			private set
			{ 
				unitPrice = value; 
				RaisePropertyChanged("UnitPrice"); 
			}
		}

		#endregion

		#region CTR

		/// <summary>
		/// The constructor only stores the model and wires the commands; nothing is loaded, so the
		/// panel shows defaults until RefreshData or the refresh command runs.
		/// </summary>
		public QuotingViewModel(IQuotingModel model)
		{
			this.model = model;

			AcceptCommand                      = new RelayCommand(executeAccept, acceptCanExecute);
			AcceptCommentCommand               = new RelayCommand(executeAcceptComment, acceptCommentCanExecute);
			CancelCommentCommand               = new RelayCommand(executeCancelComment, cancelCommentCanExecute);
			OpenLTQuotingPageCommand           = new RelayCommand(executeOpenLTQuotingPage, openLTQuotingPageCanExecute);
			RefreshCommand                     = new RelayCommand(executeRefresh, refreshCanExecute);
			RejectCommand                      = new RelayCommand(executeReject, rejectCanExecute);
			RejectCommentCommand               = new RelayCommand(executeRejectComment, rejectCommentCanExecute);
			SendCounterOfferCommand            = new RelayCommand(executeSendCounterOffer, sendCounterOfferCanExecute);
        }
		
		#endregion

		#region PUBLIC

		/// <summary>
		/// Takes values that were already fetched, without calling the service, then rebuilds the
		/// page from them; the refresh command is the path that asks the service.
		/// </summary>
		public void RefreshData(quotingStatus ltQuotingStatus, priceOfferInfo ltPriceOfferInfo)
		{
			this.ltQuotingStatus = ltQuotingStatus;
			this.ltPriceOfferInfo = ltPriceOfferInfo;

			refreshPage();
		}

		#endregion

		#region EE

		#region CANEXECUTE

		private bool acceptCanExecute()
		{
			return true;
		}

		/// <summary>
		/// The three comment commands are enabled only while the comment area is shown, which
		/// executeAccept and executeReject toggle.
		/// </summary>
		private bool acceptCommentCanExecute()
		{
			return IsCommentVisible;
		}

		private bool cancelCommentCanExecute()
		{
			return IsCommentVisible;
		}

		private bool refreshCanExecute()
		{
			return true;
		}

		private bool rejectCanExecute()
		{
			return true;
		}

		private bool openLTQuotingPageCanExecute()
		{
			return true;
		}

		private bool rejectCommentCanExecute()
		{
			return IsCommentVisible;
		}

		private bool sendCounterOfferCanExecute()
		{
			return true;
		}

		#endregion

		#region EXECUTES
        
		/// <summary>
		/// When the model is not connected, the button only opens the benefits page, and a failure
		/// to start it is swallowed so the command ends quietly.
		/// </summary>
		private void executeAccept()
		{
			if (!model.IsLTConnected)
			{
				try { Process.Start(urlOfBenefitsPage); }
				catch { }
				return;
			}
			// With no offer, a status of rejected by the client or no vendors, or a project of
			// LTWP origin, there is nothing to accept, so the button builds and uploads a quote
			// instead.
			if ((ltPriceOfferInfo == null)                                            ||
				(ltQuotingStatus == quotingStatus.PriceOfferRejectedByClient)                     ||
				(ltQuotingStatus == quotingStatus.NoVendors)                          ||
				(model.Origin == TranslationEnvironment.LTConnectedProjectOrigin.LTWP))
			{
				uploadAnalysisToLT();
			}
			else
			{
				CommentColor = "#2F7013";
				// The comment area is read from the field before the assignment and toggled. From
				// hidden, IsCommentVisible becomes true, the accept-comment button shows, the
				// reject-comment button hides and Reject hides. A second press sets
				// IsCommentVisible and IsAcceptCommentButtonVisible to false, which makes
				// IsRejectCommentButtonVisible true.
				IsAcceptCommentButtonVisible = IsCommentVisible = !isCommentVisible;
				IsRejectCommentButtonVisible = !IsAcceptCommentButtonVisible;
				IsRejectButtonVisible = false;
			}
		}

		/// <summary>
		/// Sends the acceptance and the typed comment for the current offer's uuid on a thread-pool
		/// task; while it runs, commenting is disabled and the progress bar is shown.
		/// </summary>
		private async void executeAcceptComment()
		{
			IsCommentingEnabled = false;
			IsProgressBarVisible = true;
			try
			{
				// The service client is created and disposed inside the task; ltPriceOfferInfo is
				// non-null on this path because executeAccept opens the comment area only when an
				// offer exists.
				await Task.Factory.StartNew(() => 
									{ 
										using (var lt = new AuthenticatedRentazoProjectServiceClient(CasSessionType.Application))
										{
											lt.acceptPriceOffer(ltPriceOfferInfo.uuid.ToString(), comment);
										}
									});		
			}
			catch (Exception e)
			{
				// On failure the message and the exception text are shown, and the inputs are
				// enabled again so the user can retry with the same comment.
				ErrorMessage = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.FailedToCommunicateWithLT") + "\r\n" + e.Message;
				IsCommentingEnabled = true;
				IsProgressBarVisible = false;
				return;
			}
			IsInteractive = false;
			IsProgressBarVisible = false;
			SuccessMessage = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.QuoteAccepted");
			// refreshData runs here on the calling thread, after the await, and then refreshPage
			// rebuilds the layout from the new status.
			refreshData();
			refreshPage();
		}

		/// <summary>
		/// The comment-button flags keep their values, but the comment commands become disabled
		/// because their canExecute reads IsCommentVisible.
		/// </summary>
		private void executeCancelComment()
		{
			IsCommentVisible = false;
			IsRejectButtonVisible = true;
		}

		/// <summary>
		/// Opens the project's page by its GUID when the model is connected, or the benefits page
		/// when it is not.
		/// </summary>
		private void executeOpenLTQuotingPage()
		{
			if (!model.IsLTConnected)
			{
				try 
				{ 
					Process.Start(urlOfBenefitsPage); 
				}
				catch 
				{ 
				}

				return;
			}

			Guid ltProjectGuid = model.LTProjectGuid;
			LTClientCommon.OpenWebPage(ltProjectGuid.ToString());
		}

		/// <summary>
		/// The fetch runs on a background task and the page is rebuilt after the await. An
		/// exception from either step goes to ErrorMessage, and IsRefreshInProgress is cleared in
		/// both cases because the catch takes every exception.
		/// </summary>
		private async void executeRefresh()
		{
			IsRefreshInProgress = true;
			try
			{
				await Task.Factory.StartNew(() => refreshData());
				refreshPage();
			}
			catch (Exception e)
			{
				ErrorMessage = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.FailedToCommunicateWithLT") + "\r\n" + e.Message;
			}
			IsRefreshInProgress = false;
		}

		/// <summary>
		/// Works like the comment toggle in executeAccept with the roles swapped: from hidden, the
		/// reject-comment button shows and the accept-comment button hides. No connection or status
		/// check comes first.
		/// </summary>
		private void executeReject()
		{
			CommentColor = "#CA0000";
			IsRejectCommentButtonVisible = IsCommentVisible = !isCommentVisible;
			IsAcceptCommentButtonVisible = !IsRejectCommentButtonVisible;
			IsRejectButtonVisible = false;
		}

		/// <summary>
		/// Asks for confirmation first; any answer other than Yes leaves everything unchanged.
		/// </summary>
		private async void executeRejectComment()
		{
			string caption = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.RejectDialog.Caption");
			string text    = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.RejectDialog.Text");
			if (MessageBox.Show(text, caption, MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				IsCommentingEnabled = false;
				IsProgressBarVisible = true;
				try
				{
					// ltPriceOfferInfo.uuid is read inside the task, so a null offer shows up as
					// an exception at the await and is handled by the catch below.
					await Task.Factory.StartNew(() =>  
										{
											using (var lt = new AuthenticatedRentazoProjectServiceClient(CasSessionType.Application))
											{
												lt.rejectPriceOffer(ltPriceOfferInfo.uuid.ToString(), comment);
											}					
										});		
				}
				catch (Exception e)
				{
					ErrorMessage = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.FailedToCommunicateWithLT") + "\r\n" + e.Message;
					IsCommentingEnabled = true;
					IsProgressBarVisible = false;
					return;
				}
				IsInteractive = false;
				IsProgressBarVisible = false;
				// After a successful rejection the project is closed and then deleted, in that
				// order, and the page is not refreshed afterwards.
				model.CloseProject();
				model.DeleteProject();
			}
		}
        
		/// <summary>
		/// When the model is not connected, this opens a benefits URL from the account manager
		/// rather than urlOfBenefitsPage.
		/// </summary>
		private void executeSendCounterOffer()
		{
			if (!model.IsLTConnected)
			{
				try 
				{ 
					Process.Start(Controls.LanguageTerminal.User.LanguageTerminalAccountManager.Instance.TryGetBenefitsUrl());
				}
				catch 
				{ 
				}

				return;
			}
			// A quote request, a rejected or vendor-less status, a missing offer or LTWP origin
			// sends the user to the project's web page. Otherwise the analysis is uploaded as a
			// new quote, and the data and page are refreshed on the calling thread.
			if ((ltQuotingStatus == quotingStatus.QuoteRequest)                ||
				(ltQuotingStatus == quotingStatus.PriceOfferRejectedByClient)                     ||
				(ltQuotingStatus == quotingStatus.NoVendors)                          ||
				((ltPriceOfferInfo == null) || (model.Origin == TranslationEnvironment.LTConnectedProjectOrigin.LTWP)))
			{
				LTClientCommon.OpenWebPage(model.LTProjectGuid.ToString());
			}
			else
			{
				uploadAnalysisToLT();
				refreshData();
				refreshPage();
            }
		}

		#endregion

		/// <summary>
		/// Returns null when the document has no report controller or no analysis reports;
		/// uploadAnalysisToLT uses that null to decide whether a report must be generated first.
		/// </summary>
		private ReportInfo getLastReport()
		{
			if (model.ProjectDocument.ReportController == null)
			{
				return null;
			}

			IEnumerable<ReportInfo> reportInfos = model.ProjectDocument.ReportController.ListAnalysisReports(null);
			if (reportInfos.Count() <= 0)
			{
				return null;
			}

			// OrderByDescending is a stable sort, so when two reports share the same Created
			// value, the one earlier in list order is returned.
			return reportInfos.OrderByDescending(d => d.Created).First();
		}

		/// <summary>
		/// When the model is not connected this returns early and the previous offer and status
		/// stay in place. Otherwise GetPriceOfferInfo replaces both: it returns the offer and
		/// writes the status through its out parameter. Only the two fields change, which lets
		/// executeRefresh run this off the UI thread.
		/// </summary>
		private void refreshData()
		{
			if (!model.IsLTConnected)
			{
				return;
			}
			using (new AuthenticatedRentazoProjectServiceClient(CasSessionType.Application))
			{
				ltPriceOfferInfo = LTClientCommon.GetPriceOfferInfo(model.LTProjectGuid, out ltQuotingStatus);
            }
		}

		/// <summary>
		/// Prepares a quote from the project's newest analysis report, generating one first if none
		/// exists and the user agrees; an empty project stops at an error dialog before any report
		/// lookup.
		/// </summary>
		private void uploadAnalysisToLT()
		{
			if(model.IsEmpty)
			{
				string caption         = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.ProjectIsEmptyDialog.Caption");
				string text            = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.ProjectIsEmptyDialog.Text");
				MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			var report = getLastReport();
			if(report == null)
			{
				// With no report, the dialog decides. A result other than OK aborts. A full
				// analysis generates a report with the form's StatisticsOptions and
				// ProjectTmsAndCorpora, and any other choice prepares the quote without a report.
				using (var form = new LTObtainStatisticsForm())
				{
					if (form.ShowDialog() != DialogResult.OK)
					{
						return;
					}

					if(form.CreateFullAnalysis)
					{
						LTClientCommon.GenerateReportForUpload(model.ProjectDocument, form.StatisticsOptions, form.ProjectTmsAndCorpora);
						// Reads the newest report again, so the quote uses the report that was
						// just generated.
						report = getLastReport();
						model.PrepareQuote(report);
					}
					else
					{
						model.PrepareQuote();
					}
				}
			}
			else
			{
				model.PrepareQuote(report);
			}
		}

		#region PRIVATE

		/// <summary>
		/// Adds one Statistics row for each listed analysis type present in the offer, in the
		/// list's fixed order; listed types missing from the offer are skipped, and other types in
		/// the offer are ignored.
		/// </summary>
		private void displayPriceMatrix()
		{
			if (ltPriceOfferInfo == null || ltPriceOfferInfo.analysisDetails == null)
			{
				return;
			}

			// Keys are matched against analysisDetail.type, and values are the localized row
			// labels.
			List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>()
			{
				new KeyValuePair<string, string>("xTranslated",     RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Statistics.XTranslated")),
				new KeyValuePair<string, string>("contextMatchOr101", RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Statistics.ContextMatch")),
				new KeyValuePair<string, string>("repetitions",     RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Statistics.Repetition")),
				new KeyValuePair<string, string>("exactMatch",      RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Statistics.ExactMatch")),
				new KeyValuePair<string, string>("r50_74",          RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Statistics.Match50")),
				new KeyValuePair<string, string>("r75_84",          RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Statistics.Match75")),
				new KeyValuePair<string, string>("r85_94",          RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Statistics.Match85")),
				new KeyValuePair<string, string>("r95_99",          RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Statistics.Match95")),
				new KeyValuePair<string, string>("noMatch",         RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Statistics.NoMatch"))
			};

			// Every column is formatted with this copy of the current culture's number format, so
			// all rows use the same separators.
			var nfi = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
			foreach (var row in fields)
			{
				// SingleOrDefault returns null when the type is absent and throws when the offer
				// lists the same type twice.
				analysisDetail result = ltPriceOfferInfo.analysisDetails.SingleOrDefault(r => r.type == row.Key);
				if (result != null)
				{
					// Weighted is words times weight. For example, 1000 words at weight 0.3 gives
					// 300, shown with the culture's default N digits, such as 300.00 under en-US.
					Statistics.Add(new StatisticsRow() 
											{ 
												Type       = row.Value, 
												Weight     = result.weight.ToString("N", nfi), 
												Words      = result.words.ToString("N", nfi), 
												Characters = result.characters.ToString("N", nfi), 
												Weighted   = (result.words * result.weight).ToString("N", nfi) 
											});
				}
			}
		}

		/// <summary>
		/// Each of TotalPrice, Size and UnitPrice is set only when its source value is non-zero.
		/// refreshPage does not clear these three, so a zero value or a null offer leaves the text
		/// from an earlier refresh in place.
		/// </summary>
		private void displayQuoteSummary()
		{
			if (ltPriceOfferInfo == null)
			{
				return;
			}

			var culture = CultureInfo.CurrentCulture.NumberFormat;

			if (ltPriceOfferInfo.totalPrice != 0)
			{
				// The 0.## format drops trailing zeros and rounds to two decimals: a total of
				// 1250.50 in EUR shows as EUR 1250.5, and 99.999 shows as 100.
				TotalPrice = string.Format("{0} {1}", ltPriceOfferInfo.currency, ltPriceOfferInfo.totalPrice.ToString("0.##", culture));
			}

			if (ltPriceOfferInfo.totalWords != 0)
			{
				// The # format prints the number without group separators, so 12500 stays 12500;
				// it would print nothing for zero, which the guard excludes.
				Size = string.Format(RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Summary.Size"), ltPriceOfferInfo.totalWords.ToString("#", culture));
			}

			if (ltPriceOfferInfo.unitPrice != 0)
			{
				// Only the character and word units have a message, so for any other pricingUnit
				// UnitPrice keeps its previous value.
				if (ltPriceOfferInfo.pricingUnit == PRICING_UNIT_CHARACTER)
				{
					UnitPrice = string.Format(RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Summary.UnitPriceCharacter"), ltPriceOfferInfo.unitPrice.ToString("0.##", culture), ltPriceOfferInfo.currency);
				}
				else if (ltPriceOfferInfo.pricingUnit == PRICING_UNIT_WORD)
				{
					UnitPrice = string.Format(RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Summary.UnitPriceWord"), ltPriceOfferInfo.unitPrice.ToString("0.##", culture), ltPriceOfferInfo.currency);
				}
			}
		}

		/// <summary>
		/// Shared base for the statuses the user cannot act on: it disables interaction, shows
		/// statistics and fills the summary and matrix, and the callers then set Message and Title.
		/// </summary>
		private void displayReadOnlyPage()
		{
			IsInteractive = false;
			IsStatisticsVisible = true;
			displayQuoteSummary();
			displayPriceMatrix();
		}
		
		private void handleAgreedDefaultPrice()
		{
			displayReadOnlyPage();
			Message = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Message.AgreedDefaultPrice");
			Title   = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Title.AgreedDefaultPrice");
		}

		private void handleAgreedPriceOfferFromClient()
		{
			displayReadOnlyPage();
			Message = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Message.AgreedPriceOfferFromClient");
			Title   = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Title.AgreedPriceOfferFromClient");
		}

		private void handleAgreedQuotedPrice()
		{
			displayReadOnlyPage();
			Message = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Message.AgreedQuotedPrice");
			Title   = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Title.AgreedQuotedPrice");
		}

		private void handleAwaitingCounterOffer()
		{
			displayReadOnlyPage();
			Message = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Message.AwaitingCounterOffer");
			Title   = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Title.AwaitingCounterOffer");
		}

		private void handleAwaitingDefaultPrice()
		{
			displayReadOnlyPage();
			Message = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Message.AwaitingDefaultPrice");
			Title   = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Title.AwaitingDefaultPrice");
		}

		private void handleAwaitingQuotedPrice()
		{
			displayReadOnlyPage();
			Message = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Message.AwaitingQuotedPrice");
			Title   = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Title.AwaitingQuotedPrice");
		}

		/// <summary>
		/// Used when the project is not connected, has LTWP origin or has no vendors. Accept
		/// becomes a create action, Reject is hidden and statistics are hidden, but the summary
		/// fields are not cleared.
		/// </summary>
		private void handleNotLTConnectedAndTrackingProjects()
		{
			AcceptButtonText = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.CreateNewQuote");
			AcceptButtonType = QuotingButtonTypes.Create;
			CounterOfferLinkText = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.OpenQuotingPage");
			IsRejectButtonVisible = false;
			IsStatisticsVisible = false;
			Message = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Message.TrackingProject");
			Title = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Title.TrackingProject");
		}
		
		/// <summary>
		/// The only layout that sets an Accept button. Reject stays visible from refreshPage's
		/// reset, and the page stays interactive while it shows the offer's summary and matrix.
		/// </summary>
		private void handlePriceImposedByClient()
		{
			AcceptButtonText = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Accept");
			AcceptButtonType = QuotingButtonTypes.Accept;
			CounterOfferLinkText = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.SendCounterOffer"); 
			IsStatisticsVisible = true;
			Message = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Message.PriceImposedByClient");
			RejectButtonText = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.RejectProject");
			RejectButtonType = QuotingButtonTypes.Reject;
			Title = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Title.PriceImposedByClient");
			displayQuoteSummary();
			displayPriceMatrix();
		}

		/// <summary>
		/// A quote request without a price: Accept becomes a create action and the counter-offer
		/// link opens the quoting page.
		/// </summary>
		private void handlePriceNotAvailable()
		{
			AcceptButtonText = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.CreateQuote");
			AcceptButtonType = QuotingButtonTypes.Create;
			CounterOfferLinkText = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.OpenQuotingPage");
			IsStatisticsVisible = false;
			Message = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Message.PriceNotAvailable");
			RejectButtonText = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.RejectProject");
			RejectButtonType = QuotingButtonTypes.Reject;
			Title = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Title.PriceNotAvailable");
		}
		
		private void handlePriceOfferRejectedByVendor()
		{
			displayReadOnlyPage();
			Message = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Message.PriceOfferRejectedByVendor");
			Title   = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Title.PriceOfferRejectedByVendor");
		}

		/// <summary>
		/// After the client rejects the offer, Accept creates a new quote; executeAccept sends this
		/// status to uploadAnalysisToLT.
		/// </summary>
		private void handleQuoteRejected()
		{
			AcceptButtonText = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.CreateNewQuoteInLT");
			AcceptButtonType = QuotingButtonTypes.Create;
			CounterOfferLinkText = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.OpenQuotingPage");
			IsStatisticsVisible = false;
			Message = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Message.QuoteRejected");
			RejectButtonText = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.RejectProject");
			RejectButtonType = QuotingButtonTypes.Reject;
			Title = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Title.QuoteRejected");
		}
                
		private void handleSealedPriceOfferDefault()
		{
			displayReadOnlyPage();
			Message = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Message.SealedPriceOfferDefault");
			Title   = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Title.SealedPriceOfferDefault");
		}

		private void handleSealedPriceOfferFromClient()
		{
			displayReadOnlyPage();
			Message = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Message.SealedPriceOfferFromClient");
			Title   = RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Title.SealedPriceOfferFromClient");
		}
                
		/// <summary>
		/// Resets comment, interaction and statistics state before choosing a layout, so every
		/// handler starts from the same base and sets only what differs.
		/// </summary>
		private void refreshPage()
		{
			Comment = String.Empty;
			IsCommentingEnabled = true;
			IsCommentVisible = false;
			IsInteractive = true;
			IsRejectButtonVisible = true;
			Statistics = new ObservableCollection<StatisticsRow>();
			SuccessMessage = String.Empty;
			// These three cases take the tracking layout before the status is checked, so
			// NoVendors never reaches the switch.
			if (!model.IsLTConnected || 
				model.Origin == TranslationEnvironment.LTConnectedProjectOrigin.LTWP || 
				ltQuotingStatus == quotingStatus.NoVendors)
			{
				handleNotLTConnectedAndTrackingProjects();
				return;
			}

			// A status not listed here keeps only the reset state, with buttons, texts and summary
			// carried over from the previous layout.
			switch (ltQuotingStatus)
			{
				case quotingStatus.PriceOfferRejectedByVendor:
					handlePriceOfferRejectedByVendor();
					break;

				case quotingStatus.CounterOfferSentToClientNegotiationRequired:
					handleAwaitingCounterOffer();
					break;

				case quotingStatus.DefaultPriceFromVendorAvailableNegotiationRequired:
					handleAwaitingDefaultPrice();
					break;

				case quotingStatus.DefaultPriceFromVendorAvailableNoNegotiation:
					handleSealedPriceOfferDefault();
					break;

				case quotingStatus.DefaultPriceOfferFromVendorAgreed:
					handleAgreedDefaultPrice();
					break;

				case quotingStatus.PriceOfferFromClientAgreed:
					handleAgreedPriceOfferFromClient();
					break;

				case quotingStatus.PriceOfferFromClientAvailableNegotiationIsRequired:
					handlePriceImposedByClient();
					break;

				case quotingStatus.PriceOfferFromClientAvailableNoNegotiation:
					handleSealedPriceOfferFromClient();
					break;

				case quotingStatus.PriceOfferRejectedByClient:
					handleQuoteRejected();
					break;

				case quotingStatus.QuotedPriceAgreed:
					handleAgreedQuotedPrice();
					break;

				case quotingStatus.QuoteRequest:
					handlePriceNotAvailable();
					break;

				case quotingStatus.QuoteSentToClientAwaitingResponse:
					handleAwaitingQuotedPrice();
					break;
			}
		}
		
		#endregion
		#endregion

		/// <summary>
		/// One row of the price matrix, filled only by displayPriceMatrix; every value is text
		/// already formatted for the current culture.
		/// </summary>
		public class StatisticsRow
		{
			public string Type
			{
				get;
				set;
			}

			public string Weight
			{
				get;
				set;
			}

			public string Words
			{
				get;
				set;
			}

			public string Characters
			{
				get;
				set;
			}

			public string Weighted
			{
				get;
				set;
			}
		}
    }
}
