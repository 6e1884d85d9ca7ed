/*
 * Carries out editor commands for the current project: machine-translation and TM concordance,
 * adding terms to a termbase or to Taas, adding non-translatables and abbreviations, manual
 * termbase lookup, find/replace and track changes. Most handlers read the inherited sender field
 * to learn which control issued the command, and find the language pair by testing that control
 * against a fixed sequence of control types. Text comes from the command parameter or from the
 * edit box selection, read after ACKill on that box. Term commands go from GetAddTermInfo to
 * AddTermCore, then to the entry form or to AddTermToTBs; track-changes commands call the
 * control's ChangeTrackingHandler and then refresh the command states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Controls.Editing;
using RentaZo.Controls.FindReplace.Model;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.CoreStructures;
using RentaZo.Project;
using RentaZo.Translation;
using RentaZo.Controls.ResFx;
using RentaZo.ReferenceDocuments.GUI;
using RentaZo.Common.ResFx;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI;
using RentaZo.Termbase.GUI.DirectEdit;
using RentaZo.Termbase.TBAddin;
using RentaZo.ApplicationFramework;
using RentaZo.Common.Remoting;
using RentaZo.Common.Interfaces;
using RentaZo.Languages;

using RentaZo.Application;
using RentaZo.Security;
using RentaZo.Activator.Common;
using RentaZo.Controls.Application;
using RentaZo.Controls._AppFx_.Command;

using RentaZo.TranslationEnvironment.MT.Common;
using RentaZo.Termbase.GUI.TBAddin;
using RentaZo.Project.ConcordanceUI;
using RentaZo.Project.LogicAndData;
using RentaZo.Termbase.GUI.Edit;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.TranslationMemory.GUI.DirectEdit;
using Bridarix.Utils;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Project
{
	/// <summary>
	/// Handler methods return true once the command has been dealt with, including when they only
	/// showed an explanatory message; those that return false do so when the sender or the input
	/// does not fit the command.
	/// </summary>
	public class RentaZoDefaultCommandHandler : DefaultCommandHandler
	{
        /// <summary>
        /// Set once in the constructor and passed to the manual termbase lookup form in
        /// handleLookupTerm.
        /// </summary>
        private readonly IRentazoTelemetryLogger rentazoTelemetryLogger;

        public RentaZoDefaultCommandHandler(IRentazoTelemetryLogger rentazoTelemetryLogger)
        {
            this.rentazoTelemetryLogger = rentazoTelemetryLogger;
        }

		/// <summary>
		/// Sends the selected text, or the text passed as param, to machine translation for the
		/// active row of a TranslationControl. A missing project, or a monolingual document in a
		/// project with more than one target language, gets an information message and returns
		/// true. Empty or whitespace-only text, or a sender that is not a TranslationControl,
		/// returns false.
		/// </summary>
		protected bool handleMTConcordance(object param)
		{
			// no document, no job
			if (ClientApplication.Instance.CurrentProjectDocument == null)
			{
				string sMsg = RentaZoResourceManager.Instance.GetString("MTConcordance.NotAvailable.TextNoProject");
				string sCaption = RentaZoResourceManager.Instance.GetString("MTConcordance.NotAvailable.Caption");
				MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, sMsg, sCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return true;
			}
			else if (sender is MonoLingDocumentControl && ClientApplication.Instance.CurrentProjectDocument.TargetLangCodes.Count > 1)
			{
				string sMsg = RentaZoResourceManager.Instance.GetString("MTConcordance.NotAvailableMonolingDoc.Text");
				string sCaption = RentaZoResourceManager.Instance.GetString("MTConcordance.NotAvailableMonolingDoc.Caption");
				MessageBox.Show(((ContainerControl)sender).ParentForm, sMsg, sCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return true;
			}

			string selectedText = string.Empty;
			// A non-null param is cast to string, so callers must pass text; only with no param is
			// the edit box selection used.
			if (param != null)
			{
				selectedText = (string)param;
			}
			else if (sender is ISegmentPairSourceControlEx)
			{
				IEditBox ebSource = ((ISegmentPairSourceControlEx)sender).ActiveEditBox;
				if (ebSource != null)
				{
					ebSource.ACKill();
					selectedText = ebSource.SelectedContent.TagSplitText;
				}
			}

			// Checked before trimming, so "   " returns false here rather than producing an empty
			// segment.
			if (string.IsNullOrWhiteSpace(selectedText))
			{
				return false;
			}

			selectedText = selectedText.TrimStart().TrimEnd();

			ProjectInfo projectInfo = ClientApplication.Instance.CurrentProjectDocument.ProjectInfo;

			// The project-level checks above accept any control, but the lookup itself needs a
			// TranslationControl for its document, language pair, active row and lookup session.
			TranslationControl tc = sender as TranslationControl;
			if (tc == null)
			{
				return false;
			}
			LanguagePair lp = tc.Document.TranslationEnv.LanguagePair;

			// The selection becomes a plain-text segment; the null second argument to AppendString
			// is used for all of it.
			var srcSegBuilder = new SegmentBuilder();
			srcSegBuilder.AppendString(selectedText, null);
			var srcSeg = srcSegBuilder.ToSegment();
			var row = tc.Document.Accessor.Rows[tc.ActiveRowIndex];

			// The request metadata describes one segment taken from the row at ActiveRowIndex, and
			// its SegmentIndex is 0 because that segment is the only entry in the list.
			MTRequestMetadata requestMetadata = new MTRequestMetadata
			{
				ProjectID = projectInfo.CoreInfo.ProjectID,
				ClientID = projectInfo.CoreInfo.ClientID,
				Domain = projectInfo.CoreInfo.Domain,
				Subject = projectInfo.CoreInfo.Subject,
				DocumentID = tc.Document.DocumentGuid,
				ProjectGuid = projectInfo.CoreInfo.ID,
				SegmentLevelMetadata = new List<MTRequestSegmentMetadata> {
					new MTRequestSegmentMetadata
					{
						SegmentID = row.RowID,
						SegmentStatus = row.Decoration.TranslationState,
						SegmentIndex = 0
					}
				}
			};

			// The true argument and the control's LookupSessionId go with the request; AsyncLookup
			// starts the lookup and this handler returns true without waiting for a result.
			var mtLookupOptions = new MTLookupOptions(lp, srcSeg, true, tc.LookupSessionId, requestMetadata);
			tc.Document.MTHandler.AsyncLookup(mtLookupOptions);
			return true;
		}

		#region Concordance
		/// <summary>
		/// Concordance without a fixed side: a null sourceSide is passed to the concordance form.
		/// </summary>
		protected bool handleConcordance(object param)
		{
			return Concordance(param);
		}

		/// <summary>
		/// Concordance on the source side only.
		/// </summary>
		protected bool handleConcordanceSource(object param)
		{
			return Concordance(param, true);
		}

		/// <summary>
		/// Concordance on the target side only.
		/// </summary>
		protected bool handleConcordanceTarget(object param)
		{
			return Concordance(param, false);
		}

		/// <summary>
		/// Shared body of the three concordance commands. The project checks match
		/// handleMTConcordance, and here too every path returns true, including empty selections,
		/// which are passed to the concordance form as they are.
		/// </summary>
		private bool Concordance(object param, bool? sourceSide = null)
		{
			// no document, no job
			if (ClientApplication.Instance.CurrentProjectDocument == null)
			{
				string sMsg = RentaZoResourceManager.Instance.GetString("Concordance.NotAvailable.TextNoProject");
				string sCaption = RentaZoResourceManager.Instance.GetString("Concordance.NotAvailable.Caption");
				MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, sMsg, sCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return true;
			}
			else if (sender is MonoLingDocumentControl && ClientApplication.Instance.CurrentProjectDocument.TargetLangCodes.Count > 1)
			{
				string sMsg = RentaZoResourceManager.Instance.GetString("Concordance.NotAvailableMonolingDoc.Text");
				string sCaption = RentaZoResourceManager.Instance.GetString("Concordance.NotAvailableMonolingDoc.Caption");
				MessageBox.Show(((ContainerControl)sender).ParentForm, sMsg, sCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return true;
			}

			// ctrl stays null for controls without segment pairs; the form is then shown with no
			// source control, and any text must come from param.
			ISegmentPairSourceControlEx ctrl = sender as ISegmentPairSourceControlEx;
			var selectedText = string.Empty;
			if (param != null)
			{
				selectedText = (string)param;
			}
			else if (ctrl != null)
			{
				IEditBox ebSource = ctrl.ActiveEditBox;
				if (ebSource != null)
				{
					// sender is saved before ACKill and written back after it, so the control
					// checked later by TryGetConcordanceLanguagePair is the one that issued the
					// command.
					var ctrlTemp = sender;
					ebSource.ACKill();
					sender = ctrlTemp;
					selectedText = ebSource.SelectedContent.TagSplitText;
				}
			}

			LanguagePair lp;
			// needs MainWindowCommandControl currently
			if (!TryGetConcordanceLanguagePair(out lp))
			{
				return true;
			}
			ConcordanceForm.ShowConcordance(selectedText, ctrl, lp, sourceSide);
			return true;
		}

		/// <summary>
		/// Finds the concordance language pair from the sender's control type, checked in this
		/// order: translation, alignment, bilingual document, termbase direct edit, TM direct edit,
		/// term extraction, monolingual document. The cast to MainWindowCommandControl throws for
		/// any other sender, and a sender that is a MainWindowCommandControl but none of these
		/// types ends in ArgumentOutOfRangeException.
		/// </summary>
		private bool TryGetConcordanceLanguagePair(out LanguagePair languagePair)
		{
			MainWindowCommandControl mwcc = (MainWindowCommandControl)sender;
			TranslationControl tctrl = mwcc as TranslationControl;
			if (tctrl != null)
			{
				languagePair = tctrl.Document.TranslationEnv.LanguagePair;
				return true;
			}
			AlignmentControlEx alignCtrl = mwcc as AlignmentControlEx;
			if (alignCtrl != null)
			{
				languagePair = alignCtrl.Document.DocInfo.LanguagePair;
				return true;
			}
			BiLingDocumentControl biLingDocControl = mwcc as BiLingDocumentControl;
			if (biLingDocControl != null)
			{
				languagePair = biLingDocControl.Document.DocInfo.LanguagePair;
				return true;
			}
			// A termbase direct edit control has no document pair of its own, so the project's
			// current pair is used; without a target language the user is told and false is
			// returned.
			if (mwcc is TBDirectEditControl)
			{
				languagePair = ClientApplication.Instance.CurrentProjectDocument.CurrentLanguagePair;
				if (languagePair.Target == null)
				{
					String sMsg = RentaZoResourceManager.Instance.GetString("Concordance.NotAvailable.TextNoTargetLangTB");
					String sCaption = RentaZoResourceManager.Instance.GetString("Concordance.NotAvailable.Caption");
					MessageBox.Show(((ContainerControl)sender).ParentForm, sMsg, sCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return false;
				}
				return true;
			}
			TMDirectEditControlEx tmDirectControl = mwcc as TMDirectEditControlEx;
			if (tmDirectControl != null)
			{
				languagePair = tmDirectControl.Document.TMGLobalInfo.LanguagePair;
				return true;
			}
			// Kept as a separate call; see the summary on texLanguagePair.
			if (texLanguagePair(mwcc, out languagePair))
			{
				return true;
			}
			// A monolingual document has one language. If it is the project source, it becomes the
			// source and the target is the current target, or the project target when the current
			// one is null. Otherwise the document language becomes the target. Example: project en
			// to de, document in de gives the pair en to de.
			MonoLingDocumentControl monoLingDocControl = mwcc as MonoLingDocumentControl;
			if (monoLingDocControl != null)
			{
				Language docLang = monoLingDocControl.Document.DocInfo.LanguagePair.Source;
				Language projectTargetLang = ClientApplication.Instance.CurrentProjectDocument.CurrentLanguagePair.Target
					?? ClientApplication.Instance.CurrentProjectDocument.ProjectInfo.LanguagePair.Target;
				Language projectSourceLang = ClientApplication.Instance.CurrentProjectDocument.CurrentLanguagePair.Source;
				if (docLang.Equals(projectSourceLang))
				{
					languagePair = new LanguagePair(docLang, projectTargetLang);
				}
				else
				{
					languagePair = new LanguagePair(projectSourceLang, docLang);
				}
				return true;
			}
			throw new ArgumentOutOfRangeException("sender", sender.GetType().ToString(), "Unknown control type");
		}

		/// <summary>
		/// The term extraction screen hosts WPF: a method of its own, so that the language pair's lookup compiles where WPF
		/// is not (Mono's JIT loads the types a method names when it compiles it) for the screens before it.
		/// </summary>
		private static bool texLanguagePair(MainWindowCommandControl mwcc, out LanguagePair languagePair)
		{
			var texControl = mwcc as TEX.TEXControl;
			if (texControl != null)
			{
				languagePair = texControl.LanguagePair;
				return true;
			}
			// A miss sets the out parameter to null, since C# requires it assigned on every return
			// path.
			languagePair = null;
			return false;
		}

		#endregion

		#region Monolingual review

		/// <summary>
		/// Hands the command to the current project document's DocumentControl and always returns
		/// true.
		/// </summary>
		protected bool handleMonolingualReview()
		{
			ClientApplication.Instance.CurrentProjectDocument.DocumentControl.OnMonolingualReview();
			return true;
		}

		#endregion

		#region Add term to termbase

		/// <summary>
		/// Each of the nine rank commands below passes its fixed rank here. All of them return true
		/// before any asynchronous Taas add started by AddTermToTB has finished.
		/// </summary>
		protected bool handleAddTermToRank(int rank)
		{
			AddTermToTB(rank);
			return true;
		}

		protected bool handleAddTermToRank1()
		{
			handleAddTermToRank(1);
			return true;
		}

		protected bool handleAddTermToRank2()
		{
			handleAddTermToRank(2);
			return true;
		}

		protected bool handleAddTermToRank3()
		{
			handleAddTermToRank(3);
			return true;
		}

		protected bool handleAddTermToRank4()
		{
			handleAddTermToRank(4);
			return true;
		}

		protected bool handleAddTermToRank5()
		{
			handleAddTermToRank(5);
			return true;
		}

		protected bool handleAddTermToRank6()
		{
			handleAddTermToRank(6);
			return true;
		}

		protected bool handleAddTermToRank7()
		{
			handleAddTermToRank(7);
			return true;
		}

		protected bool handleAddTermToRank8()
		{
			handleAddTermToRank(8);
			return true;
		}

		protected bool handleAddTermToRank9()
		{
			handleAddTermToRank(9);
			return true;
		}

		/// <summary>
		/// async void: the caller gets control back at the first await, and only the Taas call is
		/// inside a try, so its failures go to the application's exception handler instead of the
		/// caller.
		/// </summary>
		private async void AddTermToTB(int rank)
		{
			string srcText, trgText;
			LanguagePair lp;
			if (!GetAddTermInfo(out srcText, out trgText, out lp))
			{
				return;
			}

			// A quick add by rank needs both texts and a pair; nothing is reported to the user
			// when either text is empty.
			if (string.IsNullOrEmpty(srcText) || string.IsNullOrEmpty(trgText) || lp == null)
			{
				return;
			}

			// Taas receives the term only when its plugin is enabled and configured, the project
			// uses Taas, and Taas's project rank for the target language equals the requested
			// rank; all other cases use the project termbase that has that rank.
			if (TBAddinManager.Instance.IsTaasPluginEnabledAndConfigured() && TaasProjectLevelManager.Instance.IsTaasInProject() &&
				TaasProjectLevelManager.Instance.GetTBProjectInfoForLang(lp.Target.LangCode).Rank == rank)
			{
				try
				{
					await TBAddinManager.Instance.AddTermToTaas(srcText, trgText, lp.Source.LangCode, lp.Target.LangCode);
				}
				catch (Exception ex)
				{
					Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(ex, RentaZoResourceManager.Instance.GetString("Taas.Errors.QuickAddFailure"), false);
				}
				return;
			}

			// A rank with no project termbase gives a warning and nothing is added.
			TBProjectInfo tbPrInfo = ProjectTBManager.Instance.GetProjectInfoByRank(rank);
			if (tbPrInfo == null)
			{
				string sMsg = RentaZoResourceManager.Instance.GetString("Termbase.NoTBWithRank.Text");
				MessageBoxEx.ShowFromUIThread(sMsg, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			var sourceControl = sender as IAddTermSource;
			// Only the single termbase for this rank is passed on, unlike the quick add, which
			// collects every termbase for the target language.
			var tbProjectInfos = new TBProjectInfoCollection { tbPrInfo };

			AddTermToTBs(lp, srcText, trgText, sourceControl, tbProjectInfos);

			//if successful in termbase and control is segment row -> scan segment
			if (sourceControl != null && sourceControl.QuickAddTermWasSuccessful)
			{
				bool b = false;
				sender.CommandDispatcher.DispatchCommand("ScanSegment", null, false, out b);
			}
		}

		/// <summary>
		/// Add term with the entry form.
		/// </summary>
		protected bool handleAddTerm(object param)
		{
			AddTerm(true);
			return true;
		}

		/// <summary>
		/// Quick add term, written without the entry form.
		/// </summary>
		protected bool handleQuickAddTerm(object param)
		{
			AddTerm(false);
			return true;
		}

		/// <summary>
		/// Shared body of the add-term commands: it ends silently when there is no project or
		/// GetAddTermInfo returns false, and otherwise hands the texts, pair and sender to
		/// AddTermCore.
		/// </summary>
		private void AddTerm(bool showAddTermForm)
		{
			if (ClientApplication.Instance.CurrentProjectDocument == null)
			{
				return;
			}

			string srcText, trgText;
			LanguagePair lp;

			if (!GetAddTermInfo(out srcText, out trgText, out lp))
			{
				return;
			}

			var atSource = sender as IAddTermSource;
			AddTermCore(showAddTermForm, lp, srcText, trgText, atSource);
		}

		/// <summary>
		/// Fills the out values with the texts to add and the language pair. It returns false for
		/// no project, no pair, or missing edit boxes (a source box for monolingual documents, both
		/// boxes for others). A sender that is not a segment-pair control returns true with both
		/// texts empty.
		/// </summary>
		private bool GetAddTermInfo(out string srcText, out string trgText, out LanguagePair langPair)
		{
			srcText = "";
			trgText = "";
			langPair = null;

			if (ClientApplication.Instance.CurrentProjectDocument == null)
			{
				return false;
			}

			bool isSource;
			langPair = GetTermLangPair(out isSource);
			if (langPair == null)
			{
				return false;
			}

			var sourceControl = sender as ISegmentPairSourceControlEx;
			if (sourceControl != null)
			{
				IEditBox ebSrc = sourceControl.EbSource;
				IEditBox ebTgt = sourceControl.EbTarget;
				// Monolingual documents need only the source box; other segment-pair controls need
				// both boxes.
				if (sender is MonoLingDocumentControl && ebSrc == null)
				{
					return false;
				}
				if (!(sender is MonoLingDocumentControl))
				{
					if (ebSrc == null || ebTgt == null)
					{
						return false;
					}
				}

				// extract terms from edit boxes
				var srcBoxText = ebSrc.SelectedContent.TagSplitText.Trim();
				// isSource is false only for a monolingual document whose language is the project
				// target, and then the selection is the target term.
				if (isSource)
				{
					srcText = srcBoxText;
				}
				else
				{
					trgText = srcBoxText;
				}
				if (!(sender is MonoLingDocumentControl))
				{
					// The target text is read after ACKill on the target box; monolingual
					// documents skip this, so in their case one of the two texts stays empty.
					ebTgt.ACKill();
					trgText = ebTgt.SelectedContent.TagSplitText.Trim();
				}
			}
			return true;
		}

		/// <summary>
		/// Language pair for term commands, found like the concordance pair but with fewer control
		/// types: translation, alignment base, TM direct edit, bilingual and monolingual documents.
		/// Any other MainWindowCommandControl throws ArgumentOutOfRangeException, and isSource is
		/// set to false only in the monolingual case where the document language is not the project
		/// source.
		/// </summary>
		private LanguagePair GetTermLangPair(out bool isSource)
		{
			isSource = true;
			var mwcc = (MainWindowCommandControl)sender;
			var tctrl = mwcc as TranslationControl;
			if (tctrl != null)
			{
				return tctrl.Document.TranslationEnv.LanguagePair;
			}

			var alignCtrl = mwcc as AlignmentControlBase;
			if (alignCtrl != null)
			{
				return alignCtrl.Document.DocInfo.LanguagePair;
			}

			var tmDirectControl = mwcc as TMDirectEditControlEx;
			if (tmDirectControl != null)
			{
				return tmDirectControl.Document.TMGLobalInfo.LanguagePair;
			}

			var biLingDocControl = mwcc as BiLingDocumentControl;
			if (biLingDocControl != null)
			{
				return biLingDocControl.Document.DocInfo.LanguagePair;
			}

			var monoLingDocControl = mwcc as MonoLingDocumentControl;
			if (monoLingDocControl != null)
			{
				Language docLang = monoLingDocControl.Document.DocInfo.LanguagePair.Source;
				Language projectTargetLang = ClientApplication.Instance.CurrentProjectDocument.CurrentLanguagePair.Target
					?? ClientApplication.Instance.CurrentProjectDocument.ProjectInfo.LanguagePair.Target;
				Language projectSourceLang = ClientApplication.Instance.CurrentProjectDocument.CurrentLanguagePair.Source;
				if (docLang.Equals(projectSourceLang))
				{
					return new LanguagePair(docLang, projectTargetLang);
				}
				// Example: project en to de, monolingual document in de gives en to de with
				// isSource false, so the selection goes into the target text.
				isSource = false;
				return new LanguagePair(projectSourceLang, docLang);
			}

			throw new ArgumentOutOfRangeException("sender", sender.GetType().ToString(), "Unknown control type");
		}

		/// <summary>
		/// Static entry point that takes language codes and texts directly; it always opens the
		/// entry form, and uses the current project document as the add-term source when that
		/// document implements IAddTermSource.
		/// </summary>
		public static void AddTermPlain(string srcText, string srcLang, string trgText, string trgLang)
		{
			if (ClientApplication.Instance.CurrentProjectDocument == null)
			{
				return;
			}

			var sourceControl = ClientApplication.Instance.CurrentProjectDocument as IAddTermSource;
			AddTermCore(true, new LanguagePair(srcLang, trgLang), srcText, trgText, sourceControl);
		}

		/// <summary>
		/// Checks the term's destination, then opens the entry form or writes a quick entry. The
		/// termbase checks run only when Taas is not where new terms for the target language go: a
		/// target language with no primary termbase gives a warning; a local primary termbase open
		/// in a termbase direct edit document gives an exclusion warning; a remote one on a server
		/// older than 3.0.0 gives a message. Each of these stops the add.
		/// </summary>
		private static void AddTermCore(bool showAddTermForm, LanguagePair lp, string srcText, string trgText, IAddTermSource atSource)
		{
			// taking the first primary TB
			ResourceProjectInfo pInfo = ProjectTBManager.Instance.GetPrimaryInfo(lp.Target.LangCode);
			// Runs before the Taas test and the termbase checks, on every call.
			ClientApplication.Instance.CurrentProjectDocument.ProjectInfo.MaintainTargetTBStore();

			if (!TBAddinManager.Instance.IsTaasPluginEnabledAndConfigured() || !TaasProjectLevelManager.Instance.IsTaasInProject() || !TaasProjectLevelManager.Instance.IsTargetForNewTerms(lp.Target.LangCode))
			{
				// no TB exists for target language
				if (pInfo == null)
				{
					string sMsg = RentaZoResourceManager.Instance.GetString("Termbase.NoTB.Text");
					MessageBoxEx.ShowFromUIThread(sMsg, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				else if (pInfo.GenericGlobalInfo.IsLocal())
				{
					//check for exclusion
					foreach (Document item in MainWindowManager.Instance.Documents)
					{
						var tbDD = item as TBDirectEditDocument;
						if (tbDD != null && tbDD.Guid == pInfo.Guid)
						{
							string sMsg = RentaZoResourceManager.Instance.GetString("TranslationControl.ConfirmSegment.TBExclusion");
							MouseCursor.Show();
							MessageBoxEx.ShowFromUIThread(sMsg, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
							return;
						}
					}
				}

				if (pInfo.GenericGlobalInfo.Type == ResourceType.Remote && !ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(3, 0, 0), pInfo.GenericGlobalInfo.Url))
				{
					string caption = RentaZoResourceManager.Instance.GetString("Termbase.Incompatibility.Caption");
					string errorMessage = RentaZoResourceManager.Instance.GetString("Termbase.Incompatibility.ServerNoLongerSupported.Text");
					MessageBoxEx.ShowFromUIThread(errorMessage, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}
				// Registers the primary termbase's Guid after the checks and before any entry is
				// written; the two flags are passed unchanged.
				ProjectTBManager.Instance.UpdateRemoteRegistrations(new[] { pInfo.Guid }, false, true);
			}

			if (showAddTermForm)
			{
				AddTermWithForm(lp, srcText, trgText);
				return;
			}

			//add quick term without form
			if (srcText != string.Empty && trgText != string.Empty)
			{
				AddTermWithoutForm(lp, srcText, trgText, atSource);
			}
		}

		/// <summary>
		/// Picks, from the project termbases for the target language, those that the project's
		/// TargetTBStore lists for that language, and writes the entry to each of them.
		/// </summary>
		private static void AddTermWithoutForm(LanguagePair lp, string srcText, string trgText, IAddTermSource atSource)
		{
			//get TBs for current doc
			var tbProjectInfos = new TBProjectInfoCollection();
			foreach (TBProjectInfo tbPrInfo in ProjectTBManager.Instance.GetProjectInfos(lp.Target.LangCode))
			{
				if (ClientApplication.Instance.CurrentProjectDocument.ProjectInfo.TargetTBStore.ContainsTBForLang(lp.Target.LangCode, tbPrInfo.Guid))
				{
					tbProjectInfos.Add(tbPrInfo);
				}
			}

			AddTermToTBs(lp, srcText, trgText, atSource, tbProjectInfos);
		}

		/// <summary>
		/// Writes one entry to each selected termbase. An empty selection shows a message and sets
		/// the source's success flag to false. Otherwise the flag is set to true after each
		/// termbase whose branch ends without TBExclusionException and to false after one that
		/// throws it, so with several termbases the last one sets the final value. Exceptions of
		/// any other type leave the loop.
		/// </summary>
		private static void AddTermToTBs(LanguagePair lp, string srcText, string trgText, IAddTermSource atSource, TBProjectInfoCollection currSelectedTBs)
		{
			if (currSelectedTBs.Count == 0)
			{
				string messageText = RentaZoResourceManager.Instance.GetString("QuickAddTerm.NOSelectedTB.Text");
				string messageCaption = RentaZoResourceManager.Instance.GetString("QuickAddTerm.NOSelectedTB.Caption");
				MessageBoxIcon messageIcon = MessageBoxIcon.Information;
				MessageBox.Show(messageText, messageCaption, MessageBoxButtons.OK, messageIcon);

				if (atSource != null)
				{
					atSource.QuickAddTermWasSuccessful = false;
				}
			}
			else
			{
				// The language codes are written onto the EntryInfo from ProjectTBManager, and the
				// entry builders read them from there.
				TBEntryInfo tbEntryInfo = ProjectTBManager.Instance.EntryInfo;
				tbEntryInfo.sourceLangName = lp.Source.LangCode;
				tbEntryInfo.targetLangName = lp.Target.LangCode;

				// This validator performs the "Require at least one definition in TB with every Term" check on the
				// termbases that the user wants to add the term to. If the check fails, the termbase is removed from
				// the currSelectedTBs list.
				var validator = new TBEntryEditFormValidator(null, TBEntryEditFormMode.New);
				validator.CheckSelectedTBs(currSelectedTBs, lp);

				// If the validator removed every termbase the loop does not run and the success
				// flag keeps its earlier value.
				foreach (TBProjectInfo tbPrInfo in currSelectedTBs)
				{
					try
					{
						// QTerm termbases are written on the server through remoting, and only
						// when the server is at least QuickAddAllowedInServerVersion; for older
						// servers a warning naming the termbase is shown and no entry is written.
						if (((TBGlobalInfo)tbPrInfo.GlobalInfo).IsQTerm)
						{
							if (ClientSessionManager.Instance.IsServerVersionMinimum(QuickAddAllowedInServerVersion, tbPrInfo.GlobalInfo.Url))
							{
								AddEntryToQTermTB(tbPrInfo, srcText, trgText, tbEntryInfo);
							}
							else
							{
								string message = string.Format(RentaZoResourceManager.Instance.GetString("TranslationControl.QuickAdd.ServerVersionProblem"), tbPrInfo.GlobalInfo.Name);
								MessageBoxEx.ShowFromUIThread(message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
							}
						}
						else
						{
							AddEntryToNormalTB(tbPrInfo, srcText, trgText, tbEntryInfo);
						}

						if (atSource != null)
						{
							atSource.QuickAddTermWasSuccessful = true;
						}
					}
					catch (TBExclusionException)
					{
						string sMsg = RentaZoResourceManager.Instance.GetString("TranslationControl.ConfirmSegment.TBExclusion");
						MessageBoxEx.ShowFromUIThread(sMsg, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						if (atSource != null)
						{
							atSource.QuickAddTermWasSuccessful = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// Lowest server version, 7.8.0, that AddTermToTBs accepts for a quick add to a QTerm
		/// termbase.
		/// </summary>
		private static readonly RentaZoVersion QuickAddAllowedInServerVersion = new RentaZoVersion(7, 8, 0);
		
		/// <summary>
		/// Builds the entry for a QTerm termbase on the server. Every required, non-built-in meta
		/// definition gets its default value at entry, language and term level, for the source and
		/// the target side alike. The server project Guid is sent when the project has server
		/// connection info, otherwise Guid.Empty.
		/// </summary>
		private static void AddEntryToQTermTB(TBProjectInfo tbPrInfo, string sourceText, string targetText, TBEntryInfo tbEntryInfo)
		{
			ProjectInfo.ServerProjectConnectInformation srvProjConnInfo = ClientApplication.Instance.CurrentProjectDocument.ProjectInfo.ServerProjectConnectInfo;
			Guid serverGuid = srvProjConnInfo == null ? Guid.Empty : srvProjConnInfo.ServerProjectGuid;

			IServerTermbaseManager otbManager = RemotingObjectFactory.GetServerTermbaseManager(tbPrInfo.GenericGlobalInfo.Url, RemotingGuiBehavior.Interactive);
			// TB entry level metas must be included, too
			TBMetaDefinitionData metaDefData = otbManager.GetMetaDefinitions(tbPrInfo.GenericGlobalInfo.Guid, serverGuid);

			var tbEntry = new TBEntry();
			//add Entry metas
			foreach (TBMetaDefinition def in metaDefData.Definitions.Where(d => d.Scope == TBMetaScope.Entry && !d.BuiltIn && d.Required))
			{
				tbEntry.CustomMetas.MetaInfos.Add(new TBMetaInfo(def.Name, def.Scope, def.DefaultValue));
			}
			//add lang item source
			TBItem langItemSource = new TBItem(tbEntryInfo.sourceLangName);
			//add itemlevel metas
			foreach (TBMetaDefinition def in metaDefData.Definitions.Where(d => d.Scope == TBMetaScope.Language && !d.BuiltIn && d.Required))
			{
				langItemSource.CustomMetas.MetaInfos.Add(new TBMetaInfo(def.Name, def.Scope, def.DefaultValue));
			}

			TBTerm tbTermSource = GetTermWithDefaultLangSettings(tbPrInfo.GlobalInfo.LanguageNewDefaultOptions, sourceText, tbEntryInfo.sourceLangName);
			//add termlevel metas
			foreach (TBMetaDefinition def in metaDefData.Definitions.Where(d => d.Scope == TBMetaScope.Term && !d.BuiltIn && d.Required))
			{
				tbTermSource.CustomMetas.MetaInfos.Add(new TBMetaInfo(def.Name, def.Scope, def.DefaultValue));
			}
			langItemSource.Terms.Add(tbTermSource);

			//add lang item target
			TBItem langItemTarget = new TBItem(tbEntryInfo.targetLangName);
			//add itemlevel metas
			foreach (TBMetaDefinition def in metaDefData.Definitions.Where(d => d.Scope == TBMetaScope.Language && !d.BuiltIn && d.Required))
			{
				langItemTarget.CustomMetas.MetaInfos.Add(new TBMetaInfo(def.Name, def.Scope, def.DefaultValue));
			}

			TBTerm tbTermTarget = GetTermWithDefaultLangSettings(tbPrInfo.GlobalInfo.LanguageNewDefaultOptions, targetText, tbEntryInfo.targetLangName);
			//add termlevel metas
			foreach (TBMetaDefinition def in metaDefData.Definitions.Where(d => d.Scope == TBMetaScope.Term && !d.BuiltIn && d.Required))
			{
				tbTermTarget.CustomMetas.MetaInfos.Add(new TBMetaInfo(def.Name, def.Scope, def.DefaultValue));
			}
			langItemTarget.Terms.Add(tbTermTarget);

			//add entry with source and target langitem
			tbEntry.Languages.Add(langItemSource);
			// Source language item first, then target.
			tbEntry.Languages.Add(langItemTarget);

			otbManager.AddEntry(tbPrInfo.GenericGlobalInfo.Guid, tbEntry, serverGuid);
		}

		/// <summary>
		/// Builds an entry for a normal termbase from the EntryInfo's user, domain, subject, client
		/// and project, with DateTime.MinValue as the date and an empty last argument, and adds it
		/// through ProjectTBManager.
		/// </summary>
		private static void AddEntryToNormalTB(TBProjectInfo tbPrInfo, string sourceText, string targetText, TBEntryInfo tbEntryInfo)
		{
			TBEntry tbEntry = new TBEntry(tbEntryInfo.UserName, DateTime.MinValue, tbEntryInfo.Domain, tbEntryInfo.Subject, tbEntryInfo.ClientID, tbEntryInfo.ProjectID, "");
			tbEntry.Languages.Add(new TBItem(tbEntryInfo.sourceLangName));
			tbEntry.Languages.Add(new TBItem(tbEntryInfo.targetLangName));

			TBTerm tbTermSource = GetTermWithDefaultLangSettings(tbPrInfo.GlobalInfo.LanguageNewDefaultOptions, sourceText, tbEntryInfo.sourceLangName);
			TBTerm tbTermTarget = GetTermWithDefaultLangSettings(tbPrInfo.GlobalInfo.LanguageNewDefaultOptions, targetText, tbEntryInfo.targetLangName);

			// The language items added above are looked up again by their codes, so the source and
			// target codes must differ.
			tbEntry.Languages[tbEntryInfo.sourceLangName].Terms.Add(tbTermSource);
			tbEntry.Languages[tbEntryInfo.targetLangName].Terms.Add(tbTermTarget);

			ProjectTBManager.Instance.AddEntry(tbEntry, tbPrInfo);
		}

		/// <summary>
		/// Creates a term and, when the termbase has new-term settings for its language, copies
		/// their case sensitivity and partial matching. PartialMatch becomes Custom only when the
		/// text contains both "*" and "|": "colo*r|colour" gives Custom, while "colo*r" takes the
		/// prefix matching setting. With no settings for the language the term keeps the values
		/// TBTerm's constructor gives it.
		/// </summary>
		private static TBTerm GetTermWithDefaultLangSettings(List<LanguageSettings> languageNewDefaultOptions, string text, string lang)
		{
			var newTBTerm = new TBTerm(text);
			LanguageSettings langSettings = languageNewDefaultOptions.Find(f => f.languageID == lang);
			if (langSettings != null)
			{
				newTBTerm.CaseSense = langSettings.CaseSensitivity;
				if (!text.Contains("*") || !text.Contains("|"))
				{
					newTBTerm.PartialMatch = langSettings.PrefixMatching;
				}
				else
				{
					newTBTerm.PartialMatch = TBPartialMatch.Custom;
				}
			}
			return newTBTerm;
		}

		/// <summary>
		/// Prepares and shows the entry form. It records whether the target language's termbases
		/// include QTerm ones, non-QTerm ones or both, and passes "both" to the form setup. It then
		/// chooses the QTerm form or the normal one, and closes all entry forms after the chosen
		/// one returns.
		/// </summary>
		private static void AddTermWithForm(LanguagePair lp, string srcText, string trgText)
		{
			bool isAnyQTermInAssignedTBs = false;
			bool isAnyNonQTermInAssignedTBs = false;

			TBProjectInfoCollection tbInfos = ProjectTBManager.Instance.GetProjectInfos(lp.Target.LangCode);
			foreach (TBProjectInfo tbPrInfo in tbInfos)
			{
				if (((TBGlobalInfo)tbPrInfo.GlobalInfo).IsQTerm)
					isAnyQTermInAssignedTBs = true;
				else
					isAnyNonQTermInAssignedTBs = true;
			}

			// For a local copy of a server project the server project Guid is passed to the form;
			// otherwise null.
			Guid? searchedServerProject = null;
			if (ClientApplication.Instance.CurrentProjectDocument.IsLocalCopyProject)
			{
				searchedServerProject = ClientApplication.Instance.CurrentProjectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid;
			}

			AddTBEntryFormManager.SetFormInitParams(srcText, trgText, lp.Source.LangCode, lp.Target.LangCode, searchedServerProject, ClientApplication.Instance.CurrentProjectDocument.ProjectInfo.TargetTBStore, isAnyQTermInAssignedTBs && isAnyNonQTermInAssignedTBs);
			TBGlobalInfo tbPriGlobInfo = null;
			// The primary termbase decides the form; with none, Taas's global info is used when
			// Taas takes new terms for this language.
			TBProjectInfo tbprinf = ProjectTBManager.Instance.GetPrimaryInfo(lp.Target.LangCode);
			if (tbprinf != null)
			{
				tbPriGlobInfo = tbprinf.GenericGlobalInfo as TBGlobalInfo;
			}
			else
			{
				if (TBAddinManager.Instance.IsTaasPluginEnabledAndConfigured() && TaasProjectLevelManager.Instance.IsTaasInProject() && TaasProjectLevelManager.Instance.IsTargetForNewTerms(lp.Target.LangCode))
				{
					tbPriGlobInfo = TaasProjectLevelManager.Instance.GetGlobalInfo();
				}
			}
			bool openQtermFormInEmptyTermbase = tbPriGlobInfo.IsQTerm;
			// Even with a QTerm primary, the normal form opens when a non-QTerm termbase is
			// assigned and the last dialog confirmed with OK was the normal one.
			if (isAnyNonQTermInAssignedTBs && AddTBEntryFormManager.LastDialogOKed == AddTBEntryFormManager.CreateEntryDialogType.Normal)
				openQtermFormInEmptyTermbase = false;
			if (openQtermFormInEmptyTermbase)
			{
				AddTBEntryFormManager.ShowQTermForm(tbPriGlobInfo, null);
			}
			else
			{
				AddTBEntryFormManager.ShowNormalForm();
			}
			AddTBEntryFormManager.CloseAllForms();
		}
		#endregion

		#region Add non-translatable

		/// <summary>
		/// Add-non-translatable command: with no project an information message is shown, otherwise
		/// the form-based add runs; it returns true in both cases.
		/// </summary>
		protected bool handleAddNonTrans(object param)
		{
			// no document, no job
			if (ClientApplication.Instance.CurrentProjectDocument == null)
			{
				string sMsg = RentaZoResourceManager.Instance.GetString("AddNonTrans.NotAvailable.TextNoProject");
				string sCaption = RentaZoResourceManager.Instance.GetString("AddNonTrans.NotAvailable.Caption");
				MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, sMsg, sCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return true;
			}

			AddNonTrans(true);
			return true;
		}

		/// <summary>
		/// Adds the selection to the project's primary non-translatable resource. With no language
		/// pair it returns silently; with no primary resource it warns. handleAddNonTrans passes
		/// true, so the form is shown and Cancel aborts without saving.
		/// </summary>
		private void AddNonTrans(bool showAddNonTransForm)
		{
			ResourceRef nonTransPrimary = ClientApplication.Instance.CurrentProjectDocument.NonTranslatableRuleResources.GetPrimaryResource();
			LanguagePair nonTransLangPair = GetNonTransLangPair();

			if (nonTransLangPair == null)
			{
				return;
			}
			if (nonTransPrimary == null)
			{
				string sMsg = RentaZoResourceManager.Instance.GetString("NonTranslatable.NoPrimary.Text");
				MessageBoxEx.ShowFromUIThread(sMsg, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			string selectedText = "";

			var sourceControl = sender as ISegmentPairSourceControlEx;
			if (sourceControl != null)
			{
				IEditBox ebSrc = sourceControl.EbSource;
				if (ebSrc == null)
				{
					return;
				}
				selectedText = ebSrc.SelectedContent.TagSplitText.Trim();

				// In a monolingual document an empty source selection falls back to the target
				// box, read after ACKill; other controls keep the empty text.
				if (selectedText == "" && sender is MonoLingDocumentControl)
				{
					IEditBox ebTgt = sourceControl.EbTarget;
					if (ebTgt != null)
					{
						ebTgt.ACKill();
						selectedText = ebTgt.SelectedContent.TagSplitText.Trim();
					}
				}
			}

			if (showAddNonTransForm)
			{
				using (AddNonTranslatableForm frm = new AddNonTranslatableForm())
				{
					frm.ResourceNameText = nonTransPrimary.Name;
					frm.NonTransItemText = selectedText;

					DialogResult dr = frm.ShowDialog();

					if (dr == DialogResult.Cancel)
					{
						return;
					}
					// The text from the form, trimmed, replaces the selection, so the user's edits
					// in the form are what gets saved.
					selectedText = frm.NonTransItemText.Trim();
				}
			}

			SaveResult saveResult = ClientApplication.Instance.CurrentProjectDocument.TranslationEnvironments.AddNonTranslatableToPrimaryNonTrans(selectedText);
			// The confirmation message is shown only when the save result is SavedClean.
			if (saveResult == SaveResult.SavedClean)
			{
				string sMsg = ResourceUI.GetMessageRT(ResourceUI.Msgs.Z035_AddNonTranslatableToAllResources, "AllResources");
				string sTitle = AppDefines.AppName;
				MessageBoxEx.ShowFromUIThread(sMsg, sTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		/// <summary>
		/// Language pair for non-translatables. Unlike the term and concordance lookups, an unknown
		/// control type returns null instead of throwing, and a monolingual document's own pair is
		/// used unchanged.
		/// </summary>
		private LanguagePair GetNonTransLangPair()
		{
			var mwcc = (MainWindowCommandControl)sender;
			var tctrl = mwcc as TranslationControl;
			if (tctrl != null)
			{
				return tctrl.Document.TranslationEnv.LanguagePair;
			}
			var alignCtrl = mwcc as AlignmentControlBase;
			if (alignCtrl != null)
			{
				return alignCtrl.Document.DocInfo.LanguagePair;
			}
			var tmDirectControl = mwcc as TMDirectEditControlEx;
			if (tmDirectControl != null)
			{
				return tmDirectControl.Document.TMGLobalInfo.LanguagePair;
			}
			var monoLingDocControl = mwcc as MonoLingDocumentControl;
			if (monoLingDocControl != null)
			{
				return monoLingDocControl.Document.DocInfo.LanguagePair;
			}
			var biLingDocControl = mwcc as BiLingDocumentControl;
			if (biLingDocControl != null)
			{
				return biLingDocControl.Document.DocInfo.LanguagePair;
			}
			return null;
		}
		#endregion

        #region Lookup term

        
        protected void handleLookupTerm(object param)
        {
            // Nothing happens when ActivationChecker.NeedsActivation reports true for this
            // argument.
            if (ActivationChecker.NeedsActivation(100))
                return;

            // param must be an object array holding the text, a bool for the target side (the
            // callers pass whether the target column is active), and a LanguagePair, in that order.
            object[] paramArray = param as object[];
            string sText = paramArray[0] as string;
            // The second element says whether the target side is active, so the side flag is its
            // negation.
            bool isSourceLang = !(bool)paramArray[1];
            LanguagePair lp = paramArray[2] as LanguagePair;

            IParentForm parentForm = RentaZo.Controls.ThreadParentFormHelper.ApplicationMainForm;

            // A pair with no target cannot be completed when the project has several target
            // languages, so the user is told and the lookup stops.
            if (lp.Target == null && ClientApplication.Instance.CurrentProjectDocument.TargetLangCodes.Count > 1)
            {
                String sMsg = RentaZoResourceManager.Instance.GetString("TBLookup.NotAvailableMonolingDoc.Text");
                String sCaption = RentaZoResourceManager.Instance.GetString("TBLookup.NotAvailableMonolingDoc.Caption");
                MessageBox.Show(parentForm, sMsg, sCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // With one target language, a pair missing its target is rebuilt from the project's
            // current pair. Example: project en to de and a pair with source de gives en to de
            // with the text treated as target. A language matching neither side leaves the pair as
            // it came.
            if (lp.Target == null)
            {
                Language languageToCheck = (paramArray[2] as LanguagePair).Source;

                if (languageToCheck.Equals(ClientApplication.Instance.CurrentProjectDocument.CurrentLanguagePair.Source))
                {
                    lp = new LanguagePair(languageToCheck, ClientApplication.Instance.CurrentProjectDocument.CurrentLanguagePair.Target);
                    isSourceLang = true;
                }
                else if (languageToCheck.Equals(ClientApplication.Instance.CurrentProjectDocument.CurrentLanguagePair.Target))
                {
                    lp = new LanguagePair(ClientApplication.Instance.CurrentProjectDocument.CurrentLanguagePair.Source, languageToCheck);
                    isSourceLang = false;
                }
            }
            // Errors from opening the lookup form go to the application's exception handler, with
            // true as its second argument.
            try
            {
                RentaZo.Termbase.GUI.ManualTBLookupForm.ShowInstance(parentForm, sender as ISegmentPairSourceControlEx, isSourceLang, sText, lp, rentazoTelemetryLogger);
            }
            catch (Exception ex)
            {
                Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(ex, true);
            }

        }

        #endregion

        #region Overridden BaseApp command handlers

		#region Abbreviation
		/// <summary>
		/// Adds an abbreviation to a segmentation rule resource. param must be a list with the
		/// resource name at index 0 and the selected text at index 2; index 1 is not read. A
		/// missing project, a different param type or fewer than three items return true without
		/// any action.
		/// </summary>
		protected bool handleAddAbbreviation(object param)
		{
			if (ClientApplication.Instance.CurrentProjectDocument == null)
				return true;

			List<string> args = param as List<string>;
			if (args == null)
				return true;
			if (args.Count < 3)
				return true;

			string name = args[0];
			string selectedText = args[2];

			ResourceRef resRef = ClientApplication.Instance.CurrentProjectDocument.SegmentationRuleResources.GetSingleResource(name);
			ResourceInfo resInfo = ClientResourceManager.Instance.GetResourceInfo(resRef.Url, "SegRules", resRef.Guid, false); 
			// A read-only resource that is not local lives on a server, so the user is told and no
			// form is shown.
			if (resInfo.IsReadonly && !resInfo.IsLocal())
			{
				String sErrorMessage = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Segmentation.ServerResource");
				String sErrorCaption = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Segmentation.ServerResource.Caption");

				MessageBox.Show(ClientApplication.Instance.CurrentProjectDocument.DocumentControl.ParentForm, sErrorMessage, sErrorCaption);
				return true;
			}

			using (AddAbbreviationForm frm = new AddAbbreviationForm(selectedText, ClientApplication.Instance.CurrentProjectDocument))
			{
				if (frm.ShowDialog() != DialogResult.OK)
				{
					return true;
				}

				// The project is saved automatically when the form asks to resegment other
				// documents or the source.
				if (frm.ResegmentOtherDocs || frm.ResegmentSource)
				{
					ClientApplication.Instance.CurrentProjectDocument.AutoSave();
				}
			}

			return true;
		}
		#endregion

		/// <summary>
		/// Moves the selected words to the right in the active edit box, when the sender has one.
		/// </summary>
		protected void handleMoveSelectedWordsRight()
		{
			if (sender is ISegmentPairSourceControlEx && ((ISegmentPairSourceControlEx)sender).ActiveEditBox != null)
			{
				((ISegmentPairSourceControlEx)sender).ActiveEditBox.MoveSelectedWordsRight();
			}
		}

		/// <summary>
		/// Moves the selected words to the left in the active edit box, when the sender has one.
		/// </summary>
		protected void handleMoveSelectedWordsLeft()
		{
			if (sender is ISegmentPairSourceControlEx && ((ISegmentPairSourceControlEx)sender).ActiveEditBox != null)
			{
				((ISegmentPairSourceControlEx)sender).ActiveEditBox.MoveSelectedWordsLeft();
			}
		}

		#region Find / Replace

		/// <summary>
		/// Controls that implement ISearchableControl get the quick find pane; all others get the
		/// advanced dialog.
		/// </summary>
		protected void handleFind()
		{

			FindAndReplaceMode mode = sender is ISearchableControl ?
				FindAndReplaceMode.QuickPane :
				FindAndReplaceMode.Advanced;
			FindReplaceController.Instance.OpenFind(mode);
		}

		/// <summary>
		/// Repeats the search with the controller's default options, whatever the sender.
		/// </summary>
		protected void handleFindNext()
		{
			FindReplaceController.Instance.FindNextWithDefaultOptions();
		}

		/// <summary>
		/// Always opens the advanced find dialog.
		/// </summary>
		private void handleFindAdvanced()
		{
			FindReplaceController.Instance.OpenFind(FindAndReplaceMode.Advanced);
		}

		/// <summary>
		/// Same mode choice as handleFind, for replace.
		/// </summary>
		protected void handleReplace()
		{
			FindAndReplaceMode mode = sender is ISearchableControl ?
				FindAndReplaceMode.QuickPane :
				FindAndReplaceMode.Advanced;
			FindReplaceController.Instance.OpenReplace(mode);
		}

		#endregion

		#region Track Changes

		/// <summary>
		/// Shows tracked changes in the sender's view.
		/// </summary>
		protected bool handleTrackChangesShowChanges()
		{
			return ChangeTrackingViewState(TrackChangesViewStates.ShowChanges);
		}

		/// <summary>
		/// Shows the final text without change marks.
		/// </summary>
		protected bool handleTrackChangesFinal()
		{
			return ChangeTrackingViewState(TrackChangesViewStates.Final);
		}

		/// <summary>
		/// Sets the view state on the sender and refreshes the track-changes command states; it
		/// returns false when the sender does not track changes.
		/// </summary>
		private bool ChangeTrackingViewState(TrackChangesViewStates state)
		{
			var ctControl = sender as IChangeTrackerControl;
			if (ctControl == null)
			{
				return false;
			}

			ctControl.ChangeTrackingViewState = state;
			updateTrackChangesCommands(ctControl);
			return true;
		}

		/// <summary>
		/// Each handler below maps to one TrackChangesCommandType value and shares
		/// HandleTrackChangesCommand.
		/// </summary>
		protected bool handleTrackChanges()
		{
			return HandleTrackChangesCommand(TrackChangesCommandType.ToggleChangeTracking);
		}

		protected bool handleTrackChangesAccept()
		{
			return HandleTrackChangesCommand(TrackChangesCommandType.Accept);
		}

		protected bool handleTrackChangesAcceptAndMove()
		{
			return HandleTrackChangesCommand(TrackChangesCommandType.AcceptAndMove);
		}

		protected bool handleTrackChangesAcceptAll()
		{
			return HandleTrackChangesCommand(TrackChangesCommandType.AcceptAll);
		}

		protected bool handleTrackChangesReject()
		{
			return HandleTrackChangesCommand(TrackChangesCommandType.Reject);
		}

		protected bool handleTrackChangesRejectAll()
		{
			return HandleTrackChangesCommand(TrackChangesCommandType.RejectAll);
		}

		protected bool handleTrackChangesRejectAndMove()
		{
			return HandleTrackChangesCommand(TrackChangesCommandType.RejectAndMove);
		}

		protected bool handleTrackChangesNext()
		{
			return HandleTrackChangesCommand(TrackChangesCommandType.MoveNext);
		}

		protected bool handleTrackChangesPrev()
		{
			return HandleTrackChangesCommand(TrackChangesCommandType.MovePrev);
		}

		/// <summary>
		/// One value per ChangeTrackingHandler action called in HandleTrackChangesCommand.
		/// </summary>
		private enum TrackChangesCommandType
		{
			ToggleChangeTracking,
			Accept,
			AcceptAndMove,
			AcceptAll,
			Reject,
			RejectAll,
			RejectAndMove,
			MoveNext,
			MovePrev
		}

		/// <summary>
		/// Calls the ChangeTrackingHandler method that matches commandType, then refreshes the
		/// command states, since the action can change both the view and the selection. It returns
		/// false without acting when the sender does not track changes.
		/// </summary>
		private bool HandleTrackChangesCommand(TrackChangesCommandType commandType)
		{
			var ctControl = sender as IChangeTrackerControl;
			if (ctControl == null)
			{
				return false;
			}

			switch (commandType)
			{
				case TrackChangesCommandType.ToggleChangeTracking:
				ctControl.ChangeTrackingHandler.ToggleChangeTracking();
				break;
				case TrackChangesCommandType.Accept:
				ctControl.ChangeTrackingHandler.Accept();
				break;
				case TrackChangesCommandType.AcceptAndMove:
				ctControl.ChangeTrackingHandler.AcceptAndMove();
				break;
				case TrackChangesCommandType.AcceptAll:
				ctControl.ChangeTrackingHandler.AcceptAll();
				break;
				case TrackChangesCommandType.Reject:
				ctControl.ChangeTrackingHandler.Reject();
				break;
				case TrackChangesCommandType.RejectAll:
				ctControl.ChangeTrackingHandler.RejectAll();
				break;
				case TrackChangesCommandType.RejectAndMove:
				ctControl.ChangeTrackingHandler.RejectAndMove();
				break;
				case TrackChangesCommandType.MoveNext:
				ctControl.ChangeTrackingHandler.MoveNext();
				break;
				case TrackChangesCommandType.MovePrev:
				ctControl.ChangeTrackingHandler.MovePrev();
				break;
			}

			updateTrackChangesCommands(ctControl);
			return true;
		}

		/// <summary>
		/// Recomputes the enabled and checked state of every track-changes command from the
		/// control. The tracking toggle needs a modifiable tracking state and no minor-version
		/// view. Accept and Reject, alone or with move, need changes shown and either selected rows
		/// or an editable active box that can accept or reject. Accept All and Reject All need only
		/// shown changes, and Next and Previous also work in the minor-version view.
		/// </summary>
		protected override void updateTrackChangesCommands(IChangeTrackerControl ctControl)
		{
			if (ctControl == null)
			{
				return;
			}

			bool isVersionView = ctControl.ChangeTrackingViewState.ShowMinorVersionDiff();
			var state = ctControl.ChangeTrackingEnabledState;
			safeSetEnabledCommandBinding(AppCommands.TrackChanges, state.IsModifiable() && !isVersionView);

			bool canModifyChangeTrackingView = ctControl.CanModifyChangeTrackingView;
			safeSetEnabledCommandBinding(AppCommands.TrackChangesModeSelector, canModifyChangeTrackingView);
			safeSetEnabledCommandBinding(AppCommands.TrackChangesShowChanges, canModifyChangeTrackingView);
			safeSetEnabledCommandBinding(AppCommands.TrackChangesFinal, canModifyChangeTrackingView);

			bool changeTrackingEnabled = state.IsChangeTrackingEnabled();
			bool showChanges = ctControl.ChangeTrackingViewState.ShowChanges();
			// Show Changes and Final are checked as opposites, so exactly one of them is checked.
			safeSetCheckedCommandBinding(AppCommands.TrackChangesShowChanges, showChanges);
			safeSetCheckedCommandBinding(AppCommands.TrackChangesFinal, !showChanges);
			safeSetCheckedCommandBinding(AppCommands.TrackChanges, changeTrackingEnabled);

			var ebSource = ctControl.ActiveEditBox;
			bool activeEbEditable = ctControl.HasSelectedRows || (ebSource != null && !ebSource.ReadOnly && ebSource.CanAcceptReject());

			isVersionView = ctControl.ChangeTrackingViewState.ShowMinorVersionDiff();
			safeSetEnabledCommandBinding(AppCommands.TrackChangesAccept, showChanges && activeEbEditable);
			safeSetEnabledCommandBinding(AppCommands.TrackChangesAcceptAndMove, showChanges && activeEbEditable);
			safeSetEnabledCommandBinding(AppCommands.TrackChangesAcceptAll, showChanges);
			safeSetEnabledCommandBinding(AppCommands.TrackChangesReject, showChanges && activeEbEditable);
			safeSetEnabledCommandBinding(AppCommands.TrackChangesRejectAndMove, showChanges && activeEbEditable);
			safeSetEnabledCommandBinding(AppCommands.TrackChangesRejectAll, showChanges);
			safeSetEnabledCommandBinding(AppCommands.TrackChangesNext, showChanges || isVersionView);
			safeSetEnabledCommandBinding(AppCommands.TrackChangesPrev, showChanges || isVersionView);
		}

		#endregion

		#endregion
	}
}
