/*
 * A single row in the mailbox list. It shows a record's text and tracks the record's InfoChanged
 * event to refresh that text. It highlights when selected and raises Activated on a click. It
 * raises ButtonClicked from the X button or a right click on the text. It offers a wrapped tooltip
 * when the text is judged too long to fit.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils.Delegates;
using Bridarix.Utils.Utils;
using static Bridarix.Utils.GUI.ControlLocalizerBase;

namespace RentaZo.Controls.MailBox
{
	public partial class MailBoxRowControl : UserControl, IInfoRowControl<MailBoxRowControl, MailBoxDisplayedRecord>
	{
		private bool longText;
		private MailBoxDisplayedRecord displayedRecord;
		private bool isSelected;
		private Color notSelectedBackColor = Color.FromArgb(247, 247, 247);
		private Color selectedBackColor = Color.FromArgb(223, 228, 240);

		public MailBoxRowControl(MailBoxDisplayedRecord mail)
		{
			this.InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			this.Click += ctrl_Action;
			this.lblMessage.Click += ctrl_Action;
			this.displayedRecord = mail;
			// A null record is allowed: nothing is subscribed and the label keeps its designer
			// text.
			if (this.displayedRecord != null)
			{
				this.displayedRecord.InfoChanged += displayedRecord_InfoChanged;
			}
			this.updateShownValues();
		}

		public event RowEventHandler<MailBoxRowControl> Activated;
		public event RowEventHandler<MailBoxRowControl> ButtonClicked;

		private void updateShownValues()
		{
			if (displayedRecord == null)
			{
				return;
			}
			lblMessage.Text = displayedRecord.Text;
		}
		
		private void displayedRecord_InfoChanged()
		{
			this.updateShownValues();
		}

		private void ctrl_Action(object sender, EventArgs e)
		{
			if (Activated != null)
			{ this.Activated(this); }
		}

		[Browsable(true)]
		public Color SelectedBackColor
		{
			get
			{
				return this.selectedBackColor;
			}
			set
			{
				this.selectedBackColor = value;
			}
		}

		[Browsable(true)]
		public Color NotSelectedBackColor
		{
			get
			{
				return this.notSelectedBackColor;
			}
			set
			{
				this.notSelectedBackColor = value;
			}
		}

		public bool Selected
		{
			get
			{
				return this.isSelected;
			}
			set
			{
				this.isSelected = value;
				// The label and the button get the row's color too, so the whole row reads as
				// highlighted.
				BackColor = this.isSelected ? this.SelectedBackColor : this.NotSelectedBackColor;
				lblMessage.BackColor = BackColor;
				btnClose.BackColor = BackColor;
			}
		}

		public MailBoxDisplayedRecord Info
		{
			get
			{
				return this.displayedRecord;
			}
		}


		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
		}

		private void lblMessage_MouseClick(object sender, MouseEventArgs e)
		{
			// A right click raises the same event as the X button.
			if (e.Button == MouseButtons.Right)
			{
				if (ButtonClicked != null)
				{
					ButtonClicked(this);
				}
			}
		}

		private void lblMessage_TextChanged(object sender, EventArgs e)
		{
			var NumberOfLines = lblMessage.Text.Count(c => c == '\n');
			// Treats the label as four lines less one per line break, and compares that width less
			// 14 with the text measured on one line. Example: a width of 268 and one break give
			// 268 * 3 - 14 = 790, so text measuring 800 pixels sets longText.
			if (((this.lblMessage.Width * (4 - NumberOfLines) - 14) < TextRenderer.MeasureText(this.lblMessage.Text, this.lblMessage.Font).Width))
			{
				longText = true;
			}
		}

		private void lblMessage_MouseEnter(object sender, EventArgs e)
		{
			if (longText)
			{
				this.toolTip1.SetToolTip(this.lblMessage, this.lblMessage.Text.Wrap(150));
			}
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			if (ButtonClicked != null)
			{
				ButtonClicked(this);
			}
		}
	}
}
