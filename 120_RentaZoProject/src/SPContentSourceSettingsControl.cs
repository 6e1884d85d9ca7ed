/*
 * A WinForms settings page that edits how a server project talks to its content source, and which
 * e-mail notifications it sends about it. The ProjectDocument setter is called first; it stores
 * the document and caches its connection info. UpdateControls then copies stored values into the
 * controls while isUserChange is false. After that, each control's change handler writes its new
 * value straight back into the cached connection info object and calls SetChangedFlag on the
 * document when isUserChange is true. Validate checks the e-mail address, and projects with a
 * parent template get a reduced, one-time rearranged layout.
 */
using System;
using Bridarix.Utils.GUI;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net.Mail;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Networking.Common.EMailNotification;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.Dialogs.Reports;
using RentaZo.Utils.Gui;
using Bridarix.Utils;
using DesignHelper = Bridarix.Utils.DesignHelper;
using PreTranslateAcceptance = RentaZo.Networking.Common.ServerProject.PreTranslateAcceptance;

namespace RentaZo.Project
{
	/// <summary>
	/// Page hosted as a resource-center page; it has no storage of its own beyond references to the
	/// document and its connection info, so every edit lands directly in those objects.
	/// </summary>
	public class SPContentSourceSettingsControl : ResourceCenterPageBase
	{
		/// <summary>
		/// InitializeComponent must run before SetAllTexts so the controls exist to receive
		/// localized texts. In the designer the constructor stops early, so the background stays
		/// opaque and the report control's event is not hooked.
		/// </summary>
		public SPContentSourceSettingsControl()
		{
			this.InitializeComponent();
			((ControlLocalizerBase)ControlLocalizer.Instance).SetAllTexts(Assembly.GetExecutingAssembly(), this);
			if (DesignHelper.IsDesigning())
			{
				return;
			}
			this.BackColor = Color.Transparent;
			// Wired here rather than in InitializeComponent; the handler marks the document
			// changed without consulting isUserChange.
			this.contentSourceReportSettingsControl.SettingsChanged += this.contentSourceReportSettingsControl_SettingsChanged;
		}

		/// <summary>
		/// Write-only. The check runs before any field is assigned, so a rejected project leaves
		/// the previously attached document and connection info in place. The cached
		/// ccConnectionInfo is the same object the handlers later mutate, not a copy taken here.
		/// </summary>
		public ServerProjectDocument ProjectDocument
		{
			set
			{
				if (!value.ServerProjectDetailedInfo.ContentSourceConnectionInfo.ProjectIsCCConnected)
				{
					throw new Exception("The project has to be CC connected.");
				}
				this.document = value;
				this.ccConnectionInfo = this.document.ServerProjectDetailedInfo.ContentSourceConnectionInfo.CCConnectionInfo;
			}
		}

		/// <summary>
		/// Does nothing until a document has been attached. Clearing isUserChange first matters
		/// because every Checked, Value and Text assignment below raises that control's handler.
		/// Those handlers still write the same value back into ccConnectionInfo, but they do not
		/// mark the document dirty. The notification handler skips its work entirely while the flag
		/// is false.
		/// </summary>
		public void UpdateControls()
		{
			bool flag = this.document == null;
			if (!flag)
			{
				this.isUserChange = false;
				NotificationSettings notificationSettings = this.document.ServerProjectDetailedInfo.NotificationSettings;
				this.lblName.Text = this.ccConnectionInfo.Name;
				this.lblDescription.Text = this.ccConnectionInfo.Description;
				this.lblUrl.Text = this.ccConnectionInfo.ProviderAddress;
				// NumericUpDown.Value throws if the stored frequency lies outside
				// Minimum..Maximum, which the designer sets to 0..1000 with one decimal place.
				this.nudPollingFrequency.Value = this.ccConnectionInfo.PollingFrequency;
				bool flag2 = this.ccConnectionInfo.IsActive;
				if (flag2)
				{
					// The decimal constructor with low word 1 and scale 1 gives 0.1, so an
					// active connection can be polled no more often than every 0.1 hours. An
					// inactive one keeps the designer minimum of 0. Raising Minimum above the
					// current Value pulls Value up and raises ValueChanged while isUserChange is
					// false, so the new value is written back without marking the document.
					this.nudPollingFrequency.Minimum = new decimal(1, 0, 0, false, 1);
				}
				AutoAssignMode autoAssignMode = this.ccConnectionInfo.AutoAssignMode;
				// A mode not listed here leaves whichever auto-assign radio button was already
				// checked; on the first load that is rbSingleAutoAssign, the designer default.
				switch (autoAssignMode)
				{
				case AutoAssignMode.NoAutoAssignment:
					this.rbNoAutoAssign.Checked = true;
					break;
				case AutoAssignMode.AssignToOnlyOneCandidate:
					this.rbSingleAutoAssign.Checked = true;
					break;
				case AutoAssignMode.FirstAccept:
					this.rbFirstAcceptAutoAssign.Checked = true;
					break;
				}
				// Both the deadline boxes here and the three role boxes below have a designer
				// Minimum of 1, so a stored value below that makes the Value assignment throw.
				this.nudFirstAcceptDeadline.Value = (decimal)this.ccConnectionInfo.FirstAcceptDeadline;
				// The keys 1000, 2000 and 3000 must stay identical to the ones the three deadline
				// ValueChanged handlers pass to setAutoAssignDeadline, or reads and writes would
				// address different entries.
				this.nudTranslatorDeadline.Value = (decimal)this.ccConnectionInfo.AutoAssignmentDeadlines[1000];
				this.nudReviewer1Deadline.Value = (decimal)this.ccConnectionInfo.AutoAssignmentDeadlines[2000];
				this.nudReviewer2Deadline.Value = (decimal)this.ccConnectionInfo.AutoAssignmentDeadlines[3000];
				this.cbContextIdBasedXTrans.Checked = this.ccConnectionInfo.XTransOptions.WorkWithContextIds;
				this.cbAutoPreTranslation.Checked = this.ccConnectionInfo.AutoPreTranslation;
				// The lookup group is only refreshed while pre-translation is on. When it is off,
				// its radio buttons and check boxes keep whatever they showed before.
				this.groupBoxMode.Enabled = this.ccConnectionInfo.AutoPreTranslation;
				bool enabled = this.groupBoxMode.Enabled;
				if (enabled)
				{
					switch (this.ccConnectionInfo.PreTransOptions.Acceptance)
					{
					case PreTranslateAcceptance.ExactTm100Match:
						this.rbExactMatch.Checked = true;
						break;
					case PreTranslateAcceptance.GoodTmMatch:
						this.rbGoodMatch.Checked = true;
						break;
					case PreTranslateAcceptance.AnyTmMatch:
						this.rbAnyMatch.Checked = true;
						break;
					case PreTranslateAcceptance.ExactInContextMatch:
						this.rbExactMatchWithContext.Checked = true;
						break;
					}
					// The unambiguous-only option applies solely to the two exact-match modes. For
					// Good or Any match it is forced off, and the resulting CheckedChanged stores
					// false in PreTransOptions.
					this.cbOnlyUnambiguousMatches.Enabled = (this.rbExactMatch.Checked || this.rbExactMatchWithContext.Checked);
					bool enabled2 = this.cbOnlyUnambiguousMatches.Enabled;
					if (enabled2)
					{
						this.cbOnlyUnambiguousMatches.Checked = this.ccConnectionInfo.PreTransOptions.OnlyUnambiguousMatches;
					}
					else
					{
						this.cbOnlyUnambiguousMatches.Checked = false;
					}
					this.cbUseMT.Checked = this.ccConnectionInfo.PreTransOptions.UseMachineTranslation;
				}
				this.cbAutoReimportChangedDocs.Checked = this.ccConnectionInfo.AutoReimportChangedDocs;
				this.cbReimportChangedDocs.Checked = this.ccConnectionInfo.ReimportChangedDocs;
				this.cbAutoReturnToTheSource.Checked = this.ccConnectionInfo.AutoReturnToTheSource;
				this.cbKeepUserAssignments.Checked = this.ccConnectionInfo.KeepUserAssignmentsAfterReimport;
				this.cbRemoveDeletedFiles.Checked = this.ccConnectionInfo.RemoveDeletedFiles;
				bool skipTranslationPhase = this.ccConnectionInfo.SkipTranslationPhase;
				// Enabling the panel from the stored value keeps the review-skip options
				// consistent even if Checked does not actually change and its handler does not
				// run.
				this.pnlSkipPhase.Enabled = skipTranslationPhase;
				this.cbSkipTranslationPhase.Checked = skipTranslationPhase;
				this.cbSkipReviewPhase.Checked = this.ccConnectionInfo.SkipReviewPhase;
				bool skipOutOfContextAlso = this.ccConnectionInfo.SkipOutOfContextAlso;
				// Only rbInContext has a handler, but checking either button changes rbInContext's
				// state, so that handler records SkipOutOfContextAlso in both cases.
				if (skipOutOfContextAlso)
				{
					this.rbOutOfContext.Checked = true;
				}
				else
				{
					this.rbInContext.Checked = true;
				}
				this.tbEmailAddress.Text = this.ccConnectionInfo.NotificationEmailAddress;
				this.cbNotifIfContentAddedChangedOrRemoved.Checked = notificationSettings.MessageIsEnabled(NotificationMessageTypes.ContentConnectionChanged);
				this.cbNotifIfUnsuccessfulAutoAssign.Checked = notificationSettings.MessageIsEnabled(NotificationMessageTypes.UnsuccessfulAutoAssign);
				this.cbNotifIfServerPollFails.Checked = notificationSettings.MessageIsEnabled(NotificationMessageTypes.ServerPollFails);
				this.cbNotifIfReimportSkipped.Checked = notificationSettings.MessageIsEnabled(NotificationMessageTypes.ReimportSkipped);
				this.cbNotifIfContentConnectionDeleted.Checked = notificationSettings.MessageIsEnabled(NotificationMessageTypes.ContentConnectionDeleted);
				// This check box is paired with ServerProcessingFailed, the same message type
				// cbNotif_CheckedChanged writes for it.
				this.cbNotifIfExistingContentChanged.Checked = notificationSettings.MessageIsEnabled(NotificationMessageTypes.ServerProcessingFailed);
				this.contentSourceReportSettingsControl.SetOptions(this.ccConnectionInfo.ReportOptions, true);
				// A non-empty parent template name hides the reimport-assignment,
				// return-to-source, phase-skipping and auto-assignment controls. arrangeControls
				// then closes the gap they leave.
				bool flag3 = !string.IsNullOrEmpty(this.document.ServerProjectInfo.ParentTemplateName);
				if (flag3)
				{
					this.cbKeepUserAssignments.Visible = false;
					this.cbAutoReturnToTheSource.Visible = false;
					this.cbSkipTranslationPhase.Visible = false;
					this.pnlSkipPhase.Visible = false;
					this.lblAutoAssign.Visible = false;
					this.rbNoAutoAssign.Visible = false;
					this.rbSingleAutoAssign.Visible = false;
					this.rbFirstAcceptAutoAssign.Visible = false;
					this.lblFirstAcceptDeadline.Visible = false;
					this.nudFirstAcceptDeadline.Visible = false;
					this.lblFirstAcceptDeadlineHours.Visible = false;
					this.label1.Visible = false;
					this.nudTranslatorDeadline.Visible = false;
					this.label4.Visible = false;
					this.label2.Visible = false;
					this.nudReviewer1Deadline.Visible = false;
					this.label5.Visible = false;
					this.label3.Visible = false;
					this.nudReviewer2Deadline.Visible = false;
					this.label6.Visible = false;
				}
				// Restored before arrangeControls so that later user edits are tracked; the layout
				// step itself changes no values.
				this.isUserChange = true;
				this.arrangeControls();
			}
		}

