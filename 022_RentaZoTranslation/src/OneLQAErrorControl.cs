/*
 * Shows one LQA error of a translation document row as a compact strip: a
 * category/subcategory/severity label, the original-to-corrected text, one label per comment, and
 * accept, view/edit and delete buttons. The host builds it with a refresh callback, then calls
 * SetDisplayData with the document, row index and error. doSetDisplayData fills the texts and
 * comment labels, and doLayout places everything from right to left and fits the control's height
 * to its content. The accept and delete handlers change the error through the document and then
 * call the host callback so it can rebuild its view. Hovering any part highlights the strip and
 * shows the button images.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.MTInterfaces;
using RentaZo.Utils.Gui;
using System.Collections.Generic;
using RentaZo.Controls.FancyControls;
using RentaZo.Common;
using Bridarix.Utils;
using Bridarix.Utils.Delegates;
using DesignHelper = RentaZo.Common.DesignHelper;
using AppDefines = RentaZo.Common.AppDefines;

namespace RentaZo.Translation
{
	[NonLocalized]
	class OneLQAErrorControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Shared by all instances; only HeaderBgColor is read, as the hover background.
		/// </summary>
		static readonly MainTabColorScheme mts = new MainTabColorScheme();

		/// <summary>
		/// These static images are shared by every instance and shown only while hovering;
		/// loadImages fetches again any that came back null.
		/// </summary>
		private static System.Drawing.Image imgAccept = RentaZo.Controls.ImageProviderProxy.GetImage(RentaZo.Controls.ImageName.acceptToRound);
		private static System.Drawing.Image imgDispute = RentaZo.Controls.ImageProviderProxy.GetImage(RentaZo.Controls.ImageName.viewToRound);
		private static System.Drawing.Image imgDelete = RentaZo.Controls.ImageProviderProxy.GetImage(RentaZo.Controls.ImageName.deleteToRound);

		/// <summary>
		/// Called after accept or delete so the host can refresh its list; the constructor asserts
		/// it is non-null.
		/// </summary>
		SimpleDelegate hostUpdateView;
		TranslationDocument tdoc;
		int rowIX;
		RentaZo.CoreStructures.LQAErrorInfo ei;
		/// <summary>
		/// Labels made on demand, one per comment, and reused by index across SetDisplayData calls;
		/// surplus labels are removed and disposed.
		/// </summary>
		List<System.Windows.Forms.Label> commentLabels = new List<Label>();

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lblErrorType;
		private RentaZo.Controls.FancyControls.ImageButton btnDelete;
		private RentaZo.Controls.FancyControls.ImageButton btnViewDispute;
		private RentaZo.Controls.FancyControls.ImageButton btnCorrect;
		private System.Windows.Forms.Label lblComm1;
		private System.Windows.Forms.Label lblComm2;
		private System.Windows.Forms.Label lblSegmentText;


		#region Contruction
		public OneLQAErrorControl(SimpleDelegate hostUpdateView)
		{
			this.InitializeComponent();

			// In the designer, stop here so the placeholder labels stay and no runtime handlers or
			// resources are attached.
			if (DesignHelper.IsDesigning()) return;

			this.hostUpdateView = hostUpdateView;
			System.Diagnostics.Debug.Assert(hostUpdateView != null);

			// lblComm1 and lblComm2 are only layout placeholders; at runtime comments are shown
			// through commentLabels, so these are removed, disposed and nulled.
			this.Controls.Remove(this.lblComm1);
			this.lblComm1.Dispose();
			this.lblComm1 = null;
			this.Controls.Remove(this.lblComm2);
			this.lblComm2.Dispose();
			this.lblComm2 = null;

			this.btnCorrect.TooltipText = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("ReviewPane.LQA.AcceptApply");
			this.btnDelete.TooltipText = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("ReviewPane.LQA.DeleteReject");
			this.btnViewDispute.TooltipText = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("ReviewPane.LQA.View");

			loadImages();

			this.BackColor = Color.Transparent;
			this.doLayout();

			this.btnDelete.Click += new EventHandler(btnDelete_Click);
			this.btnViewDispute.Click += new EventHandler(btnViewDispute_Click);
			this.btnCorrect.Click += new EventHandler(btnCorrect_Click);

			// Every child feeds the same enter/leave handlers, so moving between children keeps
			// the strip highlighted; onMouseLeave decides by cursor position, not by which child
			// was left.
			lblErrorType.MouseLeave += new EventHandler(onMouseLeave);
			lblErrorType.MouseEnter += new EventHandler(onMouseEnter);
			lblSegmentText.MouseLeave += new EventHandler(onMouseLeave);
			lblSegmentText.MouseEnter += new EventHandler(onMouseEnter);
			
			this.btnDelete.MouseLeave += new EventHandler(onMouseLeave);
			this.btnDelete.MouseEnter += new EventHandler(onMouseEnter);
			this.btnViewDispute.MouseLeave += new EventHandler(onMouseLeave);
			this.btnViewDispute.MouseEnter += new EventHandler(onMouseEnter);
			this.btnCorrect.MouseLeave += new EventHandler(onMouseLeave);
			this.btnCorrect.MouseEnter += new EventHandler(onMouseEnter);
			
			this.MouseLeave += new EventHandler(onMouseLeave);
			this.MouseEnter += new EventHandler(onMouseEnter);

			lblErrorType.Click += new EventHandler(onCtrlClick);
			lblSegmentText.Click += new EventHandler(onCtrlClick);

			this.Click += new EventHandler(onCtrlClick);
		}


		/// <summary>
		/// Sets the text displayed in this control
		/// </summary>
		public void SetDisplayData(TranslationDocument tdoc, int rowIX, RentaZo.CoreStructures.LQAErrorInfo ei)
		{
			// The stored document, row and error are read later by doLayout's role check and by
			// the button handlers, so this must run before any button can be clicked.
			this.tdoc = tdoc;
			this.rowIX = rowIX;
			this.ei = ei;

			doSetDisplayData();
		}


		#endregion

		#region ReactToResize
		protected override void OnLoad(EventArgs e)
		{
			doLayout();
			base.OnLoad(e);
		}
		
		protected override void OnSizeChanged(EventArgs e)
		{
			// blockSizeChanged is set while doLayout assigns Height itself, so that change does
			// not start doLayout again.
			if (blockSizeChanged)
				return;

			this.doLayout();
			base.OnSizeChanged(e);
		}
		#endregion

		#region Control layout and element show/hide

		private void doSetDisplayData()
		{
			// The label text is built from names resolved through the document's LQA model; an
			// index of -1 skips that part. For example, category C, subcategory -1, severity S
			// gives "C/S |  ".
			RentaZo.CoreStructures.LQAErrorInfoGUIAccessor gui = new RentaZo.CoreStructures.LQAErrorInfoGUIAccessor(this.tdoc.Accessor.DocumentLQAModel, ei);
			string typeAndSeverity = gui.CategoryName;
			if (ei.SubCategoryIdx != -1)
				typeAndSeverity += "/" + gui.SubCategoryName;
			if (ei.SeverityIdx != -1)
				typeAndSeverity += "/" + gui.SeverityName;
			typeAndSeverity += " |  ";

			// The result is the original text, the arrow plus the corrected text, or both as
			// "original → corrected". It stays empty when both are null or have empty plain text.
			string segmentText = "";
			if (ei.OriginalText != null && ei.OriginalText.FinalView.PlainText != "")
				segmentText = ei.OriginalText.FinalView.PlainText;
			if (ei.CorrectedText != null && ei.CorrectedText.FinalView.PlainText != "")
			{
				segmentText += " \u2192 ";	// →
				segmentText += ei.CorrectedText.FinalView.PlainText;
			}
			this.lblSegmentText.Text = segmentText;
			this.lblErrorType.Text = typeAndSeverity;

			int ix = 0;
			int top = this.lblSegmentText.Bottom;
			foreach (RentaZo.CoreStructures.LQACommentItem lcm in this.ei.Comments)
			{
				Label comment = null;			
				// A new label is created only when there are more comments than existing labels;
				// it gets the same hover and click handlers as the fixed children.
				if (ix >= commentLabels.Count)
				{
					comment = new Label();
					comment.AutoEllipsis = true;
					comment.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
					comment.ForeColor = Color.FromArgb(64, 64, 64);
					comment.Name = "lblCommX" + (ix + 1).ToString();
					comment.MouseLeave += new EventHandler(onMouseLeave);
					comment.MouseEnter += new EventHandler(onMouseEnter);
					comment.Click += new EventHandler(onCtrlClick);

					commentLabels.Add(comment);
					this.Controls.Add(comment);
				}
				else
					comment = commentLabels[ix];

				comment.Text = formatCommentText(lcm);
				// These positions are provisional; doLayout below places the labels again from
				// lblErrorType's bottom and height.
				comment.Location = new Point(this.lblSegmentText.Height, top);
				int hh = 18;
				comment.Size = new Size(this.Width - comment.Left, hh);
				top += hh;
				++ix;
			}
			// Surplus labels are collected first, because removing them while walking by index
			// would shift the remaining entries. Each font is disposed after its label, since
			// every new label was given its own Font.
			List<Label> delCommentLabels = new List<Label>();
			for ( ; ix < commentLabels.Count; ++ix)
				delCommentLabels.Add(commentLabels[ix]);

			foreach (Label lblDel in delCommentLabels)
			{
				this.Controls.Remove(lblDel);
				this.commentLabels.Remove(lblDel);
				Font fntDel = lblDel.Font;
				lblDel.Dispose();
				fntDel.Dispose();
			}

			this.doLayout();
		}


		/// <summary>
		/// Builds "[creator | date time] text", with the UTC creation time converted to local time
		/// and shown in the current culture's short date and time formats.
		/// </summary>
		string formatCommentText(RentaZo.CoreStructures.LQACommentItem cmi)
		{
			System.Text.StringBuilder res = new System.Text.StringBuilder();
			res.Append('[');
			res.Append(cmi.Creator);
			res.Append(" | ");
			DateTime dt = cmi.CreationTimeUTC.AsLocalDateTime();
			res.Append(dt.ToShortDateString());
			res.Append(' ');
			res.Append(dt.ToShortTimeString());
			res.Append("] ");
			res.Append(cmi.CommentText);
			return res.ToString();
		}


		bool blockSizeChanged = false;
		/// <summary>
		/// Buttons are placed leftwards from the right edge. For example, with width 516, 24-pixel
		/// buttons and a non-translator role, delete goes at 492, view at 468 and accept at 444.
		/// For the Translator role, and before SetDisplayData while tdoc is null, delete is hidden
		/// and the others move right.
		/// </summary>
		void doLayout()
		{
			int left = this.Width;

			bool isTranslator = true;
			if (this.tdoc != null)
				isTranslator = this.tdoc.Accessor.UserRoleForConfirmation(this.rowIX) == RentaZo.CoreStructures.DocumentAssignmentRoles.Translator;
			if (!isTranslator)
			{
				left -= btnDelete.Width;
				btnDelete.Left = left;
				btnDelete.Visible = true;
			}
			else
				btnDelete.Visible = false;

			left -= btnViewDispute.Width;
			btnViewDispute.Left = left;

			left -= btnCorrect.Width;
			btnCorrect.Left = left;

			lblErrorType.Left = 0;
			// The error type label takes its preferred width, capped at the accept button's left
			// edge; the segment text fills the gap between them.
			int width = lblErrorType.PreferredWidth;
			if (width > btnCorrect.Left)
				width = btnCorrect.Left;
			lblErrorType.Width = width;

			lblSegmentText.Left = width;
			// Segment text shows only when non-empty and the gap is at least three label heights,
			// e.g. 54 pixels for an 18-pixel label.
			if (lblSegmentText.Text != "" && btnCorrect.Left - width >= lblSegmentText.Height * 3)
			{
				lblSegmentText.Visible = true;
				lblSegmentText.Width = btnCorrect.Left - width;
			}
			else
				lblSegmentText.Visible = false;

			// Comments stack below the error type label. The control's height becomes the bottom
			// of the last comment, or lblErrorType.Bottom when there are none.
			int top = lblErrorType.Bottom;
			foreach (Label lbl in commentLabels)
			{
				lbl.Location = new Point(lblErrorType.Height, top);
				lbl.Width = this.Width - lbl.Left;
				top += lbl.Height;
			}

			if (this.Height != top)
			{
                blockSizeChanged = true;
				this.Height = top;
				blockSizeChanged = false;
			}
		}
		#endregion

		#region Mouse-over handlers
		void onCtrlClick(object sender, EventArgs e)
		{
			this.Focus();
		}


		/// <summary>
		/// Highlights the strip and gives each button its image.
		/// </summary>
		void onMouseEnter(object sender, EventArgs e)
		{
			BackColor = mts.HeaderBgColor;
			btnDelete.ImageActiveBase = OneLQAErrorControl.imgDelete;
			btnViewDispute.ImageActiveBase = OneLQAErrorControl.imgDispute;
			btnCorrect.ImageActiveBase = OneLQAErrorControl.imgAccept;

			// An event from a child is passed on to this control's own MouseEnter subscribers.
			// That raised event calls this handler again with sender == this, which stops the
			// forwarding.
			if (sender != this)
				this.OnMouseEnter(e);
		}

		void onMouseLeave(object sender, EventArgs e)
		{
			// The parent is needed to turn Location into screen coordinates; without one, nothing
			// changes.
			if (this.Parent == null)
				return;

			bool containsCursor = false;
			Point mousePos = this.Parent.PointToScreen(this.Location);
			Rectangle allowedRect = new Rectangle(mousePos, new Size(this.Bounds.Width, this.Bounds.Height));
			// Leaving one child for another also raises MouseLeave, so the highlight is kept while
			// the cursor is still inside the control's screen rectangle.
			if (allowedRect.Contains(Cursor.Position))
				containsCursor = true;

			if (containsCursor)
				return;

			BackColor = Color.Transparent;
			btnDelete.ImageActiveBase = null;
			btnViewDispute.ImageActiveBase = null;
			btnCorrect.ImageActiveBase = null;

			if (sender != this)
				this.OnMouseLeave(e);
		}
		#endregion

		/// <summary>
		/// Fetches again any shared image that is still null.
		/// </summary>
		private void loadImages()
		{
			if (imgAccept == null)
				imgAccept = RentaZo.Controls.ImageProviderProxy.GetImage(RentaZo.Controls.ImageName.acceptToRound);

			if (imgDispute == null)
				imgDispute = RentaZo.Controls.ImageProviderProxy.GetImage(RentaZo.Controls.ImageName.viewToRound);

			if (imgDelete == null)
				imgDelete = RentaZo.Controls.ImageProviderProxy.GetImage(RentaZo.Controls.ImageName.deleteToRound);
		}


		#region Handlers
		/// <summary>
		/// Asks the document to accept the error. When it reports the error as not applicable, a
		/// warning is shown with the original and corrected texts (empty when null) formatted into
		/// the message. The host is refreshed in both cases.
		/// </summary>
		void btnCorrect_Click(object sender, EventArgs e)
		{
			bool isApplicable = true;
			this.tdoc.AcceptLQAError(this.rowIX, this.ei.ErrorID, false, out isApplicable);
			if (!isApplicable)
			{
				string errMsg = RentaZoResourceManager.Instance.GetString("TranslationControl.LQA.RangeNotValid");
				errMsg = string.Format(errMsg, this.ei.OriginalText != null ? this.ei.OriginalText.FinalView.PlainText : "", this.ei.CorrectedText != null ? this.ei.CorrectedText.FinalView.PlainText : "");
				MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(ThreadParentFormHelper.CurrentThreadsParentForm,
					errMsg, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			hostUpdateView.Invoke();

			// Called with sender this, so only the highlight is cleared, and only if the cursor
			// has left the bounds; focus then returns to the control.
			onMouseLeave(this, null);
			this.onCtrlClick(sender, e);
		}

		void btnViewDispute_Click(object sender, EventArgs e)
		{
			// Collects the row's non-null errors. selectedIX is the position of this error's
			// ErrorID in that filtered list, or -1. For example, errors [A, null, B] with this
			// error B give selectedIX 1.
			List < RentaZo.CoreStructures.LQAErrorInfo > allErrs = new List<RentaZo.CoreStructures.LQAErrorInfo>();
			int selectedIX = -1;
			int allErrsIX = 0;
			foreach (RentaZo.CoreStructures.LQAErrorInfo eiLocal in this.tdoc.Accessor[this.rowIX].Decoration.LQAErrors)
			{
				if (eiLocal == null)
					continue;
				allErrs.Add(eiLocal);
				if (eiLocal.ErrorID == this.ei.ErrorID)
					selectedIX = allErrsIX;
				++allErrsIX;
			}

			using (LQAErrorDefinitionForm f = new LQAErrorDefinitionForm(tdoc, this.rowIX, allErrs, selectedIX, this.tdoc.Accessor.ProjectContext.UserName))
			{
				// Only OK replaces the error, with one built from the form's controls; the form is
				// disposed either way.
				if (f.ShowDialog(DisplayModeForErrorDefinitionForm.ViewEditMode) == DialogResult.OK)
				{
					this.tdoc.ReplaceLQAError(this.rowIX, f.CreateLQAErrorInfoFromControls());
				}
			}

			onMouseLeave(this, null);
			this.onCtrlClick(sender, e);
		}

		void btnDelete_Click(object sender, EventArgs e)
		{
			// A false return from DeleteLQAError shows the same warning message as accept. The
			// host is then refreshed regardless.
			if (!this.tdoc.DeleteLQAError(this.rowIX, this.ei.ErrorID))
			{
				string errMsg = RentaZoResourceManager.Instance.GetString("TranslationControl.LQA.RangeNotValid");
				errMsg = string.Format(errMsg, this.ei.OriginalText != null ? this.ei.OriginalText.FinalView.PlainText : "", this.ei.CorrectedText != null ? this.ei.CorrectedText.FinalView.PlainText : "");
				MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(ThreadParentFormHelper.CurrentThreadsParentForm,
					errMsg, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			hostUpdateView.Invoke();

			onMouseLeave(this, null);
			this.onCtrlClick(sender, e);
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Disposes the designer's components container. Child controls, including the runtime
		/// comment labels, are disposed by the base Control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. The sample texts are placeholders that SetDisplayData overwrites, and
		/// the two comment labels are removed at runtime.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblErrorType = new System.Windows.Forms.Label();
			this.lblComm1 = new System.Windows.Forms.Label();
			this.lblComm2 = new System.Windows.Forms.Label();
			this.lblSegmentText = new System.Windows.Forms.Label();
			this.btnCorrect = new RentaZo.Controls.FancyControls.ImageButton();
			this.btnViewDispute = new RentaZo.Controls.FancyControls.ImageButton();
			this.btnDelete = new RentaZo.Controls.FancyControls.ImageButton();
			this.SuspendLayout();
			// 
			// lblErrorType
			// 
			this.lblErrorType.AutoEllipsis = true;
			this.lblErrorType.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblErrorType.Location = new System.Drawing.Point(0, 2);
			this.lblErrorType.Name = "lblErrorType";
			this.lblErrorType.Size = new System.Drawing.Size(144, 18);
			this.lblErrorType.TabIndex = 1;
			this.lblErrorType.Text = "Accuracy/Addition/Minor | ";
			// 
			// lblComm1
			// 
			this.lblComm1.AutoEllipsis = true;
			this.lblComm1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblComm1.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.lblComm1.Location = new System.Drawing.Point(20, 20);
			this.lblComm1.Name = "lblComm1";
			this.lblComm1.Size = new System.Drawing.Size(496, 18);
			this.lblComm1.TabIndex = 7;
			this.lblComm1.Text = "[reviewer | 4/12/2013 9:29 PM] yes sorry";
			// 
			// lblComm2
			// 
			this.lblComm2.AutoEllipsis = true;
			this.lblComm2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblComm2.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.lblComm2.Location = new System.Drawing.Point(20, 38);
			this.lblComm2.Name = "lblComm2";
			this.lblComm2.Size = new System.Drawing.Size(496, 18);
			this.lblComm2.TabIndex = 8;
			this.lblComm2.Text = "[jane doe | 4/13/2013 11:05 AM] word from the wrong language. have more coffee?";
			// 
			// lblSegmentText
			// 
			this.lblSegmentText.AutoEllipsis = true;
			this.lblSegmentText.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblSegmentText.Location = new System.Drawing.Point(144, 2);
			this.lblSegmentText.Name = "lblSegmentText";
			this.lblSegmentText.Size = new System.Drawing.Size(300, 18);
			this.lblSegmentText.TabIndex = 9;
			this.lblSegmentText.Text = "flamboyant barricade anger";
			// 
			// btnCorrect
			// 
			this.btnCorrect.BackColor = System.Drawing.Color.Transparent;
			this.btnCorrect.DisabledTooltipText = "";
			this.btnCorrect.ImageActiveBase = null;
			this.btnCorrect.ImageActiveHover = null;
			this.btnCorrect.ImageInactive = null;
			this.btnCorrect.ImagePressed = null;
			this.btnCorrect.Location = new System.Drawing.Point(444, 0);
			this.btnCorrect.Name = "btnCorrect";
			this.btnCorrect.ShowDifferentDisabledTooltip = false;
			this.btnCorrect.ShowLinkCursor = true;
			this.btnCorrect.Size = new System.Drawing.Size(24, 20);
			this.btnCorrect.SmoothEnabled = true;
			this.btnCorrect.TabIndex = 6;
			this.btnCorrect.TooltipText = "";
			// 
			// btnViewDispute
			// 
			this.btnViewDispute.BackColor = System.Drawing.Color.Transparent;
			this.btnViewDispute.DisabledTooltipText = "";
			this.btnViewDispute.ImageActiveBase = null;
			this.btnViewDispute.ImageActiveHover = null;
			this.btnViewDispute.ImageInactive = null;
			this.btnViewDispute.ImagePressed = null;
			this.btnViewDispute.Location = new System.Drawing.Point(468, 0);
			this.btnViewDispute.Name = "btnViewDispute";
			this.btnViewDispute.ShowDifferentDisabledTooltip = false;
			this.btnViewDispute.ShowLinkCursor = true;
			this.btnViewDispute.Size = new System.Drawing.Size(24, 20);
			this.btnViewDispute.SmoothEnabled = true;
			this.btnViewDispute.TabIndex = 5;
			this.btnViewDispute.TooltipText = "";
			// 
			// btnDelete
			// 
			this.btnDelete.BackColor = System.Drawing.Color.Transparent;
			this.btnDelete.DisabledTooltipText = "";
			this.btnDelete.ImageActiveBase = null;
			this.btnDelete.ImageActiveHover = null;
			this.btnDelete.ImageInactive = null;
			this.btnDelete.ImagePressed = null;
			this.btnDelete.Location = new System.Drawing.Point(492, 0);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.ShowDifferentDisabledTooltip = false;
			this.btnDelete.ShowLinkCursor = true;
			this.btnDelete.Size = new System.Drawing.Size(24, 20);
			this.btnDelete.SmoothEnabled = true;
			this.btnDelete.TabIndex = 4;
			this.btnDelete.TooltipText = "";
			// 
			// OneLQAErrorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.AliceBlue;
			this.Controls.Add(this.lblSegmentText);
			this.Controls.Add(this.lblComm2);
			this.Controls.Add(this.lblComm1);
			this.Controls.Add(this.btnCorrect);
			this.Controls.Add(this.btnViewDispute);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.lblErrorType);
			this.Name = "OneLQAErrorControl";
			this.Size = new System.Drawing.Size(516, 56);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
