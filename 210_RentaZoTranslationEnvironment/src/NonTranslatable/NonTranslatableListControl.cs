/*
 * Edits a sorted list of non-translatable text items backed by a NonTranslatableData object. The
 * Data setter fills the list box with the items not marked deleted. The Add, Change and Remove
 * links, and Enter in the text box, go through addElement, changeElement and deleteElement. Each
 * of these reports the edit to the data object, updates the list box and then raises
 * ControlChanged. The single text box is both the entry field and the display of the selected
 * item. Layout is redone in code on first load, and hiding the title lengthens the list by the
 * label's height.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel; 
using Bridarix.Utils.GUI.CommonControls;
using System.Text;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.TranslationEnvironment.NonTranslation;

namespace RentaZo.TranslationEnvironment.NonTranslatable
{
	public class NonTranslatableListControl : System.Windows.Forms.UserControl
	{
        public event ControlChangedDelegate ControlChanged;

		public ListBox listNonTranslatables;
		protected TextBox txt;
		public Label lbl;
		private System.ComponentModel.Container components = null;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkAdd;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkRemove;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkChange;
        protected SplitContainer splitContainer1;
        private NonTranslatableData data;

        private bool showTitle = true;
        /// <summary>
        /// Vertical gap between the label top and the list top, captured when the title is hidden
        /// so that showing it again can undo the height change; it stays -1 until the title is
        /// first hidden.
        /// </summary>
        private int diff = -1;
        /// <summary>
        /// Set by InitNastyLayout, so OnLoad runs the layout only if nobody called it earlier.
        /// </summary>
        private bool anchorsReady;

		public NonTranslatableListControl()
		{
			InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);     
            listNonTranslatables.DisplayMember = "Data";
            // The links start disabled; txt_TextChanged and changeList enable them as text is
            // typed or an item is selected.
            lnkRemove.Enabled = lnkChange.Enabled = lnkAdd.Enabled = false;
        }

        /// <summary>
        /// Stacks the controls from the bottom up: the text box sits 3 px above the bottom edge,
        /// the split container with the links sits on top of it, and the list fills the space down
        /// to the split container. For example, with Height 337 and a 20 px text box, txt.Top
        /// becomes 314. Anchors are assigned only after sizing, so later resizes stretch the list
        /// while the bottom row stays pinned.
        /// </summary>
        public virtual void InitNastyLayout() {  
            txt.Top = this.Height - txt.Height - 3;
            txt.Width = this.Width - 10;
                       
            splitContainer1.Top = txt.Top - splitContainer1.Height;
            splitContainer1.Width = this.Width - 5;

            if (showTitle)
            {
                listNonTranslatables.Height = splitContainer1.Top - listNonTranslatables.Top - 2;
            }
            else
            {
                // Without a title, the list starts where the label would have been.
                listNonTranslatables.Top = lbl.Top;
                listNonTranslatables.Height = splitContainer1.Top - lbl.Top;
            }
            listNonTranslatables.Width = this.Width - 10; 
                      
            lbl.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            listNonTranslatables.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
            
            splitContainer1.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            txt.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom; 

            anchorsReady = true; 
        } 
         
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            if (!anchorsReady) InitNastyLayout();             
        }
		
        public bool ShowTitle
        {
            get { return showTitle; }
            set
            {
                if (showTitle != value)
                {
                    showTitle = value;
                    if (!showTitle)
                    {
                        lbl.Visible = false;
                        // For example, with the list top at 20 and the label top at 4, diff is 16,
                        // and the list height grows by 16.
                        diff = listNonTranslatables.Top - lbl.Top;
                        listNonTranslatables.Top = listNonTranslatables.Top;
                        listNonTranslatables.Height = listNonTranslatables.Height + diff;
                    }
                    else
                    {
                        lbl.Visible = true;
                        // Reverses the hidden-title adjustment by using the diff stored when the
                        // title was hidden.
                        listNonTranslatables.Top = listNonTranslatables.Top + diff;
                        listNonTranslatables.Height = listNonTranslatables.Height - diff;
                    }
                }
            }
        }

        public void FocusText()
        {
            txt.Focus();
        }
 
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			
            base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NonTranslatableListControl));
            this.listNonTranslatables = new ListBox();
            this.lbl = new Label();
            this.txt = new TextBox();
            this.lnkAdd = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lnkRemove = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lnkChange = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.splitContainer1 = new SplitContainer();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            //
            // listNonTranslatables
            //
            resources.ApplyResources(this.listNonTranslatables, "listNonTranslatables");
            this.listNonTranslatables.Name = "listNonTranslatables";
            this.listNonTranslatables.Sorted = true;
            this.listNonTranslatables.SelectedIndexChanged += new System.EventHandler(this.lst_SelectedIndexChanged);
            //
            // lbl
            //
            resources.ApplyResources(this.lbl, "lbl");
            this.lbl.Name = "lbl";
            //
            // txt
            //
            resources.ApplyResources(this.txt, "txt");
            this.txt.Name = "txt";
            this.txt.TextChanged += new System.EventHandler(this.txt_TextChanged);
            this.txt.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txt_KeyDown);
            this.txt.Leave += new System.EventHandler(this.txt_Leave);
            //
            // lnkAdd
            //
            resources.ApplyResources(this.lnkAdd, "lnkAdd");
            this.lnkAdd.Name = "lnkAdd";
            this.lnkAdd.TabStop = true;
            this.lnkAdd.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAdd_LinkClicked);
            //
            // lnkRemove
            //
            resources.ApplyResources(this.lnkRemove, "lnkRemove");
            this.lnkRemove.Name = "lnkRemove";
            this.lnkRemove.TabStop = true;
            this.lnkRemove.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRemove_LinkClicked);
            //
            // lnkChange
            //
            resources.ApplyResources(this.lnkChange, "lnkChange");
            this.lnkChange.Name = "lnkChange";
            this.lnkChange.TabStop = true;
            this.lnkChange.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkChange_LinkClicked);
            //
            // splitContainer1
            //
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            //
            // splitContainer1.Panel1
            //
            this.splitContainer1.Panel1.Controls.Add(this.lnkChange);
            this.splitContainer1.Panel1.Controls.Add(this.lnkAdd);
            //
            // splitContainer1.Panel2
            //
            this.splitContainer1.Panel2.Controls.Add(this.lnkRemove);
            //
            // NonTranslatableListControl
            //
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.listNonTranslatables);
            this.Controls.Add(this.lbl);
            this.Controls.Add(this.txt);
            this.Name = "NonTranslatableListControl";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

		#region Data modification
		
		/// <summary>
		/// The data object is told first, then the list box. Because the list box is sorted, the
		/// new item's index is unknown, so a loop finds it by text to select it. Selecting runs
		/// changeList, which copies the same text back into the box. Add is then disabled because
		/// that text now exists. Failures show an error box: the duplicate message is chosen before
		/// the empty message.
		/// </summary>
		private void addElement()
		{
			string thisText = txt.Text.Trim();
            if (!data.Contains(thisText, true) && !String.IsNullOrEmpty(thisText))
            {
                NonTranslatableDataItem item = new NonTranslatableDataItem(thisText);
                data.OnNewItem(item);

                listNonTranslatables.Items.Add(item);
                for (int i = 0; i < listNonTranslatables.Items.Count;i++ )
                {
                    if (((NonTranslatableDataItem)listNonTranslatables.Items[i]).Data == thisText)
                    {
                        listNonTranslatables.SelectedIndex = i; 
                        break;
                    }
                }
                
                setChanged();
                lnkAdd.Enabled = false;
            }
            else
            {
                if (data.Contains(thisText, true))
                {
                    thisText = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.DuplicateItem.Text");
                    string caption = AppDefines.AppName;
     	   			MessageBox.Show(ParentForm, thisText, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);                         
                }
                else
                {
                    thisText = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.EmptyItem.Text");
                    string caption = AppDefines.AppName;
     	   			MessageBox.Show(ParentForm, thisText, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);                                         
                }
            }
		}
        /// <summary>
        /// Raises ControlChanged with this control as the argument, and only when someone has
        /// subscribed.
        /// </summary>
        protected void setChanged()
        {
            if (ControlChanged != null)
            {
                ControlChanged(this);
            }
        }
		/// <summary>
		/// A change is carried out as a delete plus an add of a fresh item, so the data object sees
		/// two separate edits. Assigning SelectedItem afterwards finds the new item wherever
		/// sorting placed it.
		/// </summary>
		private void changeElement()
		{
			string thisText = txt.Text.Trim();
            if (!data.Contains(thisText, true) && !String.IsNullOrEmpty(thisText))
			{
				NonTranslatableDataItem oldItem = (NonTranslatableDataItem) listNonTranslatables.SelectedItem;
				NonTranslatableDataItem newItem = new NonTranslatableDataItem(thisText);
                if (oldItem.Data == thisText)
                {
                    return;
                }

                data.OnItemDeleted(oldItem);
                listNonTranslatables.Items.RemoveAt(listNonTranslatables.SelectedIndex);

                data.OnNewItem(newItem);
                listNonTranslatables.Items.Add(newItem);
				listNonTranslatables.SelectedItem = newItem;
				lnkAdd.Enabled = false;
                setChanged();
			}
            else
            {
                if (data.Contains(thisText, true))
                {
                    thisText = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Already.Text");
                    string caption = AppDefines.AppName;
                    MessageBox.Show(ParentForm, thisText, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    thisText = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.EmptyItem.Text");
                    string caption = AppDefines.AppName;
                    MessageBox.Show(ParentForm, thisText, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
		}

		/// <summary>
		/// After removal, the previous item is selected; when the first item is removed, the new
		/// first item is selected if any remain. For example, removing index 3 of 5 selects index
		/// 2, and removing index 0 of 3 selects the item that moved into slot 0.
		/// </summary>
		private void deleteElement()
		{
			int index = listNonTranslatables.SelectedIndex;
			if (index < 0 || index >= listNonTranslatables.Items.Count)
				return;

            data.OnItemDeleted((NonTranslatableDataItem) listNonTranslatables.SelectedItem);
            listNonTranslatables.Items.RemoveAt(index);
			txt.Text = "";
			if(index > 0)
				listNonTranslatables.SelectedIndex = index - 1;
			else if (index == 0)
			{
				if (listNonTranslatables.Items.Count >= 1)
				{
					listNonTranslatables.SelectedIndex = 0;
				}
			}
            setChanged();
        }

		/// <summary>
		/// Setting txt.Text triggers txt_TextChanged. Change is therefore turned off after that
		/// assignment, whatever the handler computed during it.
		/// </summary>
		private void changeList()
		{
			if (listNonTranslatables.SelectedIndex >= 0)
			{
                txt.Text = ((NonTranslatableDataItem)listNonTranslatables.SelectedItem).Data;
                lnkRemove.Enabled = true;
			}
			else
			{
                lnkRemove.Enabled = false;
			}
            lnkChange.Enabled = false;
		}
        		#endregion

		/// <summary>
		/// Runs when focus leaves the text box with edited, non-empty text while an item is
		/// selected. It asks only if focus is not moving to one of the links, since the links act
		/// on the text themselves. Yes applies the edit through changeElement, and No discards the
		/// typed text. The comparison uses the untrimmed text.
		/// </summary>
		private void txt_Leave(object sender, EventArgs e)
		{
            if (listNonTranslatables.SelectedIndex >= 0 &&
				((NonTranslatableDataItem) listNonTranslatables.SelectedItem).Data != txt.Text && 
                !lnkAdd.ContainsFocus && !lnkChange.ContainsFocus && !lnkRemove.ContainsFocus && txt.Text != "")
			{
                string caption = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.ApplyChanges.Text");
                string sAppCaption = AppDefines.AppName;
				if(MessageBox.Show(ParentForm, caption, sAppCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					changeElement();
				}
				else
					txt.Text = null;
			}
		}

		private void txt_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				// Marking the key handled stops further processing of Enter, which then acts
				// exactly like clicking Add.
				e.Handled = true;
				lnkAdd_LinkClicked(this, null);
			}
        }
		
		public NonTranslatableData Data
		{
			get { return data; }
			set
			{
				// A null value is ignored, leaving the previous data and list contents in place.
				if (value != null)
				{
                    data = value;
					txt.Clear();
					listNonTranslatables.BeginUpdate(); 
					listNonTranslatables.Items.Clear();
					foreach(NonTranslatableDataItem nt in data)
					{
						// Items flagged as deleted stay in the data object but are not shown.
						if (!((IIncrementalResourceDataItem)nt).Deleted)
						{
							listNonTranslatables.Items.Add(nt);
						}
					}
					// Selecting the first item fills the text box through changeList and enables
					// Remove.
					if (listNonTranslatables.Items.Count > 0)
						listNonTranslatables.SelectedIndex = 0;
					listNonTranslatables.EndUpdate();
				}
			}
		}

        private void lnkAdd_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            addElement();
        }

        private void lnkRemove_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            deleteElement();
        }

        private void lnkChange_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            changeElement();
        }

        private void lst_SelectedIndexChanged(object sender, EventArgs e)
        {
            changeList();
        }

        private void txt_TextChanged(object sender, EventArgs e)
        {
            string thisText = txt.Text.Trim();
            // Add needs trimmed text that is non-empty and not already in the data. Change also
            // needs exactly one selected item whose text differs from the trimmed input.
            lnkAdd.Enabled = thisText != "" && !data.Contains(thisText, true);
            lnkChange.Enabled = (listNonTranslatables.SelectedItems.Count == 1) &&
                thisText != "" && thisText != ((NonTranslatableDataItem)listNonTranslatables.SelectedItem).Data;
        }
	}
}