		/// <summary>
		/// Shared by all four lookup radio buttons, so one user click runs it twice: once for the
		/// button losing its check and once for the one gaining it. Both runs derive the mode from
		/// the current state, so the final value is the same. The last else means
		/// ExactInContextMatch whenever none of the other three is checked.
		/// </summary>
		private void radionButtons_CheckedChanged(object sender, EventArgs e)
		{
			this.cbOnlyUnambiguousMatches.Enabled = (this.rbExactMatch.Checked || this.rbExactMatchWithContext.Checked);
			bool flag = !this.cbOnlyUnambiguousMatches.Enabled;
			if (flag)
			{
				// Unchecking here raises cbOnlyUnambiguousMatches_CheckedChanged, which writes
				// false into PreTransOptions.
				this.cbOnlyUnambiguousMatches.Checked = false;
			}
			bool @checked = this.rbExactMatch.Checked;
			if (@checked)
			{
				this.ccConnectionInfo.PreTransOptions.Acceptance = PreTranslateAcceptance.ExactTm100Match;
			}
			else
			{
				bool checked2 = this.rbGoodMatch.Checked;
				if (checked2)
				{
					this.ccConnectionInfo.PreTransOptions.Acceptance = PreTranslateAcceptance.GoodTmMatch;
				}
				else
				{
					bool checked3 = this.rbAnyMatch.Checked;
					if (checked3)
					{
						this.ccConnectionInfo.PreTransOptions.Acceptance = PreTranslateAcceptance.AnyTmMatch;
					}
					else
					{
						this.ccConnectionInfo.PreTransOptions.Acceptance = PreTranslateAcceptance.ExactInContextMatch;
					}
				}
			}
			bool flag2 = this.isUserChange;
			if (flag2)
			{
				this.document.SetChangedFlag(this);
			}
		}

		private void cbContextIdBasedXTrans_CheckedChanged(object sender, EventArgs e)
		{
			this.ccConnectionInfo.XTransOptions.WorkWithContextIds = this.cbContextIdBasedXTrans.Checked;
			bool flag = this.isUserChange;
			if (flag)
			{
				this.document.SetChangedFlag(this);
			}
		}

		private void cbAutoPreTranslation_CheckedChanged(object sender, EventArgs e)
		{
			this.ccConnectionInfo.AutoPreTranslation = this.cbAutoPreTranslation.Checked;
			// Disabling the group also makes its children report Enabled as false, which affects
			// the Checked && Enabled tests in the unambiguous and machine-translation handlers.
			this.groupBoxMode.Enabled = this.cbAutoPreTranslation.Checked;
			bool flag = this.isUserChange;
			if (flag)
			{
				this.document.SetChangedFlag(this);
			}
		}

		private void cbAutoReturnToTheSource_CheckedChanged(object sender, EventArgs e)
		{
			this.ccConnectionInfo.AutoReturnToTheSource = this.cbAutoReturnToTheSource.Checked;
			bool flag = this.isUserChange;
			if (flag)
			{
				this.document.SetChangedFlag(this);
			}
		}

		private void cbAutoReimportChangedDocs_CheckedChanged(object sender, EventArgs e)
		{
			this.ccConnectionInfo.AutoReimportChangedDocs = this.cbAutoReimportChangedDocs.Checked;
			bool flag = this.isUserChange;
			if (flag)
			{
				this.document.SetChangedFlag(this);
			}
		}

		private void cbReimportChangedDocs_CheckedChanged(object sender, EventArgs e)
		{
			this.ccConnectionInfo.ReimportChangedDocs = this.cbReimportChangedDocs.Checked;
			// Auto-reimport depends on reimport. For example, unchecking reimport disables the
			// dependent box and unchecks it, and that box's handler then stores
			// AutoReimportChangedDocs = false as well.
			bool @checked = this.cbReimportChangedDocs.Checked;
			if (@checked)
			{
				this.cbAutoReimportChangedDocs.Enabled = true;
			}
			else
			{
				this.cbAutoReimportChangedDocs.Enabled = false;
				this.cbAutoReimportChangedDocs.Checked = false;
			}
			bool flag = this.isUserChange;
			if (flag)
			{
				this.document.SetChangedFlag(this);
			}
		}

		private void cbRemoveDeletedFiles_CheckedChanged(object sender, EventArgs e)
		{
			this.ccConnectionInfo.RemoveDeletedFiles = this.cbRemoveDeletedFiles.Checked;
			bool flag = this.isUserChange;
			if (flag)
			{
				this.document.SetChangedFlag(this);
			}
		}

		private void cbKeepUserAssignments_CheckedChanged(object sender, EventArgs e)
		{
			this.ccConnectionInfo.KeepUserAssignmentsAfterReimport = this.cbKeepUserAssignments.Checked;
			bool flag = this.isUserChange;
			if (flag)
			{
				this.document.SetChangedFlag(this);
			}
		}

		private void cbSkipTranslationPhase_CheckedChanged(object sender, EventArgs e)
		{
			bool @checked = this.cbSkipTranslationPhase.Checked;
			this.ccConnectionInfo.SkipTranslationPhase = @checked;
			// The panel holding the review-skip and context options is usable only while
			// translation skipping is on; its own values are left untouched either way.
			this.pnlSkipPhase.Enabled = @checked;
			bool flag = this.isUserChange;
			if (flag)
			{
				this.document.SetChangedFlag(this);
			}
		}

		private void cbSkipReviewPhase_CheckedChanged(object sender, EventArgs e)
		{
			this.ccConnectionInfo.SkipReviewPhase = this.cbSkipReviewPhase.Checked;
			bool flag = this.isUserChange;
			if (flag)
			{
				this.document.SetChangedFlag(this);
			}
		}

