/*
 * Contract for a window that hosts a document control, shows modally, and reports activation and
 * closing.
 */
using System;
using System.Windows.Forms;

namespace RentaZo.ApplicationFramework
{
	/// <summary>
	/// The handler receives the Guid of the project whose form raised the event.
	/// </summary>
	public delegate void OnlineProjectFormActionDelegate (Guid projectGuid);
	
	public interface ISeparateDocumentWindow
	{
		void SetDocumentControl (DocumentControl control);
		DialogResult ShowDialog (IWin32Window owner);
		event OnlineProjectFormActionDelegate FormActivated;
		event OnlineProjectFormActionDelegate FormClosed;
	}
}
