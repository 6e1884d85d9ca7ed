using System;

namespace RentaZo.TEX
{
	/// <summary>
	/// Raised by the occurrence views (OccurrenceControl, and the termbase results) when the user makes their grid the
	/// active one, so the term extraction screen (TEXControl.onOccurrenceGridChanged) can follow it. In no part; written
	/// from its callers.
	/// </summary>
	public delegate void ActiveOccurrenceGridHandler(object sender, EventArgs e);
}
