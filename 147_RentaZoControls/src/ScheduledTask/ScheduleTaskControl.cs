/*
 * A WinForms control that edits a Schedule as a daily, weekly or monthly recurrence. Three radio
 * buttons choose which of three panels is shown; the panels occupy the same spot. The Value getter
 * builds a Schedule from the visible panel's start picker, frequency and checked days, and the
 * setter loads a Schedule back into those editors. Every editor change goes through onChanged,
 * which raises Changed unless the setter has set blockChangedEvent while it fills the controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using DesignHelper = RentaZo.Common.DesignHelper;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.Controls.ScheduledTask
{
    public class ScheduleTaskControl : UserControl
    {
        #region Fields

        /// <summary>
        /// True only while the Value setter is filling controls, so its own edits do not raise
        /// Changed.
        /// </summary>
        private Boolean blockChangedEvent;
        private IContainer components;
        private RadioButton rbDaily;
        private RadioButton rbWeekly;
        private RadioButton rbMontly;
        private Panel pnlDaily;
        private DateTimePicker dtDayStart;
        private Label label3;
        private NumericUpDown nmDayRecur;
        private Label label1;
        private Panel pnlWeekly;
        private DateTimePicker dtWeekStart;
        private Label label4;
        private NumericUpDown nmWeekRecur;
        private Label label6;
        private CheckedComboBox chkcbWeekDays;
        private Panel pnlMontly;
        private CheckedComboBox chkcbMontlyDays;
        private DateTimePicker dtMonthStart;
        private Label label7;
        private Label label10;

        #endregion // Fields

        public ScheduleTaskControl()
        {
            InitializeComponent();
            // This must follow InitializeComponent, which set Time format. The custom pattern
            // joins the culture's short date and short time, so the picker shows the date as well
            // as the time.
            dtDayStart.Format =  DateTimePickerFormat.Custom;
            dtDayStart.CustomFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;

            dtMonthStart.Format =  DateTimePickerFormat.Custom;
            dtMonthStart.CustomFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;

            dtWeekStart.Format =  DateTimePickerFormat.Custom;
            dtWeekStart.CustomFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;

            // At design time the constructor stops here, so texts are not localized and the day
            // lists stay empty.
            if (DesignHelper.IsDesigning())
                return; // The designer sometimes refuses to serialize stuff if I don't do this.

            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            // The order is significant: item index 0 is Monday and index 6 is Sunday, and the
            // getter and setter use these indices directly as day numbers.
            chkcbWeekDays.Items.Add(RentaZoResourceManager.Instance.GetString("Common.Days.Monday"));
            chkcbWeekDays.Items.Add(RentaZoResourceManager.Instance.GetString("Common.Days.Tuesday"));
            chkcbWeekDays.Items.Add(RentaZoResourceManager.Instance.GetString("Common.Days.Wednesday"));
            chkcbWeekDays.Items.Add(RentaZoResourceManager.Instance.GetString("Common.Days.Thusday"));
            chkcbWeekDays.Items.Add(RentaZoResourceManager.Instance.GetString("Common.Days.Friday"));
            chkcbWeekDays.Items.Add(RentaZoResourceManager.Instance.GetString("Common.Days.Saturday"));
            chkcbWeekDays.Items.Add(RentaZoResourceManager.Instance.GetString("Common.Days.Sunday"));

            // Items "1" to "31" sit at indices 0 to 30, so the getter adds 1 and the setter
            // subtracts 1.
            for (int mDay = 1; mDay <= 31; mDay++)
                chkcbMontlyDays.Items.Add(mDay.ToString());
        }

        private void onRepeatIntervalChanged(object sender, EventArgs e)
        {
            // Both the radio being unchecked and the one being checked fire CheckedChanged, so one
            // switch can raise Changed twice.
            pnlDaily.Visible = rbDaily.Checked;
            pnlWeekly.Visible = rbWeekly.Checked;
            pnlMontly.Visible = rbMontly.Checked;
            onChanged(sender, e);
        }

        private void onChanged_chkcb(object sender, ItemCheckEventArgs e)
        {
            onChanged(sender, null);
        }

        private void onChanged(object sender, EventArgs e)
        {
            if (blockChangedEvent)
                return;

            // Changed always carries this control as sender and null args, whichever editor
            // triggered it.
            if (Changed != null)
                Changed(this, null);
        }

        public event EventHandler Changed;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Schedule Value
        {
            get
            {
                if (rbDaily.Checked)
                {
                    return Schedule.CreateDaily(dtDayStart.Value, (Byte)nmDayRecur.Value);
                }
                else if (rbWeekly.Checked)
                {
                    // Example: Monday and Wednesday checked give indices 0 and 2, so days is {0,
                    // 2}. With nothing checked, the schedule falls back to Sunday (6).
                    Byte[] days = chkcbWeekDays.CheckedIndices.Cast<int>().Select(x => (Byte)x).ToArray();
                    if (days.Length == 0)
                        days = new Byte[] { 6 }; //Sunday, this enough because day index of sunday in enum is 6, when its only value then it is enough
                    return Schedule.CreateWeekly(dtWeekStart.Value, (Byte)nmWeekRecur.Value, days);
                }
                else if (rbMontly.Checked)
                {
                    // Example: items "5" and "20" sit at indices 4 and 19, so days is {5, 20}.
                    // With nothing checked, the schedule falls back to the 1st. Monthly has no
                    // frequency editor.
                    Byte[] days = chkcbMontlyDays.CheckedIndices.Cast<int>().Select(x => (Byte)(x+1)).ToArray();
                    if (days.Length == 0)
                        days = new Byte[] { 1 }; // First day of month

                    return Schedule.CreateMonthly(dtMonthStart.Value, days);
                }

                // Reached only if no mode radio is checked.
                throw new NotImplementedException();
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();

                // The radio is set last; checking it runs onRepeatIntervalChanged, which shows the
                // matching panel, while Changed is still blocked.
                blockChangedEvent = true;
                if (value.Repeat == Schedule.Period.Daily)
                {
                    dtDayStart.Value = value.Start;
                    // The designer limits this spinner to 1–7 and the weekly one to 1–4, and
                    // NumericUpDown throws when a value falls outside that range.
                    nmDayRecur.Value = value.DayRecurFrequency;
                    rbDaily.Checked = true;
                }
                else if (value.Repeat == Schedule.Period.Weekly)
                {
                    dtWeekStart.Value = value.Start;
                    nmWeekRecur.Value = value.WeekRecurFrequency;
                    // Every box is cleared first, so days checked for an earlier schedule do not
                    // carry over.
                    for (int i = 0; i < chkcbWeekDays.Items.Count; i++)
                        chkcbWeekDays.SetItemChecked(i, false);
                    foreach (Byte day in value.WeekOnDays)
                        chkcbWeekDays.SetItemChecked(day, true);
                    
                    rbWeekly.Checked = true;
                }
                else if (value.Repeat == Schedule.Period.Monthly)
                {
                    dtMonthStart.Value = value.Start;
                    for (int i = 0; i < chkcbMontlyDays.Items.Count; i++)
                        chkcbMontlyDays.SetItemChecked(i, false);
                    foreach (Byte day in value.MonthOnDays)
                        chkcbMontlyDays.SetItemChecked(day-1, true);
                    
                    rbMontly.Checked = true;
                }
                else
                    throw new NotImplementedException();

                blockChangedEvent = false;
            }
        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Daily starts checked and the weekly and monthly panels start hidden, so the daily panel
        /// shows first. Every picker, spinner and day list sends its change event to onChanged or
        /// onChanged_chkcb.
        /// </summary>
        private void InitializeComponent()
        {
            this.rbDaily = new System.Windows.Forms.RadioButton();
            this.rbWeekly = new System.Windows.Forms.RadioButton();
            this.rbMontly = new System.Windows.Forms.RadioButton();
            this.pnlDaily = new System.Windows.Forms.Panel();
            this.dtDayStart = new System.Windows.Forms.DateTimePicker();
            this.label3 = new System.Windows.Forms.Label();
            this.nmDayRecur = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.pnlWeekly = new System.Windows.Forms.Panel();
            this.chkcbWeekDays = new RentaZo.Utils.Gui.CommonControls.CheckedComboBox();
            this.dtWeekStart = new System.Windows.Forms.DateTimePicker();
            this.label4 = new System.Windows.Forms.Label();
            this.nmWeekRecur = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.pnlMontly = new System.Windows.Forms.Panel();
            this.label10 = new System.Windows.Forms.Label();
            this.chkcbMontlyDays = new RentaZo.Utils.Gui.CommonControls.CheckedComboBox();
            this.dtMonthStart = new System.Windows.Forms.DateTimePicker();
            this.label7 = new System.Windows.Forms.Label();
            this.pnlDaily.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nmDayRecur)).BeginInit();
            this.pnlWeekly.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nmWeekRecur)).BeginInit();
            this.pnlMontly.SuspendLayout();
            this.SuspendLayout();
            // 
            // rbDaily
            // 
            this.rbDaily.Checked = true;
            this.rbDaily.Location = new System.Drawing.Point(0, 0);
            this.rbDaily.Name = "rbDaily";
            this.rbDaily.Size = new System.Drawing.Size(144, 20);
            this.rbDaily.TabIndex = 1;
            this.rbDaily.TabStop = true;
            this.rbDaily.Text = "&Daily";
            this.rbDaily.UseVisualStyleBackColor = true;
            this.rbDaily.CheckedChanged += new System.EventHandler(this.onRepeatIntervalChanged);
            // 
            // rbWeekly
            // 
            this.rbWeekly.Location = new System.Drawing.Point(0, 24);
            this.rbWeekly.Name = "rbWeekly";
            this.rbWeekly.Size = new System.Drawing.Size(144, 20);
            this.rbWeekly.TabIndex = 2;
            this.rbWeekly.Text = "&Weekly";
            this.rbWeekly.UseVisualStyleBackColor = true;
            this.rbWeekly.CheckedChanged += new System.EventHandler(this.onRepeatIntervalChanged);
            // 
            // rbMontly
            // 
            this.rbMontly.Location = new System.Drawing.Point(0, 48);
            this.rbMontly.Name = "rbMontly";
            this.rbMontly.Size = new System.Drawing.Size(144, 20);
            this.rbMontly.TabIndex = 3;
            this.rbMontly.Text = "&Monthly";
            this.rbMontly.UseVisualStyleBackColor = true;
            this.rbMontly.CheckedChanged += new System.EventHandler(this.onRepeatIntervalChanged);
            // 
            // pnlDaily
            // 
            this.pnlDaily.Controls.Add(this.dtDayStart);
            this.pnlDaily.Controls.Add(this.label3);
            this.pnlDaily.Controls.Add(this.nmDayRecur);
            this.pnlDaily.Controls.Add(this.label1);
            this.pnlDaily.Location = new System.Drawing.Point(144, 2);
            this.pnlDaily.Name = "pnlDaily";
            this.pnlDaily.Size = new System.Drawing.Size(388, 48);
            this.pnlDaily.TabIndex = 4;
            // 
            // dtDayStart
            // 
            this.dtDayStart.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtDayStart.Location = new System.Drawing.Point(204, 0);
            this.dtDayStart.Name = "dtDayStart";
            this.dtDayStart.Size = new System.Drawing.Size(184, 20);
            this.dtDayStart.TabIndex = 5;
            this.dtDayStart.ValueChanged += new System.EventHandler(this.onChanged);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(0, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(204, 20);
            this.label3.TabIndex = 3;
            this.label3.Text = "F&irst time";
            // 
            // nmDayRecur
            // 
            this.nmDayRecur.Location = new System.Drawing.Point(204, 24);
            this.nmDayRecur.Maximum = new decimal(new Int32[] {
                7,
                0,
                0,
                0});
            this.nmDayRecur.Minimum = new decimal(new Int32[] {
                1,
                0,
                0,
                0});
            this.nmDayRecur.Name = "nmDayRecur";
            this.nmDayRecur.Size = new System.Drawing.Size(50, 20);
            this.nmDayRecur.TabIndex = 2;
            this.nmDayRecur.Value = new decimal(new Int32[] {
                1,
                0,
                0,
                0});
            this.nmDayRecur.ValueChanged += new System.EventHandler(this.onChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(0, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(204, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "&Frequency (days)";
            // 
            // pnlWeekly
            // 
            this.pnlWeekly.Controls.Add(this.chkcbWeekDays);
            this.pnlWeekly.Controls.Add(this.dtWeekStart);
            this.pnlWeekly.Controls.Add(this.label4);
            this.pnlWeekly.Controls.Add(this.nmWeekRecur);
            this.pnlWeekly.Controls.Add(this.label6);
            this.pnlWeekly.Location = new System.Drawing.Point(144, 2);
            this.pnlWeekly.Name = "pnlWeekly";
            this.pnlWeekly.Size = new System.Drawing.Size(388, 72);
            this.pnlWeekly.TabIndex = 5;
            this.pnlWeekly.Visible = false;
            // 
            // chkcbWeekDays
            // 
            this.chkcbWeekDays.CanUnselectAllItems = true;
            this.chkcbWeekDays.CheckOnClick = true;
            this.chkcbWeekDays.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.chkcbWeekDays.DropDownHeight = 1;
            this.chkcbWeekDays.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.chkcbWeekDays.EmptyText = "";
            this.chkcbWeekDays.FormattingEnabled = true;
            this.chkcbWeekDays.IntegralHeight = false;
            this.chkcbWeekDays.Location = new System.Drawing.Point(204, 48);
            this.chkcbWeekDays.Name = "chkcbWeekDays";
            this.chkcbWeekDays.ShowAllItemIndex = -1;
            this.chkcbWeekDays.Size = new System.Drawing.Size(184, 21);
            this.chkcbWeekDays.TabIndex = 6;
            this.chkcbWeekDays.ValueSeparator = ", ";
            this.chkcbWeekDays.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.onChanged_chkcb);
            // 
            // dtWeekStart
            // 
            this.dtWeekStart.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtWeekStart.Location = new System.Drawing.Point(204, 0);
            this.dtWeekStart.Name = "dtWeekStart";
            this.dtWeekStart.Size = new System.Drawing.Size(184, 20);
            this.dtWeekStart.TabIndex = 5;
            this.dtWeekStart.ValueChanged += new System.EventHandler(this.onChanged);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(0, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(204, 20);
            this.label4.TabIndex = 3;
            this.label4.Text = "&First time";
            // 
            // nmWeekRecur
            // 
            this.nmWeekRecur.Location = new System.Drawing.Point(204, 24);
            this.nmWeekRecur.Maximum = new decimal(new Int32[] {
                4,
                0,
                0,
                0});
            this.nmWeekRecur.Minimum = new decimal(new Int32[] {
                1,
                0,
                0,
                0});
            this.nmWeekRecur.Name = "nmWeekRecur";
            this.nmWeekRecur.Size = new System.Drawing.Size(50, 20);
            this.nmWeekRecur.TabIndex = 2;
            this.nmWeekRecur.Value = new decimal(new Int32[] {
                1,
                0,
                0,
                0});
            this.nmWeekRecur.ValueChanged += new System.EventHandler(this.onChanged);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(0, 24);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(204, 20);
            this.label6.TabIndex = 0;
            this.label6.Text = "Frequency (weeks)";
            // 
            // pnlMontly
            // 
            this.pnlMontly.Controls.Add(this.label10);
            this.pnlMontly.Controls.Add(this.chkcbMontlyDays);
            this.pnlMontly.Controls.Add(this.dtMonthStart);
            this.pnlMontly.Controls.Add(this.label7);
            this.pnlMontly.Location = new System.Drawing.Point(144, 2);
            this.pnlMontly.Name = "pnlMontly";
            this.pnlMontly.Size = new System.Drawing.Size(388, 50);
            this.pnlMontly.TabIndex = 6;
            this.pnlMontly.Visible = false;
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(0, 24);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(200, 20);
            this.label10.TabIndex = 7;
            this.label10.Text = "&Recur on (day of month)";
            // 
            // chkcbMontlyDays
            // 
            this.chkcbMontlyDays.CanUnselectAllItems = true;
            this.chkcbMontlyDays.CheckOnClick = true;
            this.chkcbMontlyDays.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.chkcbMontlyDays.DropDownHeight = 1;
            this.chkcbMontlyDays.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.chkcbMontlyDays.EmptyText = "";
            this.chkcbMontlyDays.FormattingEnabled = true;
            this.chkcbMontlyDays.IntegralHeight = false;
            this.chkcbMontlyDays.Location = new System.Drawing.Point(200, 24);
            this.chkcbMontlyDays.Name = "chkcbMontlyDays";
            this.chkcbMontlyDays.ShowAllItemIndex = -1;
            this.chkcbMontlyDays.Size = new System.Drawing.Size(188, 21);
            this.chkcbMontlyDays.TabIndex = 6;
            this.chkcbMontlyDays.ValueSeparator = ", ";
            this.chkcbMontlyDays.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.onChanged_chkcb);
            // 
            // dtMonthStart
            // 
            this.dtMonthStart.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtMonthStart.Location = new System.Drawing.Point(200, 0);
            this.dtMonthStart.Name = "dtMonthStart";
            this.dtMonthStart.Size = new System.Drawing.Size(188, 20);
            this.dtMonthStart.TabIndex = 5;
            this.dtMonthStart.ValueChanged += new System.EventHandler(this.onChanged);
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(0, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(200, 20);
            this.label7.TabIndex = 3;
            this.label7.Text = "F&irst time";
            // 
            // ScheduleTaskControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.rbMontly);
            this.Controls.Add(this.rbWeekly);
            this.Controls.Add(this.rbDaily);
            this.Controls.Add(this.pnlDaily);
            this.Controls.Add(this.pnlWeekly);
            this.Controls.Add(this.pnlMontly);
            this.Name = "ScheduleTaskControl";
            this.Size = new System.Drawing.Size(533, 78);
            this.pnlDaily.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nmDayRecur)).EndInit();
            this.pnlWeekly.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nmWeekRecur)).EndInit();
            this.pnlMontly.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
