/*
 * Implements the term-extraction editor's commands: stopword handling, re-sorting, prefix
 * merge-and-hide, moving through occurrence and termbase hits, copying occurrence text into the
 * active candidate, filtering, termbase lookup and exports. Most commands first flush pending
 * edits, change the candidates through DataBinder or Document.Data, force a save, stop if the
 * control was disposed meanwhile, and then rebuild the grid on the row found by the active
 * candidate's ID. Stopword commands share the session's two stopword references in
 * Document.ExtractionOptions: the added list and the list created during the session.
 * OccurrenceActive decides whether hit navigation moves in the occurrence list or in the termbase
 * results list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.EditBox;
using RentaZo.Controls.Job;
using RentaZo.Controls.ResFx;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.TEX.CustomControls;
using RentaZo.TEX.Data;
using RentaZo.TEX.Export;
using RentaZo.TEX.Extraction;
using RentaZo.TEX.Gui;
using RentaZo.TEX.Stopwords;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI.TBAddin;
using RentaZo.Termbase.TBAddin;
using RentaZo.Utils.Gui.CommonControls;
using Bridarix.Utils;

namespace RentaZo.TEX
{
	public partial class TEXControl : DocumentControl, IUndoable, ISegmentPairExampleSourceControlEx, ISegmentPairSourceControlEx, IEditableControlEx, MouseSB.ISB
	{
		#region Command Implementations

		/// <summary>
		/// Maps a stopword list choice to a resource reference: the session's added list, the
		/// session's created list, or a newly created list. Any other value yields null.
		/// </summary>
		private SimpleResourceRef getStopwordListInfoBasedOnSource(StopwordListSource source, bool storeIfCreated)
		{
			SimpleResourceRef result;
			switch (source)
			{
			case StopwordListSource.SessionAdded:
				result = Document.ExtractionOptions.StopwordsResource;
				break;
			case StopwordListSource.SessionCreated:
				result = Document.ExtractionOptions.CreatedStopwordsResource;
				break;
			case StopwordListSource.CreateNew:
				// Only this branch creates anything, and storeIfCreated decides whether the new
				// list replaces the session's created list.
				result = createAndStoreNewStopwordList(storeIfCreated);
				break;
			default:
				result = null;
				break;
			}
			return result;
		}

		/// <summary>
		/// Gets the currently active stopword list. If there is none, falls back on existing (created) stopword lists.
		/// If there are no stopword lists at all, then, lets user create one.
		/// </summary>
		/// <returns>Stopword list resource, or null if the user canceled the creation of stopwordlist.</returns>
		private SimpleResourceRef getStopwordListInfo()
		{
			// The added list wins over the created list. The dialog below appears only when the
			// session has neither.
			if (Document.ExtractionOptions.StopwordsResource != null)
			{
				return Document.ExtractionOptions.StopwordsResource;
			}
			if (Document.ExtractionOptions.CreatedStopwordsResource != null)
			{
				return Document.ExtractionOptions.CreatedStopwordsResource;
			}
			DialogResult dialogResult;
			using (NoStopwordListForm noStopwordListForm = new NoStopwordListForm())
			{
				dialogResult = noStopwordListForm.ShowDialog();
			}
			// Only Cancel aborts. Any other dialog result goes on to create a new list and store
			// it.
			if (dialogResult == DialogResult.Cancel)
			{
				return null;
			}
			return createAndStoreNewStopwordList(true);
		}

		/// <summary>
		/// Creates an empty stopword list for the source language, and remembers it for the session.
		/// </summary>
		private SimpleResourceRef createAndStoreNewStopwordList(bool store)
		{
			// The new list always takes the current project's source language, whatever the
			// candidate's language.
			ResourceInfo resourceInfo = StopwordsHelper.CreateStopwordList(new RentaZo.Languages.Language(MQApp.Instance.CurrentProject.SourceLangCode));
			// Creation can return nothing, and callers then get null just as for a canceled
			// dialog.
			if (resourceInfo == null)
			{
				return null;
			}
			SimpleResourceRef simpleResourceRef = new SimpleResourceRef(resourceInfo);
			if (store)
			{
				// Storing overwrites any earlier created-list reference and saves the extraction
				// settings right away, so the choice lasts beyond this call.
				Document.ExtractionOptions.CreatedStopwordsResource = simpleResourceRef;
				Document.Data.SaveExtractionSettings();
			}
			return simpleResourceRef;
		}

		/// <summary>
		/// Returns whether adding should go on, and gives back the terms with phrases removed.
		/// Without phrases the input passes through unchanged and the result is true.
		/// </summary>
		private bool checkForPhrases(StopwordsPhrases.AddedStopwordSource source, out string[] filteredTerms, params string[] terms)
		{
			if (!StopwordsPhrases.HasPhrasesInTerms(terms))
			{
				filteredTerms = terms;
				return true;
			}
			bool isMultipleTerms = terms.Count<string>() > 1;
            RentaZo.TEX.Stopwords.StopwordsPhrases.DisplayStopwordPhraseWarning(source, isMultipleTerms);
			filteredTerms = StopwordsPhrases.RemovePhrasesFromTerms(terms);
			// With phrases, one term gives false, so a single phrase cancels the add. Several
			// terms give true only if at least one non-phrase term is left: for example, {"a b",
			// "c"} shows the warning, filters to {"c"} and returns true.
			return filteredTerms.Count<string>() != 0 & isMultipleTerms;
		}

		/// <summary>
		/// Adds the supplied terms to one of the current session's stopword lists,
		/// and adds the last one to the current filter string.
		/// Will display AddStopwordForm unless all terms are empty, or there are no stopword lists suitable.
		/// </summary>
		/// <param name="terms">The terms to add</param>
		/// <returns>true if the operation should continue with the next operation</returns>
		private bool addAsStopword(StopwordsPhrases.AddedStopwordSource source, SimpleResourceRef stopwordsResource, params string[] terms)
		{
			// Every exit of this method returns true, so a missing or read-only list, empty terms
			// or a canceled dialog never stop the caller's next step.
			if (stopwordsResource==null)
			{
				return true;
			}
			if (terms == null || terms.Length == 0 || terms.All((string term) => string.IsNullOrEmpty(term)))
			{
				return true;
			}
			// The resource is resolved under the "Stopwords" type from the reference's URL and
			// Guid; a read-only list is skipped silently.
			ResourceInfo resourceInfo = ClientResourceManager.Instance.GetResourceInfo(stopwordsResource.Url, "Stopwords", stopwordsResource.Guid, true);
			if (resourceInfo.IsReadonly)
			{
				return true;
			}
			// terms is replaced here by the phrase-free list, so the form only receives terms it
			// can store.
			bool flag = checkForPhrases(source, out terms, terms);
			if (!flag)
			{
				return true;
			}
			using (AddStopwordForm addStopwordForm = new AddStopwordForm())
			{
				addStopwordForm.StopwordsResource = resourceInfo;
				addStopwordForm.NewWords = terms;
				// The last term fills the word box and is also the only term that can become the
				// grid filter after the dialog closes.
				string text = terms.Last<string>();
				addStopwordForm.stopwordsEditControl.txtWord.Text = text;
				addStopwordForm.stopwordsEditControl.txtWord.Focus();
				// Filtering needs OK, the form's FilterAfterClose flag and a non-empty last term,
				// all three together.
				if (addStopwordForm.ShowDialog(this.ParentForm) == DialogResult.OK && addStopwordForm.FilterAfterClose && !string.IsNullOrEmpty(text))
				{
					filterPanelControl.SetFilter(text);
					doFilter();
				}
			}
			// Focus goes back to the candidate grid on every path that reaches the dialog, whether
			// it was confirmed or canceled.
			this.grid.FocusActiveRow();
			return true;
		}

		/// <summary>
		/// Toggles which of the term results is active: occurrences (by default) or TB results.
		/// </summary>
		private bool onToggleOccurrenceTBResults()
		{
			this.OccurrenceActive = !this.OccurrenceActive;
			// Keeps the command's check mark in step with the new OccurrenceActive value.
			base.CommandBindingTable["ToggleOccurrenceTBResults"].IsChecked = this.OccurrenceActive;
			this.grid.FocusActiveRow();
			return true;
		}

		/// <summary>
		/// Stores edited data and sorts grid.
		/// </summary>
		private bool onResort()
		{
			if (this.ActiveItem == null)
			{
				return true;
			}
			// Status and ID are read before the flush and save, so the row search below uses the
			// state from before the sort.
			CandidateStatus status = this.ActiveItem.Status;
			int id = this.ActiveItem.ID;
			this.FlushAllEditedData();
			this.dataBinder.ForceSaveData();
			// Saving can close and dispose this control; in that case the sort and grid calls are
			// skipped and false is returned.
			if (base.IsDisposed)
			{
				return false;
			}
			this.DataBinder.Sort();
			int num = -1;
			for (int i = 0; i < this.DataBinder.RowCount; i++)
			{
				// If the active candidate was already decided, the first remaining
				// Candidate-status row is selected, so the user moves on to open work. If it was
				// still a candidate, its own row is kept.
				if ((status != CandidateStatus.Candidate && this.DataBinder[i].Status == CandidateStatus.Candidate) || (status == CandidateStatus.Candidate && this.DataBinder[i].ID == id))
				{
					num = i;
					break;
				}
			}
			// When no row matched, for example because no candidates are left, the active item's
			// row is located by ID instead.
			if (num == -1)
			{
				num = this.DataBinder.IXFromID(id);
			}
			this.grid.Rebuild(num);
			this.grid.SelM.ActivateRow(num);
			return true;
		}

		private bool onTEXGoToPreviousCandidate()
		{
			this.candidateStepper.GoToPrevious();
			return true;
		}
        
        private bool onTEXGoToNextCandidate()
        {
            this.candidateStepper.GoToNext();
            return true;
        }

		private bool onGoTo()
		{
            OccurrenceRowData occurence = occurrenceControl.GetActiveItem();
            if (occurence == null)
            {
                return false;
            }
            // The key's resource Guid and ID locate the source in the document, TM or reference
            // corpus. Reference documents also need the extra Guid.
            CandidateOccurrence.KeyType keyType = occurence.co.Key;
            switch (occurence.co.ResourceType)
            {
                case CandidateOccurrenceSources.TranslationDoc:
                    Document.TEXEnvironment.AppServices.OpenTranslationDocument(keyType.resourceGuid, keyType.ID);
                    break;
                case CandidateOccurrenceSources.TM:
                    Document.TEXEnvironment.AppServices.OpenTMEditDocument(keyType.resourceGuid, keyType.ID);
                    break;
                case CandidateOccurrenceSources.RefDoc:
                    Document.TEXEnvironment.AppServices.OpenCorpusEditDocument(keyType.resourceGuid, keyType.resourceGuidExtra, keyType.ID);
                    // Other resource types open nothing but still return true. False is returned
                    // only when no occurrence row is active.
                    break;
            }
			return true;
		}

		private bool onAddSourceAsExample()
		{
			// Edits are flushed first so that writing the example does not conflict with unsaved
			// editor content.
			this.FlushAllEditedData();
			OccurrenceRowData occurenceRowData = this.occurrenceControl.GetActiveItem();
			if (occurenceRowData == null)
			{
				return true;
			}
			// The plain final text of the occurrence's source segment becomes the candidate's
			// source example.
			string str = occurenceRowData.co.SegmentPair.Source.FinalPlainText;
			if (this.grid == null || this.grid.ActiveRow == null)
			{
				return true;
			}
			Candidate data = this.grid.ActiveRow.Data;
			data.SetSourceExampleString(str);
			// The changed candidate is written back to the active row before the view refreshes.
			this.grid.ActiveRow.Data = data;
			this.dataBinder.UpdateView();
			return true;
		}

		private bool onAddTargetAsExample()
		{
			this.FlushAllEditedData();
			OccurrenceRowData occurenceRowData = this.occurrenceControl.GetActiveItem();
			if (occurenceRowData == null)
			{
				return true;
			}
			string str = occurenceRowData.co.SegmentPair.Target.FinalPlainText;
			if (this.grid == null || this.grid.ActiveRow == null)
			{
				return true;
			}
			Candidate data = this.grid.ActiveRow.Data;
			// Same flow as the source example, but the target example is stored for the current
			// target language.
			data.SetTargetExampleString(this.currentTargetLang, str);
			this.grid.ActiveRow.Data = data;
			this.dataBinder.UpdateView();
			return true;
		}

		private bool onAddAsTarget()
		{
			this.FlushAllEditedData();
			// Takes the selected text of the active occurrence row's target cell. Any missing step
			// in the chain gives null, and the command then does nothing.
			string selectionText = this.occurrenceControl.Grid.ActiveRow?.TargetCell?.SelectedContent?.TagSplitText;
			if (string.IsNullOrWhiteSpace(selectionText))
			{
				return true;
			}
			if (this.grid == null || this.grid.ActiveRow == null)
			{
				return true;
			}
			Candidate data = this.grid.ActiveRow.Data;
			// The selection replaces the candidate's target term for the current target language.
			data.SetTargetString(this.currentTargetLang, selectionText);
			this.grid.ActiveRow.Data = data;
			this.dataBinder.UpdateView();
			return true;
		}

		private bool onFilter()
		{
			// Selected text, if any, becomes the filter text. The filter box is focused in either
			// case.
			if (!string.IsNullOrEmpty(this.SelectedText))
			{
				filterPanelControl.SetFilter(this.SelectedText);
			}
			filterPanelControl.FocusElement();
			return true;
		}

		private bool onPrefixMergeHide()
		{
			this.FlushAllEditedData();
			if (this.ActiveItem == null)
			{
				return true;
			}
			// Prefix merge works on exactly one source term; a candidate with more terms gets a
			// warning and the command stops.
			if (this.ActiveItem.SourceTermCount != 1)
			{
				HelpHelper.AdHocHelpTopic = "prefix_merge_and_hide_dialog.html";
				MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("TEX.PrefixMergeHide.MultipleTerms.Text"), RentaZoResourceManager.Instance.GetString("TEX.PrefixMergeHide.MultipleTerms.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, (MessageBoxOptions)0, "");
				return false;
			}
			else
			{
				string sourceString = this.ActiveItem.GetSourceString(MQApp.Instance.CurrentProject.SourceLangCode);
                string wildCardStr = null;
                int[] prefixPositions = null;
                // Parses the prefix wildcards in the source string, returning the wildcard string
                // and the positions of the prefix markers. A parse failure ends the command with a
                // warning.
                bool flag = Document.ImplicitTB.TryParseCPMWildCards(sourceString, MQApp.Instance.CurrentProject.SourceLangCode, ref wildCardStr, ref prefixPositions);
                if (!flag)
                {
                    HelpHelper.AdHocHelpTopic = "prefix_merge_and_hide_dialog.html";
                    MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("TEX.PrefixMergeHide.InvalidPrefixMarkers.Text"), RentaZoResourceManager.Instance.GetString("TEX.PrefixMergeHide.InvalidPrefixMarkers.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, (MessageBoxOptions)0, "");
                    return false;
                }
                // The notice about missing prefix markers appears only if the user has not turned
                // it off for this session. The checkbox value is saved even when the dialog is
                // canceled.
                if (!Document.TEXSessionInfo.NoMoreNoPrefixMarkerForm)
                {
                    if (prefixPositions == null || prefixPositions.Length == 0)
                    {
                        using (NoPrefixMarkerForm noPrefixMarkerForm = new NoPrefixMarkerForm())
                        {
                            noPrefixMarkerForm.chkShowNoMore.Checked = Document.TEXSessionInfo.NoMoreNoPrefixMarkerForm;
                            noPrefixMarkerForm.ShowDialog(this.ParentForm);
                            Document.TEXSessionInfo.NoMoreNoPrefixMarkerForm = noPrefixMarkerForm.chkShowNoMore.Checked;
                            if (noPrefixMarkerForm.DialogResult == DialogResult.Cancel)
                            {
                                return false;
                            }
                        }
                    }
                }
                int id = this.ActiveItem.ID;
                StringBuilder stringBuilder = new StringBuilder();
                if (prefixPositions != null)
                {
                    // Each position is read shifted by the number of positions before it:
                    // positions {3, 5} read the characters at index 3 and 6. Each distinct
                    // character is kept once, in order, and passed to Candidate.Match.
                    int num = 0;
                    for (int i = 0; i < prefixPositions.Length; i++)
                    {
                        char c = sourceString[prefixPositions[i] + num];
                        if (stringBuilder.ToString().IndexOf(c) == -1)
                        {
                            stringBuilder.Append(c);
                        }
                        num++;
                    }
                }
                foreach (Candidate other in Document.Data.Candidates)
                {
					// Only other candidates that are not merged already, accepted or dropped are
					// compared.
					if (other.ID != id && other.MergedInto == null && other.Status != CandidateStatus.Accepted && other.Status != CandidateStatus.Dropped)
					{
						switch (Candidate.Match(this.ActiveItem, other, stringBuilder.ToString()))
						{
						// A partial prefix match hides the other candidate under the active one; a
						// full match merges it into the active one. Any other result leaves it
						// alone.
						case Term.PrefixMatch.Partial:
							other.Hide(this.ActiveItem);
							break;
						case Term.PrefixMatch.Full:
							this.ActiveItem.MergeWith(other);
							break;
						}
					}
				}
				this.dataBinder.ForceSaveData();
				// As in onResort, a dispose during the save ends the command before the grid is
				// touched.
				if (base.IsDisposed)
				{
					return false;
				}
				this.DataBinder.Sort();
				// The active item keeps its ID through the merges, so the rebuilt grid stays on
				// it. The status bar statistics are refreshed afterwards, since hiding and merging
				// change the counts.
				int num2 = this.DataBinder.IXFromID(id);
				this.grid.Rebuild(num2);
				this.grid.SelM.ActivateRow(num2);
				this.texStatusBarInfo.UpdateStatistics();
            }
			return true;
		}

		/// <summary>
		/// Called when the active row changes in the occurrence control.
		/// </summary>
		private void onOccurrenceActiveRowChanged(object sender, EventArgs e)
		{
			OccurrenceRowData occurrenceRowData = this.occurrenceControl.GetActiveItem();
			// The label shows the resource name and type. For a termbase match the type comes from
			// tbo, otherwise from co; with no active row the label is cleared.
			this.lblSourceVal.Text = ((occurrenceRowData != null) ? (occurrenceRowData.ResourceName + " (" + (occurrenceRowData.item.IsTBMatch ? occurrenceRowData.tbo.ResourceType.ToString() : occurrenceRowData.co.ResourceType.ToString()) + ")") : "");
			// Inserting the hit and the go-to link are available when there is no row, or when the
			// row is not a termbase match.
			this.commandBindingTable["InsertCurrentHit"].IsEnabled = (this.lnkGoTo.Visible = (this.lblShortcutGoTo.Visible = occurrenceRowData == null || !occurrenceRowData.item.IsTBMatch));
			// Each add-as-example command and its link is enabled only when the occurrence has a
			// non-empty source (or, below, target) text. With no active row both are disabled.
			this.CommandBindingTable[AppCommands.TEXAddSourceAsExample].IsEnabled = (this.lnkAddSourceAsExample.Enabled = (((occurrenceRowData != null) ? occurrenceRowData.co?.SegmentPair?.Source?.ToString() : null) != null && ((occurrenceRowData != null) ? occurrenceRowData.co?.SegmentPair?.Source?.ToString() : null).Length > 0));
			this.CommandBindingTable[AppCommands.TEXAddTargetAsExample].IsEnabled = (this.lnkAddTargetAsExample.Enabled = (((occurrenceRowData != null) ? occurrenceRowData.co?.SegmentPair?.Target?.ToString() : null) != null && ((occurrenceRowData != null) ? occurrenceRowData.co?.SegmentPair?.Target?.ToString() : null).Length > 0));
		}

		/// <summary>
		/// Marks which term choice is active.
		/// </summary>
		private void onOccurrenceGridChanged(object sender, EventArgs e)
		{
			// Whichever result list raised the change becomes the active one; any other sender
			// leaves OccurrenceActive as it is.
			if (sender == this.occurrenceControl)
			{
				this.OccurrenceActive = true;
				return;
			}
			if (sender == this.tbResultsControl)
			{
				this.OccurrenceActive = false;
            }
		}

		/// <summary>
		/// These handlers let the link labels run the same commands; the commands' bool results are
		/// discarded.
		/// </summary>
		private void onAddTargetAsExampleInvoked(object sender, EventArgs e)
		{
			this.onAddTargetAsExample();
		}

		private void onAddSourceAsExampleInvoked(object sender, EventArgs e)
		{
			this.onAddSourceAsExample();
		}

		private void onAddAsTargetInvoked(object sender, EventArgs e)
		{
			this.onAddAsTarget();
		}

		private bool onShowNonPrinting()
		{
			commandBindingTable["ShowNonPrinting"].SwitchChecked();
			// The new check state is copied into the global edit box option, and the grid graphics
			// providers are reset and told to redraw with or without non-printing characters.
			EditboxOptions.Instance.ShowNonPrintingCharacters = commandBindingTable["ShowNonPrinting"].IsChecked;
			TheGridGraphicsProvider.ResetAllProviders();
			TheGridGraphicsProvider.SignalChange();
			return true;
		}

		private bool onSelectAllText()
		{
			if (this.ActiveEditBox != null)
			{
				this.ActiveEditBox.SelectAllText();
			}
			return true;
		}

		#endregion

		#region Methods

		private void doFilter()
		{
			this.FlushAllEditedData();
			// With no active item -1 is used as the ID. After filtering, the previous candidate is
			// reselected if it still shows; otherwise row 0 is used, or -1 when the filter leaves
			// no rows.
			int id = (this.ActiveItem == null) ? -1 : this.ActiveItem.ID;
			this.DataBinder.doFilter(filterPanelControl.FilterText, filterPanelControl.OnlyWithTBResults);
			int num = this.DataBinder.IXFromID(id);
			if (num == -1)
			{
				num = ((this.DataBinder.RowCount == 0) ? -1 : 0);
			}
			this.grid.Rebuild(num);
			this.grid.SelM.ActivateRow(num);
		}

		private bool onMoveUpInHits()
		{
			// Moves one row up in whichever result list is active and stops at the first row.
			// Focus then goes back to the candidate grid, so the keyboard keeps working there.
			if (this.OccurrenceActive)
			{
				if (this.occurrenceControl.Grid.ActiveRowNum > 0)
				{
					this.occurrenceControl.Grid.ActiveRowNum--;
				}
			}
			else if (this.tbResultsControl.Grid.ActiveRowNum > 0)
			{
				this.tbResultsControl.Grid.ActiveRowNum--;
			}
			this.grid.FocusActiveRow();
			return true;
		}

		private bool onMoveDownInHits()
		{
			if (this.OccurrenceActive)
			{
				// Moves down the same way and stops at the last row; an empty list keeps its row.
				if (this.occurrenceControl.Grid.ActiveRowNum < this.occurrenceControl.Grid.RowCount - 1)
				{
					this.occurrenceControl.Grid.ActiveRowNum++;
				}
			}
			else if (this.tbResultsControl.Grid.ActiveRowNum < this.tbResultsControl.Grid.RowCount - 1)
			{
				this.tbResultsControl.Grid.ActiveRowNum++;
			}
			this.grid.FocusActiveRow();
			return true;
		}

		private bool onRevertSource()
		{
			if (this.grid.Empty)
			{
				return true;
			}
			this.FlushAllEditedData();
			// Each selected row gets its source reset to a list holding only its original source
			// term, dropping any edited or merged source terms.
			foreach (int index in this.grid.SelM.SelectedRowIndexes)
			{
				List<Term> list = new List<Term>();
				list.Add(this.DataBinder[index].OriginalSourceTerm);
				this.DataBinder[index].SetSource(list);
			}
			this.DataBinder.ForceSaveData();
			// Unlike onResort, a dispose during the save still returns true here.
			if (base.IsDisposed)
			{
				return true;
			}
			base.UpdateView();
			return true;
		}

		private bool onLookupTermsNow()
		{
			if (this.ActiveItem == null)
			{
				return false;
			}
			this.FlushAllEditedData();
			// Without any project termbase the lookup cannot run, so the user is told and the
			// command returns false.
			if (ProjectTermbaseServiceManager.TermbaseManager.GetProjectInfos().Count == 0)
			{
				MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("TEX.Control.TBLookup.NoTB.Text"), RentaZoResourceManager.Instance.GetString("TEX.Control.TBLookup.NoTB.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}
			using (LookupTBExistingSessionForm lookupTBExistingSessionForm = new LookupTBExistingSessionForm())
			{
				if (lookupTBExistingSessionForm.ShowDialog(this.ParentForm) == DialogResult.OK)
				{
					List<TermExtractionOptions.TBInfo> list = new List<TermExtractionOptions.TBInfo>();
					if (lookupTBExistingSessionForm.Options == LookupTBExistingSessionForm.LookupSources.AllTBs)
					{
						// The project can list the same termbase more than once, so Guids already
						// seen are skipped and each termbase is looked up only once.
						HashSet<Guid> hashSet = new HashSet<Guid>();
						foreach (TBProjectInfo tbinfo in ProjectTermbaseServiceManager.TermbaseManager.GetProjectInfos())
						{
							if (!hashSet.Contains(tbinfo.Guid))
							{
								list.Add(new TermExtractionOptions.TBInfo
								{
									Guid = tbinfo.Guid,
									Name = tbinfo.GlobalInfo.Name
								});
								hashSet.Add(tbinfo.Guid);
							}
						}
					}
					else if (lookupTBExistingSessionForm.Options == LookupTBExistingSessionForm.LookupSources.HighestRankTB)
					{
						// The highest-ranked choice adds every returned termbase without checking
						// for duplicates. An option that matches neither branch leaves the list
						// empty.
						List<TBGlobalInfo> highestRankedGlobalInfos = ProjectTermbaseServiceManager.TermbaseManager.GetHighestRankedGlobalInfos();
						foreach (TBGlobalInfo tbglobalInfo in highestRankedGlobalInfos)
						{
							list.Add(new TermExtractionOptions.TBInfo
							{
								Guid = tbglobalInfo.Guid,
								Name = tbglobalInfo.Name
							});
						}
					}
					// The lookup runs under a progress form; afterwards the data binder is
					// initialized again, so the grid shows the new termbase results.
					TermExtractionController termExtractionController = TermExtractionController.CreateForTBLookup(this.ParentForm, Document, list);
					termExtractionController.ExecuteWithProgressForm();
					int id = this.ActiveItem.ID;
					this.FlushAllEditedData();
					this.DataBinder.Init();
					this.DataBinder.ForceSaveData();
					if (base.IsDisposed)
					{
						return false;
					}
					// If the previously active candidate is gone, the first row is selected.
					int num = this.DataBinder.IXFromID(id);
					if (num == -1)
					{
						num = 0;
					}
					this.grid.Rebuild(num);
					this.grid.SelM.ActivateRow(num);
				}
			}
			return true;
		}

		private bool onTEXExportToExcel()
		{
			// Only accepted candidates are exported; with none, the user is told and nothing runs.
			Candidate[] acceptedCandidates = this.getAcceptedCandidates();
			if (acceptedCandidates.Count<Candidate>() == 0)
			{
				MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("TEX.ExportToExcel.NoAcceptedCandidates.Text"), RentaZoResourceManager.Instance.GetString("TEX.ExportToExcel.NoAcceptedCandidates.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return true;
			}
			TEXCandidateExportSettings settings = new TEXCandidateExportSettings(Document.Name, this.LanguagePair, acceptedCandidates);
			TEXCandidateExportJob texcandidateExportJob = new TEXCandidateExportJob(settings);
			// The job runs only when it reports Ready after being built from the settings.
			if (texcandidateExportJob.Ready)
			{
				ClientJobExecuter.ExecuteWithProgressForm(texcandidateExportJob, this.ParentForm, false, false);
			}
			return true;
		}

		private Candidate[] getAcceptedCandidates()
		{
			return Document.Data.Candidates.Where((Candidate c) => c.Status == CandidateStatus.Accepted).ToArray<Candidate>();
		}

		private bool onTEXExportToTB()
		{
			this.FlushAllEditedData();
			// Offers each termbase once and only those with no master server URL. With none left
			// the export is refused.
			List<TBProjectInfo> list = ProjectTermbaseServiceManager.TermbaseManager.GetProjectInfos().ListEachTBOnce().Where((TBProjectInfo tbi) => string.IsNullOrEmpty(tbi.GlobalInfo.MasterServerUrl)).ToList<TBProjectInfo>();
			if (list.Count == 0)
			{
				MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("TEX.ExportToTB.NoTB.Text"), RentaZoResourceManager.Instance.GetString("TEX.ExportToTB.NoTB.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return false;
			}
			TEXExportToTermbaseForm texexportToTermbaseForm = new TEXExportToTermbaseForm
			{
				TBs = list,
				StopwordsResource = this.getCurrentStopwordsResourceOrNull(),
				CreatedStopwordsResource = getCreatedStopwordsResourceOrNull()
			};
			// Dropped-candidate options are disabled when there are no dropped candidate sources
			// to offer.
			if (this.getDroppedCandidateSources().Length == 0)
			{
				texexportToTermbaseForm.DisableDroppedCandidateControls();
			}
			if (texexportToTermbaseForm.ShowDialog() == DialogResult.OK)
			{
				ExportToTermbaseJob job = new ExportToTermbaseJob(texexportToTermbaseForm.SelectedTB, texexportToTermbaseForm.Client, texexportToTermbaseForm.Domain, texexportToTermbaseForm.Subject, texexportToTermbaseForm.Project, this.Document);
				ClientJobExecuter.ExecuteWithDelayedProgressForm(job, this.ParentForm);
				// After the export, dropped candidates go to the chosen stopword list only if the
				// user asked for it and dropped candidates exist; the false argument is passed
				// through as given.
				if (texexportToTermbaseForm.AddDroppedCandidatesToStopwordList && this.areThereDroppedCandidates())
				{
					this.addDroppedToStopwordsList(texexportToTermbaseForm.StopwordListSource, false);
				}
			}
			texexportToTermbaseForm.Dispose();
			return true;
		}

		private ResourceInfo getCurrentStopwordsResourceOrNull()
		{
			// The null-conditional chain returns null when there is no document, no options or no
			// added list, instead of throwing.
			if (Document?.ExtractionOptions?.StopwordsResource == null)
			{
				return null;
			}
			// Resolved like the other stopword lookups, under the "Stopwords" resource type from
			// URL and Guid.
			return ClientResourceManager.Instance.GetResourceInfo(Document.ExtractionOptions.StopwordsResource.Url, "Stopwords", Document.ExtractionOptions.StopwordsResource.Guid, true);
		}

		private ResourceInfo getCreatedStopwordsResourceOrNull()
		{
			if (Document?.ExtractionOptions?.CreatedStopwordsResource == null)
			{
				return null;
			}
			return ClientResourceManager.Instance.GetResourceInfo(Document.ExtractionOptions.CreatedStopwordsResource.Url, "Stopwords", Document.ExtractionOptions.CreatedStopwordsResource.Guid, true);
		}

		private bool onTEXExportToTaas()
		{
			// Three checks come in order: the add-in is enabled and configured, a target
			// collection is configured, and at least one candidate is accepted. Each failure shows
			// its own message and returns false.
			if (!TBAddinManager.Instance.IsTaasPluginEnabledAndConfigured())
			{
				MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("TEX.ExportToTaas.PluginNotConfigured.Text"), RentaZoResourceManager.Instance.GetString("TEX.ExportToTaas.PluginNotConfigured.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return false;
			}
			if (!TaasProjectLevelManager.Instance.IsTargetCollectionConfigured())
			{
				MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("TEX.ExportToTaas.TargetCollectionNotConfigured.Text"), RentaZoResourceManager.Instance.GetString("TEX.ExportToTaas.TargetCollectionNotConfigured.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return false;
			}
			int count = Document.Data.Candidates.Count((Candidate c) => c.Status == CandidateStatus.Accepted);
			if (count <= 0)
			{
				MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("TEX.ExportToTaas.NoAcceptedCandidates.Text"), RentaZoResourceManager.Instance.GetString("TEX.ExportToTaas.NoAcceptedCandidates.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return false;
			}
			ExportToTaasJob job = new ExportToTaasJob(Document);
			// This call waits until the progress form has closed before the command returns.
			ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(job, this.ParentForm);
			return true;
		}
	    #endregion
	}
}
