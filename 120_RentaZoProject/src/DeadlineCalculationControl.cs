/*
 * Lets a user pick one deadline calculation mode, shared by three roles, and enter a per-role
 * number for it, then converts the controls to and from deadline objects or remembered settings.
 * Four radio buttons choose the mode for all roles at once, and each role has its own column of
 * three numeric boxes and a capacity text box. Deadlines and RememberedSettings both read and
 * write the same controls, so whichever setter runs last decides what the control shows. Capacity
 * boxes are checked for integers as the user types, and again by ValidateValues.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ProjectOperations.Assignment;
using Bridarix.Utils;

namespace RentaZo.Project
{
    public class DeadlineCalculationControl : UserControl
    {
        /// <summary>
        /// Chooses which resource keys SetToolTips uses for the two business-day radio buttons; the
        /// other two tooltips are the same in both sets.
        /// </summary>
        public enum ToolTipSet
        {
            DeadlineCalculationForm,
            AutoAssignAutomatedTask
        }

        public DeadlineCalculationControl()
        {
			// The child controls must exist before localization walks them, so InitializeComponent
			// runs first.
			InitializeComponent();

			// In design mode the constructor stops here, and the controls keep their built-in
			// texts.
			if (DesignHelper.IsDesigning())
			{
				return;
			}

            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// Can be called again, because SetToolTip replaces a control's earlier tooltip text. A
        /// value outside the two named sets throws after the first two tooltips are already set but
        /// before the business-day ones change.
        /// </summary>
        public void SetToolTips(ToolTipSet toolTipSet )
        {
			toolTip.SetToolTip(rbHoursFromNow, RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.DeadlineCalculationForm.ToolTips.rbHoursFromNow"));
			toolTip.SetToolTip(rbDailyCapacityCalculation, RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.DeadlineCalculationForm.ToolTips.rbDailyCapacityCalculation"));
            switch (toolTipSet)
            {
                case ToolTipSet.DeadlineCalculationForm:
                    toolTip.SetToolTip(rbBusinessWeekdays, RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.DeadlineCalculationForm.ToolTips.rbBusinessWeekdays"));
                    toolTip.SetToolTip(rbBusinessWeeks, RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.DeadlineCalculationForm.ToolTips.rbBusinessWeeks"));
                    break;
                case ToolTipSet.AutoAssignAutomatedTask:
                    toolTip.SetToolTip(rbBusinessWeekdays, RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.AutomatedAutoAssignSettingsForm.ToolTips.rbBusinessWeekdays"));
                    toolTip.SetToolTip(rbBusinessWeeks, RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.AutomatedAutoAssignSettingsForm.ToolTips.rbBusinessWeeks"));
                    break;
                default:
                    throw new ArgumentOutOfRangeException("toolTipSet");
            }
        }

        /// <summary>
        /// Hidden from the designer so that it never serializes a value computed from the live
        /// controls. The getter builds a new dictionary on every read, and because the mode radio
        /// buttons are shared, all three entries carry the same mode.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public IReadOnlyDictionary<AutoAssignRoleType, AutoAssignDeadline> Deadlines
        {
            get
            {
                return new Dictionary<AutoAssignRoleType, AutoAssignDeadline>()
                {
                    {AutoAssignRoleType.Translator, GetDeadline(AutoAssignRoleType.Translator)},
                    {AutoAssignRoleType.Reviewer1, GetDeadline(AutoAssignRoleType.Reviewer1)},
                    {AutoAssignRoleType.Reviewer2, GetDeadline(AutoAssignRoleType.Reviewer2)}
                };
            }
            // Each entry checks the radio button for its own mode, so with mixed modes the entry
            // applied last wins. Roles missing from the dictionary keep their values, and a null
            // dictionary throws when enumerated.
            set
            {
                foreach (var kvp in value)
                {
                    SetDeadline(kvp.Key, kvp.Value);
                }
            }
        }

        /// <summary>
        /// Maps a role to its column of controls; any role other than the three shown throws.
        /// </summary>
        private AutoAssignDeadline GetDeadline(AutoAssignRoleType role)
        {
            switch (role)
            {
                case AutoAssignRoleType.Translator:
                    return GetDeadline(nudTransWorkingHours, nudTransBusinessWeekdays, nudTransBusinessWeeks, tbTransDailyCapacity);
                case AutoAssignRoleType.Reviewer1:
                    return GetDeadline(nudRev1WorkingHours, nudRev1BusinessWeekdays, nudRev1BusinessWeeks, tbRev1DailyCapacity);
                case AutoAssignRoleType.Reviewer2:
                    return GetDeadline(nudRev2WorkingHours, nudRev2BusinessWeekdays, nudRev2BusinessWeeks, tbRev2DailyCapacity);
                default:
                    throw new ArgumentOutOfRangeException("role", role, null);
            }
        }

        /// <summary>
        /// Reads only the box that matches the checked radio button and ignores the rest.
        /// Convert.ToInt32 throws FormatException on empty or non-numeric capacity text such as
        /// "2k", which ValidateValues reports as invalid.
        /// </summary>
        private AutoAssignDeadline GetDeadline(NumericUpDown nudWorkingHours, NumericUpDown nudBusinessWeekdays, NumericUpDown nudBusinessWeeks, TextBox tbDailyCapacity)
        {
            if (this.rbHoursFromNow.Checked)
            {
                return AutoAssignDeadline.CreateWorkingHoursFromNow((int)nudWorkingHours.Value);
            }
            if (this.rbBusinessWeekdays.Checked)
            {
                return AutoAssignDeadline.CreateStartOfBusinessWeekdays((int)nudBusinessWeekdays.Value);
            }
            if (this.rbBusinessWeeks.Checked)
            {
                return AutoAssignDeadline.CreateStartOfBusinessWeeks((int)nudBusinessWeeks.Value);
            }
            if (this.rbDailyCapacityCalculation.Checked)
            {
                return AutoAssignDeadline.CreateFromDailyCapacity(Convert.ToInt32(tbDailyCapacity.Text), this.cbUseWeightedWordCounts.Checked);
            }
            // Reached only if no mode button is checked.
            throw new ArgumentException();
        }

        private void SetDeadline(AutoAssignRoleType role, AutoAssignDeadline deadline)
        {
            switch (role)
            {
                case AutoAssignRoleType.Translator:
                    SetDeadline(deadline, nudTransWorkingHours, nudTransBusinessWeekdays, nudTransBusinessWeeks, tbTransDailyCapacity);
                    break;
                case AutoAssignRoleType.Reviewer1:
                    SetDeadline(deadline, nudRev1WorkingHours, nudRev1BusinessWeekdays, nudRev1BusinessWeeks, tbRev1DailyCapacity);
                    break;
                case AutoAssignRoleType.Reviewer2:
                    SetDeadline(deadline, nudRev2WorkingHours, nudRev2BusinessWeekdays, nudRev2BusinessWeeks, tbRev2DailyCapacity);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("role", role, null);
            }
        }

        /// <summary>
        /// A missing FromNowValue is shown as 0. Setting a NumericUpDown Value outside its Minimum
        /// to Maximum range throws ArgumentOutOfRangeException; no range is set here, so the
        /// defaults of 0 to 100 apply. In DailyCapacity mode both nullable fields need values, or
        /// .Value throws InvalidOperationException. The weighted-counts check box is shared, so the
        /// last role applied sets it for all three.
        /// </summary>
        private void SetDeadline(AutoAssignDeadline value, NumericUpDown nudWorkingHours, NumericUpDown nudBusinessWeekdays, NumericUpDown nudBusinessWeeks, TextBox tbDailyCapacity)
        {
            switch (value.Mode)
            {
                case AutoAssignDeadline.DeadlineModes.WorkingHoursFromNow:
                    rbHoursFromNow.Checked = true;
                    nudWorkingHours.Value = value.FromNowValue.HasValue ? value.FromNowValue.Value : 0;
                    break;

                case AutoAssignDeadline.DeadlineModes.StartOfBusinessWeekdays:
                    rbBusinessWeekdays.Checked = true;
                    nudBusinessWeekdays.Value = value.FromNowValue.HasValue ? value.FromNowValue.Value : 0;
                    break;

                case AutoAssignDeadline.DeadlineModes.StartOfBusinessWeeks:
                    rbBusinessWeeks.Checked = true;
                    nudBusinessWeeks.Value = value.FromNowValue.HasValue ? value.FromNowValue.Value : 0;
                    break;

                case AutoAssignDeadline.DeadlineModes.DailyCapacity:
                    rbDailyCapacityCalculation.Checked = true;
                    tbDailyCapacity.Text = value.DailyCapacityWords.Value.ToString();
                    cbUseWeightedWordCounts.Checked = value.DailyCapacityWeightedCounts.Value;
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public ProjectDocumentAssignmentRememberedSettings RememberedSettings
		{
			get
			{
                // TryParse sets the out value to 0 on failure, so text such as "" or "abc" is
                // saved as capacity 0 rather than throwing.
                int tCap = 0, r1Cap = 0, r2Cap = 0;
                Int32.TryParse(tbTransDailyCapacity.Text, out tCap);
                Int32.TryParse(tbRev1DailyCapacity.Text, out r1Cap);
                Int32.TryParse(tbRev2DailyCapacity.Text, out r2Cap);

				ProjectDocumentAssignmentRememberedSettings ret = new ProjectDocumentAssignmentRememberedSettings();
		
				// Falls back to Capacity when none of the first three buttons is checked, which
				// leaves rbDailyCapacityCalculation as the only possible choice.
				ret.CalculationMethod =
					this.rbHoursFromNow.Checked ? ProjectDocumentAssignmentRememberedSettings.CalculationMethods.WorkingHours
					: this.rbBusinessWeekdays.Checked ? ProjectDocumentAssignmentRememberedSettings.CalculationMethods.Weekdays
					: this.rbBusinessWeeks.Checked ? ProjectDocumentAssignmentRememberedSettings.CalculationMethods.Weeks
					: ProjectDocumentAssignmentRememberedSettings.CalculationMethods.Capacity;
				ret.CapacityTranslator = tCap;
				ret.CapacityReviewer1 = r1Cap;
				ret.CapacityReviewer2 = r2Cap;

				// Values for every mode are saved, not only the selected one, so the unselected
				// modes' numbers survive a save and reload.
				ret.WorkingHoursTranslator = (int)this.nudTransWorkingHours.Value;
				ret.WorkingHoursReviewer1 = (int)this.nudRev1WorkingHours.Value;
				ret.WorkingHoursReviewer2 = (int)this.nudRev2WorkingHours.Value;
				ret.WeekdaysTranslator = (int)this.nudTransBusinessWeekdays.Value;
				ret.WeekdaysReviewer1 = (int)this.nudRev1BusinessWeekdays.Value;
				ret.WeekdaysReviewer2 = (int)this.nudRev2BusinessWeekdays.Value;
				ret.WeeksTranslator = (int)this.nudTransBusinessWeeks.Value;
				ret.WeeksReviewer1 = (int)this.nudRev1BusinessWeeks.Value;
				ret.WeeksReviewer2 = (int)this.nudRev2BusinessWeeks.Value;

				ret.CapacityUseWeightedWordCounts = this.cbUseWeightedWordCounts.Checked;

				return ret;
			}
			set
			{
				// Any method other than the three tested falls through to hours from now.
				if (value.CalculationMethod == ProjectDocumentAssignmentRememberedSettings.CalculationMethods.Capacity)
				{
					this.rbDailyCapacityCalculation.Checked = true;
				}
				else if (value.CalculationMethod == ProjectDocumentAssignmentRememberedSettings.CalculationMethods.Weekdays)
				{
					this.rbBusinessWeekdays.Checked = true;
				}
				else if (value.CalculationMethod == ProjectDocumentAssignmentRememberedSettings.CalculationMethods.Weeks)
				{
					this.rbBusinessWeeks.Checked = true;
				}
				else
				{
					this.rbHoursFromNow.Checked = true;
				}
				this.tbTransDailyCapacity.Text = value.CapacityTranslator.ToString();
				this.tbRev1DailyCapacity.Text = value.CapacityReviewer1.ToString();
				this.tbRev2DailyCapacity.Text = value.CapacityReviewer2.ToString();

				// A value outside a box's range throws here, after the mode and the capacity texts
				// have already changed, so the control is left partly updated.
				this.nudTransWorkingHours.Value = value.WorkingHoursTranslator;
				this.nudRev1WorkingHours.Value = value.WorkingHoursReviewer1;
				this.nudRev2WorkingHours.Value = value.WorkingHoursReviewer2;
				this.nudTransBusinessWeekdays.Value = value.WeekdaysTranslator;
				this.nudRev1BusinessWeekdays.Value = value.WeekdaysReviewer1;
				this.nudRev2BusinessWeekdays.Value = value.WeekdaysReviewer2;
				this.nudTransBusinessWeeks.Value = value.WeeksTranslator;
				this.nudRev1BusinessWeeks.Value = value.WeeksReviewer1;
				this.nudRev2BusinessWeeks.Value = value.WeeksReviewer2;

				this.cbUseWeightedWordCounts.Checked = value.CapacityUseWeightedWordCounts;
			}
		}

		/// <summary>
		/// Shared TextChanged handler for the three capacity boxes. The color is reset first so
		/// that a corrected entry loses its red. Empty text stays uncolored, while "12a" or a
		/// number past Int32.MaxValue turns the box red.
		/// </summary>
		private void numericTextbox_TextChanged(object sender, EventArgs e)
		{
			TextBox me = sender as TextBox;
			if (me == null)
				return;
			me.BackColor = SystemColors.Window;
			if (me.Text.Length == 0)
				return;
			int d;
			if (!Int32.TryParse(me.Text, out d))
				me.BackColor = Color.IndianRed;
		}

		/// <summary>
		/// Checks the capacity text only in capacity mode, because the other modes never read it.
		/// All three boxes are tested without stopping at the first failure, so each bad box turns
		/// red, and the method returns false if any failed. Unlike the TextChanged handler, it
		/// treats empty text as invalid.
		/// </summary>
		public bool ValidateValues()
		{
			if (this.rbDailyCapacityCalculation.Checked)
			{
				bool ret = false;
				int d;
				if (!Int32.TryParse(tbRev1DailyCapacity.Text, out d))
				{
					tbRev1DailyCapacity.BackColor = Color.IndianRed;
					ret = true;
				}
				if (!Int32.TryParse(tbRev2DailyCapacity.Text, out d))
				{
					tbRev2DailyCapacity.BackColor = Color.IndianRed;
					ret = true;
				}
				if (!Int32.TryParse(tbTransDailyCapacity.Text, out d))
				{
					tbTransDailyCapacity.BackColor = Color.IndianRed;
					ret = true;
				}
				return !ret;
			}
			return true;
		}

		/// <summary>
		/// Disposing the components container also disposes the tooltip that was created with it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// Sets the defaults: hours from now is checked, weighted counts are on, and capacities
        /// start at 2000 for the translator and 4000 for each reviewer. Each TextChanged handler is
        /// attached after its initial Text is set, so it does not run for these defaults. The three
        /// role columns sit at x 400, 516 and 632, and the rows line up with the mode buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tbRev2DailyCapacity = new System.Windows.Forms.TextBox();
            this.nudRev2BusinessWeeks = new System.Windows.Forms.NumericUpDown();
            this.nudRev2BusinessWeekdays = new System.Windows.Forms.NumericUpDown();
            this.nudRev2WorkingHours = new System.Windows.Forms.NumericUpDown();
            this.tbRev1DailyCapacity = new System.Windows.Forms.TextBox();
            this.nudRev1BusinessWeeks = new System.Windows.Forms.NumericUpDown();
            this.nudRev1BusinessWeekdays = new System.Windows.Forms.NumericUpDown();
            this.nudRev1WorkingHours = new System.Windows.Forms.NumericUpDown();
            this.cbUseWeightedWordCounts = new System.Windows.Forms.CheckBox();
            this.tbTransDailyCapacity = new System.Windows.Forms.TextBox();
            this.nudTransBusinessWeeks = new System.Windows.Forms.NumericUpDown();
            this.nudTransBusinessWeekdays = new System.Windows.Forms.NumericUpDown();
            this.nudTransWorkingHours = new System.Windows.Forms.NumericUpDown();
            this.lblReviewer2 = new System.Windows.Forms.Label();
            this.lblReviewer1 = new System.Windows.Forms.Label();
            this.lblTranslator = new System.Windows.Forms.Label();
            this.rbDailyCapacityCalculation = new System.Windows.Forms.RadioButton();
            this.rbBusinessWeeks = new System.Windows.Forms.RadioButton();
            this.rbBusinessWeekdays = new System.Windows.Forms.RadioButton();
            this.rbHoursFromNow = new System.Windows.Forms.RadioButton();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.nudRev2BusinessWeeks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRev2BusinessWeekdays)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRev2WorkingHours)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRev1BusinessWeeks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRev1BusinessWeekdays)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRev1WorkingHours)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTransBusinessWeeks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTransBusinessWeekdays)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTransWorkingHours)).BeginInit();
            this.SuspendLayout();
            // 
            // tbRev2DailyCapacity
            // 
            this.tbRev2DailyCapacity.Location = new System.Drawing.Point(632, 137);
            this.tbRev2DailyCapacity.Name = "tbRev2DailyCapacity";
            this.tbRev2DailyCapacity.Size = new System.Drawing.Size(55, 20);
            this.tbRev2DailyCapacity.TabIndex = 19;
            this.tbRev2DailyCapacity.Text = "4000";
            this.tbRev2DailyCapacity.TextChanged += new EventHandler(numericTextbox_TextChanged);
            // 
            // nudRev2BusinessWeeks
            // 
            this.nudRev2BusinessWeeks.Location = new System.Drawing.Point(632, 102);
            this.nudRev2BusinessWeeks.Name = "nudRev2BusinessWeeks";
            this.nudRev2BusinessWeeks.Size = new System.Drawing.Size(55, 20);
            this.nudRev2BusinessWeeks.TabIndex = 14;
            // 
            // nudRev2BusinessWeekdays
            // 
            this.nudRev2BusinessWeekdays.Location = new System.Drawing.Point(632, 67);
            this.nudRev2BusinessWeekdays.Name = "nudRev2BusinessWeekdays";
            this.nudRev2BusinessWeekdays.Size = new System.Drawing.Size(55, 20);
            this.nudRev2BusinessWeekdays.TabIndex = 10;
            // 
            // nudRev2WorkingHours
            // 
            this.nudRev2WorkingHours.Location = new System.Drawing.Point(632, 32);
            this.nudRev2WorkingHours.Name = "nudRev2WorkingHours";
            this.nudRev2WorkingHours.Size = new System.Drawing.Size(55, 20);
            this.nudRev2WorkingHours.TabIndex = 6;
            // 
            // tbRev1DailyCapacity
            // 
            this.tbRev1DailyCapacity.Location = new System.Drawing.Point(516, 137);
            this.tbRev1DailyCapacity.Name = "tbRev1DailyCapacity";
            this.tbRev1DailyCapacity.Size = new System.Drawing.Size(55, 20);
            this.tbRev1DailyCapacity.TabIndex = 18;
            this.tbRev1DailyCapacity.Text = "4000";
            this.tbRev1DailyCapacity.TextChanged += new EventHandler(numericTextbox_TextChanged);
            // 
            // nudRev1BusinessWeeks
            // 
            this.nudRev1BusinessWeeks.Location = new System.Drawing.Point(516, 102);
            this.nudRev1BusinessWeeks.Name = "nudRev1BusinessWeeks";
            this.nudRev1BusinessWeeks.Size = new System.Drawing.Size(55, 20);
            this.nudRev1BusinessWeeks.TabIndex = 13;
            // 
            // nudRev1BusinessWeekdays
            // 
            this.nudRev1BusinessWeekdays.Location = new System.Drawing.Point(516, 67);
            this.nudRev1BusinessWeekdays.Name = "nudRev1BusinessWeekdays";
            this.nudRev1BusinessWeekdays.Size = new System.Drawing.Size(55, 20);
            this.nudRev1BusinessWeekdays.TabIndex = 9;
            // 
            // nudRev1WorkingHours
            // 
            this.nudRev1WorkingHours.Location = new System.Drawing.Point(516, 32);
            this.nudRev1WorkingHours.Name = "nudRev1WorkingHours";
            this.nudRev1WorkingHours.Size = new System.Drawing.Size(55, 20);
            this.nudRev1WorkingHours.TabIndex = 5;
            // 
            // cbUseWeightedWordCounts
            // 
            this.cbUseWeightedWordCounts.Checked = true;
            this.cbUseWeightedWordCounts.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbUseWeightedWordCounts.Location = new System.Drawing.Point(30, 163);
            this.cbUseWeightedWordCounts.Name = "cbUseWeightedWordCounts";
            this.cbUseWeightedWordCounts.Size = new System.Drawing.Size(364, 24);
            this.cbUseWeightedWordCounts.TabIndex = 16;
            this.cbUseWeightedWordCounts.Text = "Use weighted word counts, if available";
            this.cbUseWeightedWordCounts.UseVisualStyleBackColor = true;
            // 
            // tbTransDailyCapacity
            // 
            this.tbTransDailyCapacity.Location = new System.Drawing.Point(400, 137);
            this.tbTransDailyCapacity.Name = "tbTransDailyCapacity";
            this.tbTransDailyCapacity.Size = new System.Drawing.Size(55, 20);
            this.tbTransDailyCapacity.TabIndex = 17;
            this.tbTransDailyCapacity.Text = "2000";
            this.tbTransDailyCapacity.TextChanged += new EventHandler(numericTextbox_TextChanged);
            // 
            // nudTransBusinessWeeks
            // 
            this.nudTransBusinessWeeks.Location = new System.Drawing.Point(400, 102);
            this.nudTransBusinessWeeks.Name = "nudTransBusinessWeeks";
            this.nudTransBusinessWeeks.Size = new System.Drawing.Size(55, 20);
            this.nudTransBusinessWeeks.TabIndex = 12;
            // 
            // nudTransBusinessWeekdays
            // 
            this.nudTransBusinessWeekdays.Location = new System.Drawing.Point(400, 67);
            this.nudTransBusinessWeekdays.Name = "nudTransBusinessWeekdays";
            this.nudTransBusinessWeekdays.Size = new System.Drawing.Size(55, 20);
            this.nudTransBusinessWeekdays.TabIndex = 8;
            // 
            // nudTransWorkingHours
            // 
            this.nudTransWorkingHours.Location = new System.Drawing.Point(400, 32);
            this.nudTransWorkingHours.Name = "nudTransWorkingHours";
            this.nudTransWorkingHours.Size = new System.Drawing.Size(55, 20);
            this.nudTransWorkingHours.TabIndex = 4;
            // 
            // lblReviewer2
            // 
            this.lblReviewer2.Location = new System.Drawing.Point(628, 4);
            this.lblReviewer2.Name = "lblReviewer2";
            this.lblReviewer2.Size = new System.Drawing.Size(112, 20);
            this.lblReviewer2.TabIndex = 2;
            this.lblReviewer2.Text = "Reviewer 2";
            // 
            // lblReviewer1
            // 
            this.lblReviewer1.Location = new System.Drawing.Point(512, 4);
            this.lblReviewer1.Name = "lblReviewer1";
            this.lblReviewer1.Size = new System.Drawing.Size(112, 20);
            this.lblReviewer1.TabIndex = 1;
            this.lblReviewer1.Text = "Reviewer 1";
            // 
            // lblTranslator
            // 
            this.lblTranslator.Location = new System.Drawing.Point(396, 4);
            this.lblTranslator.Name = "lblTranslator";
            this.lblTranslator.Size = new System.Drawing.Size(112, 20);
            this.lblTranslator.TabIndex = 0;
            this.lblTranslator.Text = "Translator";
            // 
            // rbDailyCapacityCalculation
            // 
            this.rbDailyCapacityCalculation.Location = new System.Drawing.Point(6, 136);
            this.rbDailyCapacityCalculation.Name = "rbDailyCapacityCalculation";
            this.rbDailyCapacityCalculation.Size = new System.Drawing.Size(388, 20);
            this.rbDailyCapacityCalculation.TabIndex = 15;
            this.rbDailyCapacityCalculation.TabStop = true;
            this.rbDailyCapacityCalculation.Text = "Calculate hours from daily capacity (words per day)";
            this.rbDailyCapacityCalculation.UseVisualStyleBackColor = true;
            // 
            // rbBusinessWeeks
            // 
            this.rbBusinessWeeks.Location = new System.Drawing.Point(6, 100);
            this.rbBusinessWeeks.Name = "rbBusinessWeeks";
            this.rbBusinessWeeks.Size = new System.Drawing.Size(388, 20);
            this.rbBusinessWeeks.TabIndex = 11;
            this.rbBusinessWeeks.TabStop = true;
            this.rbBusinessWeeks.Text = "Monday start of business in this number of weeks";
            this.rbBusinessWeeks.UseVisualStyleBackColor = true;
            // 
            // rbBusinessWeekdays
            // 
            this.rbBusinessWeekdays.Location = new System.Drawing.Point(6, 65);
            this.rbBusinessWeekdays.Name = "rbBusinessWeekdays";
            this.rbBusinessWeekdays.Size = new System.Drawing.Size(388, 20);
            this.rbBusinessWeekdays.TabIndex = 7;
            this.rbBusinessWeekdays.TabStop = true;
            this.rbBusinessWeekdays.Text = "Start of business in this number of weekdays";
            this.rbBusinessWeekdays.UseVisualStyleBackColor = true;
            // 
            // rbHoursFromNow
            // 
            this.rbHoursFromNow.Checked = true;
            this.rbHoursFromNow.Location = new System.Drawing.Point(6, 32);
            this.rbHoursFromNow.Name = "rbHoursFromNow";
            this.rbHoursFromNow.Size = new System.Drawing.Size(388, 20);
            this.rbHoursFromNow.TabIndex = 3;
            this.rbHoursFromNow.TabStop = true;
            this.rbHoursFromNow.Text = "This number of working hours from now";
            this.rbHoursFromNow.UseVisualStyleBackColor = true;
            // 
            // DeadlineCalculationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tbRev2DailyCapacity);
            this.Controls.Add(this.nudRev2BusinessWeeks);
            this.Controls.Add(this.nudRev2BusinessWeekdays);
            this.Controls.Add(this.nudRev2WorkingHours);
            this.Controls.Add(this.tbRev1DailyCapacity);
            this.Controls.Add(this.nudRev1BusinessWeeks);
            this.Controls.Add(this.nudRev1BusinessWeekdays);
            this.Controls.Add(this.nudRev1WorkingHours);
            this.Controls.Add(this.cbUseWeightedWordCounts);
            this.Controls.Add(this.tbTransDailyCapacity);
            this.Controls.Add(this.nudTransBusinessWeeks);
            this.Controls.Add(this.nudTransBusinessWeekdays);
            this.Controls.Add(this.nudTransWorkingHours);
            this.Controls.Add(this.lblReviewer2);
            this.Controls.Add(this.lblReviewer1);
            this.Controls.Add(this.lblTranslator);
            this.Controls.Add(this.rbDailyCapacityCalculation);
            this.Controls.Add(this.rbBusinessWeeks);
            this.Controls.Add(this.rbBusinessWeekdays);
            this.Controls.Add(this.rbHoursFromNow);
            this.Name = "DeadlineCalculationControl";
            this.Size = new System.Drawing.Size(691, 187);
            ((System.ComponentModel.ISupportInitialize)(this.nudRev2BusinessWeeks)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRev2BusinessWeekdays)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRev2WorkingHours)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRev1BusinessWeeks)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRev1BusinessWeekdays)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRev1WorkingHours)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTransBusinessWeeks)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTransBusinessWeekdays)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTransWorkingHours)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;

        private TextBox tbRev2DailyCapacity;
        private System.Windows.Forms.NumericUpDown nudRev2BusinessWeeks;
        private System.Windows.Forms.NumericUpDown nudRev2BusinessWeekdays;
        private System.Windows.Forms.NumericUpDown nudRev2WorkingHours;
        private TextBox tbRev1DailyCapacity;
        private System.Windows.Forms.NumericUpDown nudRev1BusinessWeeks;
        private System.Windows.Forms.NumericUpDown nudRev1BusinessWeekdays;
        private System.Windows.Forms.NumericUpDown nudRev1WorkingHours;
        private CheckBox cbUseWeightedWordCounts;
        private TextBox tbTransDailyCapacity;
        private System.Windows.Forms.NumericUpDown nudTransBusinessWeeks;
        private System.Windows.Forms.NumericUpDown nudTransBusinessWeekdays;
        private System.Windows.Forms.NumericUpDown nudTransWorkingHours;
        private System.Windows.Forms.Label lblReviewer2;
        private System.Windows.Forms.Label lblReviewer1;
        private System.Windows.Forms.Label lblTranslator;
        private System.Windows.Forms.RadioButton rbDailyCapacityCalculation;
        private System.Windows.Forms.RadioButton rbBusinessWeeks;
        private System.Windows.Forms.RadioButton rbBusinessWeekdays;
        private System.Windows.Forms.RadioButton rbHoursFromNow;
        private ToolTip toolTip;
    }
}