		private void rbInContext_CheckedChanged(object sender, EventArgs e)
		{
			// Attached only to rbInContext. It fires both when that button is checked and when it
			// is unchecked because rbOutOfContext was chosen, so reading rbOutOfContext covers
			// both choices.
			this.ccConnectionInfo.SkipOutOfContextAlso = this.rbOutOfContext.Checked;
			bool flag = this.isUserChange;
			if (flag)
			{
				this.document.SetChangedFlag(this);
			}
		}

		private void cbOnlyUnambiguousMatches_CheckedChanged(object sender, EventArgs e)
		{
			// Stores true only if the box is checked and currently usable. Enabled also reads
			// false while groupBoxMode is disabled.
			this.ccConnectionInfo.PreTransOptions.OnlyUnambiguousMatches = (this.cbOnlyUnambiguousMatches.Checked && this.cbOnlyUnambiguousMatches.Enabled);
			bool flag = this.isUserChange;
			if (flag)
			{
				this.document.SetChangedFlag(this);
			}
		}

		private void cbUseMT_CheckedChanged(object sender, EventArgs e)
		{
			// Same rule as the unambiguous option: while pre-translation is off, the group is
			// disabled, so any change here is stored as false.
			this.ccConnectionInfo.PreTransOptions.UseMachineTranslation = (this.cbUseMT.Checked && this.cbUseMT.Enabled);
			bool flag = this.isUserChange;
			if (flag)
			{
				this.document.SetChangedFlag(this);
			}
		}

		private void nudPollingFrequency_ValueChanged(object sender, EventArgs e)
		{
			// The value is stored as the decimal shown, with one decimal place; for example, 2.5
			// means every two and a half hours according to the field label.
			this.ccConnectionInfo.PollingFrequency = this.nudPollingFrequency.Value;
			bool flag = this.isUserChange;
			if (flag)
			{
				this.document.SetChangedFlag(this);
			}
		}

		private void tbEmailAddress_TextChanged(object sender, EventArgs e)
		{
			this.ccConnectionInfo.NotificationEmailAddress = this.tbEmailAddress.Text;
			bool flag = this.isUserChange;
			if (flag)
			{
				this.document.SetChangedFlag(this);
			}
		}

