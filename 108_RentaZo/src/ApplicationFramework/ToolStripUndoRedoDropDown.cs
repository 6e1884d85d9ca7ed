/*
 * Hosts an UndoRedoDropDown in a ToolStrip item, and the property casts the hosted control back to
 * that type.
 */
using System.Windows.Forms;

namespace RentaZo.ApplicationFramework
{
	internal class ToolStripUndoRedoDropDown : ToolStripControlHost
	{
		public UndoRedoDropDown UndoRedoDropDown
		{
			get { return Control as UndoRedoDropDown; }
		}

		public ToolStripUndoRedoDropDown() : base(new UndoRedoDropDown())
		{ }
	}
}
