/*
 * Shows a wizard page where the user picks one of four font-size presets and whether non-printing
 * characters are shown, and writes the choice to the shared EditboxOptions object. The constructor
 * builds the preset tables, creates and localizes the controls and, outside the designer, reads
 * the current options to preselect the radio buttons. OnNext and OnBack copy the radio state into
 * fields. FinalSave compares those fields with the values read at load and writes and saves the
 * options only when something differs. ArrangeControls sizes each label and button to its measured
 * text and stacks them vertically.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Reflection;
using RentaZo.Common;
using RentaZo.Utils.Gui;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
namespace RentaZo.Project.Dialogs
{
	public class StWizAppearanceControl : StWizBaseControl
	{
		/// <summary>
		/// Current choice: set from the options in initOptions, then overwritten from the radio
		/// buttons in OnNext and OnBack; FinalSave applies it.
		/// </summary>
		private StWizAppearanceControl.SizeEnum fontSize;

		/// <summary>
		/// Preset inferred from the options at load; FinalSave compares fontSize against it to
		/// detect a change.
		/// </summary>
		private StWizAppearanceControl.SizeEnum originalFontSize;

		/// <summary>
		/// Each preset table maps the same six keys to point sizes: grid keys feed the editor
		/// sizes, lookup keys the results sizes and compare keys the compare sizes; latin goes to
		/// the Alfa property and ccjk to the Ccjk one. FinalSave indexes all six keys, so a missing
		/// key throws KeyNotFoundException.
		/// </summary>
		private Dictionary<string, float> veryBig;

		private Dictionary<string, float> big;

		private Dictionary<string, float> normal;

		private Dictionary<string, float> small;

		private bool showNonPrint;

		/// <summary>
		/// Assigned only in initOptions, which must therefore run before FinalSave reads it.
		/// </summary>
		private EditboxOptions eo;

		/// <summary>
		/// Set by FinalSave when either setting differs, and cleared after the options are saved.
		/// </summary>
		private bool hasChanged;

		private IContainer components;

		private Label lblText2;

		private Panel pnlNonPrintable;

		private RadioButton rbOnlyPrintable;

		private RadioButton rbShowNonPrint;

		private Panel pnlFontSize;

		private RadioButton rbSmall;

		private RadioButton rbNormal;

		private RadioButton rbBig;

		private RadioButton rbVeryBig;

		public StWizAppearanceControl()
		{
			// Default until initOptions classifies the stored sizes.
			this.fontSize = StWizAppearanceControl.SizeEnum.Normal;
			this.veryBig = new Dictionary<string, float>
			{
				{
					"gridlatin",
					18f
				},
				{
					"gridccjk",
					20f
				},
				{
					"lookuplatin",
					16f
				},
				{
					"lookupccjk",
					18f
				},
				{
					"comparelatin",
					16f
				},
				{
					"compareccjk",
					18f
				}
			};
			this.big = new Dictionary<string, float>
			{
				{
					"gridlatin",
					12f
				},
				{
					"gridccjk",
					13f
				},
				{
					"lookuplatin",
					11f
				},
				{
					"lookupccjk",
					12f
				},
				{
					"comparelatin",
					11f
				},
				{
					"compareccjk",
					12f
				}
			};
			this.normal = new Dictionary<string, float>
			{
				{
					"gridlatin",
					10f
				},
				{
					"gridccjk",
					11f
				},
				{
					"lookuplatin",
					9f
				},
				{
					"lookupccjk",
					10f
				},
				{
					"comparelatin",
					9f
				},
				{
					"compareccjk",
					10f
				}
			};
			this.small = new Dictionary<string, float>
			{
				{
					"gridlatin",
					8f
				},
				{
					"gridccjk",
					9f
				},
				{
					"lookuplatin",
					8f
				},
				{
					"lookupccjk",
					8f
				},
				{
					"comparelatin",
					8f
				},
				{
					"compareccjk",
					8f
				}
			};
			// Controls must exist before SetAllTexts can localize them.
			this.InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			// In the designer the options are not read, so eo stays unassigned.
			if (Bridarix.Utils.DesignHelper.IsDesigning())
			{
				return;
			}
			this.init();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}

		/// <summary>
		/// The resource strings replace whatever text the two labels got at design time.
		/// </summary>
		private void init()
		{
			this.lblTopText.Text = RentaZoResourceManager.Instance.GetString("StartupWizard.Appearance.Text1");
			this.lblText2.Text = RentaZoResourceManager.Instance.GetString("StartupWizard.Appearance.Text2");
			this.SetHtmlPage("x_st_wiz_appearance");
			this.initOptions();
		}

		/// <summary>
		/// Maps the stored editor sizes onto a preset by testing thresholds from the largest down;
		/// either the latin or the CJK size reaching a threshold is enough. Examples: Alfa 10 and
		/// Ccjk 13 gives Big because 13 ≥ 13; Alfa 8 and Ccjk 11 fails both big tests, then 8 ≤ 8
		/// gives Small; Alfa 10 and Ccjk 11 gives Normal. Results and compare sizes are not
		/// consulted.
		/// </summary>
		private void initOptions()
		{
			this.eo = EditboxOptions.Instance;
			if (this.eo.EditorFontSizeAlfa >= this.veryBig["gridlatin"] || this.eo.EditorFontSizeCcjk >= this.veryBig["gridccjk"])
			{
				this.rbVeryBig.Checked = true;
				this.fontSize = StWizAppearanceControl.SizeEnum.VeryBig;
			}
			else if (this.eo.EditorFontSizeAlfa >= this.big["gridlatin"] || this.eo.EditorFontSizeCcjk >= this.big["gridccjk"])
			{
				this.rbBig.Checked = true;
				this.fontSize = StWizAppearanceControl.SizeEnum.Big;
			}
			else if (this.eo.EditorFontSizeAlfa <= this.small["gridlatin"] || this.eo.EditorFontSizeCcjk <= this.small["gridccjk"])
			{
				this.rbSmall.Checked = true;
				this.fontSize = StWizAppearanceControl.SizeEnum.Small;
			}
			else
			{
				this.rbNormal.Checked = true;
				this.fontSize = StWizAppearanceControl.SizeEnum.Normal;
			}
			// The chained assignment sets both the radio button and the field from the stored
			// flag.
			this.showNonPrint = (this.rbShowNonPrint.Checked = this.eo.ShowNonPrintingCharacters);
			// Unchecking one radio button does not check its sibling, so the opposite button is
			// set explicitly.
			this.rbOnlyPrintable.Checked = !this.rbShowNonPrint.Checked;
			// Snapshot taken after classification, so FinalSave sees no font change unless the
			// user picks another preset.
			this.originalFontSize = this.fontSize;
		}

		/// <summary>
		/// Always returns true, so navigation proceeds; if no size button is checked, fontSize
		/// keeps its previous value.
		/// </summary>
		public override bool OnNext()
		{
			this.showNonPrint = this.rbShowNonPrint.Checked;
			if (this.rbNormal.Checked)
			{
				this.fontSize = StWizAppearanceControl.SizeEnum.Normal;
			}
			else if (this.rbVeryBig.Checked)
			{
				this.fontSize = StWizAppearanceControl.SizeEnum.VeryBig;
			}
			else if (this.rbBig.Checked)
			{
				this.fontSize = StWizAppearanceControl.SizeEnum.Big;
			}
			else if (this.rbSmall.Checked)
			{
				this.fontSize = StWizAppearanceControl.SizeEnum.Small;
			}
			return true;
		}

		/// <summary>
		/// Same capture as OnNext, so leaving the page in either direction keeps the selection.
		/// </summary>
		public override bool OnBack()
		{
			this.showNonPrint = this.rbShowNonPrint.Checked;
			if (this.rbNormal.Checked)
			{
				this.fontSize = StWizAppearanceControl.SizeEnum.Normal;
			}
			else if (this.rbVeryBig.Checked)
			{
				this.fontSize = StWizAppearanceControl.SizeEnum.VeryBig;
			}
			else if (this.rbBig.Checked)
			{
				this.fontSize = StWizAppearanceControl.SizeEnum.Big;
			}
			else if (this.rbSmall.Checked)
			{
				this.fontSize = StWizAppearanceControl.SizeEnum.Small;
			}
			return true;
		}

		/// <summary>
		/// Re-reading the options resets the radio buttons, both fields and the snapshot,
		/// discarding the unsaved selection.
		/// </summary>
		public override void Undo()
		{
			this.initOptions();
		}

		/// <summary>
		/// The flag is compared with the live option and the size with the load snapshot. If the
		/// user never left the page, the fields still hold the load values and nothing is written.
		/// </summary>
		public override bool FinalSave()
		{
			if (this.showNonPrint != this.eo.ShowNonPrintingCharacters)
			{
				this.hasChanged = true;
			}
			if (this.fontSize != this.originalFontSize)
			{
				this.hasChanged = true;
			}
			if (!this.hasChanged)
			{
				return true;
			}
			// All six sizes come from one table. For example, Big writes editor 12/13, results
			// 11/12 and compare 11/12.
			switch (this.fontSize)
			{
			case StWizAppearanceControl.SizeEnum.VeryBig:
				EditboxOptions.Instance.EditorFontSizeAlfa = this.veryBig["gridlatin"];
				EditboxOptions.Instance.EditorFontSizeCcjk = this.veryBig["gridccjk"];
				EditboxOptions.Instance.ResultsFontSizeAlfa = this.veryBig["lookuplatin"];
				EditboxOptions.Instance.ResultsFontSizeCcjk = this.veryBig["lookupccjk"];
				EditboxOptions.Instance.CompareFontSizeAlfa = this.veryBig["comparelatin"];
				EditboxOptions.Instance.CompareFontSizeCcjk = this.veryBig["compareccjk"];
				break;
			case StWizAppearanceControl.SizeEnum.Big:
				EditboxOptions.Instance.EditorFontSizeAlfa = this.big["gridlatin"];
				EditboxOptions.Instance.EditorFontSizeCcjk = this.big["gridccjk"];
				EditboxOptions.Instance.ResultsFontSizeAlfa = this.big["lookuplatin"];
				EditboxOptions.Instance.ResultsFontSizeCcjk = this.big["lookupccjk"];
				EditboxOptions.Instance.CompareFontSizeAlfa = this.big["comparelatin"];
				EditboxOptions.Instance.CompareFontSizeCcjk = this.big["compareccjk"];
				break;
			case StWizAppearanceControl.SizeEnum.Normal:
				EditboxOptions.Instance.EditorFontSizeAlfa = this.normal["gridlatin"];
				EditboxOptions.Instance.EditorFontSizeCcjk = this.normal["gridccjk"];
				EditboxOptions.Instance.ResultsFontSizeAlfa = this.normal["lookuplatin"];
				EditboxOptions.Instance.ResultsFontSizeCcjk = this.normal["lookupccjk"];
				EditboxOptions.Instance.CompareFontSizeAlfa = this.normal["comparelatin"];
				EditboxOptions.Instance.CompareFontSizeCcjk = this.normal["compareccjk"];
				break;
			case StWizAppearanceControl.SizeEnum.Small:
				EditboxOptions.Instance.EditorFontSizeAlfa = this.small["gridlatin"];
				EditboxOptions.Instance.EditorFontSizeCcjk = this.small["gridccjk"];
				EditboxOptions.Instance.ResultsFontSizeAlfa = this.small["lookuplatin"];
				EditboxOptions.Instance.ResultsFontSizeCcjk = this.small["lookupccjk"];
				EditboxOptions.Instance.CompareFontSizeAlfa = this.small["comparelatin"];
				EditboxOptions.Instance.CompareFontSizeCcjk = this.small["compareccjk"];
				break;
			}
			// The flag is written with the sizes, and both are persisted by a single Save call.
			EditboxOptions.Instance.ShowNonPrintingCharacters = this.showNonPrint;
			EditboxOptions.Instance.Save();
			this.hasChanged = false;
			return true;
		}

		/// <summary>
		/// Focus is handed to the second label before the base handler runs.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			this.lblText2.Focus();
			base.OnGotFocus(e);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
		}

		/// <summary>
		/// Each text is measured at its control's own width, so wrapped text gets its full height.
		/// Math.Ceiling rounds fractional heights up so the last line is not clipped. Some radio
		/// buttons get 2 extra pixels.
		/// </summary>
		protected override void ArrangeControls()
		{
			base.ArrangeControls();
			using (Graphics graphics = this.CreateGraphics())
			{
				SizeF sizeF = graphics.MeasureString(this.lblTopText.Text, this.lblTopText.Font, this.lblTopText.Width);
				this.lblTopText.Height = (int)Math.Ceiling((double)sizeF.Height);
			}
			using (Graphics graphics2 = this.CreateGraphics())
			{
				SizeF sizeF2 = graphics2.MeasureString(this.rbVeryBig.Text, this.rbVeryBig.Font, this.rbVeryBig.Width);
				this.rbVeryBig.Height = (int)Math.Ceiling((double)sizeF2.Height) + 2;
			}
			using (Graphics graphics3 = this.CreateGraphics())
			{
				SizeF sizeF3 = graphics3.MeasureString(this.rbBig.Text, this.rbBig.Font, this.rbBig.Width);
				this.rbBig.Height = (int)Math.Ceiling((double)sizeF3.Height) + 2;
			}
			using (Graphics graphics4 = this.CreateGraphics())
			{
				SizeF sizeF4 = graphics4.MeasureString(this.rbNormal.Text, this.rbNormal.Font, this.rbNormal.Width);
				this.rbNormal.Height = (int)Math.Ceiling((double)sizeF4.Height);
			}
			using (Graphics graphics5 = this.CreateGraphics())
			{
				SizeF sizeF5 = graphics5.MeasureString(this.rbSmall.Text, this.rbSmall.Font, this.rbSmall.Width);
				this.rbSmall.Height = (int)Math.Ceiling((double)sizeF5.Height);
			}
			// Stacks the size buttons: rbVeryBig keeps its Top, each following button starts at
			// the previous bottom, with gaps of 10 and 8 before Normal and Small. For example,
			// rbVeryBig at 8 with height 30 puts rbBig at 38.
			this.pnlFontSize.Top = this.lblTopText.Top + this.lblTopText.Height;
			this.rbBig.Top = this.rbVeryBig.Top + this.rbVeryBig.Height;
			this.rbNormal.Top = this.rbBig.Top + this.rbBig.Height + 10;
			this.rbSmall.Top = this.rbNormal.Top + this.rbNormal.Height + 8;
			// The panel ends exactly at rbSmall's bottom edge.
			this.pnlFontSize.Height = this.rbSmall.Top + this.rbSmall.Height;
			using (Graphics graphics6 = this.CreateGraphics())
			{
				SizeF sizeF6 = graphics6.MeasureString(this.lblText2.Text, this.lblText2.Font, this.lblText2.Width);
				this.lblText2.Height = (int)Math.Ceiling((double)sizeF6.Height);
			}
			using (Graphics graphics7 = this.CreateGraphics())
			{
				SizeF sizeF7 = graphics7.MeasureString(this.rbShowNonPrint.Text, this.rbShowNonPrint.Font, this.rbShowNonPrint.Width);
				this.rbShowNonPrint.Height = (int)Math.Ceiling((double)sizeF7.Height) + 2;
			}
			using (Graphics graphics8 = this.CreateGraphics())
			{
				SizeF sizeF8 = graphics8.MeasureString(this.rbOnlyPrintable.Text, this.rbOnlyPrintable.Font, this.rbOnlyPrintable.Width);
				this.rbOnlyPrintable.Height = (int)Math.Ceiling((double)sizeF8.Height) + 2;
			}
			// The panel height is the two button heights plus 4. rbShowNonPrint keeps its designer
			// Top and rbOnlyPrintable follows directly below it.
			this.pnlNonPrintable.Height = this.rbOnlyPrintable.Height + this.rbShowNonPrint.Height + 4;
			this.lblText2.Top = this.pnlFontSize.Top + this.pnlFontSize.Height + 6;
			this.pnlNonPrintable.Top = this.lblText2.Top + this.lblText2.Height;
			this.rbOnlyPrintable.Top = this.rbShowNonPrint.Top + this.rbShowNonPrint.Height;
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
		/// Designer layout. Positions and heights set here for the stacked controls are overridden
		/// later by ArrangeControls.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblText2 = new Label();
			this.pnlFontSize = new Panel();
			this.rbSmall = new RadioButton();
			this.rbNormal = new RadioButton();
			this.rbBig = new RadioButton();
			this.rbVeryBig = new RadioButton();
			this.pnlNonPrintable = new Panel();
			this.rbOnlyPrintable = new RadioButton();
			this.rbShowNonPrint = new RadioButton();
			this.leftPanel.SuspendLayout();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.pnlFontSize.SuspendLayout();
			this.pnlNonPrintable.SuspendLayout();
			base.SuspendLayout();
			this.leftPanel.Controls.Add(this.pnlNonPrintable);
			this.leftPanel.Controls.Add(this.pnlFontSize);
			this.leftPanel.Controls.Add(this.lblText2);
			this.leftPanel.Controls.SetChildIndex(this.lblText2, 0);
			this.leftPanel.Controls.SetChildIndex(this.lblTopText, 0);
			this.leftPanel.Controls.SetChildIndex(this.pnlFontSize, 0);
			this.leftPanel.Controls.SetChildIndex(this.pnlNonPrintable, 0);
			this.lblTopText.Size = new Size(441, 28);
			this.lblText2.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.lblText2.BackColor = Color.Transparent;
			this.lblText2.Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Point, 238);
			this.lblText2.ForeColor = SystemColors.ControlText;
			this.lblText2.Location = new Point(8, 196);
			this.lblText2.Name = "lblText2";
			this.lblText2.Size = new Size(424, 52);
			this.lblText2.TabIndex = 18;
			this.lblText2.TextAlign = ContentAlignment.BottomLeft;
			this.pnlFontSize.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.pnlFontSize.Controls.Add(this.rbSmall);
			this.pnlFontSize.Controls.Add(this.rbNormal);
			this.pnlFontSize.Controls.Add(this.rbBig);
			this.pnlFontSize.Controls.Add(this.rbVeryBig);
			this.pnlFontSize.Location = new Point(8, 52);
			this.pnlFontSize.Name = "pnlFontSize";
			this.pnlFontSize.Size = new Size(404, 140);
			this.pnlFontSize.TabIndex = 19;
			this.rbSmall.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.rbSmall.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 238);
			this.rbSmall.Location = new Point(8, 106);
			this.rbSmall.Name = "rbSmall";
			this.rbSmall.Size = new Size(393, 20);
			this.rbSmall.TabIndex = 4;
			this.rbSmall.TabStop = true;
			this.rbSmall.Text = "&Small";
			this.rbSmall.UseVisualStyleBackColor = true;
			this.rbNormal.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.rbNormal.Checked = true;
			this.rbNormal.Font = new Font("Segoe UI", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 238);
			this.rbNormal.Location = new Point(8, 77);
			this.rbNormal.Name = "rbNormal";
			this.rbNormal.Size = new Size(393, 20);
			this.rbNormal.TabIndex = 3;
			this.rbNormal.TabStop = true;
			this.rbNormal.Text = "&Normal";
			this.rbNormal.UseVisualStyleBackColor = true;
			this.rbBig.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.rbBig.Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Point, 238);
			this.rbBig.Location = new Point(8, 43);
			this.rbBig.Name = "rbBig";
			this.rbBig.Size = new Size(393, 28);
			this.rbBig.TabIndex = 2;
			this.rbBig.TabStop = true;
			this.rbBig.Text = "B&ig";
			this.rbBig.UseVisualStyleBackColor = true;
			this.rbVeryBig.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.rbVeryBig.Font = new Font("Segoe UI", 15.75f, FontStyle.Regular, GraphicsUnit.Point, 238);
			this.rbVeryBig.Location = new Point(8, 8);
			this.rbVeryBig.Name = "rbVeryBig";
			this.rbVeryBig.Size = new Size(393, 36);
			this.rbVeryBig.TabIndex = 1;
			this.rbVeryBig.TabStop = true;
			this.rbVeryBig.Text = "&Very big";
			this.rbVeryBig.UseVisualStyleBackColor = true;
			this.pnlNonPrintable.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.pnlNonPrintable.Controls.Add(this.rbOnlyPrintable);
			this.pnlNonPrintable.Controls.Add(this.rbShowNonPrint);
			this.pnlNonPrintable.Location = new Point(8, 251);
			this.pnlNonPrintable.Name = "pnlNonPrintable";
			this.pnlNonPrintable.Size = new Size(404, 64);
			this.pnlNonPrintable.TabIndex = 20;
			this.rbOnlyPrintable.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.rbOnlyPrintable.Checked = true;
			this.rbOnlyPrintable.Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Point, 238);
			this.rbOnlyPrintable.Location = new Point(8, 36);
			this.rbOnlyPrintable.Name = "rbOnlyPrintable";
			this.rbOnlyPrintable.Size = new Size(393, 24);
			this.rbOnlyPrintable.TabIndex = 6;
			this.rbOnlyPrintable.TabStop = true;
			this.rbOnlyPrintable.Text = "N&o, I only want to see the printable characters";
			this.rbOnlyPrintable.UseVisualStyleBackColor = true;
			this.rbShowNonPrint.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.rbShowNonPrint.Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Point, 238);
			this.rbShowNonPrint.Location = new Point(8, 8);
			this.rbShowNonPrint.Name = "rbShowNonPrint";
			this.rbShowNonPrint.Size = new Size(393, 24);
			this.rbShowNonPrint.TabIndex = 5;
			this.rbShowNonPrint.TabStop = true;
			this.rbShowNonPrint.Text = "&Yes, show me the non-printable characters.";
			this.rbShowNonPrint.UseVisualStyleBackColor = true;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Name = "StWizAppearanceControl";
			this.leftPanel.ResumeLayout(false);
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.ResumeLayout(false);
			this.pnlFontSize.ResumeLayout(false);
			this.pnlNonPrintable.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		/// <summary>
		/// FinalSave's switch has one case per member, and each case reads its own preset table.
		/// </summary>
		private enum SizeEnum
		{
			VeryBig,
			Big,
			Normal,
			Small
		}
	}
}
