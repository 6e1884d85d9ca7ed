using System;
using Bridarix.Utils;

namespace RentaZo.ReferenceDocuments.GUI
{
	// Members of CorpusManipulatorControl that no part holds, written from their callers in CorpusManipulatorControl.cs.
	public partial class CorpusManipulatorControl
	{
		/// <summary>
		/// The current row of the list changed (the binding source's current item or the grid's selection; also called
		/// by hand after a row's info is replaced): the commands are updated on the control's thread, as 147's
		/// HeavyResourceControl does it, since the event may arrive from another thread.
		/// </summary>
		protected void CurrentItemChanged(object sender, EventArgs e)
		{
			InvokeHelper.SyncInvoke(this, () => UpdateCommandUI());
		}
	}
}
