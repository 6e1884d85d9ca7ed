/*
 * Shows language strings as checkable rows and reports which of them are checked. Setting
 * LanguageStrings replaces all rows. Reading it returns only the checked texts, or null until a
 * list has been set. SelectedLanguageString checks a row by its text.
 */
namespace RentaZo.TranslationEnvironment.SRX
{
	using System.Drawing;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class ListControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ListView	listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.ComponentModel.Container components = null;
		private StringCollection languageStrings = null;

		public ListControl()
		{
			InitializeComponent();

			// Widens the single column to the list's width so each string spans the row.
			listView1.Columns[0].Width = listView1.Width;
		}

		public StringCollection LanguageStrings
		{
			set 
			{
				// A null list is ignored, leaving the rows and the stored collection unchanged.
				if (value == null) 
				{
					return;
				}

				languageStrings = value;
				listView1.Items.Clear();

				for (int i = 0; i < value.Count; ++i)
				{
					listView1.Items.Add(value[i]);
				}
			}
			get 
			{
				// Null until the setter has received a list; after that, each read builds a new,
				// possibly empty, collection of the checked rows' texts.
				if (languageStrings == null) 
				{
					return null;
				}

				StringCollection sc = new StringCollection();

				foreach (ListViewItem lvi in listView1.Items) 
				{
					if (lvi.Checked) 
					{
						sc.Add(lvi.Text);
					}
				}

				return sc;
			}
		}

		public string SelectedLanguageString
		{
			set
			{
                // Checks only the first row with exactly this text and leaves other rows as they
                // are; no match changes nothing.
                for( int i = 0; i < listView1.Items.Count; ++i )
                {
                    if( listView1.Items[i].Text == value )
                    {
                        listView1.Items[i].Checked = true;
                        return;
                    }
                }
			}
		}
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
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// listView1
			// 
			this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listView1.CheckBoxes = true;
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.columnHeader1});

			this.listView1.Dock = DockStyle.Fill;
			this.listView1.FullRowSelect = true;
			this.listView1.GridLines = true;
			this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listView1.Location = new System.Drawing.Point(0, 0);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(280, 248);
			this.listView1.TabIndex = 0;
			this.listView1.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Width = 285;
			// 
			//ListControl
			// 
			this.AutoScroll = true;
			this.Controls.Add(this.listView1);
			this.Name = "ListControl";
			this.Size = new System.Drawing.Size(280, 248);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
