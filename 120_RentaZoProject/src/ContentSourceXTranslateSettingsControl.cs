/*
 * A WinForms user control that mirrors a ContentSourceXTransOptions object in two radio groups and
 * two checkboxes. SetOptions pushes the object's values onto the controls with isUserChange
 * cleared, so the CheckedChanged handlers fired by those assignments neither write back nor raise
 * SettingsChanged. After that, each user toggle runs storeChanges, which rebuilds the source
 * filter, insert-empty flag, final state and auto-lock from the control states, and then raises
 * SettingsChanged. The options object is held by reference and changed in place, so SetOptions has
 * to run before the user can edit anything.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Utils.Gui;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Common;

namespace RentaZo.Project
{
	/// <summary>
	/// Summary description for ContentSourceXTranslateSettingsControl.
	/// </summary>
	public class ContentSourceXTranslateSettingsControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// The caller's own options instance; storeChanges writes into it directly, so the caller
		/// sees edits without any getter.
		/// </summary>
		private ContentSourceXTransOptions options;

		private System.ComponentModel.IContainer components;
		CheckBox chk_AutoLock;
		GroupBox gbScope;
		CheckBox chk_InsertEmpty;
		RadioButton rb_AllTranslations;
		RadioButton rb_ProofreadOrConfirmed;
		RadioButton rb_ProofreadOnly;
		RadioButton rb_newStatusProofread;
		RadioButton rb_newStatusR1Confirmed;
		RadioButton rb_newStatusConfirmed;
		RadioButton rb_newStatusPretranslated;
		RadioButton rb_NewStatusSameAsBefore;
		GroupBox groupBox1;

		/// <summary>
		/// Starts true; SetOptions holds it false while it assigns controls, so programmatic
		/// changes are not treated as user input.
		/// </summary>
		bool isUserChange = true;
		public event EventHandler SettingsChanged;

		public ContentSourceXTranslateSettingsControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// Each radio is set from an equality test, so at most one per group ends up checked, and a
		/// value matching none of them (NoChange for the status group) sets every radio in that
		/// group to false. Handlers still run during the load, so the enabled states of
		/// chk_InsertEmpty and chk_AutoLock follow the loaded radios. AutoLock is assigned last, so
		/// the loaded value overrides the clearing the status handler does when SameAsBefore is
		/// checked.
		/// </summary>
		public void SetOptions(ContentSourceXTransOptions options)
		{
			this.isUserChange = false;
			this.options = options;

			this.rb_ProofreadOrConfirmed.Checked = this.options.SourceType == PretranslateSourceFilter.ProofreadOrConfirmed;
			this.rb_ProofreadOnly.Checked = this.options.SourceType == PretranslateSourceFilter.ProofreadOnly;
			this.rb_AllTranslations.Checked = this.options.SourceType == PretranslateSourceFilter.AllTarget;
			this.chk_InsertEmpty.Checked = this.options.InsertEmptyTranslations;

			this.rb_newStatusConfirmed.Checked = options.ExpectedStateAfterXtranslate == ExpectedFinalTranslationState.Confirmed;
			this.rb_newStatusPretranslated.Checked = options.ExpectedStateAfterXtranslate == ExpectedFinalTranslationState.Pretranslated;
			this.rb_newStatusProofread.Checked = options.ExpectedStateAfterXtranslate == ExpectedFinalTranslationState.Proofread;
			this.rb_newStatusR1Confirmed.Checked = options.ExpectedStateAfterXtranslate == ExpectedFinalTranslationState.Reviewer1Confirmed;
			this.rb_NewStatusSameAsBefore.Checked = options.ExpectedStateAfterXtranslate == ExpectedFinalTranslationState.CopyFromSourceVersion;
			this.chk_AutoLock.Checked = options.AutoLock;
			this.isUserChange = true;
		}

		/// <summary>
		/// Shared by all five status radios. Switching radios fires this once for the radio that
		/// clears and once for the one that checks. Choosing the copy-from-source status disables
		/// and clears the lock box, and clearing it also runs chk_AutoLock_CheckedChanged, so a
		/// single click can raise SettingsChanged several times.
		/// </summary>
		private void rb_NewStatus_CheckedChanged(object sender, System.EventArgs e)
		{
			this.chk_AutoLock.Enabled = !this.rb_NewStatusSameAsBefore.Checked;
			if (!chk_AutoLock.Enabled)
			{
				chk_AutoLock.Checked = false;
			}
			storeChanges();
			if (isUserChange && SettingsChanged != null)
			{
				SettingsChanged(this, null);
			}
		}

		/// <summary>
		/// The insert-empty box is usable only with All rows. Unlike the lock box, it keeps its
		/// checked value while disabled, and storeChanges still copies that value.
		/// </summary>
		private void rb_SourceType_CheckedChanged(object sender, EventArgs e)
		{
			this.chk_InsertEmpty.Enabled = this.rb_AllTranslations.Checked;
			storeChanges();
			if (isUserChange && SettingsChanged != null)
			{
				SettingsChanged(this, null);
			}
		}

		private void chk_InsertEmpty_CheckedChanged(object sender, EventArgs e)
		{
			storeChanges();
			if (isUserChange && SettingsChanged != null)
			{
				SettingsChanged(this, null);
			}
		}

		private void chk_AutoLock_CheckedChanged(object sender, EventArgs e)
		{
			storeChanges();
			if (isUserChange && SettingsChanged != null)
			{
				SettingsChanged(this, null);
			}
		}

		/// <summary>
		/// Does nothing while SetOptions is loading. Each group is written as a default followed by
		/// one if per radio, and the last checked radio wins.
		/// </summary>
		private void storeChanges()
		{
			if (!this.isUserChange)
			{
				return;
			}
			// Proofread-only is the fallback and the later checks override it, so with neither
			// other radio checked the filter stays ProofreadOnly.
			this.options.SourceType = PretranslateSourceFilter.ProofreadOnly;
			if (this.rb_ProofreadOrConfirmed.Checked)
			{
				this.options.SourceType = PretranslateSourceFilter.ProofreadOrConfirmed;
			}
			if (this.rb_AllTranslations.Checked)
			{
				this.options.SourceType = PretranslateSourceFilter.AllTarget;
			}
			this.options.InsertEmptyTranslations = this.chk_InsertEmpty.Checked;

			// Stays NoChange if no status radio is checked.
			this.options.ExpectedStateAfterXtranslate = ExpectedFinalTranslationState.NoChange;
			if (this.rb_newStatusConfirmed.Checked)
			{
				this.options.ExpectedStateAfterXtranslate = ExpectedFinalTranslationState.Confirmed;
			}
			if (this.rb_newStatusPretranslated.Checked)
			{
				this.options.ExpectedStateAfterXtranslate = ExpectedFinalTranslationState.Pretranslated;
			}
			if (this.rb_newStatusR1Confirmed.Checked)
			{
				this.options.ExpectedStateAfterXtranslate = ExpectedFinalTranslationState.Reviewer1Confirmed;
			}
			if (this.rb_newStatusProofread.Checked)
			{
				this.options.ExpectedStateAfterXtranslate = ExpectedFinalTranslationState.Proofread;
			}
			if (this.rb_NewStatusSameAsBefore.Checked)
			{
				this.options.ExpectedStateAfterXtranslate = ExpectedFinalTranslationState.CopyFromSourceVersion;
			}
			this.options.AutoLock = this.chk_AutoLock.Checked;
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.rb_newStatusR1Confirmed = new System.Windows.Forms.RadioButton();
			this.rb_NewStatusSameAsBefore = new System.Windows.Forms.RadioButton();
			this.rb_newStatusProofread = new System.Windows.Forms.RadioButton();
			this.rb_newStatusConfirmed = new System.Windows.Forms.RadioButton();
			this.rb_newStatusPretranslated = new System.Windows.Forms.RadioButton();
			this.chk_AutoLock = new System.Windows.Forms.CheckBox();
			this.gbScope = new System.Windows.Forms.GroupBox();
			this.chk_InsertEmpty = new System.Windows.Forms.CheckBox();
			this.rb_AllTranslations = new System.Windows.Forms.RadioButton();
			this.rb_ProofreadOrConfirmed = new System.Windows.Forms.RadioButton();
			this.rb_ProofreadOnly = new System.Windows.Forms.RadioButton();
			this.groupBox1.SuspendLayout();
			this.gbScope.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.groupBox1.Controls.Add(this.rb_newStatusR1Confirmed);
			this.groupBox1.Controls.Add(this.rb_NewStatusSameAsBefore);
			this.groupBox1.Controls.Add(this.rb_newStatusProofread);
			this.groupBox1.Controls.Add(this.rb_newStatusConfirmed);
			this.groupBox1.Controls.Add(this.rb_newStatusPretranslated);
			this.groupBox1.Controls.Add(this.chk_AutoLock);
			this.groupBox1.Location = new System.Drawing.Point(0, 112);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(452, 142);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "New status for X-translated rows";
			// 
			// rb_newStatusR1Confirmed
			// 
			this.rb_newStatusR1Confirmed.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.rb_newStatusR1Confirmed.Location = new System.Drawing.Point(8, 80);
			this.rb_newStatusR1Confirmed.Name = "rb_newStatusR1Confirmed";
			this.rb_newStatusR1Confirmed.Size = new System.Drawing.Size(440, 20);
			this.rb_newStatusR1Confirmed.TabIndex = 3;
			this.rb_newStatusR1Confirmed.Text = "Reviewer 1 confirmed";
			this.rb_newStatusR1Confirmed.UseVisualStyleBackColor = true;
			this.rb_newStatusR1Confirmed.CheckedChanged += new System.EventHandler(this.rb_NewStatus_CheckedChanged);
			// 
			// rb_NewStatusSameAsBefore
			// 
			this.rb_NewStatusSameAsBefore.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.rb_NewStatusSameAsBefore.Checked = true;
			this.rb_NewStatusSameAsBefore.Location = new System.Drawing.Point(8, 20);
			this.rb_NewStatusSameAsBefore.Name = "rb_NewStatusSameAsBefore";
			this.rb_NewStatusSameAsBefore.Size = new System.Drawing.Size(440, 20);
			this.rb_NewStatusSameAsBefore.TabIndex = 0;
			this.rb_NewStatusSameAsBefore.TabStop = true;
			this.rb_NewStatusSameAsBefore.Text = "&Same as in previous version";
			this.rb_NewStatusSameAsBefore.UseVisualStyleBackColor = true;
			this.rb_NewStatusSameAsBefore.CheckedChanged += new System.EventHandler(this.rb_NewStatus_CheckedChanged);
			// 
			// rb_newStatusProofread
			// 
			this.rb_newStatusProofread.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.rb_newStatusProofread.Location = new System.Drawing.Point(8, 100);
			this.rb_newStatusProofread.Name = "rb_newStatusProofread";
			this.rb_newStatusProofread.Size = new System.Drawing.Size(440, 20);
			this.rb_newStatusProofread.TabIndex = 4;
			this.rb_newStatusProofread.Text = "Reviewer &2 confirmed";
			this.rb_newStatusProofread.UseVisualStyleBackColor = true;
			this.rb_newStatusProofread.CheckedChanged += new System.EventHandler(this.rb_NewStatus_CheckedChanged);
			// 
			// rb_newStatusConfirmed
			// 
			this.rb_newStatusConfirmed.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.rb_newStatusConfirmed.Location = new System.Drawing.Point(8, 60);
			this.rb_newStatusConfirmed.Name = "rb_newStatusConfirmed";
			this.rb_newStatusConfirmed.Size = new System.Drawing.Size(440, 20);
			this.rb_newStatusConfirmed.TabIndex = 2;
			this.rb_newStatusConfirmed.Text = "Translator co&nfirmed";
			this.rb_newStatusConfirmed.UseVisualStyleBackColor = true;
			this.rb_newStatusConfirmed.CheckedChanged += new System.EventHandler(this.rb_NewStatus_CheckedChanged);
			// 
			// rb_newStatusPretranslated
			// 
			this.rb_newStatusPretranslated.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.rb_newStatusPretranslated.Location = new System.Drawing.Point(8, 40);
			this.rb_newStatusPretranslated.Name = "rb_newStatusPretranslated";
			this.rb_newStatusPretranslated.Size = new System.Drawing.Size(440, 20);
			this.rb_newStatusPretranslated.TabIndex = 1;
			this.rb_newStatusPretranslated.Text = "Pre-&translated";
			this.rb_newStatusPretranslated.UseVisualStyleBackColor = true;
			this.rb_newStatusPretranslated.CheckedChanged += new System.EventHandler(this.rb_NewStatus_CheckedChanged);
			// 
			// chk_AutoLock
			// 
			this.chk_AutoLock.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.chk_AutoLock.Location = new System.Drawing.Point(8, 120);
			this.chk_AutoLock.Name = "chk_AutoLock";
			this.chk_AutoLock.Size = new System.Drawing.Size(440, 20);
			this.chk_AutoLock.TabIndex = 5;
			this.chk_AutoLock.Text = "&Lock X-translated rows";
			this.chk_AutoLock.UseVisualStyleBackColor = true;
			this.chk_AutoLock.CheckedChanged += new System.EventHandler(this.chk_AutoLock_CheckedChanged);
			// 
			// gbScope
			// 
			this.gbScope.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.gbScope.Controls.Add(this.chk_InsertEmpty);
			this.gbScope.Controls.Add(this.rb_AllTranslations);
			this.gbScope.Controls.Add(this.rb_ProofreadOrConfirmed);
			this.gbScope.Controls.Add(this.rb_ProofreadOnly);
			this.gbScope.Location = new System.Drawing.Point(0, 0);
			this.gbScope.Name = "gbScope";
			this.gbScope.Size = new System.Drawing.Size(452, 104);
			this.gbScope.TabIndex = 0;
			this.gbScope.TabStop = false;
			this.gbScope.Text = "Translations to use from last major version";
			// 
			// chk_InsertEmpty
			// 
			this.chk_InsertEmpty.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.chk_InsertEmpty.Enabled = false;
			this.chk_InsertEmpty.Location = new System.Drawing.Point(24, 80);
			this.chk_InsertEmpty.Name = "chk_InsertEmpty";
			this.chk_InsertEmpty.Size = new System.Drawing.Size(424, 20);
			this.chk_InsertEmpty.TabIndex = 3;
			this.chk_InsertEmpty.Text = "&Even if target is empty";
			this.chk_InsertEmpty.UseVisualStyleBackColor = true;
			this.chk_InsertEmpty.CheckedChanged += new System.EventHandler(this.chk_InsertEmpty_CheckedChanged);
			// 
			// rb_AllTranslations
			// 
			this.rb_AllTranslations.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.rb_AllTranslations.Location = new System.Drawing.Point(8, 60);
			this.rb_AllTranslations.Name = "rb_AllTranslations";
			this.rb_AllTranslations.Size = new System.Drawing.Size(440, 20);
			this.rb_AllTranslations.TabIndex = 2;
			this.rb_AllTranslations.Text = "&All rows";
			this.rb_AllTranslations.UseVisualStyleBackColor = true;
			this.rb_AllTranslations.CheckedChanged += new System.EventHandler(this.rb_SourceType_CheckedChanged);
			// 
			// rb_ProofreadOrConfirmed
			// 
			this.rb_ProofreadOrConfirmed.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.rb_ProofreadOrConfirmed.Location = new System.Drawing.Point(8, 40);
			this.rb_ProofreadOrConfirmed.Name = "rb_ProofreadOrConfirmed";
			this.rb_ProofreadOrConfirmed.Size = new System.Drawing.Size(440, 20);
			this.rb_ProofreadOrConfirmed.TabIndex = 1;
			this.rb_ProofreadOrConfirmed.Text = "Translator or either reviewer co&nfirmed";
			this.rb_ProofreadOrConfirmed.UseVisualStyleBackColor = true;
			this.rb_ProofreadOrConfirmed.CheckedChanged += new System.EventHandler(this.rb_SourceType_CheckedChanged);
			// 
			// rb_ProofreadOnly
			// 
			this.rb_ProofreadOnly.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.rb_ProofreadOnly.Checked = true;
			this.rb_ProofreadOnly.Location = new System.Drawing.Point(8, 20);
			this.rb_ProofreadOnly.Name = "rb_ProofreadOnly";
			this.rb_ProofreadOnly.Size = new System.Drawing.Size(440, 20);
			this.rb_ProofreadOnly.TabIndex = 0;
			this.rb_ProofreadOnly.TabStop = true;
			this.rb_ProofreadOnly.Text = "Reviewer &2 confirmed";
			this.rb_ProofreadOnly.UseVisualStyleBackColor = true;
			this.rb_ProofreadOnly.CheckedChanged += new System.EventHandler(this.rb_SourceType_CheckedChanged);
			// 
			// ContentSourceXTranslateSettingsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.gbScope);
			this.Name = "ContentSourceXTranslateSettingsControl";
			this.Size = new System.Drawing.Size(454, 256);
			this.groupBox1.ResumeLayout(false);
			this.gbScope.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
