using System;
using System.Collections;
using System.Windows.Forms;

using RentaZo.Common.Interfaces;

namespace RentaZo.TranslationEnvironment
{
	/// <summary>
	/// An editable list of strings (negation words, non-translatables) with an optional title.
	/// Written from its callers, NegationControl and GlobalNonTranslationControl: Data, ShowTitle,
	/// InitNastyLayout and ControlChanged, raised on every add or remove.
	/// </summary>
	public class NegationListControl : UserControl
	{
		private Label lblTitle;
		private ListBox lstItems;
		private TextBox txtItem;
		private Button btnAdd;
		private Button btnRemove;
		private ArrayList data = new ArrayList();

		public event ControlChangedDelegate ControlChanged;

		public NegationListControl()
		{
			this.lblTitle = new Label();
			this.lstItems = new ListBox();
			this.txtItem = new TextBox();
			this.btnAdd = new Button();
			this.btnRemove = new Button();
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Text = "List";
			this.lblTitle.Dock = DockStyle.Top;
			this.txtItem.Name = "txtItem";
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Text = "Add";
			this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Text = "Remove";
			this.btnRemove.Click += new EventHandler(this.btnRemove_Click);
			this.lstItems.Name = "lstItems";
			this.Controls.Add(this.lstItems);
			this.Controls.Add(this.txtItem);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.btnRemove);
			this.Controls.Add(this.lblTitle);
			this.InitNastyLayout();
		}

		// the strings of the list
		public ArrayList Data
		{
			get { return this.data; }
			set
			{
				this.data = value ?? new ArrayList();
				this.lstItems.Items.Clear();
				foreach (object item in this.data)
				{
					this.lstItems.Items.Add(item);
				}
			}
		}

		public bool ShowTitle
		{
			get { return this.lblTitle.Visible; }
			set { this.lblTitle.Visible = value; }
		}

		// lays the list, the text box and the buttons out for the control's present size
		public void InitNastyLayout()
		{
			int top = this.lblTitle.Visible ? this.lblTitle.Height : 0;
			int width = Math.Max(this.ClientSize.Width, 120);
			int bottom = Math.Max(this.ClientSize.Height, top + 100);
			this.btnAdd.SetBounds(0, bottom - 23, width / 2 - 2, 23);
			this.btnRemove.SetBounds(width / 2 + 2, bottom - 23, width / 2 - 2, 23);
			this.txtItem.SetBounds(0, bottom - 50, width, 20);
			this.lstItems.SetBounds(0, top, width, bottom - 54 - top);
			this.lstItems.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.txtItem.Anchor = this.btnAdd.Anchor = this.btnRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			string text = this.txtItem.Text.Trim();
			if (text.Length == 0 || this.data.Contains(text))
			{
				return;
			}
			this.data.Add(text);
			this.lstItems.Items.Add(text);
			this.txtItem.Text = string.Empty;
			this.ControlChanged?.Invoke(this);
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			int index = this.lstItems.SelectedIndex;
			if (index < 0)
			{
				return;
			}
			this.data.RemoveAt(index);
			this.lstItems.Items.RemoveAt(index);
			this.ControlChanged?.Invoke(this);
		}
	}
}
