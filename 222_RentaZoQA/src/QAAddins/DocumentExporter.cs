using System;

namespace RentaZo.QA.QAAddins
{
	/// <summary>
	/// Writes a DocumentToExport to a file in an add-in format; the add-in manager's context makes one per format.
	/// </summary>
	public abstract class DocumentExporter : IDisposable
	{
		public abstract void Export();

		public virtual void Dispose()
		{
		}
	}
}
