/*
 * A Windows Forms control that shows one QA check result for one document row: a status icon, a
 * short description, an Ignore checkbox and two image buttons, one to convert the warning to an
 * LQA error and one to ignore all matching warnings. Callers pass the document, row index and
 * check info to SetDisplayData, which refreshes every child from that data and then lays them out
 * right to left. The hover highlight is driven by handlers that all child controls share. Clicks
 * on the checkbox and the buttons write the ignore state or new LQA errors back to the document.
 */
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.CommonControls;
using RentaZo.Controls.FancyControls;
using RentaZo.CoreStructures;
using RentaZo.QA;
using Bridarix.Utils;
using RentaZo.Utils.Gui;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Translation
{
	[NonLocalized]
	internal class OneQAWarningControl : UserControl
	{
		/// <summary>
		/// Static and shared by all instances; only its header background colour is used, as the
		/// hover highlight.
		/// </summary>
		private static readonly MainTabColorScheme mts = new MainTabColorScheme();

		/// <summary>
		/// The images are static and filled lazily by loadImages, so every instance uses the same
		/// objects.
		/// </summary>
		private static Image imgConvertToLQA;
		private static Image imgIgnoreAll;
		private static Image imgError;
		private static Image imgWarningLive;
		private static Image imgWarningIgnored;

		/// <summary>
		/// Screen DPI divided by 96. At 144 DPI both are 1.5, so 16 px buttons become 24 px and 4
		/// px gaps become 6 px. They stay 1.0 in the designer.
		/// </summary>
		private double multiplierX = 1.0;
		private double multiplierY = 1.0;

		private TranslationDocument tdoc;
		private int rowIX;
		private SegmentCheckInfo sci;
		private bool ignored;
		private bool error;
		/// <summary>
		/// True while doSetDisplayData assigns Checked itself, so chkIgnore_CheckedChanged does not
		/// write those changes back to the document.
		/// </summary>
		private bool blockIgnoreCheckedChange;

		private IContainer components;
		private Label lblDescription;
		private CheckBox chkIgnore;
		private ImageButton btnConvertToLQA;
		private DPIAwarePictureBox pbErrorWarning;
		private ImageButton btnIgnoreAll;

		public OneQAWarningControl()
		{
			this.InitializeComponent();
			// In the designer, the constructor returns before CreateGraphics, resource lookups and
			// image loading.
			if (DesignHelper.IsDesigning())
			{
				return;
			}
			using (Graphics graphics = this.CreateGraphics())
			{
				this.multiplierX = graphics.DpiX / 96f;
				this.multiplierY = graphics.DpiY / 96f;
			}
			this.chkIgnore.Text = RentaZoResourceManager.Instance.GetTrickyString("ReviewPane.QAWarnings.Ignore", null);
			this.btnConvertToLQA.TooltipText = RentaZoResourceManager.Instance.GetTrickyString("ReviewPane.QAWarnings.ConvertToLQA.Tooltip", null);
			this.btnIgnoreAll.TooltipText = RentaZoResourceManager.Instance.GetTrickyString("ReviewPane.QAWarnings.IgnoreAll.Tooltip", null);
			this.loadImages();
			base.BackColor = Color.Transparent;
			this.doLayout();
			this.btnConvertToLQA.Click += new EventHandler(this.btnConvertToLQA_Click);
			this.btnIgnoreAll.Click += new EventHandler(this.btnIgnoreAll_Click);
			// Enter and leave events from every child go to the same handlers, so the highlight
			// stays on while the cursor moves between children.
			this.lblDescription.MouseLeave += new EventHandler(this.onMouseLeave);
			this.lblDescription.MouseEnter += new EventHandler(this.onMouseEnter);
			this.btnConvertToLQA.MouseLeave += new EventHandler(this.onMouseLeave);
			this.btnConvertToLQA.MouseEnter += new EventHandler(this.onMouseEnter);
			this.btnIgnoreAll.MouseLeave += new EventHandler(this.onMouseLeave);
			this.btnIgnoreAll.MouseEnter += new EventHandler(this.onMouseEnter);
			this.chkIgnore.MouseLeave += new EventHandler(this.onMouseLeave);
			this.chkIgnore.MouseEnter += new EventHandler(this.onMouseEnter);
			this.pbErrorWarning.MouseLeave += new EventHandler(this.onMouseLeave);
			this.pbErrorWarning.MouseEnter += new EventHandler(this.onMouseEnter);
			this.MouseLeave += new EventHandler(this.onMouseLeave);
			this.MouseEnter += new EventHandler(this.onMouseEnter);
			// Clicks on the label, the icon or the background move focus to the control. The
			// buttons and the checkbox keep their own click behaviour.
			this.lblDescription.Click += new EventHandler(this.onCtrlClick);
			this.pbErrorWarning.Click += new EventHandler(this.onCtrlClick);
			base.Click += new EventHandler(this.onCtrlClick);
		}

		/// <summary>
		/// tdoc, sci and a valid rowIX in tdoc.Accessor are required, because doSetDisplayData
		/// dereferences all three at once.
		/// </summary>
		public void SetDisplayData(TranslationDocument tdoc, int rowIX, SegmentCheckInfo sci, bool ignored, bool error)
		{
			this.tdoc = tdoc;
			this.rowIX = rowIX;
			this.sci = sci;
			this.ignored = ignored;
			this.error = error;
			this.doSetDisplayData();
		}

		protected override void OnLoad(EventArgs e)
		{
			this.doLayout();
			base.OnLoad(e);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			this.doLayout();
			base.OnSizeChanged(e);
		}

		private void doSetDisplayData()
		{
			this.blockIgnoreCheckedChange = true;
			// An error cannot be ignored, so the checkbox is cleared and disabled and Ignore all
			// is turned off.
			if (this.error)
			{
				this.pbErrorWarning.Image = OneQAWarningControl.imgError;
				this.chkIgnore.Checked = false;
				this.chkIgnore.Enabled = false;
				this.btnIgnoreAll.SmoothEnabled = false;
			}
			else
			{
				this.chkIgnore.Checked = this.ignored;
				// Ignoring is allowed only when the check is ignorable and the row is not locked.
				this.chkIgnore.Enabled = (this.sci.Ignorable && !this.tdoc.Accessor[this.rowIX].Decoration.Locked);
				this.btnIgnoreAll.SmoothEnabled = (this.sci.Ignorable && !this.tdoc.Accessor[this.rowIX].Decoration.Locked);
				if (this.ignored)
				{
					this.pbErrorWarning.Image = OneQAWarningControl.imgWarningIgnored;
				}
				else
				{
					this.pbErrorWarning.Image = OneQAWarningControl.imgWarningLive;
				}
			}
			this.btnConvertToLQA.Visible = this.tdoc.Accessor.HasLQAModel;
			// The convert button is disabled on locked rows, whether or not the row is an error.
			this.btnConvertToLQA.SmoothEnabled = !this.tdoc.Accessor[this.rowIX].Decoration.Locked;
			this.lblDescription.Text = LocalizationHelper.GetLocalizedShortText(this.sci);
			this.chkIgnore.Checked = this.ignored;
			this.blockIgnoreCheckedChange = false;
			this.doLayout();
		}

		/// <summary>
		/// Layout runs from the right edge. With width 516 and a 60 px checkbox at 96 DPI, the
		/// checkbox Left is 456, Ignore all is 436 and Convert is 416. The label starts at 15 + 4 =
		/// 19 and is 416 - 4 - 19 = 393 wide. Space for Convert is reserved even when that button
		/// is hidden.
		/// </summary>
		private void doLayout()
		{
			this.chkIgnore.Width = this.chkIgnore.PreferredSize.Width;
			this.chkIgnore.Left = base.Width - this.chkIgnore.Width;
			this.btnIgnoreAll.Width = (this.btnConvertToLQA.Width = (int)(16.0 * this.multiplierX));
			this.btnIgnoreAll.Height = (this.btnConvertToLQA.Height = (int)(16.0 * this.multiplierY));
			this.btnIgnoreAll.Left = this.chkIgnore.Left - (int)(4.0 * this.multiplierX) - this.btnIgnoreAll.Width;
			this.btnIgnoreAll.Top = (base.Height - this.btnIgnoreAll.Height) / 2;
			this.btnConvertToLQA.Left = this.btnIgnoreAll.Left - (int)(4.0 * this.multiplierX) - this.btnConvertToLQA.Width;
			this.btnConvertToLQA.Top = (base.Height - this.btnConvertToLQA.Height) / 2;
			this.pbErrorWarning.Left = 0;
			this.lblDescription.Left = this.pbErrorWarning.Right + (int)(4.0 * this.multiplierX);
			this.lblDescription.Width = this.btnConvertToLQA.Left - (int)(4.0 * this.multiplierX) - this.lblDescription.Left;
		}

		private void onMouseEnter(object sender, EventArgs e)
		{
			this.btnConvertToLQA.ImageActiveBase = OneQAWarningControl.imgConvertToLQA;
			this.btnIgnoreAll.ImageActiveBase = OneQAWarningControl.imgIgnoreAll;
			base.BackColor = OneQAWarningControl.mts.HeaderBgColor;
			// OnMouseEnter raises MouseEnter, which is wired back to this handler with sender
			// equal to this. The check stops that call from recursing forever.
			if (sender != this)
			{
				this.OnMouseEnter(e);
			}
		}

		private void onMouseLeave(object sender, EventArgs e)
		{
			// Without a parent, the control's Location cannot be turned into screen coordinates.
			if (base.Parent == null)
			{
				return;
			}
			bool flag = false;
			// Location is in the parent's client coordinates, so the parent converts it. Leaving a
			// child for the control's own surface leaves the cursor inside these bounds, and the
			// highlight is kept.
			Point location = base.Parent.PointToScreen(base.Location);
			Rectangle rectangle = new Rectangle(location, new Size(base.Bounds.Width, base.Bounds.Height));
			if (rectangle.Contains(Cursor.Position))
			{
				flag = true;
			}
			if (flag)
			{
				return;
			}
			// Setting ImageActiveBase to null hides the button images when the row is not hovered.
			this.btnConvertToLQA.ImageActiveBase = null;
			this.btnIgnoreAll.ImageActiveBase = null;
			base.BackColor = Color.Transparent;
			if (sender != this)
			{
				this.OnMouseLeave(e);
			}
		}

		private void onCtrlClick(object sender, EventArgs e)
		{
			base.Focus();
		}

		private void loadImages()
		{
			// Each image is fetched only while its field is still null, so it is loaded once and
			// then shared.
			if (OneQAWarningControl.imgConvertToLQA == null)
			{
				OneQAWarningControl.imgConvertToLQA = ImageProviderProxy.GetImage(ImageName.TB_Convert_To_LQAError_Inactive);
			}
			if (OneQAWarningControl.imgIgnoreAll == null)
			{
				OneQAWarningControl.imgIgnoreAll = ImageProviderProxy.GetImage(ImageName.TB_Ignore_All_Inactive);
			}
			if (OneQAWarningControl.imgError == null)
			{
				OneQAWarningControl.imgError = ImageProviderProxy.GetImage(ImageName.WarningIcon);
			}
			if (OneQAWarningControl.imgWarningLive == null)
			{
				OneQAWarningControl.imgWarningLive = ImageProviderProxy.GetImage(ImageName.WarningLive);
			}
			if (OneQAWarningControl.imgWarningIgnored == null)
			{
				OneQAWarningControl.imgWarningIgnored = ImageProviderProxy.GetImage(ImageName.WarningIgnored);
			}
		}

		private void chkIgnore_CheckedChanged(object sender, EventArgs e)
		{
			if (this.blockIgnoreCheckedChange)
			{
				return;
			}
			// Only clicks by the user reach this line, because programmatic changes are blocked
			// above.
			this.tdoc.ChangeQAWarningIgnored(this.rowIX, this.sci, this.chkIgnore.Checked);
		}

		private void btnConvertToLQA_Click(object sender, EventArgs e)
		{
			// The button is already hidden when there is no LQA model; these guards still throw if
			// the click arrives anyway.
			if (!this.tdoc.Accessor.HasLQAModel)
			{
				throw new ApplicationException("Cannot convert to LQA error, if document does not contain LQA model.");
			}
			if (!this.tdoc.Accessor.IsTargetEditable(this.rowIX))
			{
				throw new ApplicationException("Cannot convert to LQA error in a readonly row.");
			}
			LQAModel documentLQAModel = this.tdoc.Accessor.DocumentLQAModel;
			// The check's generator-and-code value is looked up in the model's mapping. A category
			// is preselected only when exactly one mapping item matches. With no match or several
			// matches, both indexes stay -1.
			List<QALQAMappingItem> list = this.tdoc.Accessor.DocumentLQAModel.QAtoLQAMapping.FindAll((QALQAMappingItem u) => u.QAErrorWarningID == this.sci.GeneratorAndCodeInt);
			int num = -1;
			int num2 = -1;
			if (list.Count == 1)
			{
				num = list[0].CategoryIdx;
				num2 = list[0].SubcategoryIdx;
			}
			LQAErrorInfo lqaerrorInfo = (this.tdoc.DocumentControl as TranslationControl).CreateNewErrorInRowFromGUI(this.rowIX, num, num2);
			// A null result leaves the warning untouched and skips the save.
			if (lqaerrorInfo == null)
			{
				return;
			}
			// Once an LQA error is created, the warning is marked ignored under the current user
			// name with an empty comment. The ignored field is also set, so the refresh shows the
			// ignored icon.
			this.tdoc.Accessor.SetWarningIgnored(this.rowIX, this.sci, new IgnoreInfo(this.tdoc.Accessor.UserName, ""));
			this.ignored = true;
			this.tdoc.SaveSyncAndUpdateView();
			this.doSetDisplayData();
			// Passing this as the sender clears the hover state unless the cursor is still inside,
			// without raising MouseLeave again.
			this.onMouseLeave(this, null);
			this.onCtrlClick(sender, e);
		}

		private void btnIgnoreAll_Click(object sender, EventArgs e)
		{
			// The code and problem name, such as "code: name", appear in whichever confirmation is
			// shown.
			string text = "{0}: {1}";
			text = string.Format(text, this.sci.GeneratorAndCode, LocalizationHelper.GetLocalizedProblemName(this.sci));
			bool onlyExactLongDescription = false;
			bool onlyExactDescription = false;
			// For data-specific checks, the dialog lets the user limit matching to exactly the
			// same short or long description. For other checks, a Yes/No box confirms, and both
			// flags stay false.
			if (this.sci.DataSpecific)
			{
				using (ResolverIgnoreWarningsForm resolverIgnoreWarningsForm = new ResolverIgnoreWarningsForm(LocalizationHelper.GetLocalizedShortText(this.sci), text, LocalizationHelper.GetLocalizedLongText(this.sci)))
				{
					if (resolverIgnoreWarningsForm.ShowDialog() != DialogResult.OK)
					{
						return;
					}
					onlyExactLongDescription = resolverIgnoreWarningsForm.OnlyExactLongDescription;
					onlyExactDescription = resolverIgnoreWarningsForm.OnlyExactDescription;
				}
			}
			else
			{
				string text2 = RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarnings.IgnoreAll.Message", null);
				text2 += "\r\n\r\n";
				text2 += text;
				string qastring = RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarnings.IgnoreAll.Caption", null);
				if (MessageBox.Show(this.ParentForm, text2, qastring, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				{
					return;
				}
			}
			// The localized short and long texts go along with the flags, so the document can
			// compare descriptions when the flags request exact matches.
			this.tdoc.IgnoreAllWarnings(this.sci.GeneratorAndCode, onlyExactDescription, LocalizationHelper.GetLocalizedShortText(this.sci), onlyExactLongDescription, LocalizationHelper.GetLocalizedLongText(this.sci));
		}

		protected override void Dispose(bool disposing)
		{
			// The designer's components container is disposed only on an explicit Dispose.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lblDescription = new Label();
			this.chkIgnore = new CheckBox();
			this.btnConvertToLQA = new ImageButton();
			this.pbErrorWarning = new DPIAwarePictureBox();
			this.btnIgnoreAll = new ImageButton();
			((ISupportInitialize)this.pbErrorWarning).BeginInit();
			base.SuspendLayout();
			this.lblDescription.AutoEllipsis = true;
			this.lblDescription.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.lblDescription.Location = new Point(16, 2);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new Size(332, 18);
			this.lblDescription.TabIndex = 0;
			this.lblDescription.Text = "Multiple consecutive spaces";
			this.chkIgnore.Location = new Point(420, 2);
			this.chkIgnore.Name = "chkIgnore";
			this.chkIgnore.Size = new Size(88, 18);
			this.chkIgnore.TabIndex = 1;
			this.chkIgnore.Text = "Ignore";
			this.chkIgnore.UseVisualStyleBackColor = true;
			this.chkIgnore.CheckedChanged += new EventHandler(this.chkIgnore_CheckedChanged);
			this.btnConvertToLQA.BackColor = Color.Transparent;
			this.btnConvertToLQA.DisabledTooltipText = "";
			this.btnConvertToLQA.ImageActiveBase = null;
			this.btnConvertToLQA.ImageActiveHover = null;
			this.btnConvertToLQA.ImageInactive = null;
			this.btnConvertToLQA.ImagePressed = null;
			this.btnConvertToLQA.Location = new Point(360, 0);
			this.btnConvertToLQA.Name = "btnConvertToLQA";
			this.btnConvertToLQA.ShowDifferentDisabledTooltip = false;
			this.btnConvertToLQA.ShowLinkCursor = true;
			this.btnConvertToLQA.Size = new Size(24, 20);
			this.btnConvertToLQA.SmoothEnabled = true;
			this.btnConvertToLQA.TabIndex = 2;
			this.btnConvertToLQA.TooltipText = "";
			this.pbErrorWarning.CenterImage = true;
			this.pbErrorWarning.Location = new Point(0, 0);
			this.pbErrorWarning.Name = "pbErrorWarning";
			this.pbErrorWarning.Size = new Size(15, 20);
			this.pbErrorWarning.TabIndex = 3;
			this.pbErrorWarning.TabStop = false;
			this.btnIgnoreAll.BackColor = Color.Transparent;
			this.btnIgnoreAll.DisabledTooltipText = "";
			this.btnIgnoreAll.ImageActiveBase = null;
			this.btnIgnoreAll.ImageActiveHover = null;
			this.btnIgnoreAll.ImageInactive = null;
			this.btnIgnoreAll.ImagePressed = null;
			this.btnIgnoreAll.Location = new Point(388, 0);
			this.btnIgnoreAll.Name = "btnIgnoreAll";
			this.btnIgnoreAll.ShowDifferentDisabledTooltip = false;
			this.btnIgnoreAll.ShowLinkCursor = true;
			this.btnIgnoreAll.Size = new Size(24, 20);
			this.btnIgnoreAll.SmoothEnabled = true;
			this.btnIgnoreAll.TabIndex = 3;
			this.btnIgnoreAll.TooltipText = "";
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.BackColor = Color.AliceBlue;
			base.Controls.Add(this.btnIgnoreAll);
			base.Controls.Add(this.pbErrorWarning);
			base.Controls.Add(this.btnConvertToLQA);
			base.Controls.Add(this.chkIgnore);
			base.Controls.Add(this.lblDescription);
			base.Name = "OneQAWarningControl";
			base.Size = new Size(516, 20);
			((ISupportInitialize)this.pbErrorWarning).EndInit();
			base.ResumeLayout(false);
		}
	}
}
