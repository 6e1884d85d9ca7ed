/*
 * Provides a two-pane editor for a list of named groups, each holding string items: the left list
 * box shows the group names and the right one shows the items of the selected group. Selecting a
 * group copies its items into the right list. The Add, Change and Delete buttons, Enter in a text
 * box, and leaving a text box with unsaved edits all edit the ListContainer given through
 * MainList, and the code keeps both list boxes in step with it. Each successful edit raises
 * ListChanged with the pane and ControlNumber, and an added group is removed again if the listener
 * returns false. InitNastyLayout fixes the layout once, on load unless called earlier; after that,
 * resizing keeps each pane at half the width.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

using RentaZo.Common;
using RentaZo.Common.Localizer;
using RentaZo.TranslationEnvironment.GUI.SRX;

namespace RentaZo.TranslationEnvironment.GUI
{
    /// <summary>
    /// Summary description for SettingsControl.
    /// </summary>
    [RentaZoLocalized]
    public class SettingsControl : UserControl
    {

#region " ** def of events * "

        /// <summary>
        /// Handlers return whether the change is accepted; only addMain acts on a false result, by
        /// removing the group it has just added. mainList is true for the group pane, and
        /// controlNumber is the ControlNumber of the raising control.
        /// </summary>
        public delegate bool ListChangedEventHandler(object sender, bool mainList, int controlNumber);
        /// <summary>
        /// This delegate shares its name with System.EventHandler and hides it inside this class,
        /// so wiring of framework events here must spell out System.EventHandler.
        /// </summary>
        public delegate void EventHandler(object sender);

        #endregion " ** def of events * "

        #region " ** Designer members ** "

        private System.ComponentModel.Container components = null;

        #endregion " ** Designer members ** "

        private Label childLabel;
        private Label mainLabel;
        /// <summary>
        /// The data being edited. Its Names mirror the items of lstMain, and each entry of its List
        /// is a ListContainer whose List mirrors lstChild while that group is selected. Lookups go
        /// by the displayed name through FindName.
        /// </summary>
        private ListContainer mainList;

        /// <summary>
        /// Passed unchanged to ListChanged so a listener serving several of these controls can tell
        /// them apart.
        /// </summary>
        private int controlNumber;
        /// <summary>
        /// Set by InitNastyLayout; until then OnResize leaves the panels alone and OnLoad still has
        /// to run the layout.
        /// </summary>
        private bool anchorsReady = false;

        private Button btnPreview;

        /// <summary>
        /// Item limit per group; 0 means unlimited, and any other value caps the count checked by
        /// addChild.
        /// </summary>
        private int maxChildElement;
        /// <summary>
        /// Group limit, with 0 meaning unlimited, checked by addMain and by the Add-button state in
        /// changeMainList, addMain and deleteMain.
        /// </summary>
        private int maxMainElement;

        private Button btnChildChange;
        private Button btnChildAdd;
        private Button btnChildDel;
        private ListBox lstChild;
        private TextBox txtChild;

        private Panel panelLeft;
        private Panel panelRight;

        private Button btnMainAdd;
        private Button btnMainDel;
        private Button btnMainChange;
        private ListBox lstMain;
        private TextBox txtMain;

        private Button btnImport;
        private Button btnExport;

        /// <summary>
        /// Starts false, but the buttons only disappear when the setter is called with false, so
        /// callers must set the property for the hidden layout to apply.
        /// </summary>
        private bool importExportEnabled = false;

        /// <summary>
        /// Hiding moves both panels up into the strip the buttons used and makes them taller by the
        /// same amount, and showing undoes exactly that shift. With the designer layout, panel Top
        /// 30 and button Top 4 give an offset of 26, so the panels go to Top 4 and grow from 312 to
        /// 338.
        /// </summary>
        public bool ImportExportEnabled
        {
            get { return this.importExportEnabled; }

            set
            {
                this.importExportEnabled = value;

                if (!value)
                {
                    if (this.hOff != -1) return;

                    // Saved so that showing the buttons again can put the panels back where they
                    // were.
                    this.origPanelTop = this.panelRight.Top;

                    this.btnExport.Visible = this.btnImport.Visible = false;

                    // The offset is the gap between the button row and the panel tops; it is
                    // applied the same way to both panels.
                    this.hOff = this.panelRight.Top - this.btnExport.Top;

                    this.panelLeft.Top -= this.hOff;
                    this.panelRight.Top -= this.hOff;

                    this.panelLeft.Height += this.hOff;
                    this.panelRight.Height += this.hOff;
                }
                else
                {
                    // hOff is -1 while the buttons are shown, so turning the feature on while
                    // they are shown changes nothing here, and hiding twice in a row shifts the
                    // panels only once.
                    if (this.hOff != -1)
                    {
                        this.btnExport.Visible = this.btnImport.Visible = true;
                        this.panelLeft.Top = this.origPanelTop;
                        this.panelRight.Top = this.origPanelTop;

                        this.panelLeft.Height -= this.hOff;
                        this.panelRight.Height -= this.hOff;

                        this.hOff = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Panel Top from before the buttons were hidden; only meaningful while hOff is not -1.
        /// </summary>
        private int origPanelTop = -1;

        /// <summary>
        /// -1 while the import and export buttons are shown; otherwise the height in pixels by
        /// which the panels were moved up.
        /// </summary>
        private int hOff = -1;

        public SettingsControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Runs after InitializeComponent because the localizer sets texts on the controls,
            // which must exist by then.
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }


#region Public methods

        /// <summary>
        /// Splits the control into two equal panes and stacks each pane's content from the bottom
        /// up, 4 pixels apart: text box, button row, then the list box filling what is left. For a
        /// 592 by 344 control with panels at Top 30, each pane is 296 wide and 314 high, the text
        /// box goes to 286, the buttons to 258 and the list box becomes 222 high. It then sets the
        /// anchors so later resizing stretches heights and list widths automatically.
        /// </summary>
        public void InitNastyLayout()
        {
            // Integer halving: for an odd width such as 593 each pane is 296 wide and one pixel
            // column at the right stays unused.
            panelLeft.Width = this.Width / 2;
            panelRight.Width = this.Width / 2;
            panelRight.Left = this.Width / 2;

            panelLeft.Height = this.Height - panelLeft.Top;

            // txtMain and txtChild are positioned relative to their own panel, so the panel
            // heights must be set first.
            txtMain.Top = panelLeft.Height - txtMain.Height - 4;
            txtMain.Width = panelLeft.Width - 8;

            btnMainAdd.Top = txtMain.Top - btnMainAdd.Height - 4;
            btnMainChange.Top = txtMain.Top - btnMainChange.Height - 4;
            btnMainDel.Top = txtMain.Top - btnMainDel.Height - 4;

            lstMain.Height = btnMainAdd.Top - lstMain.Top - 4;
            lstMain.Width = panelLeft.Width - 8;

            panelRight.Height = this.Height - panelRight.Top;

            txtChild.Top = panelRight.Height - txtChild.Height - 4;
            txtChild.Width = panelRight.Width - 8;

            btnChildAdd.Top = txtChild.Top - btnChildAdd.Height - 4;
            btnChildChange.Top = txtChild.Top - btnChildChange.Height - 4;
            btnChildDel.Top = txtChild.Top - btnChildDel.Height - 4;

            lstChild.Height = btnChildAdd.Top - lstChild.Top - 4;
            lstChild.Width = panelRight.Width - 8;

            panelLeft.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            panelRight.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;

            btnPreview.Anchor = AnchorStyles.Top | AnchorStyles.Right;

            lstMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lstChild.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            txtMain.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            txtChild.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            btnMainAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnMainDel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnMainChange.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

            btnChildAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnChildDel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnChildChange.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

            // From here on OnResize only has to fix the pane widths, since the anchors handle the
            // rest.
            anchorsReady = true;
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Runs the layout here only if the host did not call InitNastyLayout itself before the
            // control loaded.
            if (!anchorsReady) { InitNastyLayout(); }
        }


        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Anchors cannot keep two panels at half width each, so the widths and the right
            // pane's position are recomputed on every resize.
            if (anchorsReady)
            {
                panelLeft.Width = this.Width / 2;
                panelRight.Width = this.Width / 2;
                panelRight.Left = this.Width / 2;
            }
        }


        /// <summary>
        /// Disables the labels, lists, text boxes and edit buttons one by one while the two panels
        /// themselves are left enabled. When import and export are enabled, those two buttons are
        /// turned on rather than off.
        /// </summary>
        public void Disable()
        {
            this.panelLeft.Enabled = true;
            this.panelRight.Enabled = true;

            mainLabel.Enabled = false;
            childLabel.Enabled = false;
            lstMain.Enabled = false;
            lstChild.Enabled = false;
            btnMainAdd.Enabled = false;
            btnMainChange.Enabled = false;
            btnMainDel.Enabled = false;
            btnChildAdd.Enabled = false;
            btnChildChange.Enabled = false;
            btnChildDel.Enabled = false;
            txtMain.Enabled = false;
            txtChild.Enabled = false;
            btnPreview.Enabled = false;

            if (this.importExportEnabled)
            {
                this.btnImport.Enabled = true;
                this.btnExport.Enabled = true;
            }
        }


        /// <summary>
        /// Enables every editing control; the import and export buttons are enabled only when that
        /// feature is on, and are left as they are otherwise.
        /// </summary>
        public void Enable()
        {
            this.panelLeft.Enabled = true;
            this.panelRight.Enabled = true;

            mainLabel.Enabled = true;
            childLabel.Enabled = true;
            lstMain.Enabled = true;
            lstChild.Enabled = true;
            btnMainAdd.Enabled = true;
            btnMainChange.Enabled = true;
            btnMainDel.Enabled = true;
            btnChildAdd.Enabled = true;
            btnChildChange.Enabled = true;
            btnChildDel.Enabled = true;
            txtMain.Enabled = true;
            txtChild.Enabled = true;
            btnPreview.Enabled = true;

            if (this.importExportEnabled)
            {
                this.btnImport.Enabled = true;
                this.btnExport.Enabled = true;
            }
        }

#endregion Public methods

        #region " ** Designer methods ** "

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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.childLabel = new Label();
            this.mainLabel = new Label();
            this.btnPreview = new Button();
            this.btnChildChange = new Button();
            this.btnChildAdd = new Button();
            this.btnChildDel = new Button();
            this.lstChild = new ListBox();
            this.txtChild = new TextBox();
            this.panelLeft = new Panel();
            this.txtMain = new TextBox();
            this.btnMainAdd = new Button();
            this.btnMainDel = new Button();
            this.btnMainChange = new Button();
            this.lstMain = new ListBox();
            this.btnExport = new Button();
            this.btnImport = new Button();
            this.panelRight = new Panel();
            this.panelLeft.SuspendLayout();
            this.panelRight.SuspendLayout();
            this.SuspendLayout();
            //
            // childLabel
            //
            this.childLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.childLabel.ImeMode = ImeMode.On;
            this.childLabel.Location = new Point(8, 8);
            this.childLabel.Name = "childLabel";
            this.childLabel.Size = new Size(204, 24);
            this.childLabel.TabIndex = 7;
            //
            // mainLabel
            //
            this.mainLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.mainLabel.ImeMode = ImeMode.On;
            this.mainLabel.Location = new Point(8, 8);
            this.mainLabel.Name = "mainLabel";
            this.mainLabel.Size = new Size(280, 24);
            this.mainLabel.TabIndex = 1;
            //
            // btnPreview
            //
            this.btnPreview.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnPreview.Font = new Font("Microsoft Sans Serif", 8.5F);
            this.btnPreview.ImeMode = ImeMode.On;
            this.btnPreview.Location = new Point(214, 6);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Size = new Size(80, 23);
            this.btnPreview.TabIndex = 1;
            this.btnPreview.Text = "&Preview";
            this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
            //
            // btnChildChange
            //
            this.btnChildChange.Font = new Font("Microsoft Sans Serif", 8.5F);
            this.btnChildChange.ImeMode = ImeMode.On;
            this.btnChildChange.Location = new Point(104, 256);
            this.btnChildChange.Name = "btnChildChange";
            this.btnChildChange.Size = new Size(92, 24);
            this.btnChildChange.TabIndex = 19;
            this.btnChildChange.Text = "Chan&ge";
            this.btnChildChange.Click += new System.EventHandler(this.btnChildChange_Click);
            //
            // btnChildAdd
            //
            this.btnChildAdd.Font = new Font("Microsoft Sans Serif", 8.5F);
            this.btnChildAdd.ImeMode = ImeMode.On;
            this.btnChildAdd.Location = new Point(6, 256);
            this.btnChildAdd.Name = "btnChildAdd";
            this.btnChildAdd.Size = new Size(92, 24);
            this.btnChildAdd.TabIndex = 18;
            this.btnChildAdd.Text = "A&dd";
            this.btnChildAdd.Click += new System.EventHandler(this.btnChildAdd_Click);
            //
            // btnChildDel
            //
            this.btnChildDel.Font = new Font("Microsoft Sans Serif", 8.5F);
            this.btnChildDel.ImeMode = ImeMode.On;
            this.btnChildDel.Location = new Point(202, 256);
            this.btnChildDel.Name = "btnChildDel";
            this.btnChildDel.Size = new Size(92, 24);
            this.btnChildDel.TabIndex = 20;
            this.btnChildDel.Text = "De&lete";
            this.btnChildDel.Click += new System.EventHandler(this.btnChildDel_Click);
            //
            // lstChild
            //
            this.lstChild.Font = new Font("Microsoft Sans Serif", 9F);
            this.lstChild.HorizontalScrollbar = true;
            this.lstChild.ItemHeight = 15;
            this.lstChild.Location = new Point(6, 32);
            this.lstChild.Name = "lstChild";
            this.lstChild.Size = new Size(288, 214);
            this.lstChild.TabIndex = 17;
            this.lstChild.SelectedIndexChanged += new System.EventHandler(this.lstChild_SelectedIndexChanged);
            this.lstChild.KeyUp += new KeyEventHandler(this.lstChild_KeyUp);
            this.lstChild.KeyDown += new KeyEventHandler(this.lstChild_KeyDown);
            //
            // txtChild
            //
            this.txtChild.Location = new Point(6, 284);
            this.txtChild.Multiline = true;
            this.txtChild.Name = "txtChild";
            this.txtChild.Size = new Size(288, 24);
            this.txtChild.TabIndex = 21;
            this.txtChild.TextChanged += new System.EventHandler(this.txtChild_TextChanged);
            this.txtChild.KeyDown += new KeyEventHandler(this.txtChild_KeyDown);
            this.txtChild.Leave += new System.EventHandler(this.txtChild_Leave);
            //
            // panelLeft
            //
            this.panelLeft.Controls.Add(this.txtMain);
            this.panelLeft.Controls.Add(this.btnMainAdd);
            this.panelLeft.Controls.Add(this.btnMainDel);
            this.panelLeft.Controls.Add(this.btnMainChange);
            this.panelLeft.Controls.Add(this.lstMain);
            this.panelLeft.Controls.Add(this.mainLabel);
            this.panelLeft.Location = new Point(0, 30);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Size = new Size(296, 312);
            this.panelLeft.TabIndex = 1;
            //
            // txtMain
            //
            this.txtMain.Location = new Point(0, 284);
            this.txtMain.Multiline = true;
            this.txtMain.Name = "txtMain";
            this.txtMain.Size = new Size(288, 24);
            this.txtMain.TabIndex = 28;
            this.txtMain.TextChanged += new System.EventHandler(this.txtMain_TextChanged);
            this.txtMain.KeyDown += new KeyEventHandler(this.txtMain_KeyDown);
            this.txtMain.Leave += new System.EventHandler(this.txtMain_Leave);
            //
            // btnMainAdd
            //
            this.btnMainAdd.Font = new Font("Microsoft Sans Serif", 8.5F);
            this.btnMainAdd.ImeMode = ImeMode.On;
            this.btnMainAdd.Location = new Point(0, 256);
            this.btnMainAdd.Name = "btnMainAdd";
            this.btnMainAdd.Size = new Size(92, 24);
            this.btnMainAdd.TabIndex = 25;
            this.btnMainAdd.Text = "&Add";
            this.btnMainAdd.Click += new System.EventHandler(this.btnMainAdd_Click);
            //
            // btnMainDel
            //
            this.btnMainDel.Font = new Font("Microsoft Sans Serif", 8.5F);
            this.btnMainDel.ImeMode = ImeMode.On;
            this.btnMainDel.Location = new Point(196, 256);
            this.btnMainDel.Name = "btnMainDel";
            this.btnMainDel.Size = new Size(92, 24);
            this.btnMainDel.TabIndex = 27;
            this.btnMainDel.Text = "D&elete";
            this.btnMainDel.Click += new System.EventHandler(this.btnMainDel_Click);
            //
            // btnMainChange
            //
            this.btnMainChange.Font = new Font("Microsoft Sans Serif", 8.5F);
            this.btnMainChange.ImeMode = ImeMode.On;
            this.btnMainChange.Location = new Point(98, 256);
            this.btnMainChange.Name = "btnMainChange";
            this.btnMainChange.Size = new Size(92, 24);
            this.btnMainChange.TabIndex = 26;
            this.btnMainChange.Text = "Cha&nge";
            this.btnMainChange.Click += new System.EventHandler(this.btnMainChange_Click);
            //
            // lstMain
            //
            this.lstMain.Font = new Font("Microsoft Sans Serif", 9F);
            this.lstMain.HorizontalScrollbar = true;
            this.lstMain.ItemHeight = 15;
            this.lstMain.Location = new Point(0, 32);
            this.lstMain.Name = "lstMain";
            this.lstMain.Size = new Size(288, 214);
            this.lstMain.TabIndex = 24;
            this.lstMain.SelectedIndexChanged += new System.EventHandler(this.lstMain_SelectedIndexChanged);
            this.lstMain.KeyUp += new KeyEventHandler(this.lstMain_KeyUp);
            this.lstMain.KeyDown += new KeyEventHandler(this.lstMain_KeyDown);
            //
            // btnExport
            //
            this.btnExport.Font = new Font("Microsoft Sans Serif", 8.5F);
            this.btnExport.Location = new Point(160, 4);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new Size(152, 24);
            this.btnExport.TabIndex = 31;
            this.btnExport.Text = "&Export SRX";
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            //
            // btnImport
            //
            this.btnImport.Font = new Font("Microsoft Sans Serif", 8.5F);
            this.btnImport.Location = new Point(0, 4);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new Size(152, 24);
            this.btnImport.TabIndex = 29;
            this.btnImport.Text = "&Import SRX";
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            //
            // panelRight
            //
            this.panelRight.BackColor = SystemColors.Control;
            this.panelRight.Controls.Add(this.btnChildChange);
            this.panelRight.Controls.Add(this.txtChild);
            this.panelRight.Controls.Add(this.btnChildAdd);
            this.panelRight.Controls.Add(this.lstChild);
            this.panelRight.Controls.Add(this.btnChildDel);
            this.panelRight.Controls.Add(this.childLabel);
            this.panelRight.Controls.Add(this.btnPreview);
            this.panelRight.Location = new Point(296, 30);
            this.panelRight.Name = "panelRight";
            this.panelRight.Size = new Size(296, 312);
            this.panelRight.TabIndex = 2;
            //
            // SettingsControl
            //
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.panelRight);
            this.Controls.Add(this.panelLeft);
            this.Controls.Add(this.btnImport);
            this.Font = new Font("Microsoft Sans Serif", 9F);
            this.Name = "SettingsControl";
            this.Size = new Size(592, 344);
            this.panelLeft.ResumeLayout(false);
            this.panelLeft.PerformLayout();
            this.panelRight.ResumeLayout(false);
            this.panelRight.PerformLayout();
            this.ResumeLayout(false);
        }


        #endregion " ** Designer methods ** "


        #region - Methods implementation -
        /// <summary>
        /// Loads the items of the group selected in lstMain into lstChild and sets the child
        /// buttons to match. Setting lstChild.SelectedIndex to 0 raises its SelectedIndexChanged,
        /// which copies the first item into txtChild through changeChildList. An empty group is
        /// shown with an orange background, with only Add enabled and txtChild cleared. Finally the
        /// group name is copied into txtMain for editing.
        /// </summary>
        private void changeMainList()
        {
            if (lstMain.SelectedIndex >= 0)
            {
                // The group is found by the text shown in lstMain, so the names in mainList and
                // the list box items must stay identical.
                int listIndex = mainList.FindName(lstMain.Items[lstMain.SelectedIndex].ToString());
                if (listIndex >= 0)
                {
                    ListContainer lst = (ListContainer)mainList.List[listIndex];
                    if (lst.List.Count != 0)
                    {
                        lstChild.BackColor = Color.White;

                        lstChild.Items.Clear();

                        foreach (object ob in lst.List)
                        {
                            lstChild.Items.Add(ob);
                        }

                        lstChild.SelectedIndex = 0;

                        btnChildDel.Enabled = true;
                        btnChildChange.Enabled = true;
                        // Reaching the limit disables Add; a limit of 0 means unlimited. Add is
                        // enabled again for groups below the limit.
                        btnChildAdd.Enabled = maxChildElement == 0 || lst.List.Count < maxChildElement;
                    }
                    else
                    {
                        lstChild.Items.Clear();

                        lstChild.BackColor = Color.Orange;

                        btnChildDel.Enabled = false;
                        btnChildChange.Enabled = false;
                        btnChildAdd.Enabled = true;

                        txtChild.Text = null;
                    }


                    // With a non-zero limit, Add is disabled once the group count equals it.
                    // Example: limit 3 with 3 groups.
                    if (mainList.List.Count == maxMainElement) btnMainAdd.Enabled = false;

                    txtMain.Text = lstMain.Items[lstMain.SelectedIndex].ToString();
                }
            }
        }

        /// <summary>
        /// Copies the selected item into txtChild; with no selection, txtChild keeps its current
        /// text.
        /// </summary>
        private void changeChildList()
        {
            if (lstChild.SelectedIndex >= 0)
            {
                txtChild.Text = lstChild.Items[lstChild.SelectedIndex].ToString();
            }
        }

        /// <summary>
        /// Adds a group named by txtMain. The name must be non-empty and not already used;
        /// otherwise it shows the "Already" or "EmptyItem" message. The group is put into mainList
        /// before ListChanged is raised, so the listener sees it, and it is removed again if the
        /// listener rejects it. Only an accepted group appears in lstMain.
        /// </summary>
        private void addMain()
        {
            if (this.mainList.FindName(this.txtMain.Text) == -1 && this.txtMain.Text != "" && this.txtMain.Text != null)
            {
                // A limit of 0 means unlimited. Otherwise a group is added only while Count is
                // below the limit; the Add button is also disabled at the limit.
                if ((maxMainElement != 0 && mainList.List.Count < maxMainElement) || maxMainElement == 0)
                {
                    ListContainer lst = new ListContainer();

                    lst.Name = this.txtMain.Text;
                    mainList.Add(lst, lst.Name);

                    if (signalListChanged(true))
                    {
                        lstMain.Items.Add(this.txtMain.Text);

                        for (int i = 0; i < lstMain.Items.Count; i++)
                        {
                            if (lstMain.Items[i].ToString() == this.txtMain.Text)
                            {
                                // Selecting the new name raises lstMain's SelectedIndexChanged, so
                                // changeMainList runs for the new, empty group and copies its name
                                // into txtMain. Names are unique, so only one item matches.
                                lstMain.SelectedIndex = i;
                            }
                        }

                        btnMainDel.Enabled = true;
                        btnMainChange.Enabled = true;

                        txtChild.Text = null;

                        btnChildChange.Enabled = false;
                        btnChildDel.Enabled = false;

                        // A new group has no items yet; the orange background marks the empty item
                        // list.
                        lstChild.BackColor = Color.Orange;

                        if (mainList.List.Count == maxMainElement) btnMainAdd.Enabled = false;
                    }
                    else
                    {
                        // Rollback after a rejected change: the group just added is looked up
                        // again by name and removed from mainList.
                        int listIndex = mainList.FindName(this.txtMain.Text);
                        mainList.RemoveAt(listIndex);
                    }
                }
                else if (maxMainElement == 0 || mainList.List.Count >= maxMainElement)
                {
                    string err = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.ListFull.Text");
                    string caption = AppDefines.AppName;
                    MessageBox.Show(this.ParentForm, err, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                if (mainList.FindName(this.txtMain.Text) != -1)
                {
                    string err = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Already.Text");
                    string caption = AppDefines.AppName;
                    MessageBox.Show(this.ParentForm, err, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    string err = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.EmptyItem.Text");
                    string caption = AppDefines.AppName;
                    MessageBox.Show(this.ParentForm, err, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Adds txtChild's text as an item of the selected group. The text must be non-empty and
        /// unique within that group, and the group must be below maxChildElement unless that is 0.
        /// The item is appended to both the group and lstChild and then selected. The result of
        /// ListChanged is not used here, so a rejected item stays.
        /// </summary>
        private void addChild()
        {
            if (lstMain.SelectedIndex >= 0)
            {
                int listIndex = mainList.FindName(lstMain.Items[lstMain.SelectedIndex].ToString());
                if (listIndex >= 0)
                {
                    ListContainer lst = (ListContainer)mainList.List[listIndex];

                    if (lst.FindElement(this.txtChild.Text) == -1 && this.txtChild.Text != "" && this.txtChild.Text != null)
                    {
                        if ((maxChildElement != 0 && lst.List.Count < maxChildElement) || maxChildElement == 0)
                        {
                            lst.Add(this.txtChild.Text);
                            // Writes the group back into its slot in mainList after changing it.
                            mainList.List[listIndex] = lst;

                            lstChild.Items.Add(this.txtChild.Text);

                            for (int i = 0; i < lstChild.Items.Count; i++)
                            {
                                if (lstChild.Items[i].ToString() == this.txtChild.Text)
                                {
                                    lstChild.SelectedIndex = i;
                                }
                            }

                            btnChildDel.Enabled = true;
                            btnChildChange.Enabled = true;
                            // Add is disabled once a non-zero limit is reached. Example: limit 5
                            // with the fifth item just added.
                            if (lst.List.Count == maxChildElement) btnChildAdd.Enabled = false;

                            signalListChanged(false);
                        }
                        else if (maxChildElement == 0 || lst.List.Count >= maxChildElement)
                        {
                            string err = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.ListFull.Text");
                            string caption = AppDefines.AppName;
                            MessageBox.Show(this.ParentForm, err, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        if (lst.FindElement(this.txtChild.Text) != -1)
                        {
                            string err = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Already.Text");
                            string caption = AppDefines.AppName;
                            MessageBox.Show(this.ParentForm, err, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            string err = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.EmptyItem.Text");
                            string caption = AppDefines.AppName;
                            MessageBox.Show(this.ParentForm, err, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renames the selected group to txtMain's text. The group is removed and added again under
        /// the new name, so it moves to the end of both mainList and lstMain. Example: groups A, B,
        /// C with A renamed to D become B, C, D with D selected. A text equal to any current name,
        /// including the selected group's own, gets the "Already" message.
        /// </summary>
        private void saveMainChange()
        {
            if (mainList.FindName(this.txtMain.Text) == -1 && this.txtMain.Text != "" && this.txtMain.Text != null)
            {
                if (lstMain.SelectedIndex >= 0)
                {
                    int listIndex = mainList.FindName(lstMain.Items[lstMain.SelectedIndex].ToString());
                    if (listIndex >= 0)
                    {
                        ListContainer lst = (ListContainer)mainList.List[listIndex];
                        lst.Name = this.txtMain.Text;
                        mainList.RemoveAt(listIndex);
                        // Removing the selected list box item changes the selection and can raise
                        // SelectedIndexChanged before the renamed group is added back.
                        lstMain.Items.RemoveAt(lstMain.SelectedIndex);

                        mainList.Add(lst, lst.Name);
                        lstMain.Items.Add(this.txtMain.Text);

                        for (int i = 0; i < lstMain.Items.Count; i++)
                        {
                            if (lstMain.Items[i].ToString() == this.txtMain.Text)
                            {
                                lstMain.SelectedIndex = i;
                            }
                        }

                        signalListChanged(true);
                    }
                }
            }
            else
            {
                if (mainList.FindName(this.txtMain.Text) != -1)
                {
                    string err = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Already.Text");
                    string caption = AppDefines.AppName;
                    MessageBox.Show(this.ParentForm, err, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    string err = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.EmptyItem.Text");
                    string caption = AppDefines.AppName;
                    MessageBox.Show(this.ParentForm, err, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Replaces the selected item of the selected group with txtChild's text, using the same
        /// rules as addChild. The old item is removed and the new text appended, so the edited item
        /// moves to the end of the group and of lstChild and is then selected.
        /// </summary>
        private void saveChildChange()
        {
            if (lstMain.SelectedIndex >= 0)
            {
                int listIndex = mainList.FindName(lstMain.Items[lstMain.SelectedIndex].ToString());
                if (listIndex >= 0)
                {
                    ListContainer lst = (ListContainer)mainList.List[listIndex];

                    if (lst.FindElement(this.txtChild.Text) == -1 && this.txtChild.Text != "" && this.txtChild.Text != null)
                    {
                        // The item is located by the text shown in lstChild, which must match an
                        // entry of the group.
                        int index = lst.FindElement(lstChild.Items[lstChild.SelectedIndex].ToString());

                        if (index >= 0)
                        {
                            lst.List.RemoveAt(index);
                            lst.List.Add(this.txtChild.Text);

                            mainList.List[listIndex] = lst;

                            lstChild.Items.RemoveAt(lstChild.SelectedIndex);
                            lstChild.Items.Add(this.txtChild.Text);

                            for (int i = 0; i < lstChild.Items.Count; i++)
                            {
                                if (lstChild.Items[i].ToString() == this.txtChild.Text)
                                {
                                    lstChild.SelectedIndex = i;
                                }
                            }

                            signalListChanged(false);
                        }
                    }
                    else
                    {
                        if (lst.FindElement(this.txtChild.Text) != -1)
                        {
                            string err = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Already.Text");
                            string caption = AppDefines.AppName;
                            MessageBox.Show(this.ParentForm, err, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            string err = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.EmptyItem.Text");
                            string caption = AppDefines.AppName;
                            MessageBox.Show(this.ParentForm, err, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the selected group. The selection moves to the previous entry, or to the new
        /// first entry when the first one was deleted. Example: deleting index 2 selects index 1,
        /// and deleting index 0 of three selects the former second group at 0. Once no groups are
        /// left, the edit buttons are disabled and both text boxes and lstChild are cleared.
        /// </summary>
        private void deleteMain()
        {
            int oldIndex = lstMain.SelectedIndex;

            if (lstMain.SelectedIndex >= 0)
            {

                int listIndex = mainList.FindName(lstMain.Items[lstMain.SelectedIndex].ToString());
                if (listIndex >= 0)
                {
                    mainList.RemoveAt(listIndex);
                    lstMain.Items.RemoveAt(lstMain.SelectedIndex);

                    if (oldIndex >= 1)
                    {
                        lstMain.SelectedIndex = oldIndex - 1;
                    }
                    else if (oldIndex == 0 && mainList.List.Count >= 1)
                    {
                        lstMain.SelectedIndex = 0;
                    }

                    if (mainList.List.Count == 0)
                    {
                        btnMainDel.Enabled = false;
                        btnMainChange.Enabled = false;
                        btnChildAdd.Enabled = false;
                        btnChildChange.Enabled = false;
                        btnChildDel.Enabled = false;
                        txtMain.Text = null;
                        txtChild.Text = null;
                        lstChild.Items.Clear();
                    }

                    // One group fewer always leaves room below any limit, so Add is enabled again
                    // unconditionally.
                    btnMainAdd.Enabled = true;

                    signalListChanged(true);
                }
            }
        }

        /// <summary>
        /// Deletes the selected item of the selected group from both the group and lstChild. The
        /// selection moves to the previous item, or stays at 0 when the first was removed and items
        /// remain. Change and Delete are disabled when the group becomes empty, and Add is enabled
        /// again because the count is now below any limit.
        /// </summary>
        private void deleteChild()
        {
            if (lstMain.SelectedIndex >= 0)
            {
                int listIndex = mainList.FindName(lstMain.Items[lstMain.SelectedIndex].ToString());
                if (listIndex >= 0)
                {
                    int oldIndex = lstChild.SelectedIndex;
                    ListContainer lst = (ListContainer)mainList.List[listIndex];

                    int index = lst.FindElement(lstChild.Items[oldIndex].ToString());

                    lst.RemoveAt(index);

                    mainList.List[listIndex] = lst;

                    lstChild.Items.RemoveAt(lstChild.SelectedIndex);

                    // The background is set to orange here whatever count remains; changeMainList
                    // sets it back to white when a group with items is selected, and FillWhite can
                    // also reset it.
                    lstChild.BackColor = Color.Orange;

                    if (lst.List.Count >= 1)
                    {
                        if (oldIndex >= 1)
                        {
                            lstChild.SelectedIndex = oldIndex - 1;
                        }
                        else if (oldIndex == 0)
                        {
                            lstChild.SelectedIndex = 0;
                        }
                    }

                    if (lst.List.Count == 0)
                    {
                        btnChildDel.Enabled = false;
                        btnChildChange.Enabled = false;
                        txtChild.Text = null;
                    }
                    btnChildAdd.Enabled = true;

                    signalListChanged(false);
                }
            }
        }

        /// <summary>
        /// Lets the host mark one list box in red; true selects the group list and false the item
        /// list.
        /// </summary>
        public void FillRed(bool mainList)
        {
            if (mainList)
            {
                this.lstMain.BackColor = Color.Red;
            }
            else
            {
                this.lstChild.BackColor = Color.Red;
            }
        }

        /// <summary>
        /// The group list always turns white, but the item list only when there are no groups or it
        /// has items, so an empty item list next to existing groups keeps its colour.
        /// </summary>
        public void FillWhite()
        {
            this.lstMain.BackColor = Color.White;
            if (this.lstMain.Items.Count == 0 || this.lstChild.Items.Count != 0)
            {
                this.lstChild.BackColor = Color.White;
            }
        }
        #endregion

        #region - BtnHandling -
        private void btnPreview_Click(object sender, EventArgs e)
        {
            if (PreviewRequested != null) { PreviewRequested(this); }
        }


        private void btnImport_Click(object sender, EventArgs e)
        {
            if (ImportRequested != null) { ImportRequested(this); }
        }


        /// <summary>
        /// Asks for the export mode in a modal dialog and raises the matching event. If the dialog
        /// reports both modes, the detailed export takes precedence. Nothing is raised when the
        /// dialog is cancelled or reports neither mode.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            using (SRXExportSettingsForm expPrefsDialog = new SRXExportSettingsForm())
            if (expPrefsDialog.ShowDialog() == DialogResult.OK)
            {
                if (expPrefsDialog.DetailedExport)
                {
                    if (this.ExportDetailedRequested != null) { this.ExportDetailedRequested(this); }
                }
                else if (expPrefsDialog.OptimizedExport)
                {
                    if (this.ExportOptimizedRequested != null) { this.ExportOptimizedRequested(this); }
                }
            }
        }


        #endregion - BtnHandling -

        #region " ** Events implementation ** "


        #region " ** Events ** "

        public event ListChangedEventHandler ListChanged;
        public event EventHandler PreviewRequested;
        public event EventHandler ImportRequested;
        public event EventHandler ExportOptimizedRequested;
        public event EventHandler ExportDetailedRequested;


        #endregion " ** Events ** "


        /// <summary>
        /// Returns the listener's verdict on a change; with no subscriber it returns true, so
        /// changes are kept. With several subscribers, the standard delegate rules mean only the
        /// last handler's return value counts.
        /// </summary>
        private bool signalListChanged(bool mainList)
        {
            if (this.ListChanged != null)
            {
                return this.ListChanged(this, mainList, this.controlNumber);
            }

            return true;
        }

        #endregion " ** Events implementation ** "


        #region " ** Eventhandlers ** "

        #region - TextBox -

        /// <summary>
        /// When the group name in txtMain differs from the selected group's stored name, asks
        /// whether to apply the edit. Yes renames the group through saveMainChange and No clears
        /// the text. No question is asked while one of the group buttons holds focus, so those
        /// buttons handle the edit themselves. A Leave that follows a removed line break is skipped
        /// once.
        /// </summary>
        private void txtMain_Leave(object sender, EventArgs e)
        {
            // The flag is shared with txtChild and set by either TextChanged handler, so the next
            // Leave of either box is skipped, whichever box caused it.
            if (this.dontHandleFocusLost)
            {
                this.dontHandleFocusLost = false;
                return;
            }

            if (lstMain.SelectedIndex >= 0)
            {
                int j = mainList.FindName(lstMain.Items[lstMain.SelectedIndex].ToString());

                if (lstMain.SelectedIndex >= 0 && mainList.Names[j].ToString() != this.txtMain.Text && !btnMainAdd.ContainsFocus && !btnMainChange.ContainsFocus && !btnMainDel.ContainsFocus)
                {
                    string message = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.ApplyChanges.Text");
                    string caption = AppDefines.AppName;
                    DialogResult result = MessageBox.Show(this.ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                    if (result == DialogResult.Yes)
                    {
                        saveMainChange();
                    }
                    else
                    {
                        this.txtMain.Text = null;
                    }
                }
            }
        }

        /// <summary>
        /// Item-pane counterpart of txtMain_Leave. It compares the text with the item at the same
        /// position in the group, which relies on lstChild listing the group's items in the group's
        /// order. No sets the text to an empty string.
        /// </summary>
        private void txtChild_Leave(object sender, EventArgs e)
        {
            if (this.dontHandleFocusLost)
            {
                this.dontHandleFocusLost = false;
                return;
            }

            if (this.lstMain.SelectedIndex >= 0 && this.lstMain.Items.Count > 0)
            {
                int listIndex = mainList.FindName(this.lstMain.Items[this.lstMain.SelectedIndex].ToString());
                // FindName returns -1 when the name is not found, which this bound does not
                // exclude.
                if (listIndex >= this.mainList.List.Count) return;

                ListContainer lst = (ListContainer)mainList.List[listIndex];

                if (lstChild.SelectedIndex >= 0 && lst.List[lstChild.SelectedIndex].ToString() != this.txtChild.Text && !btnChildAdd.ContainsFocus && !btnChildChange.ContainsFocus && !btnChildDel.ContainsFocus)
                {
                    string message = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.ApplyChanges.Text");
                    string caption = AppDefines.AppName;
                    DialogResult result = MessageBox.Show(this.ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                    if (result == DialogResult.Yes)
                    {
                        saveChildChange();
                    }
                    else
                    {
                        this.txtChild.Text = "";
                    }
                }
            }
        }

        #endregion - TextBox -

        #region - ListBox -
        private void lstMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            changeMainList();

        }

        private void lstChild_SelectedIndexChanged(object sender, EventArgs e)
        {
            changeChildList();

        }

        /// <summary>
        /// Keyboard navigation refreshes the item pane on both key down and key up, so the right
        /// list follows the group selection even during key repeat.
        /// </summary>
        private void lstMain_KeyDown(object sender, KeyEventArgs e)
        {
            changeMainList();
        }

        private void lstChild_KeyDown(object sender, KeyEventArgs e)
        {
            changeChildList();
        }

        private void lstMain_KeyUp(object sender, KeyEventArgs e)
        {
            changeMainList();
        }

        private void lstChild_KeyUp(object sender, KeyEventArgs e)
        {
            changeChildList();
        }


        #endregion - ListBox -

        #region - Button -

        private void btnMainAdd_Click(object sender, EventArgs e)
        {
            addMain();
        }

        private void btnChildAdd_Click(object sender, EventArgs e)
        {
            addChild();
        }

        private void btnMainChange_Click(object sender, EventArgs e)
        {
            saveMainChange();
        }

        private void btnChildChange_Click(object sender, EventArgs e)
        {
            saveChildChange();
        }


        private void btnMainDel_Click(object sender, EventArgs e)
        {
            deleteMain();
        }

        private void btnChildDel_Click(object sender, EventArgs e)
        {
            deleteChild();
        }

        #endregion - Button -
        #endregion " ** Eventhandlers ** "


        #region " ** Keyhandlers ** "

        /// <summary>
        /// Enter in the group box runs the Add path, not Change, and is marked handled.
        /// </summary>
        private void txtMain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;

                btnMainAdd_Click(this, null);
            }
        }


        /// <summary>
        /// Enter in the item box likewise adds an item.
        /// </summary>
        private void txtChild_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;

                btnChildAdd_Click(this, null);
            }
        }

        /// <summary>
        /// Set when a TextChanged handler has cut a line break, and cleared by the next Leave of
        /// either text box, which it causes to be skipped.
        /// </summary>
        private bool dontHandleFocusLost;

        private void txtMain_TextChanged(object sender, EventArgs e)
        {
            // A Multiline box receives Enter as "\r\n"; this cuts out those two characters so
            // names stay single-line. A "\r" without a following "\n" is cut alone: for
            // "ab\r\ncd" x is "ab", y is "cd" and the text becomes "abcd".
            int crLfPos = this.txtMain.Text.IndexOf("\r");
            if (crLfPos >= 0)
            {
                // A length of 2 is used only when the first "\r" starts a "\r\n" pair.
                int crLfLen = this.txtMain.Text.IndexOf("\r\n") == crLfPos ? 2 : 1;
                string x = this.txtMain.Text.Substring(0, crLfPos);
                string y = this.txtMain.Text.Substring(crLfPos + crLfLen);
                // Assigning Text raises TextChanged again, so any further line break is cut on
                // that pass.
                this.txtMain.Text = x + y;
                this.dontHandleFocusLost = true;
            }
        }

        /// <summary>
        /// Same line-break removal as txtMain_TextChanged, applied to the item box and setting the
        /// same shared flag.
        /// </summary>
        private void txtChild_TextChanged(object sender, EventArgs e)
        {
            int crLfPos = this.txtChild.Text.IndexOf("\r");
            if (crLfPos >= 0)
            {
                int crLfLen = this.txtChild.Text.IndexOf("\r\n") == crLfPos ? 2 : 1;
                string x = this.txtChild.Text.Substring(0, crLfPos);
                string y = this.txtChild.Text.Substring(crLfPos + crLfLen);
                this.txtChild.Text = x + y;
                this.dontHandleFocusLost = true;
            }
        }

        #endregion " ** Keyhandlers ** "

        #region properties

        /// <summary>
        /// Setting the property clears both list boxes and text boxes, keeps the new value, lists
        /// its Names in the group box and selects the first group, which fills the item pane
        /// through changeMainList. A null value is ignored and leaves the current list in place.
        /// </summary>
        public ListContainer MainList
        {
            get
            {
                return mainList;
            }
            set
            {
                if (value != null)
                {
                    lstMain.Items.Clear();
                    lstChild.Items.Clear();
                    txtMain.Text = string.Empty;
                    txtChild.Text = string.Empty;
                    mainList = value;
                    foreach (object o in value.Names)
                    {
                        lstMain.Items.Add(o);
                    }
                    if (lstMain.Items.Count > 0) lstMain.SelectedIndex = 0;
                }

            }
        }

        public Label ChildLabel
        {
            get
            {
                return childLabel;
            }
            set
            {
                childLabel = value;
            }
        }

        public Label MainLabel
        {
            get
            {
                return mainLabel;
            }
            set
            {
                mainLabel = value;
            }
        }

        /// <summary>
        /// Reads and writes only the Enabled state of the Preview button.
        /// </summary>
        public bool BtnPreview
        {
            get
            {
                return btnPreview.Enabled;
            }
            set
            {
                btnPreview.Enabled = value;
            }
        }

        public int ControlNumber
        {
            get
            {
                return controlNumber;
            }
            set
            {
                controlNumber = value;
            }
        }


        /// <summary>
        /// Write-only; 0 means unlimited. A new value is checked by the next add, and the Add
        /// button state is recomputed on the next selection or edit.
        /// </summary>
        public int MaxChildElement { set { maxChildElement = value; } }

        public int MaxMainElement { set { maxMainElement = value; } }

        #endregion properties

        /// <summary>
        /// True when at least one group has no items; false when every group has items or there are
        /// no groups at all.
        /// </summary>
        public bool isEmptyReplaceOrderRules()
        {
            for (int i = 0; i < mainList.List.Count; i++)
            {
                if (((ListContainer)mainList.List[i]).List.Count == 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
