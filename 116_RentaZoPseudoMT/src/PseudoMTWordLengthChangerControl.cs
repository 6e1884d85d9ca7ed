/*
 * One row in a chain of word-length ranges. A check box enables the row, a numeric box sets the
 * range's upper character count, and a track bar sets an expansion rate. Rows link through
 * previous/next references so that ranges stay contiguous: raising a maximum pushes the next
 * enabled row's minimum to max+1, and a minimum at or below the previous maximum pulls that
 * maximum to min-1. InitializeWLC must run before the track bar scrolls, because it supplies the
 * tool tip the display update writes to.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Reflection;

using Bridarix.Utils;
using RentaZo.Common;

using static Bridarix.Utils.GUI.ControlLocalizerBase;
using DesignHelper = Bridarix.Utils.DesignHelper;

namespace RentaZo.PseudoMT
{
    public partial class PseudoMTWordLengthChangerControl : UserControl
    {
        /// <summary>
        /// A track bar value from 0 to 100. The shown percentage comes from
        /// WordLengthChangerConfig, not from this number directly.
        /// </summary>
        public int ExpansionRate { get; private set; }

        private ToolTip toolTip;
        
        private int minNrOfChar;
        private int maxNrOfChar;

        #region Properties

        private bool isEnabled;
        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }
            set
            {
                this.isEnabled = value;
                
                this.OnEnabledChanged();
            }
        }

        public int MinNrOfChar { 
            get {
                return this.minNrOfChar;
            }
            set {
                this.minNrOfChar = value;
                this.OnMinNrOfCharChanged();
            }   
        }

        public int MaxNrOfChar { 
            get {
                return this.maxNrOfChar;
            }
            set {
                this.maxNrOfChar = value;
                this.OnMaxNrOfCharChanged();
            }
        }

        /// <summary>
        /// Assigned only by InitializeWLC; it stays null for the first row.
        /// </summary>
        private PseudoMTWordLengthChangerControl previousWordLengthChanger;

        public PseudoMTWordLengthChangerControl PreviousWordLengthChanger
        {
            get { return this.previousWordLengthChanger; }
        }

        private PseudoMTWordLengthChangerControl nextWordLengthChanger;

        public PseudoMTWordLengthChangerControl NextWordLengthChanger
        {
            get { return this.nextWordLengthChanger; }
        }

        #endregion

        #region Events

        public event EventHandler MaxNrOfCharChanged;
        public event EventHandler MinNrOfCharChanged;
        public event EventHandler CheckboxEnabledChanged;

        private void OnMinNrOfCharChanged()
        {
            if (this.MinNrOfChar >= nupdMaxNrOfChars.Minimum && this.MinNrOfChar <= nupdMaxNrOfChars.Maximum)
            {
                this.lblCharFrom.Text = String.Format(RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.MinimumCharacters"), MinNrOfChar.ToString());
            }
            // Raising the minimum above the maximum lifts the maximum through its setter. That
            // setter's own check then finds max >= min and stops.
            if (this.MinNrOfChar > this.MaxNrOfChar)
            {
                this.MaxNrOfChar = this.MinNrOfChar;
            }
            if (this.previousWordLengthChanger != null)
            {
                // Example: previous row 1–5 and this minimum set to 4, so the previous maximum
                // becomes 3 and the ranges no longer overlap.
                if (this.MinNrOfChar <= previousWordLengthChanger.MaxNrOfChar)
                {
                    this.previousWordLengthChanger.MaxNrOfChar = this.MinNrOfChar - 1;
                }
            }

            if (this.MinNrOfCharChanged != null)
            {
                this.MinNrOfCharChanged(this, EventArgs.Empty);
            }
        }

        private void OnMaxNrOfCharChanged()
        {
            // NumericUpDown.Value throws outside Minimum..Maximum, hence the check. ValueChanged
            // fires only when the number differs, so the handler writing back to MaxNrOfChar ends
            // without looping.
            if (this.MaxNrOfChar >= this.nupdMaxNrOfChars.Minimum && this.MaxNrOfChar <= this.nupdMaxNrOfChars.Maximum)
            {
                this.nupdMaxNrOfChars.Value = MaxNrOfChar;
            }
            if (this.MaxNrOfChar < this.MinNrOfChar)
            {
                this.MinNrOfChar = this.maxNrOfChar;
            }
            if (this.MaxNrOfCharChanged != null)
            {
                this.MaxNrOfCharChanged(this, EventArgs.Empty);
            }
        }

        private void OnEnabledChanged()
        {
            if(this.isEnabled)
            {
                this.enableWorldLengthChanger();
                if(nextWordLengthChanger != null)
                {
                    // Enabling only makes the next row's check box clickable; the next row stays
                    // off until it is checked.
                    this.nextWordLengthChanger.cbEnabled.Enabled = true;
                }
            }
            else
            {
                this.disableWorldLengthChanger();
                if(nextWordLengthChanger != null)
                {
                    // If the next row's box was checked, unchecking it raises that row's
                    // CheckedChanged. This sets the row's IsEnabled to false and carries the
                    // change further down the chain.
                    this.nextWordLengthChanger.disableWorldLengthChanger();
                    this.nextWordLengthChanger.cbEnabled.Enabled = false;
                }
            }
        }

        /// <summary>
        /// These new events hide the UserControl's own events, so subscribers get the track bar's
        /// mouse events and the numeric box's value changes instead.
        /// </summary>
        public new event EventHandler MouseEnter
        {
            add
            {
                this.trackBar.MouseEnter += value;
            }
            remove
            {
                this.trackBar.MouseEnter -= value;
            }
        }

        public new event MouseEventHandler MouseUp
        {
            add
            {
                this.trackBar.MouseUp += value;
            }
            remove
            {
                this.trackBar.MouseUp -= value;
            }
        }

        public new event EventHandler ValueChanged
        {
            add
            {
                this.nupdMaxNrOfChars.ValueChanged += value;
            }
            remove
            {
                this.nupdMaxNrOfChars.ValueChanged -= value;
            }
        }

        #endregion

        public PseudoMTWordLengthChangerControl()
        {
            InitializeComponent();
            ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            if (DesignHelper.IsDesigning()) return;
            //Default values
            this.ExpansionRate = 50;
            // The fields are set directly, bypassing the property setters, so no labels change and
            // no events fire. The maximum starts at the numeric box's designer value.
            this.minNrOfChar = 1;
            this.maxNrOfChar = (int)this.nupdMaxNrOfChars.Value;
        }

        public void InitializeWLC(bool isEnab, int expRate, int minChar, int maxChar, int minBorder, int maxBorder, PseudoMTWordLengthChangerControl nextSeg, PseudoMTWordLengthChangerControl prevSeg, ToolTip tp)
        {
            // Min and Max pass through their setters before the neighbour links and numeric bounds
            // are assigned. On the first call they therefore adjust no neighbour and are checked
            // against the designer bounds.
            this.MinNrOfChar = minChar;
            this.MaxNrOfChar = maxChar;
            this.IsEnabled = isEnab;
            this.cbEnabled.Checked = isEnab;
            this.ExpansionRate = expRate;
            this.trackBar.Value = this.ExpansionRate;
            this.nextWordLengthChanger = nextSeg;
            this.toolTip = tp;
            this.previousWordLengthChanger = prevSeg;
            // Changing the bounds can move the numeric value into the new range, which raises
            // ValueChanged and updates MaxNrOfChar.
            this.nupdMaxNrOfChars.Minimum = minBorder;
            this.nupdMaxNrOfChars.Maximum = maxBorder;
            this.updateTooltipAndActualValueText();
        }

        private void numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            this.MaxNrOfChar = System.Convert.ToInt32(this.nupdMaxNrOfChars.Value);
            // Only an enabled next row is pushed. Example: this row is 1–3 and the next is 4–6.
            // Setting 6 here makes the next minimum 7, which exceeds its maximum, so that maximum
            // also becomes 7.
            if(this.nextWordLengthChanger != null && this.nextWordLengthChanger.IsEnabled)
            {
                this.nextWordLengthChanger.MinNrOfChar = this.MaxNrOfChar + 1;
            }
        }

        private void trackBar_Scroll(object sender, EventArgs e)
        {
			if(this.trackBar.Value % this.trackBar.SmallChange != 0)
			{
				// Integer division rounds the value to the nearest multiple of SmallChange. With
				// SmallChange 5, 37 gives 5*((37+2)/5)=35 and 38 gives 5*(40/5)=40.
				this.trackBar.Value = this.trackBar.SmallChange * ((this.trackBar.Value + this.trackBar.SmallChange / 2) / this.trackBar.SmallChange);
			}
			this.ExpansionRate = this.trackBar.Value;
			this.updateTooltipAndActualValueText();
        }

        private void updateTooltipAndActualValueText()
        {
			// The effective rate is a fraction; it is multiplied by 100 and truncated to a whole
			// percent for both the tool tip and the label.
			int effectiveExpansionRate = (int)(WordLengthChangerConfig.GetEffectiveExpansionRateFromNormalizedRate(this.ExpansionRate) * 100);
			this.toolTip.SetToolTip(this.trackBar, effectiveExpansionRate.ToString() + "%");
		    this.lbActualValue.Text = effectiveExpansionRate.ToString() + "%";
        }

        private void cbEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if(this.cbEnabled.Checked)
            {
                this.IsEnabled = true;
            }
            else
            {
                this.IsEnabled = false;
            }
            
            if(this.CheckboxEnabledChanged != null)
            {
                this.CheckboxEnabledChanged(this, EventArgs.Empty);
            }
        }

        private void disableWorldLengthChanger()
        {
            // If the box was still checked, this raises CheckedChanged, which sets IsEnabled to
            // false once more. The second pass finds the box already clear and stops.
            this.cbEnabled.Checked = false;

            this.lblCharFrom.Enabled = false;
            this.nupdMaxNrOfChars.Enabled = false;
            this.lblChar.Enabled = false;

            this.trackBar.Enabled = false;
            this.lblMin.Enabled = false;
            this.lblMax.Enabled = false;
        }

        private void enableWorldLengthChanger()
        {
            this.cbEnabled.Enabled = true;

            this.lblCharFrom.Enabled = true;
            this.nupdMaxNrOfChars.Enabled = true;
            this.lblChar.Enabled = true;

            this.trackBar.Enabled = true;
            this.lblMin.Enabled = true;
            this.lblMax.Enabled = true;
            
            if(this.previousWordLengthChanger != null)
            {
                // The range restarts right after the previous row's maximum. Because this minimum
                // then exceeds that maximum, the setter leaves the previous row unchanged.
                this.MinNrOfChar = this.previousWordLengthChanger.maxNrOfChar + 1;
            }
        }
    }
}
