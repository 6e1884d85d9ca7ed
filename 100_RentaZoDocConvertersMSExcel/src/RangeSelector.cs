using System;
using Bridarix.Utils.GUI;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using Excel9.Interop;
using Range = Excel9.Interop.Range;
using RentaZo.Common;
using RentaZo.Utils.Gui;
using Bridarix.Utils;

namespace RentaZo.DocConverters.MSExcel.Legacy
{
	public delegate void MyRangeChangedEventHandler(MyRange curMyRange);
	public delegate void SimpleEventHandler();

	public class RangeSelector : System.Windows.Forms.UserControl {
#region Fields -------------

		private Workbook actWB;

		private ArrayList myRanges;

		/// <summary>
		/// A color index used to mark chosen cells. A value of zero or less turns marking off.
		/// </summary>
		public int MarkMyRangeWithColor;

		private ListBox listBox1;
        private Button btn_RemoveSelected;
        private Button btn_RemoveAll;
		private Button btn_SelectRanges;

		private Container components;

		private int lastSelected;
		private bool blockEvents;

		// whether the "could not color cells because not allowed with protection"
		// was shown already
		private bool shownAlready;
#endregion


		public event MyRangeChangedEventHandler MyRangeChanged;

		/// Representing the subset of the sheet(s) which eventually should be imported. One item, which one range on one worksheet (one sheet might have more)
		/// <value>NULL is possible, if nothing is selected</value>
		public ArrayList MyRanges {
			get { return myRanges;}
			set { myRanges = value; }
		}

		#region Constructors

		public RangeSelector () {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			ControlLocalizerBase.ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), (Control) this);

