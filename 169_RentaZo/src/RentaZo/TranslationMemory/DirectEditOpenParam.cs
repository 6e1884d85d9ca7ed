using System.Windows.Forms;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory
{
	/// <summary>
	/// Type of the object passed to open a TM for direct editing: the TM, the entry to move to
	/// (0 or less: none), the role of the translation control, and a form to close unless cancelled.
	/// </summary>
	public class DirectEditOpenParam
	{
		public DirectEditOpenParam(TMGlobalInfo info, int keyOfCurrentEntry, Roles roleFromTranslationControl, Form formToClose)
		{
			GlobalInfo = info;
			KeyOfCurrentEntry = keyOfCurrentEntry;
			RoleFromTranslationControl = roleFromTranslationControl;
			FormToCloseIfNotCancelled = formToClose;
		}

		public TMGlobalInfo GlobalInfo { get; }

		public int KeyOfCurrentEntry { get; }

		public Roles RoleFromTranslationControl { get; }

		public Form FormToCloseIfNotCancelled { get; }
	}
}
