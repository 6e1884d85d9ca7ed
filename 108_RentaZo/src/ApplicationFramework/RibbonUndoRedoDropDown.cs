/*
 * Hosts one UndoRedoDropDown, created in the constructor, inside a DevExpress popup container;
 * UpdateUI copies the child's current size, so call it after the list is rebuilt.
 */
using System.Windows.Forms;
using DevExpress.XtraBars;

namespace RentaZo.ApplicationFramework
{
	internal class RibbonUndoRedoDropDown : PopupControlContainer
	{
		private UndoRedoDropDown undoRedoDropDown;

		public UndoRedoDropDown UndoRedoDropDown
		{
			get { return undoRedoDropDown; }
		}

		public RibbonUndoRedoDropDown() : base()
		{
			undoRedoDropDown = new UndoRedoDropDown();
			Controls.Add(undoRedoDropDown);
		}
		
		public void UpdateUI()
		{
			Size = undoRedoDropDown.Size;
			undoRedoDropDown.Location = new System.Drawing.Point(0, 0);
		}
	}
}
