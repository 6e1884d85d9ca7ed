using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Project.Dialogs.StartupWizard;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project.Dialogs
{
	/// <summary>
	/// The startup wizard (Help > Startup wizard): the StWiz* pages one after the other under a
	/// StWizHeaderControl. Each page saves its own settings when the user moves on (Next calls
	/// OnNext, then FinalSave; a false from either keeps the page), and tells how many pages the
	/// move skips (StepsToNextPage, StepsToPrevPage). A page may also move the wizard itself
	/// (JumpToNext, JumpToPrev) and switch the buttons (NextEnabled, PrevEnabled, FinishEnabled,
	/// announced by DataChanged). Cancel undoes the pages the user has seen, last first, where a page
	/// can be undone (IsUndoPossible): Undo restores the page's starting choice and FinalSave writes
	/// it back (a page may apply a choice at once, as the plug-in pages do).
	/// </summary>
	public class StartupWizardForm : Form
	{
		private readonly List<StWizBaseControl> pages = new List<StWizBaseControl>();
		/// <summary>The pages the user has seen, in the order first shown, for Cancel to undo.</summary>
		private readonly List<StWizBaseControl> visitedPages = new List<StWizBaseControl>();
		private int currentIndex = -1;

		private IContainer components;
		private StWizHeaderControl headerControl;
		private Panel pnlPage;
		private Button btnBack;
		private Button btnNext;
		private Button btnFinish;
		private Button btnCancel;

		public StartupWizardForm()
		{
			this.InitializeComponent();
			// In the designer the form shows no pages.
			if (DesignHelper.IsDesigning())
			{
				return;
			}
			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			this.Text = RentaZoResourceManager.Instance.GetString("StartupWizard.Caption");
			this.headerControl.PageTitle = RentaZoResourceManager.Instance.GetString("StartupWizard.Title");

			// The language terminal page sends the user to the account page (one step) or past it
			// (two), and the goodbye page goes back past the account page.
			this.addPage(new StWizLocationsControl());
			this.addPage(new StWizAppearanceControl());
			this.addPage(new StWizLayoutControl());
			this.addPage(new StWizTermPluginControl());
			this.addPage(new StWizMTControl());
			this.addPage(new StWizIgnoreListControl());
			this.addPage(new StWizLTControl());
			this.addPage(new StWizLTAccountControl());
			this.addPage(new StWizGoodbyeControl());

			this.showPage(0);
		}

		private StWizBaseControl CurrentPage
		{
			get { return this.currentIndex < 0 ? null : this.pages[this.currentIndex]; }
		}

		private void addPage(StWizBaseControl page)
		{
			page.Dock = DockStyle.Fill;
			page.Visible = false;
			page.DataChanged += this.page_DataChanged;
			page.JumpToNext += this.page_JumpToNext;
			page.JumpToPrev += this.page_JumpToPrev;
			this.pages.Add(page);
			this.pnlPage.Controls.Add(page);
		}

		/// <summary>
		/// Shows the page at the index (kept within the pages) and sets the header and buttons for it.
		/// </summary>
		private void showPage(int index)
		{
			index = Math.Max(0, Math.Min(this.pages.Count - 1, index));
			StWizBaseControl previous = this.CurrentPage;
			this.currentIndex = index;
			StWizBaseControl page = this.CurrentPage;
			if (previous != null && previous != page)
			{
				previous.Visible = false;
			}
			page.Visible = true;
			page.Focus();
			if (!this.visitedPages.Contains(page))
			{
				this.visitedPages.Add(page);
			}

			this.headerControl.PageMessage1 = string.Format(RentaZoResourceManager.Instance.GetString("StartupWizard.Step") ?? "{0} / {1}", index + 1, this.pages.Count);
			this.updateButtons();
		}

		private void updateButtons()
		{
			StWizBaseControl page = this.CurrentPage;
			bool isLast = this.currentIndex == this.pages.Count - 1;
			this.btnBack.Enabled = this.currentIndex > 0 && page.PrevEnabled;
			this.btnNext.Enabled = !isLast && page.NextEnabled;
			this.btnFinish.Enabled = page.FinishEnabled;
			this.AcceptButton = isLast ? this.btnFinish : this.btnNext;
		}

		/// <summary>
		/// Leaves the current page forward: the page checks and saves its settings first.
		/// </summary>
		private bool saveCurrentPage()
		{
			StWizBaseControl page = this.CurrentPage;
			return page.OnNext() && page.FinalSave();
		}

		private void moveNext()
		{
			if (this.currentIndex >= this.pages.Count - 1 || !this.saveCurrentPage())
			{
				return;
			}
			// The page's step count is read after FinalSave, which may change it.
			this.showPage(this.currentIndex + Math.Max(1, this.CurrentPage.StepsToNextPage));
		}

		private void moveBack()
		{
			if (this.currentIndex <= 0 || !this.CurrentPage.OnBack())
			{
				return;
			}
			this.showPage(this.currentIndex - Math.Max(1, this.CurrentPage.StepsToPrevPage));
		}

		private void btnNext_Click(object sender, EventArgs e)
		{
			this.moveNext();
		}

		private void btnBack_Click(object sender, EventArgs e)
		{
			this.moveBack();
		}

		/// <summary>
		/// Finish saves the page shown; the pages left forward have saved themselves already.
		/// </summary>
		private void btnFinish_Click(object sender, EventArgs e)
		{
			if (!this.saveCurrentPage())
			{
				return;
			}
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Closing without Finish undoes the pages seen that can be undone, last seen first. The
		/// pages' own moves are detached first, so an undo does not move the closing wizard.
		/// </summary>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			foreach (StWizBaseControl page in this.pages)
			{
				page.DataChanged -= this.page_DataChanged;
				page.JumpToNext -= this.page_JumpToNext;
				page.JumpToPrev -= this.page_JumpToPrev;
			}
			if (this.DialogResult != DialogResult.OK)
			{
				for (int i = this.visitedPages.Count - 1; i >= 0; i--)
				{
					StWizBaseControl page = this.visitedPages[i];
					if (page.IsUndoPossible)
					{
						page.Undo();
						page.FinalSave();
					}
				}
			}
			base.OnFormClosed(e);
		}

		private void page_DataChanged(StWizBaseControl control)
		{
			if (control == this.CurrentPage)
			{
				this.updateButtons();
			}
		}

		/// <summary>
		/// A page moves on by itself (for example after a successful login): it is saved as with Next.
		/// </summary>
		private void page_JumpToNext(StWizBaseControl control)
		{
			if (control == this.CurrentPage)
			{
				this.moveNext();
			}
		}

		private void page_JumpToPrev(StWizBaseControl control)
		{
			if (control == this.CurrentPage && this.currentIndex > 0)
			{
				this.showPage(this.currentIndex - 1);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.headerControl = new StWizHeaderControl();
			this.pnlPage = new Panel();
			this.btnBack = new Button();
			this.btnNext = new Button();
			this.btnFinish = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			//
			// headerControl
			//
			this.headerControl.Dock = DockStyle.Top;
			this.headerControl.Location = new Point(0, 0);
			this.headerControl.Name = "headerControl";
			this.headerControl.Size = new Size(716, 80);
			this.headerControl.TabIndex = 0;
			//
			// pnlPage
			//
			this.pnlPage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.pnlPage.Location = new Point(0, 80);
			this.pnlPage.Name = "pnlPage";
			this.pnlPage.Size = new Size(716, 420);
			this.pnlPage.TabIndex = 1;
			//
			// buttons
			//
			this.btnBack.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnBack.Location = new Point(388, 510);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new Size(75, 23);
			this.btnBack.TabIndex = 2;
			this.btnBack.Text = "< &Back";
			this.btnBack.UseVisualStyleBackColor = true;
			this.btnBack.Click += new EventHandler(this.btnBack_Click);
			this.btnNext.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnNext.Location = new Point(469, 510);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new Size(75, 23);
			this.btnNext.TabIndex = 3;
			this.btnNext.Text = "&Next >";
			this.btnNext.UseVisualStyleBackColor = true;
			this.btnNext.Click += new EventHandler(this.btnNext_Click);
			this.btnFinish.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnFinish.Location = new Point(550, 510);
			this.btnFinish.Name = "btnFinish";
			this.btnFinish.Size = new Size(75, 23);
			this.btnFinish.TabIndex = 4;
			this.btnFinish.Text = "&Finish";
			this.btnFinish.UseVisualStyleBackColor = true;
			this.btnFinish.Click += new EventHandler(this.btnFinish_Click);
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(631, 510);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			//
			// StartupWizardForm
			//
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(716, 543);
			this.Controls.Add(this.headerControl);
			this.Controls.Add(this.pnlPage);
			this.Controls.Add(this.btnBack);
			this.Controls.Add(this.btnNext);
			this.Controls.Add(this.btnFinish);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "StartupWizardForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Startup wizard";
			this.ResumeLayout(false);
		}
	}
}