		/// <summary>
		/// An empty address is accepted. Otherwise the text must parse as a
		/// System.Net.Mail.MailAddress; any parse exception shows a localized message over the
		/// parent form and returns false. Nothing is written back to the document here.
		/// </summary>
		public bool Validate()
		{
			bool flag = !string.IsNullOrEmpty(this.tbEmailAddress.Text);
			if (flag)
			{
				try
				{
					MailAddress mailAddress = new MailAddress(this.tbEmailAddress.Text);
				}
				catch
				{
					MessageBox.Show(base.ParentForm, RentaZoResourceManager.Instance.GetString("ContentSourceSettingsControl.InvalidEmailAddress"), AppDefines.AppName);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Runs its layout at most once per control instance because of the arranged flag. A later
		/// document with a different template state is not re-laid out. With designer positions,
		/// the shift is 24 - 4 = 20 pixels: reimport moves to 4, auto-reimport to 24 and
		/// remove-deleted to 44. The e-mail row lands at 69, and the workflow panel height becomes
		/// its Bottom + 25, about 89 + 25 = 114. The pre-translation and reporting panels are
		/// removed from the container rather than hidden.
		/// </summary>
		private void arrangeControls()
		{
			bool flag = this.arranged;
			if (!flag)
			{
				bool flag2 = !string.IsNullOrEmpty(this.document.ServerProjectInfo.ParentTemplateName);
				if (flag2)
				{
					int num = this.cbReimportChangedDocs.Top - this.cbAutoReturnToTheSource.Top;
					this.cbReimportChangedDocs.Top -= num;
					this.cbAutoReimportChangedDocs.Top -= num;
					this.cbRemoveDeletedFiles.Top -= num;
					this.lblEmailAddress.Top = this.cbRemoveDeletedFiles.Top + 25;
					this.tbEmailAddress.Top = this.cbRemoveDeletedFiles.Top + 25;
					this.cpWorkflow.Height = this.tbEmailAddress.Bottom + 25;
					this.collapsiblePanelContainer.Panels.Remove(this.cpPreTransXTrans);
					this.collapsiblePanelContainer.Panels.Remove(this.cpReporting);
				}
				this.arranged = true;
			}
		}

		/// <summary>
		/// Returns at once while UpdateControls is loading, so nothing is written during a refresh.
		/// Each user change toggles exactly one message type, chosen by sender identity. The
		/// changed flag is set with the NotificationSettings object as its argument, not this
		/// control.
		/// </summary>
		private void cbNotif_CheckedChanged(object sender, EventArgs e)
		{
			bool flag = !this.isUserChange;
			if (!flag)
			{
				bool flag2 = sender == this.cbNotifIfContentAddedChangedOrRemoved;
				if (flag2)
				{
					this.document.ServerProjectDetailedInfo.NotificationSettings.SetMessageEnabledState(NotificationMessageTypes.ContentConnectionChanged, this.cbNotifIfContentAddedChangedOrRemoved.Checked);
				}
				else
				{
					bool flag3 = sender == this.cbNotifIfUnsuccessfulAutoAssign;
					if (flag3)
					{
						this.document.ServerProjectDetailedInfo.NotificationSettings.SetMessageEnabledState(NotificationMessageTypes.UnsuccessfulAutoAssign, this.cbNotifIfUnsuccessfulAutoAssign.Checked);
					}
					else
					{
						bool flag4 = sender == this.cbNotifIfServerPollFails;
						if (flag4)
						{
							this.document.ServerProjectDetailedInfo.NotificationSettings.SetMessageEnabledState(NotificationMessageTypes.ServerPollFails, this.cbNotifIfServerPollFails.Checked);
						}
						else
						{
							bool flag5 = sender == this.cbNotifIfReimportSkipped;
							if (flag5)
							{
								this.document.ServerProjectDetailedInfo.NotificationSettings.SetMessageEnabledState(NotificationMessageTypes.ReimportSkipped, this.cbNotifIfReimportSkipped.Checked);
							}
							else
							{
								bool flag6 = sender == this.cbNotifIfContentConnectionDeleted;
								if (flag6)
								{
									this.document.ServerProjectDetailedInfo.NotificationSettings.SetMessageEnabledState(NotificationMessageTypes.ContentConnectionDeleted, this.cbNotifIfContentConnectionDeleted.Checked);
								}
								else
								{
									bool flag7 = sender == this.cbNotifIfExistingContentChanged;
									if (flag7)
									{
										this.document.ServerProjectDetailedInfo.NotificationSettings.SetMessageEnabledState(NotificationMessageTypes.ServerProcessingFailed, this.cbNotifIfExistingContentChanged.Checked);
									}
								}
							}
						}
					}
				}
				this.document.SetChangedFlag(this.document.ServerProjectDetailedInfo.NotificationSettings);
			}
		}

		private void contentSourceReportSettingsControl_SettingsChanged(object sender, EventArgs e)
		{
			// Unlike the other handlers, this marks the document changed regardless of
			// isUserChange.
			this.document.SetChangedFlag(this);
		}

		private void rbAutoAssign_CheckedChanged(object sender, EventArgs e)
		{
			// The first-accept deadline is editable only in FirstAccept mode. The three role
			// deadlines are editable only in single-candidate mode, so with no auto-assignment all
			// four are disabled.
			this.nudFirstAcceptDeadline.Enabled = this.rbFirstAcceptAutoAssign.Checked;
			bool enabled = (this.nudTranslatorDeadline.Enabled = (this.nudReviewer1Deadline.Enabled = (this.nudReviewer2Deadline.Enabled = this.rbSingleAutoAssign.Checked)));
			this.nudTranslatorDeadline.Enabled = enabled;
			// Like the lookup buttons, this handler runs for both the button losing and the one
			// gaining the check. The last else assumes FirstAccept when neither other button is
			// checked.
			bool flag = this.rbNoAutoAssign.Checked;
			if (flag)
			{
				this.ccConnectionInfo.AutoAssignMode = AutoAssignMode.NoAutoAssignment;
			}
			else
			{
				bool flag2 = this.rbSingleAutoAssign.Checked;
				if (flag2)
				{
					this.ccConnectionInfo.AutoAssignMode = AutoAssignMode.AssignToOnlyOneCandidate;
				}
				else
				{
					this.ccConnectionInfo.AutoAssignMode = AutoAssignMode.FirstAccept;
				}
			}
			bool flag3 = this.isUserChange;
			if (flag3)
			{
				this.document.SetChangedFlag(this);
			}
		}

		private void nudFirstAcceptDeadline_ValueChanged(object sender, EventArgs e)
		{
			// The cast to short drops any fraction; the box has no decimal places, so values are
			// whole hours from 1 upward.
			this.ccConnectionInfo.FirstAcceptDeadline = (short)this.nudFirstAcceptDeadline.Value;
			bool flag = this.isUserChange;
			if (flag)
			{
				this.document.SetChangedFlag(this);
			}
		}

		/// <summary>
		/// Writes the box value, cast to ushort, under the given role key. This is the single write
		/// path for the three role deadlines.
		/// </summary>
		private void setAutoAssignDeadline(ushort role, NumericUpDown nud)
		{
			this.ccConnectionInfo.AutoAssignmentDeadlines[role] = (ushort)nud.Value;
			bool flag = this.isUserChange;
			if (flag)
			{
				this.document.SetChangedFlag(this);
			}
		}

		private void nudTranslatorDeadline_ValueChanged(object sender, EventArgs e)
		{
			// The sender cast relies on this handler being attached only to nudTranslatorDeadline;
			// the same holds for the two reviewer handlers below.
			this.setAutoAssignDeadline(1000, (NumericUpDown)sender);
		}

		private void nudReviewer1Deadline_ValueChanged(object sender, EventArgs e)
		{
			this.setAutoAssignDeadline(2000, (NumericUpDown)sender);
		}

		private void nudReviewer2Deadline_ValueChanged(object sender, EventArgs e)
		{
			this.setAutoAssignDeadline(3000, (NumericUpDown)sender);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds five collapsible panels in display order: workflow, pre-translation,
		/// notifications, reporting and connection. Only workflow starts expanded. Each control's
		/// default Checked or Value is assigned before its own handler is attached, so those
		/// defaults are not written into connection info that is still null at this point.
		/// </summary>
		private void InitializeComponent()
		{
			this.cpReporting = new CollapsiblePanel();
			this.contentSourceReportSettingsControl = new ContentSourceReportSettingsControl();
			this.cbNotifIfContentAddedChangedOrRemoved = new CheckBox();
			this.cbNotifIfUnsuccessfulAutoAssign = new CheckBox();
			this.cbNotifIfServerPollFails = new CheckBox();
			this.cbNotifIfReimportSkipped = new CheckBox();
			this.cbNotifIfContentConnectionDeleted = new CheckBox();
			this.cbNotifIfExistingContentChanged = new CheckBox();
			this.cpNotifications = new CollapsiblePanel();
			this.cpWorkflow = new CollapsiblePanel();
			this.cbKeepUserAssignments = new CheckBox();
			this.label6 = new Label();
			this.nudReviewer2Deadline = new NumericUpDown();
			this.label5 = new Label();
			this.nudReviewer1Deadline = new NumericUpDown();
			this.label4 = new Label();
			this.nudTranslatorDeadline = new NumericUpDown();
			this.label3 = new Label();
			this.label2 = new Label();
			this.label1 = new Label();
			this.cbReimportChangedDocs = new CheckBox();
			this.cbRemoveDeletedFiles = new CheckBox();
			this.pnlSkipPhase = new Panel();
			this.rbOutOfContext = new RadioButton();
			this.cbSkipReviewPhase = new CheckBox();
			this.rbInContext = new RadioButton();
			this.cbSkipTranslationPhase = new CheckBox();
			this.lblFirstAcceptDeadlineHours = new Label();
			this.nudFirstAcceptDeadline = new NumericUpDown();
			this.lblFirstAcceptDeadline = new Label();
			this.rbFirstAcceptAutoAssign = new RadioButton();
			this.rbSingleAutoAssign = new RadioButton();
			this.rbNoAutoAssign = new RadioButton();
			this.lblAutoAssign = new Label();
			this.lblEmailAddress = new Label();
			this.tbEmailAddress = new TextBox();
			this.cbAutoReimportChangedDocs = new CheckBox();
			this.cbAutoReturnToTheSource = new CheckBox();
			this.lblUrl = new Label();
			this.lblDescription = new Label();
			this.lblName = new Label();
			this.lblContentProviderUrl = new Label();
			this.lblConnectionDescription = new Label();
			this.lblConnectionName = new Label();
			this.groupBoxMode = new GroupBox();
			this.cbUseMT = new CheckBox();
			this.cbOnlyUnambiguousMatches = new CheckBox();
			this.rbExactMatchWithContext = new RadioButton();
			this.rbAnyMatch = new RadioButton();
			this.rbGoodMatch = new RadioButton();
			this.rbExactMatch = new RadioButton();
			this.nudPollingFrequency = new NumericUpDown();
			this.cbAutoPreTranslation = new CheckBox();
			this.lblPollingFreuqency = new Label();
			this.collapsiblePanelContainer = new CollapsiblePanelContainer();
			this.cpPreTransXTrans = new CollapsiblePanel();
			this.cbContextIdBasedXTrans = new CheckBox();
			this.cpConnection = new CollapsiblePanel();
			this.cpReporting.ContentPanel.SuspendLayout();
			this.cpReporting.SuspendLayout();
			this.cpNotifications.ContentPanel.SuspendLayout();
			this.cpNotifications.SuspendLayout();
			this.cpWorkflow.ContentPanel.SuspendLayout();
			this.cpWorkflow.SuspendLayout();
			((ISupportInitialize)this.nudReviewer2Deadline).BeginInit();
			((ISupportInitialize)this.nudReviewer1Deadline).BeginInit();
			((ISupportInitialize)this.nudTranslatorDeadline).BeginInit();
			this.pnlSkipPhase.SuspendLayout();
			((ISupportInitialize)this.nudFirstAcceptDeadline).BeginInit();
			this.groupBoxMode.SuspendLayout();
			((ISupportInitialize)this.nudPollingFrequency).BeginInit();
			this.collapsiblePanelContainer.SuspendLayout();
			this.cpPreTransXTrans.ContentPanel.SuspendLayout();
			this.cpPreTransXTrans.SuspendLayout();
			this.cpConnection.ContentPanel.SuspendLayout();
			this.cpConnection.SuspendLayout();
			base.SuspendLayout();
			this.cpReporting.ContentPanel.Controls.Add(this.contentSourceReportSettingsControl);
			this.cpReporting.ContentPanel.Location = new Point(0, 20);
			this.cpReporting.ContentPanel.Name = "ContentPanel";
			this.cpReporting.ContentPanel.Size = new Size(807, 168);
			this.cpReporting.ContentPanel.TabIndex = 24;
			this.cpReporting.Expanded = false;
			this.cpReporting.Location = new Point(0, 458);
			this.cpReporting.Margin = new Padding(0);
			this.cpReporting.Name = "cpReporting";
			this.cpReporting.PanelTitle = "Reporting";
			this.cpReporting.Size = new Size(807, 20);
			this.cpReporting.TabIndex = 3;
			this.contentSourceReportSettingsControl.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.contentSourceReportSettingsControl.Location = new Point(0, 2);
			this.contentSourceReportSettingsControl.Name = "contentSourceReportSettingsControl";
			this.contentSourceReportSettingsControl.Size = new Size(500, 162);
			this.contentSourceReportSettingsControl.TabIndex = 0;
			this.cbNotifIfContentAddedChangedOrRemoved.Location = new Point(4, 3);
			this.cbNotifIfContentAddedChangedOrRemoved.Name = "cbNotifIfContentAddedChangedOrRemoved";
			this.cbNotifIfContentAddedChangedOrRemoved.Size = new Size(799, 20);
			this.cbNotifIfContentAddedChangedOrRemoved.TabIndex = 0;
			this.cbNotifIfContentAddedChangedOrRemoved.Text = "Notify project manager when content is added, changed or removed from the project";
			this.cbNotifIfContentAddedChangedOrRemoved.UseVisualStyleBackColor = true;
			this.cbNotifIfContentAddedChangedOrRemoved.CheckedChanged += this.cbNotif_CheckedChanged;
			this.cbNotifIfUnsuccessfulAutoAssign.Location = new Point(4, 23);
			this.cbNotifIfUnsuccessfulAutoAssign.Name = "cbNotifIfUnsuccessfulAutoAssign";
			this.cbNotifIfUnsuccessfulAutoAssign.Size = new Size(799, 20);
			this.cbNotifIfUnsuccessfulAutoAssign.TabIndex = 1;
			this.cbNotifIfUnsuccessfulAutoAssign.Text = "Notify project manager if auto-assignment of new content is unsuccessful";
			this.cbNotifIfUnsuccessfulAutoAssign.UseVisualStyleBackColor = true;
			this.cbNotifIfUnsuccessfulAutoAssign.CheckedChanged += this.cbNotif_CheckedChanged;
			this.cbNotifIfServerPollFails.Location = new Point(4, 43);
			this.cbNotifIfServerPollFails.Name = "cbNotifIfServerPollFails";
			this.cbNotifIfServerPollFails.Size = new Size(799, 20);
			this.cbNotifIfServerPollFails.TabIndex = 2;
			this.cbNotifIfServerPollFails.Text = "Notify project manager if the server’s attempt to poll the content source fails.";
			this.cbNotifIfServerPollFails.UseVisualStyleBackColor = true;
			this.cbNotifIfServerPollFails.CheckedChanged += this.cbNotif_CheckedChanged;
			this.cbNotifIfReimportSkipped.CheckAlign = ContentAlignment.TopLeft;
			this.cbNotifIfReimportSkipped.Location = new Point(4, 63);
			this.cbNotifIfReimportSkipped.Name = "cbNotifIfReimportSkipped";
			this.cbNotifIfReimportSkipped.Size = new Size(684, 35);
			this.cbNotifIfReimportSkipped.TabIndex = 3;
			this.cbNotifIfReimportSkipped.Text = "Notify project manager if the project is not updated with content changes because the workflow of a changed document is not yet completed";
			this.cbNotifIfReimportSkipped.TextAlign = ContentAlignment.TopLeft;
			this.cbNotifIfReimportSkipped.UseVisualStyleBackColor = true;
			this.cbNotifIfReimportSkipped.CheckedChanged += this.cbNotif_CheckedChanged;
			this.cbNotifIfContentConnectionDeleted.Location = new Point(4, 96);
			this.cbNotifIfContentConnectionDeleted.Name = "cbNotifIfContentConnectionDeleted";
			this.cbNotifIfContentConnectionDeleted.Size = new Size(799, 20);
			this.cbNotifIfContentConnectionDeleted.TabIndex = 4;
			this.cbNotifIfContentConnectionDeleted.Text = "Notify project manager if the content connection is deleted or the project is severed";
			this.cbNotifIfContentConnectionDeleted.UseVisualStyleBackColor = true;
			this.cbNotifIfContentConnectionDeleted.CheckedChanged += this.cbNotif_CheckedChanged;
			this.cbNotifIfExistingContentChanged.Location = new Point(4, 116);
			this.cbNotifIfExistingContentChanged.Name = "cbNotifIfExistingContentChanged";
			this.cbNotifIfExistingContentChanged.Size = new Size(799, 20);
			this.cbNotifIfExistingContentChanged.TabIndex = 5;
			this.cbNotifIfExistingContentChanged.Text = "Notify participants when existing content changes. ";
			this.cbNotifIfExistingContentChanged.UseVisualStyleBackColor = true;
			this.cbNotifIfExistingContentChanged.CheckedChanged += this.cbNotif_CheckedChanged;
			this.cpNotifications.ContentPanel.Controls.Add(this.cbNotifIfExistingContentChanged);
			this.cpNotifications.ContentPanel.Controls.Add(this.cbNotifIfContentConnectionDeleted);
			this.cpNotifications.ContentPanel.Controls.Add(this.cbNotifIfReimportSkipped);
			this.cpNotifications.ContentPanel.Controls.Add(this.cbNotifIfServerPollFails);
			this.cpNotifications.ContentPanel.Controls.Add(this.cbNotifIfUnsuccessfulAutoAssign);
			this.cpNotifications.ContentPanel.Controls.Add(this.cbNotifIfContentAddedChangedOrRemoved);
			this.cpNotifications.ContentPanel.Location = new Point(0, 20);
			this.cpNotifications.ContentPanel.Name = "ContentPanel";
			this.cpNotifications.ContentPanel.Size = new Size(807, 139);
			this.cpNotifications.ContentPanel.TabIndex = 24;
			this.cpNotifications.Expanded = false;
			this.cpNotifications.Location = new Point(0, 438);
			this.cpNotifications.Margin = new Padding(0);
			this.cpNotifications.Name = "cpNotifications";
			this.cpNotifications.PanelTitle = "E-mail notifications";
			this.cpNotifications.Size = new Size(807, 20);
			this.cpNotifications.TabIndex = 2;
			this.cpWorkflow.ContentPanel.Controls.Add(this.cbKeepUserAssignments);
			this.cpWorkflow.ContentPanel.Controls.Add(this.label6);
			this.cpWorkflow.ContentPanel.Controls.Add(this.nudReviewer2Deadline);
			this.cpWorkflow.ContentPanel.Controls.Add(this.label5);
			this.cpWorkflow.ContentPanel.Controls.Add(this.nudReviewer1Deadline);
			this.cpWorkflow.ContentPanel.Controls.Add(this.label4);
			this.cpWorkflow.ContentPanel.Controls.Add(this.nudTranslatorDeadline);
			this.cpWorkflow.ContentPanel.Controls.Add(this.label3);
			this.cpWorkflow.ContentPanel.Controls.Add(this.label2);
			this.cpWorkflow.ContentPanel.Controls.Add(this.label1);
			this.cpWorkflow.ContentPanel.Controls.Add(this.cbReimportChangedDocs);
			this.cpWorkflow.ContentPanel.Controls.Add(this.cbRemoveDeletedFiles);
			this.cpWorkflow.ContentPanel.Controls.Add(this.pnlSkipPhase);
			this.cpWorkflow.ContentPanel.Controls.Add(this.cbSkipTranslationPhase);
			this.cpWorkflow.ContentPanel.Controls.Add(this.lblFirstAcceptDeadlineHours);
			this.cpWorkflow.ContentPanel.Controls.Add(this.nudFirstAcceptDeadline);
			this.cpWorkflow.ContentPanel.Controls.Add(this.lblFirstAcceptDeadline);
			this.cpWorkflow.ContentPanel.Controls.Add(this.rbFirstAcceptAutoAssign);
			this.cpWorkflow.ContentPanel.Controls.Add(this.rbSingleAutoAssign);
			this.cpWorkflow.ContentPanel.Controls.Add(this.rbNoAutoAssign);
			this.cpWorkflow.ContentPanel.Controls.Add(this.lblAutoAssign);
			this.cpWorkflow.ContentPanel.Controls.Add(this.lblEmailAddress);
			this.cpWorkflow.ContentPanel.Controls.Add(this.tbEmailAddress);
			this.cpWorkflow.ContentPanel.Controls.Add(this.cbAutoReimportChangedDocs);
			this.cpWorkflow.ContentPanel.Controls.Add(this.cbAutoReturnToTheSource);
			this.cpWorkflow.ContentPanel.Location = new Point(0, 20);
			this.cpWorkflow.ContentPanel.Name = "ContentPanel";
			this.cpWorkflow.ContentPanel.Size = new Size(807, 398);
			this.cpWorkflow.ContentPanel.TabIndex = 24;
			this.cpWorkflow.Expanded = true;
			this.cpWorkflow.Location = new Point(0, 0);
			this.cpWorkflow.Margin = new Padding(0);
			this.cpWorkflow.Name = "cpWorkflow";
			this.cpWorkflow.PanelTitle = "Workflow";
			this.cpWorkflow.Size = new Size(807, 418);
			this.cpWorkflow.TabIndex = 0;
			this.cbKeepUserAssignments.Location = new Point(4, 84);
			this.cbKeepUserAssignments.Name = "cbKeepUserAssignments";
			this.cbKeepUserAssignments.Size = new Size(799, 20);
			this.cbKeepUserAssignments.TabIndex = 4;
			this.cbKeepUserAssignments.Text = "Keep reimported documents assigned to the same users as before";
			this.cbKeepUserAssignments.UseVisualStyleBackColor = true;
			this.cbKeepUserAssignments.CheckedChanged += this.cbKeepUserAssignments_CheckedChanged;
			this.label6.Location = new Point(288, 337);
			this.label6.Name = "label6";
			this.label6.Size = new Size(184, 20);
			this.label6.TabIndex = 21;
			this.label6.Text = "hours";
			this.nudReviewer2Deadline.Location = new Point(228, 333);
			this.nudReviewer2Deadline.Minimum = new decimal(new int[]
			{
				1,
				0,
				0,
				0
			});
			this.nudReviewer2Deadline.Name = "nudReviewer2Deadline";
			this.nudReviewer2Deadline.Size = new Size(56, 20);
			this.nudReviewer2Deadline.TabIndex = 20;
			this.nudReviewer2Deadline.Value = new decimal(new int[]
			{
				72,
				0,
				0,
				0
			});
			this.nudReviewer2Deadline.ValueChanged += this.nudReviewer2Deadline_ValueChanged;
			this.label5.Location = new Point(288, 314);
			this.label5.Name = "label5";
			this.label5.Size = new Size(184, 20);
			this.label5.TabIndex = 18;
			this.label5.Text = "hours";
			this.nudReviewer1Deadline.Location = new Point(228, 310);
			this.nudReviewer1Deadline.Minimum = new decimal(new int[]
			{
				1,
				0,
				0,
				0
			});
			this.nudReviewer1Deadline.Name = "nudReviewer1Deadline";
			this.nudReviewer1Deadline.Size = new Size(56, 20);
			this.nudReviewer1Deadline.TabIndex = 17;
			this.nudReviewer1Deadline.Value = new decimal(new int[]
			{
				48,
				0,
				0,
				0
			});
			this.nudReviewer1Deadline.ValueChanged += this.nudReviewer1Deadline_ValueChanged;
			this.label4.Location = new Point(288, 291);
			this.label4.Name = "label4";
			this.label4.Size = new Size(184, 20);
			this.label4.TabIndex = 15;
			this.label4.Text = "hours";
			this.nudTranslatorDeadline.Location = new Point(228, 287);
			this.nudTranslatorDeadline.Minimum = new decimal(new int[]
			{
				1,
				0,
				0,
				0
			});
			this.nudTranslatorDeadline.Name = "nudTranslatorDeadline";
			this.nudTranslatorDeadline.Size = new Size(56, 20);
			this.nudTranslatorDeadline.TabIndex = 14;
			this.nudTranslatorDeadline.Value = new decimal(new int[]
			{
				24,
				0,
				0,
				0
			});
			this.nudTranslatorDeadline.ValueChanged += this.nudTranslatorDeadline_ValueChanged;
			this.label3.Location = new Point(44, 335);
			this.label3.Name = "label3";
			this.label3.Size = new Size(184, 20);
			this.label3.TabIndex = 19;
			this.label3.Text = "Review 2 deadline";
			this.label2.Location = new Point(44, 312);
			this.label2.Name = "label2";
			this.label2.Size = new Size(184, 20);
			this.label2.TabIndex = 16;
			this.label2.Text = "Review 1 deadline";
			this.label1.Location = new Point(44, 289);
			this.label1.Name = "label1";
			this.label1.Size = new Size(184, 20);
			this.label1.TabIndex = 13;
			this.label1.Text = "Translation deadline";
			this.cbReimportChangedDocs.Location = new Point(4, 24);
			this.cbReimportChangedDocs.Name = "cbReimportChangedDocs";
			this.cbReimportChangedDocs.Size = new Size(799, 20);
			this.cbReimportChangedDocs.TabIndex = 1;
			this.cbReimportChangedDocs.Text = "Reimport changed files";
			this.cbReimportChangedDocs.UseVisualStyleBackColor = true;
			this.cbReimportChangedDocs.CheckedChanged += this.cbReimportChangedDocs_CheckedChanged;
			this.cbRemoveDeletedFiles.Location = new Point(4, 64);
			this.cbRemoveDeletedFiles.Name = "cbRemoveDeletedFiles";
			this.cbRemoveDeletedFiles.Size = new Size(799, 20);
			this.cbRemoveDeletedFiles.TabIndex = 3;
			this.cbRemoveDeletedFiles.Text = "Remove deleted files from project";
			this.cbRemoveDeletedFiles.UseVisualStyleBackColor = true;
			this.cbRemoveDeletedFiles.CheckedChanged += this.cbRemoveDeletedFiles_CheckedChanged;
			this.pnlSkipPhase.Controls.Add(this.rbOutOfContext);
			this.pnlSkipPhase.Controls.Add(this.cbSkipReviewPhase);
			this.pnlSkipPhase.Controls.Add(this.rbInContext);
			this.pnlSkipPhase.Location = new Point(28, 124);
			this.pnlSkipPhase.Name = "pnlSkipPhase";
			this.pnlSkipPhase.Size = new Size(776, 60);
			this.pnlSkipPhase.TabIndex = 68;
			this.rbOutOfContext.Location = new Point(0, 40);
			this.rbOutOfContext.Name = "rbOutOfContext";
			this.rbOutOfContext.Size = new Size(776, 20);
			this.rbOutOfContext.TabIndex = 2;
			this.rbOutOfContext.Text = "Also for 100%, unambiguous perfect matches";
			this.rbOutOfContext.UseVisualStyleBackColor = true;
			this.cbSkipReviewPhase.Location = new Point(0, 0);
			this.cbSkipReviewPhase.Name = "cbSkipReviewPhase";
			this.cbSkipReviewPhase.Size = new Size(776, 20);
			this.cbSkipReviewPhase.TabIndex = 0;
			this.cbSkipReviewPhase.Text = "Also skip review phase, mark as finished and send back to source";
			this.cbSkipReviewPhase.UseVisualStyleBackColor = true;
			this.cbSkipReviewPhase.CheckedChanged += this.cbSkipReviewPhase_CheckedChanged;
			this.rbInContext.Location = new Point(0, 20);
			this.rbInContext.Name = "rbInContext";
			this.rbInContext.Size = new Size(776, 20);
			this.rbInContext.TabIndex = 1;
			this.rbInContext.Text = "Only for in-context, unambiguous perfect matches";
			this.rbInContext.UseVisualStyleBackColor = true;
			this.rbInContext.CheckedChanged += this.rbInContext_CheckedChanged;
			this.cbSkipTranslationPhase.Location = new Point(4, 104);
			this.cbSkipTranslationPhase.Name = "cbSkipTranslationPhase";
			this.cbSkipTranslationPhase.Size = new Size(799, 20);
			this.cbSkipTranslationPhase.TabIndex = 5;
			this.cbSkipTranslationPhase.Text = "If a document is fully pre-translated with perfect matches, skip translation phase";
			this.cbSkipTranslationPhase.UseVisualStyleBackColor = true;
			this.cbSkipTranslationPhase.CheckedChanged += this.cbSkipTranslationPhase_CheckedChanged;
			this.lblFirstAcceptDeadlineHours.Location = new Point(288, 268);
			this.lblFirstAcceptDeadlineHours.Name = "lblFirstAcceptDeadlineHours";
			this.lblFirstAcceptDeadlineHours.Size = new Size(184, 20);
			this.lblFirstAcceptDeadlineHours.TabIndex = 12;
			this.lblFirstAcceptDeadlineHours.Text = "hours";
			this.nudFirstAcceptDeadline.Enabled = false;
			this.nudFirstAcceptDeadline.Location = new Point(228, 264);
			this.nudFirstAcceptDeadline.Minimum = new decimal(new int[]
			{
				1,
				0,
				0,
				0
			});
			this.nudFirstAcceptDeadline.Name = "nudFirstAcceptDeadline";
			this.nudFirstAcceptDeadline.Size = new Size(56, 20);
			this.nudFirstAcceptDeadline.TabIndex = 11;
			this.nudFirstAcceptDeadline.Value = new decimal(new int[]
			{
				2,
				0,
				0,
				0
			});
			this.nudFirstAcceptDeadline.ValueChanged += this.nudFirstAcceptDeadline_ValueChanged;
			this.lblFirstAcceptDeadline.Location = new Point(44, 268);
			this.lblFirstAcceptDeadline.Name = "lblFirstAcceptDeadline";
			this.lblFirstAcceptDeadline.Size = new Size(184, 20);
			this.lblFirstAcceptDeadline.TabIndex = 10;
			this.lblFirstAcceptDeadline.Text = "FirstAccept deadline";
			this.rbFirstAcceptAutoAssign.Location = new Point(28, 244);
			this.rbFirstAcceptAutoAssign.Name = "rbFirstAcceptAutoAssign";
			this.rbFirstAcceptAutoAssign.Size = new Size(776, 20);
			this.rbFirstAcceptAutoAssign.TabIndex = 9;
			this.rbFirstAcceptAutoAssign.Text = "Put document up for FirstAccept";
			this.rbFirstAcceptAutoAssign.UseVisualStyleBackColor = true;
			this.rbFirstAcceptAutoAssign.CheckedChanged += this.rbAutoAssign_CheckedChanged;
			this.rbSingleAutoAssign.Checked = true;
			this.rbSingleAutoAssign.Location = new Point(28, 224);
			this.rbSingleAutoAssign.Name = "rbSingleAutoAssign";
			this.rbSingleAutoAssign.Size = new Size(776, 20);
			this.rbSingleAutoAssign.TabIndex = 8;
			this.rbSingleAutoAssign.TabStop = true;
			this.rbSingleAutoAssign.Text = "Assign to suitable translator or reviewer if possible";
			this.rbSingleAutoAssign.UseVisualStyleBackColor = true;
			this.rbSingleAutoAssign.CheckedChanged += this.rbAutoAssign_CheckedChanged;
			this.rbNoAutoAssign.Location = new Point(28, 204);
			this.rbNoAutoAssign.Name = "rbNoAutoAssign";
			this.rbNoAutoAssign.Size = new Size(776, 20);
			this.rbNoAutoAssign.TabIndex = 7;
			this.rbNoAutoAssign.Text = "Do not automatically assign new documents";
			this.rbNoAutoAssign.UseVisualStyleBackColor = true;
			this.rbNoAutoAssign.CheckedChanged += this.rbAutoAssign_CheckedChanged;
			this.lblAutoAssign.Location = new Point(4, 188);
			this.lblAutoAssign.Name = "lblAutoAssign";
			this.lblAutoAssign.Size = new Size(800, 20);
			this.lblAutoAssign.TabIndex = 6;
			this.lblAutoAssign.Text = "Auto-assign new documents...";
			this.lblEmailAddress.Location = new Point(4, 372);
			this.lblEmailAddress.Name = "lblEmailAddress";
			this.lblEmailAddress.Size = new Size(437, 20);
			this.lblEmailAddress.TabIndex = 22;
			this.lblEmailAddress.Text = "Client’s e-mail address for word count notifications";
			this.tbEmailAddress.Location = new Point(506, 369);
			this.tbEmailAddress.Name = "tbEmailAddress";
			this.tbEmailAddress.Size = new Size(207, 20);
			this.tbEmailAddress.TabIndex = 23;
			this.tbEmailAddress.TextChanged += this.tbEmailAddress_TextChanged;
			this.cbAutoReimportChangedDocs.Location = new Point(4, 44);
			this.cbAutoReimportChangedDocs.Name = "cbAutoReimportChangedDocs";
			this.cbAutoReimportChangedDocs.Size = new Size(799, 20);
			this.cbAutoReimportChangedDocs.TabIndex = 2;
			this.cbAutoReimportChangedDocs.Text = "The server should reimport a changed document if its workflow in the project is not yet completed";
			this.cbAutoReimportChangedDocs.UseVisualStyleBackColor = true;
			this.cbAutoReimportChangedDocs.CheckedChanged += this.cbAutoReimportChangedDocs_CheckedChanged;
			this.cbAutoReturnToTheSource.Location = new Point(4, 4);
			this.cbAutoReturnToTheSource.Name = "cbAutoReturnToTheSource";
			this.cbAutoReturnToTheSource.Size = new Size(799, 20);
			this.cbAutoReturnToTheSource.TabIndex = 0;
			this.cbAutoReturnToTheSource.Text = "Documents that complete their workflow should be automatically returned to the source";
			this.cbAutoReturnToTheSource.UseVisualStyleBackColor = true;
			this.cbAutoReturnToTheSource.CheckedChanged += this.cbAutoReturnToTheSource_CheckedChanged;
			this.lblUrl.Location = new Point(274, 44);
			this.lblUrl.Name = "lblUrl";
			this.lblUrl.Size = new Size(529, 20);
			this.lblUrl.TabIndex = 5;
			this.lblUrl.Text = "Url";
			this.lblDescription.Location = new Point(274, 24);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new Size(529, 20);
			this.lblDescription.TabIndex = 3;
			this.lblDescription.Text = "Description";
			this.lblName.Location = new Point(274, 4);
			this.lblName.Name = "lblName";
			this.lblName.Size = new Size(529, 20);
			this.lblName.TabIndex = 1;
			this.lblName.Text = "Name";
			this.lblContentProviderUrl.Location = new Point(4, 44);
			this.lblContentProviderUrl.Name = "lblContentProviderUrl";
			this.lblContentProviderUrl.Size = new Size(264, 20);
			this.lblContentProviderUrl.TabIndex = 4;
			this.lblContentProviderUrl.Text = "Url";
			this.lblConnectionDescription.Location = new Point(4, 24);
			this.lblConnectionDescription.Name = "lblConnectionDescription";
			this.lblConnectionDescription.Size = new Size(264, 20);
			this.lblConnectionDescription.TabIndex = 2;
			this.lblConnectionDescription.Text = "Description";
			this.lblConnectionName.Location = new Point(4, 4);
			this.lblConnectionName.Name = "lblConnectionName";
			this.lblConnectionName.Size = new Size(264, 20);
			this.lblConnectionName.TabIndex = 0;
			this.lblConnectionName.Text = "Connection name";
			this.groupBoxMode.Controls.Add(this.cbUseMT);
			this.groupBoxMode.Controls.Add(this.cbOnlyUnambiguousMatches);
			this.groupBoxMode.Controls.Add(this.rbExactMatchWithContext);
			this.groupBoxMode.Controls.Add(this.rbAnyMatch);
			this.groupBoxMode.Controls.Add(this.rbGoodMatch);
			this.groupBoxMode.Controls.Add(this.rbExactMatch);
			this.groupBoxMode.Location = new Point(21, 48);
			this.groupBoxMode.Name = "groupBoxMode";
			this.groupBoxMode.Size = new Size(260, 158);
			this.groupBoxMode.TabIndex = 1;
			this.groupBoxMode.TabStop = false;
			this.groupBoxMode.Text = "Lookup";
			this.cbUseMT.Location = new Point(8, 135);
			this.cbUseMT.Name = "cbUseMT";
			this.cbUseMT.Size = new Size(246, 20);
			this.cbUseMT.TabIndex = 5;
			this.cbUseMT.Text = "Use &machine translation";
			this.cbUseMT.CheckedChanged += this.cbUseMT_CheckedChanged;
			this.cbOnlyUnambiguousMatches.Location = new Point(8, 108);
			this.cbOnlyUnambiguousMatches.Name = "cbOnlyUnambiguousMatches";
			this.cbOnlyUnambiguousMatches.Size = new Size(246, 20);
			this.cbOnlyUnambiguousMatches.TabIndex = 4;
			this.cbOnlyUnambiguousMatches.Text = "Only &unambiguous matches";
			this.cbOnlyUnambiguousMatches.CheckedChanged += this.cbOnlyUnambiguousMatches_CheckedChanged;
			this.rbExactMatchWithContext.Location = new Point(8, 19);
			this.rbExactMatchWithContext.Name = "rbExactMatchWithContext";
			this.rbExactMatchWithContext.Size = new Size(248, 20);
			this.rbExactMatchWithContext.TabIndex = 0;
			this.rbExactMatchWithContext.Text = "Exact match with co&ntext";
			this.rbExactMatchWithContext.CheckedChanged += this.radionButtons_CheckedChanged;
			this.rbAnyMatch.Location = new Point(8, 80);
			this.rbAnyMatch.Name = "rbAnyMatch";
			this.rbAnyMatch.Size = new Size(248, 20);
			this.rbAnyMatch.TabIndex = 3;
			this.rbAnyMatch.Text = "&Any match";
			this.rbAnyMatch.CheckedChanged += this.radionButtons_CheckedChanged;
			this.rbGoodMatch.Checked = true;
			this.rbGoodMatch.Location = new Point(8, 60);
			this.rbGoodMatch.Name = "rbGoodMatch";
			this.rbGoodMatch.Size = new Size(248, 20);
			this.rbGoodMatch.TabIndex = 2;
			this.rbGoodMatch.TabStop = true;
			this.rbGoodMatch.Text = "&Good match";
			this.rbGoodMatch.CheckedChanged += this.radionButtons_CheckedChanged;
			this.rbExactMatch.Location = new Point(8, 40);
			this.rbExactMatch.Name = "rbExactMatch";
			this.rbExactMatch.Size = new Size(248, 20);
			this.rbExactMatch.TabIndex = 1;
			this.rbExactMatch.Text = "&Exact match";
			this.rbExactMatch.CheckedChanged += this.radionButtons_CheckedChanged;
			this.nudPollingFrequency.DecimalPlaces = 1;
			this.nudPollingFrequency.Increment = new decimal(new int[]
			{
				1,
				0,
				0,
				65536
			});
			this.nudPollingFrequency.Location = new Point(274, 68);
			this.nudPollingFrequency.Maximum = new decimal(new int[]
			{
				1000,
				0,
				0,
				0
			});
			this.nudPollingFrequency.Name = "nudPollingFrequency";
			this.nudPollingFrequency.Size = new Size(60, 20);
			this.nudPollingFrequency.TabIndex = 7;
			this.nudPollingFrequency.ValueChanged += this.nudPollingFrequency_ValueChanged;
			this.cbAutoPreTranslation.Location = new Point(4, 24);
			this.cbAutoPreTranslation.Name = "cbAutoPreTranslation";
			this.cbAutoPreTranslation.Size = new Size(799, 20);
			this.cbAutoPreTranslation.TabIndex = 0;
			this.cbAutoPreTranslation.Text = "rentaZo automatically pre-translates newly added documents";
			this.cbAutoPreTranslation.UseVisualStyleBackColor = true;
			this.cbAutoPreTranslation.CheckedChanged += this.cbAutoPreTranslation_CheckedChanged;
			this.lblPollingFreuqency.Location = new Point(4, 68);
			this.lblPollingFreuqency.Name = "lblPollingFreuqency";
			this.lblPollingFreuqency.Size = new Size(264, 20);
			this.lblPollingFreuqency.TabIndex = 6;
			this.lblPollingFreuqency.Text = "Polling frequency (hours)";
			this.collapsiblePanelContainer.Dock = DockStyle.Fill;
			this.collapsiblePanelContainer.Location = new Point(0, 0);
			this.collapsiblePanelContainer.Name = "collapsiblePanelContainer";
			this.collapsiblePanelContainer.Panels.Add(this.cpWorkflow);
			this.collapsiblePanelContainer.Panels.Add(this.cpPreTransXTrans);
			this.collapsiblePanelContainer.Panels.Add(this.cpNotifications);
			this.collapsiblePanelContainer.Panels.Add(this.cpReporting);
			this.collapsiblePanelContainer.Panels.Add(this.cpConnection);
			this.collapsiblePanelContainer.Size = new Size(807, 920);
			this.collapsiblePanelContainer.TabIndex = 55;
			this.cpPreTransXTrans.ContentPanel.Controls.Add(this.cbContextIdBasedXTrans);
			this.cpPreTransXTrans.ContentPanel.Controls.Add(this.cbAutoPreTranslation);
			this.cpPreTransXTrans.ContentPanel.Controls.Add(this.groupBoxMode);
			this.cpPreTransXTrans.ContentPanel.Location = new Point(0, 20);
			this.cpPreTransXTrans.ContentPanel.Name = "ContentPanel";
			this.cpPreTransXTrans.ContentPanel.Size = new Size(807, 210);
			this.cpPreTransXTrans.ContentPanel.TabIndex = 24;
			this.cpPreTransXTrans.Expanded = false;
			this.cpPreTransXTrans.Location = new Point(0, 418);
			this.cpPreTransXTrans.Margin = new Padding(0);
			this.cpPreTransXTrans.Name = "cpPreTransXTrans";
			this.cpPreTransXTrans.PanelTitle = "Pre-translation and X-translation";
			this.cpPreTransXTrans.Size = new Size(807, 20);
			this.cpPreTransXTrans.TabIndex = 1;
			this.cbContextIdBasedXTrans.Location = new Point(4, 4);
			this.cbContextIdBasedXTrans.Name = "cbContextIdBasedXTrans";
			this.cbContextIdBasedXTrans.Size = new Size(799, 20);
			this.cbContextIdBasedXTrans.TabIndex = 2;
			this.cbContextIdBasedXTrans.Text = "X-translate on the basis of context IDs, not text flow";
			this.cbContextIdBasedXTrans.UseVisualStyleBackColor = true;
			this.cbContextIdBasedXTrans.CheckedChanged += this.cbContextIdBasedXTrans_CheckedChanged;
			this.cpConnection.ContentPanel.Controls.Add(this.lblConnectionName);
			this.cpConnection.ContentPanel.Controls.Add(this.lblUrl);
			this.cpConnection.ContentPanel.Controls.Add(this.lblContentProviderUrl);
			this.cpConnection.ContentPanel.Controls.Add(this.lblPollingFreuqency);
			this.cpConnection.ContentPanel.Controls.Add(this.lblConnectionDescription);
			this.cpConnection.ContentPanel.Controls.Add(this.lblDescription);
			this.cpConnection.ContentPanel.Controls.Add(this.lblName);
			this.cpConnection.ContentPanel.Controls.Add(this.nudPollingFrequency);
			this.cpConnection.ContentPanel.Location = new Point(0, 20);
			this.cpConnection.ContentPanel.Name = "ContentPanel";
			this.cpConnection.ContentPanel.Size = new Size(807, 91);
			this.cpConnection.ContentPanel.TabIndex = 24;
			this.cpConnection.Expanded = false;
			this.cpConnection.Location = new Point(0, 478);
			this.cpConnection.Margin = new Padding(0);
			this.cpConnection.Name = "cpConnection";
			this.cpConnection.PanelTitle = "Connection";
			this.cpConnection.Size = new Size(807, 20);
			this.cpConnection.TabIndex = 4;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this.collapsiblePanelContainer);
			base.Name = "SPContentSourceSettingsControl";
			base.Size = new Size(807, 920);
			this.cpReporting.ContentPanel.ResumeLayout(false);
			this.cpReporting.ResumeLayout(false);
			this.cpNotifications.ContentPanel.ResumeLayout(false);
			this.cpNotifications.ResumeLayout(false);
			this.cpWorkflow.ContentPanel.ResumeLayout(false);
			this.cpWorkflow.ContentPanel.PerformLayout();
			this.cpWorkflow.ResumeLayout(false);
			((ISupportInitialize)this.nudReviewer2Deadline).EndInit();
			((ISupportInitialize)this.nudReviewer1Deadline).EndInit();
			((ISupportInitialize)this.nudTranslatorDeadline).EndInit();
			this.pnlSkipPhase.ResumeLayout(false);
			((ISupportInitialize)this.nudFirstAcceptDeadline).EndInit();
			this.groupBoxMode.ResumeLayout(false);
			((ISupportInitialize)this.nudPollingFrequency).EndInit();
			this.collapsiblePanelContainer.ResumeLayout(false);
			this.cpPreTransXTrans.ContentPanel.ResumeLayout(false);
			this.cpPreTransXTrans.ResumeLayout(false);
			this.cpConnection.ContentPanel.ResumeLayout(false);
			this.cpConnection.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Null until the ProjectDocument setter runs; UpdateControls returns early while it is
		/// null.
		/// </summary>
		private ServerProjectDocument document;

		/// <summary>
		/// Cached from the document by the ProjectDocument setter. Every change handler mutates
		/// this object in place, so changes apply immediately to the attached document's connection
		/// info.
		/// </summary>
		private ServerProjectSourceConnectionInfo ccConnectionInfo;

		/// <summary>
		/// Becomes true after the first arrangeControls call and is never reset.
		/// </summary>
		private bool arranged;

		private IContainer components;

		private ContentSourceReportSettingsControl contentSourceReportSettingsControl;

		private CollapsiblePanel cpReporting;

		private CheckBox cbNotifIfContentAddedChangedOrRemoved;

		private CheckBox cbNotifIfUnsuccessfulAutoAssign;

		private CheckBox cbNotifIfServerPollFails;

		private CheckBox cbNotifIfReimportSkipped;

		private CheckBox cbNotifIfContentConnectionDeleted;

		private CheckBox cbNotifIfExistingContentChanged;

		private CollapsiblePanel cpNotifications;

		private CollapsiblePanel cpWorkflow;

		private Label lblUrl;

		private Label lblDescription;

		private Label lblName;

		private Label lblContentProviderUrl;

		private Label lblConnectionDescription;

		private Label lblConnectionName;

		private GroupBox groupBoxMode;

		public CheckBox cbUseMT;

		private CheckBox cbOnlyUnambiguousMatches;

		private RadioButton rbExactMatchWithContext;

		private RadioButton rbAnyMatch;

		private RadioButton rbGoodMatch;

		private RadioButton rbExactMatch;

		private NumericUpDown nudPollingFrequency;

		private Label lblEmailAddress;

		private TextBox tbEmailAddress;

		private CheckBox cbAutoReimportChangedDocs;

		private CheckBox cbAutoReturnToTheSource;

		private CheckBox cbAutoPreTranslation;

		private Label lblPollingFreuqency;

		private CollapsiblePanelContainer collapsiblePanelContainer;

		private CollapsiblePanel cpConnection;

		private CollapsiblePanel cpPreTransXTrans;

		private RadioButton rbSingleAutoAssign;

		private RadioButton rbNoAutoAssign;

		private Label lblAutoAssign;

		private RadioButton rbFirstAcceptAutoAssign;

		private NumericUpDown nudFirstAcceptDeadline;

		private Label lblFirstAcceptDeadline;

		private Label lblFirstAcceptDeadlineHours;

		private CheckBox cbContextIdBasedXTrans;

		private Panel pnlSkipPhase;

		private RadioButton rbOutOfContext;

		private RadioButton rbInContext;

		private CheckBox cbSkipReviewPhase;

		private CheckBox cbSkipTranslationPhase;

		private CheckBox cbRemoveDeletedFiles;

		private CheckBox cbReimportChangedDocs;

		private Label label6;

		private NumericUpDown nudReviewer2Deadline;

		private Label label5;

		private NumericUpDown nudReviewer1Deadline;

		private Label label4;

		private NumericUpDown nudTranslatorDeadline;

		private Label label3;

		private Label label2;

		private Label label1;

		private CheckBox cbKeepUserAssignments;

		/// <summary>
		/// True by default; it is false only for the duration of UpdateControls, which suppresses
		/// change marking while the controls are being loaded.
		/// </summary>
		private bool isUserChange = true;
	}
}
