/*
 * A Windows Forms control that collects rectangular Excel cell ranges into a list box and a
 * matching list of MyRange objects. Init must supply the workbook before any button is used.
 * Select ranges hides the host form and opens an ExcelRangeSelector dialog. The dialog's confirm
 * events call AddMyRanges or AddMySheet, which read the current selection or the used range and
 * pass it to AddSelection, which can color the cells and appends each new area. Removing entries
 * clears that coloring, and list selection changes are reported through MyRangeChanged.
 */
using System;

using RentaZo.Common;
using RentaZo.Common.Resources;
using RentaZo.DocConverters.XLSX;

using Ex=Excel9.Interop;
using System.Collections;
using System.Windows.Forms;

namespace RentaZo.DocConverters.MSExcel
{
	/// <summary>
	/// Summary description for RangeSelector.
	/// </summary>
	public class RangeSelector : System.Windows.Forms.UserControl
	{
		Ex.Workbook actWB;

		/// <summary>
		/// Above zero, this is used as the Excel color index for painting added ranges, and it also
		/// makes removal reset that paint; zero turns off both.
		/// </summary>
		public int MarkMyRangeWithColor=0;
		public event MyRangeChangedEventHandler MyRangeChanged;

		/// <summary>
		/// myRanges stays index-aligned with listBox1.Items because every add and remove changes
		/// both at the same position, and later code indexes one by the other's index. Setting
		/// MyRanges does not update the list box, so call RebuildListBoxContent afterwards.
		/// </summary>
		ArrayList myRanges;
		public ArrayList MyRanges {
			get {
				return myRanges;
			}
			set {
				myRanges = value;
			}
		}

		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.Button btn_RemoveSelected;
		private System.Windows.Forms.Button btn_RemoveAll;

		private System.Windows.Forms.Button btn_SelectRanges;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public RangeSelector()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Attach Code Blocks Localizer
			Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			myRanges = new ArrayList();
			// SelectedIndex never takes the value -2, so the first selection change, even to -1,
			// always passes the lastSelected check.
			lastSelected = -2;
		}