			myRanges = new ArrayList();
			// -2 can never equal a real SelectedIndex, not even -1, so the first selection change,
			// including a change to "nothing selected", always raises MyRangeChanged.
			lastSelected = -2;
		}
		#endregion



		#region Own methods


		/// <summary>
		///  Initializes the instance
		/// </summary>
		/// <param name="parActWB">in case we are called from within Excel with a launched excel attached, is set to a valid instance</param> 
		/// <returns> nothing </returns>
		public void Init(Workbook parActWB) {
			actWB = parActWB;
		}
		#endregion


		#region Overrides


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ){
				// In non-interactive runs the workbook reference is deliberately kept, because
				// releasing it there can trigger a COM exception that is fatal to the run.
				if (!RentaZo.Common.AppDefines.RunningInNonInteractiveEnvironment)
				{
					// we don't want to release actWB when running in automatic tests. It may cause crash because of
					//	releasing a COM object which is still referenced from a management thread somewhere...
					// In automatic test we don't need to step to free space as in real user interaction...
					// and a com exception thrown in the background is fatal for the test.
					actWB = null;
				}
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.btn_RemoveSelected = new Button();
			this.listBox1 = new ListBox();
			this.btn_RemoveAll = new Button();
			this.btn_SelectRanges = new Button();
			this.SuspendLayout();
			// 
			// btn_RemoveSelected
			// 
			this.btn_RemoveSelected.Location = new System.Drawing.Point(144, 0);
			this.btn_RemoveSelected.Name = "btn_RemoveSelected";
			this.btn_RemoveSelected.Size = new System.Drawing.Size(144, 28);
			this.btn_RemoveSelected.TabIndex = 1;
			this.btn_RemoveSelected.Text = "&Remove selected";
			this.btn_RemoveSelected.Click += new EventHandler(this.btn_RemoveSelected_Click);
			// 
			// listBox1
			// 
			this.listBox1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right));
			this.listBox1.Location = new System.Drawing.Point(0, 28);
			this.listBox1.MultiColumn = true;
			this.listBox1.Name = "listBox1";
			this.listBox1.SelectionMode = SelectionMode.MultiExtended;
			this.listBox1.Size = new System.Drawing.Size(441, 173);
			this.listBox1.TabIndex = 3;
			this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
			// 
			// btn_RemoveAll
			// 
			this.btn_RemoveAll.Location = new System.Drawing.Point(288, 0);
			this.btn_RemoveAll.Name = "btn_RemoveAll";
			this.btn_RemoveAll.Size = new System.Drawing.Size(144, 28);
			this.btn_RemoveAll.TabIndex = 2;
			this.btn_RemoveAll.Text = "Remove &all";
			this.btn_RemoveAll.Click += new EventHandler(this.btn_RemoveAll_Click);
			// 
			// btn_SelectRanges
			// 
			this.btn_SelectRanges.Location = new System.Drawing.Point(0, 0);
			this.btn_SelectRanges.Name = "btn_SelectRanges";
			this.btn_SelectRanges.Size = new System.Drawing.Size(144, 28);
			this.btn_SelectRanges.TabIndex = 0;
			this.btn_SelectRanges.Text = "&Select ranges";
			this.btn_SelectRanges.Click += new EventHandler(this.btn_SelectRanges_Click);
			// 
			// RangeSelector
			// 
			this.Controls.Add(this.btn_RemoveSelected);
			this.Controls.Add(this.listBox1);
			this.Controls.Add(this.btn_RemoveAll);
			this.Controls.Add(this.btn_SelectRanges);
			this.Name = "RangeSelector";
			this.Size = new System.Drawing.Size(441, 200);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Add the selection from Excel
		/// </summary>
		private void AddSelection(Range sel, string sheetname) {
			// Passed as object for the COM parameters. True yields an absolute address such as
			// $A$1.
			object absolute = true;

			// add color to the background of the selected cells
			// for protected worksheets it may cause exception, in this case - but only for the first time -
			// we will show a user friendly error message
			if (MarkMyRangeWithColor > 0) {
				try {
					sel.Interior.ColorIndex = MarkMyRangeWithColor;
					sel.Interior.Pattern = Constants.xlSolid;
					sel.Interior.PatternColorIndex = Constants.xlAutomatic;
				} catch {
					// we will accept error, but show it only for the first time
					if (!shownAlready) {
						string msg = RentaZoResourceManager.Instance.GetString("ExcelImport.CellColoringProtection");
						MessageBox.Show(this.ParentForm, msg, RentaZo.Common.AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						shownAlready = true;
					}
				}
			}
			// if worksheet is in protection, it will cause exception
			//	even to enumerate the ranges...
			Range rangeAreas = sel.Areas;
			MyRange mr = null;

			// Excel's Areas collection is 1-based.
			for (int i = 1; i <= sel.Areas.Count; i++) {
				mr = new MyRange(sel.Areas[i].get_Address(absolute, absolute, XlReferenceStyle.xlA1, System.Type.Missing, System.Type.Missing), sheetname);
				// Areas already contained in a stored range are skipped, so the same cells are
				// never listed twice.
				if (IsInMyRange(mr) == null) {
					listBox1.Items.Add(mr.ToString());
					myRanges.Add(mr);
				}
			}

			// deselect selection
			string cellAddress = mr.StartColumn + mr.StartRow;
			// Selects the top-left cell of the last added area, which collapses Excel's multi-cell
			// selection.
			actWB.Application.get_Range(cellAddress, cellAddress).Select();
		}
		/// Writes the selected Cells out and removes these cells from the selection.
		/// No double entries are allowed to overlap
		/// <returns> nothing </returns>
		private void AddMyRanges() {
			Worksheet act_sheet = null;
			Range sel = null;

			try {
				act_sheet = (Worksheet)actWB.ActiveSheet;
				sel = (Range)actWB.Application.Selection;
			} catch {
				// If there is no worksheet or the selection is not a Range, the cast throws and
				// the hosting form is closed. The loop walks up the parents to find that form.
				Control c = this.Parent;
				while (!(c is Form)) { c = c.Parent; }

				((Form)c).Close();
				return;
			}

			AddSelection(sel, act_sheet.Name);

			// Show it again...
			actWB.Application.Visible = true;
		}
		/// Adds the used sheet to the selection.
		/// No double entries are allowed to overlap
		/// <returns> nothing </returns>
		private void AddMySheet() {
			Worksheet act_sheet = null;
			Range sel = null;

			try {
				act_sheet = (Worksheet)actWB.ActiveSheet;
				sel = act_sheet.UsedRange;
			} catch {
				Control c = this.Parent;
				while (!(c is Form)) { c = c.Parent; }

				((Form)c).Close();
				return;
			}

			AddSelection(sel, act_sheet.Name);

			// Show it again...
			actWB.Application.Visible = true;
		}

        public MyRange IsInMyRange(MyRange cell)
        {
            return MyRange.IsIncludedInAnyRange(myRanges, cell);
        }



		private void HideExcel() {
			actWB.Application.Visible = false;
		}

		private void btn_SelectRanges_Click(object sender, System.EventArgs e) {
			// Only one range selection dialog may be open at a time.
			if (ExcelRangeSelector.activeInstance != null) {
				ExcelRangeSelector.activeInstance.Close();
			}

			actWB.Application.Visible = true;
			using(ExcelRangeSelector dlg = new ExcelRangeSelector()){
				dlg.ConfirmSelectedRanges += new MSExcel.SimpleEventHandler(AddMyRanges);
				// Excel is hidden again when the dialog closes.
				dlg.MyRangeDlgClose += new MSExcel.SimpleEventHandler(HideExcel);
				dlg.ConfirmSheetSelected += new MSExcel.SimpleEventHandler(AddMySheet);

				// move up to the form
				Control c = this.Parent;
				while (!(c is Form)) { c = c.Parent; }

				((Form)c).Visible = false;

				dlg.ShowDialog();
                
                ((Form)c).Visible = true;
			}
		}
        ///  Rebulids the content of the listbox according to the _myRanges array
        /// <remarks>Use it if it is cleared or part of it has been cleared</remarks>
        public void RebuildListBoxContent() {
            // Rebuilds from myRanges so the list matches it index for index.
            listBox1.Items.Clear();

            foreach (MyRange curRange in this.myRanges) {
                listBox1.Items.Add(curRange.ToString());
            }
        }
        public void RefreshCurrentItem() {
            // Replacing an item's text raises SelectedIndexChanged. The flag keeps that from being
            // reported as a user selection change.
            blockEvents = true;
            int si = listBox1.SelectedIndex;
            listBox1.Items[si] = ((MyRange)this.myRanges[si]).ToString();
            blockEvents = false;
        }
        public void UseWideColumns()
        {
            this.listBox1.ColumnWidth = 250;
        }

		private void RemoveSelectedFormList(int i) {
			if (MarkMyRangeWithColor > 0) {
				try{
					// remove color marking
					MyRange mr = (MyRange) myRanges[i];
					foreach (Worksheet sheet in actWB.Worksheets) {
						if (sheet.Name == mr.WorkSheet) {
							// get_Range on the Application resolves against the active sheet, so
							// the range's own sheet is activated first.
							sheet.Activate();
						}
					}
					// Any COM failure while uncoloring, such as a protected sheet, is swallowed so
					// the entry is still removed from the list.
					Range ra = (Range)actWB.Application.get_Range(mr.GetStartCell(), mr.GetEndCell());
					ra.Interior.ColorIndex = Constants.xlAutomatic;
					ra.Interior.Pattern = Constants.xlSolid;
					ra.Interior.ColorIndex = Constants.xlAutomatic;
					ra.Interior.PatternColorIndex = Constants.xlNone;
				} catch {
				}
			}
			// listBox1.Items and myRanges are kept index-parallel, so both must lose the entry at
			// the same index. Other methods read myRanges by list box index.
			listBox1.Items.RemoveAt(i);
			myRanges.RemoveAt(i);
		}

		private void btn_RemoveSelected_Click(object sender, System.EventArgs e) {
			int i;

			// SelectedIndex always reports the lowest selected item. Removing it shifts the later
			// items down, so the loop keeps removing the current lowest until nothing is selected,
			// instead of iterating over indices that would go stale.
			while ((i = listBox1.SelectedIndex) > -1) {
				RemoveSelectedFormList(i);
			}
		}

		private void btn_RemoveAll_Click(object sender, System.EventArgs e) {
			while (listBox1.Items.Count > 0) {
				RemoveSelectedFormList(0);
			}
		}

		private void listBox1_SelectedIndexChanged(object sender, System.EventArgs e) {
			if (blockEvents) { return; }

			if (MyRangeChanged != null) {
				// Suppresses repeated notifications while the same item stays selected.
				if (lastSelected == listBox1.SelectedIndex) {
					return;
				}

				if (listBox1.SelectedIndex == -1) {
					MyRangeChanged(null);
				} else {
					MyRangeChanged((MyRange)myRanges[listBox1.SelectedIndex]);
				}

				lastSelected = listBox1.SelectedIndex;
			}
		}

	}
}