		public void Init(Ex.Workbook parActWB) {
			actWB = parActWB;
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (!RentaZo.Common.AppDefines.RunningInNonInteractiveEnvironment)
				{
					actWB = null;
				}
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
			this.btn_RemoveSelected = new System.Windows.Forms.Button();
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.btn_RemoveAll = new System.Windows.Forms.Button();
			this.btn_SelectRanges = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btn_RemoveSelected
			// 
			this.btn_RemoveSelected.Location = new System.Drawing.Point(144, 0);
			this.btn_RemoveSelected.Name = "btn_RemoveSelected";
			this.btn_RemoveSelected.Size = new System.Drawing.Size(144, 28);
			this.btn_RemoveSelected.TabIndex = 1;
			this.btn_RemoveSelected.Text = "&Remove selected";
			this.btn_RemoveSelected.Click += new System.EventHandler(this.btn_RemoveSelected_Click);
			// 
			// listBox1
			// 
			this.listBox1.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.listBox1.Location = new System.Drawing.Point(0, 28);
			this.listBox1.MultiColumn = true;
			this.listBox1.Name = "listBox1";
			this.listBox1.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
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
			this.btn_RemoveAll.Click += new System.EventHandler(this.btn_RemoveAll_Click);
			// 
			// btn_SelectRanges
			// 
			this.btn_SelectRanges.Location = new System.Drawing.Point(0, 0);
			this.btn_SelectRanges.Name = "btn_SelectRanges";
			this.btn_SelectRanges.Size = new System.Drawing.Size(144, 28);
			this.btn_SelectRanges.TabIndex = 0;
			this.btn_SelectRanges.Text = "&Select ranges";
			this.btn_SelectRanges.Click += new System.EventHandler(this.btn_SelectRanges_Click);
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

		private void AddSelection(Ex.Range sel, string sheetname) {
			// attach cell coloring if it was requested
			if (MarkMyRangeWithColor>0) {
				// Coloring errors are caught, and shownAlready limits the warning to one message
				// per control instance.
				try {
					sel.Interior.ColorIndex = MarkMyRangeWithColor;
					sel.Interior.Pattern = Ex.XlPattern.xlPatternSolid;
					sel.Interior.PatternColorIndex = (int)Ex.XlPattern.xlPatternAutomatic;			
				} catch {
					if(!shownAlready) {
						string msg = RentaZoResourceManager.Instance.GetString("ExcelImport.CellColoringProtection");
						MessageBox.Show(ParentForm,msg,AppDefines.AppName,MessageBoxButtons.OK,MessageBoxIcon.Warning);
						shownAlready = true;
					}
				}
			}

			Ex.Areas selected = sel.Areas;
			MyRange newAdded = null;

			// Excel collections are 1-based. A selection of A1:B2 plus D4 gives two areas, and an
			// area already inside a stored range on the same sheet is skipped.
			for (int i=1; i<=sel.Areas.Count;i++) {
				newAdded = new MyRange(sel.Areas[i].get_Address(true,true,Ex.XlReferenceStyle.xlA1,Type.Missing,Type.Missing),sheetname);
				if (IsInMyRange(newAdded)==null) {
					listBox1.Items.Add(newAdded.ToString());
					myRanges.Add(newAdded);
				}
			}
			// HACK: unselect everything
			string start = newAdded.StartColumn+newAdded.StartRow;
			Ex.Range tmp = actWB.Application.get_Range(start,start);
			tmp.Select();
		}

		private void AddMyRanges() {
			Ex.Worksheet activeWS=null;
			Ex.Range selected = null;
			// If the active sheet or selection cannot be read, the control walks up its parents to
			// the first Form and closes it without adding anything.
			try {
				activeWS = (Ex.Worksheet)actWB.ActiveSheet;
				selected = (Ex.Range)actWB.Application.Selection;
			} catch {
				// this should never happen
				Control cur = Parent;
				while (!(cur is Form)) {
					cur = cur.Parent;
				}
				(cur as Form).Close();
				return;
			}

			AddSelection(selected,activeWS.Name);
			actWB.Application.Visible = true;
		}

		private void AddMySheet() {
			Ex.Worksheet activeWS=null;
			Ex.Range selected = null;
			try {
				activeWS = (Ex.Worksheet)actWB.ActiveSheet;
				// UsedRange is the populated block of the sheet, so confirming a sheet adds that
				// whole block.
				selected = activeWS.UsedRange;
			} catch {
				// this should never happen
				Control cur = Parent;
				while (!(cur is Form)) {
					cur = cur.Parent;
				}
				(cur as Form).Close();
				return;
			}

			AddSelection(selected,activeWS.Name);
			actWB.Application.Visible = true;
		}

		public MyRange IsInMyRange(MyRange cell) {
			return IsIncludedInAnyRange(myRanges,cell);
		}

		/// <summary>
		/// Returns the first stored range on the same worksheet whose bounds enclose the candidate,
		/// or null if there is none. Columns are compared as numbers. For example, B2:C3 fits
		/// inside A1:D10 because rows 2..3 lie within 1..10 and columns 2..3 lie within 1..4. A
		/// partial overlap does not match.
		/// </summary>
		public static MyRange IsIncludedInAnyRange(ArrayList rangeList, MyRange cell) {
			int checkCol1 = MyRange.Col2Num(cell.StartColumn);
			int checkCol2 = MyRange.Col2Num(cell.EndColumn);
			int checkRow1 = cell.StartRow;
			int checkRow2 = cell.EndRow;
			foreach (MyRange curMyRange in rangeList) {
				if (curMyRange.WorkSheet!=cell.WorkSheet) continue;
				if (checkRow1<curMyRange.StartRow) continue;
				if (checkRow2>curMyRange.EndRow) continue;
				if (checkCol1<MyRange.Col2Num(curMyRange.StartColumn)) continue;
				if (checkCol2>MyRange.Col2Num(curMyRange.EndColumn)) continue;
				return curMyRange;
			}
			return null;
		}

		private void HideExcel() {
			actWB.Application.Visible = false;
		}

		private void btn_SelectRanges_Click(object sender, System.EventArgs e)
		{
			// Any previously open range dialog is closed first, so only one is open at a time.
			if (ExcelRangeSelector.activeInstance!=null) {
				ExcelRangeSelector.activeInstance.Close();
			}

			// make Excel visible
			actWB.Application.Visible = true;

			using (ExcelRangeSelector ers=new ExcelRangeSelector()) {
				ers.ConfirmSelectedRanges += new SimpleEventHandler(AddMyRanges);
				ers.MyRangeDlgClose += new SimpleEventHandler(HideExcel);
				ers.ConfirmSheetSelected += new SimpleEventHandler(AddMySheet);

				// The host form stays hidden while the modal dialog runs and is shown again once
				// ShowDialog returns. HideExcel hides Excel again when the dialog signals that it
				// is closing.
				Control cur = Parent;
				while (!(cur is Form)) {
					cur = cur.Parent;
				}

				(cur as Form).Visible=false;
				ers.ShowDialog();
				(cur as Form).Visible=true;
			}
		}

		public void RebuildListBoxContent() {
			listBox1.Items.Clear();
			foreach (MyRange myRange in myRanges) {
				listBox1.Items.Add(myRange.ToString());
			}
		}

		public void RefreshCurrentItem() {
			// blockEvents keeps listBox1_SelectedIndexChanged from raising MyRangeChanged while
			// the item text is replaced.
			blockEvents = true;
			int i= listBox1.SelectedIndex;
			listBox1.Items[i] = ((MyRange)myRanges[i]).ToString();
			blockEvents = false;
		}

		public void UseWideColumns() {
			listBox1.ColumnWidth = 250;
		}

		private void RemoveSelectedFormList(int i) {
			// remove cell coloring if it was added
			if (MarkMyRangeWithColor>0) {
				try {
					MyRange cur = (MyRange)myRanges[i];
					// The matching sheet is activated so that get_Range, called on the
					// Application, resolves the stored addresses on that sheet. Errors are
					// ignored, so the entry is still removed from both lists.
					foreach (Ex.Worksheet curWS in actWB.Worksheets) {
						if (curWS.Name==cur.WorkSheet) {
							curWS.Activate();
						}
					}
					Ex.Range cells = actWB.Application.get_Range(cur.GetStartCell(),cur.GetEndCell());
					cells.Interior.ColorIndex = (int)Ex.XlColorIndex.xlColorIndexAutomatic;
					cells.Interior.Pattern = Ex.XlPattern.xlPatternSolid;
					cells.Interior.ColorIndex = (int)Ex.XlColorIndex.xlColorIndexAutomatic;
					cells.Interior.PatternColorIndex = (int)Ex.XlColorIndex.xlColorIndexNone;			
				} catch {
				}
			}
			listBox1.Items.RemoveAt(i);
			myRanges.RemoveAt(i);
		}

		private void btn_RemoveSelected_Click(object sender, System.EventArgs e)
		{
			int selectedIndex;
			// With extended multi-selection, SelectedIndex gives the lowest selected index.
			// Removing that item shifts the rest, so the loop repeats until nothing is selected.
			while((selectedIndex=listBox1.SelectedIndex)>-1) {
				RemoveSelectedFormList(selectedIndex);
			}
		}

		private void btn_RemoveAll_Click(object sender, System.EventArgs e)
		{
			// Removing index 0 each time keeps both lists aligned as they shrink.
			while(listBox1.Items.Count>0) {
				RemoveSelectedFormList(0);
			}
		}

		private void listBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (blockEvents) return; //F#4475 avoid repeated parsing (when added 1st word)

			// raise the MyRangeChanged event with the new range
			if(MyRangeChanged!=null) {
				// The event fires only when the index differs from the last one reported, and -1
				// (nothing selected) is reported as null.
				if (lastSelected==listBox1.SelectedIndex) {
					return;
				}

				if (listBox1.SelectedIndex==-1) {  // F#3318: PROD-1567
					MyRangeChanged(null);
				} else {
					MyRangeChanged((MyRange)myRanges[listBox1.SelectedIndex]);
				}
				lastSelected = listBox1.SelectedIndex;
			}
		}

		int lastSelected;
		
		// F#4475 (to avoid several repeted parsers from raising at the same time)
		bool blockEvents=false;
		bool shownAlready=false;
	}

	public struct LetterItem {
		public char Char;
		public Ex.Range Cell;
		public Ex.Shape Shp;
		public bool Control;
	}

	/// <summary>
	/// The range argument is null when the list has no selection.
	/// </summary>
	public delegate void MyRangeChangedEventHandler(MyRange curMyRange);

	public delegate void SimpleEventHandler();
}
