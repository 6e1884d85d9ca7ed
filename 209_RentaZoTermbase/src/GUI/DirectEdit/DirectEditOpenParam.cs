using System;
using RentaZo.Common;
using RentaZo.Termbase.Common;
using System.Windows.Forms;

namespace RentaZo.Termbase.GUI.DirectEdit
{
	/// <summary>
	/// Type of the object passed to GUI edit a TB entry directly.
	/// </summary>
	public class DirectEditOpenParam
	{
		private TBGlobalInfo globalInfo;
		private Form formToCloseIfNotCancelled;

		/// <summary>
		/// Both values are stored as given, and either may be null.
		/// </summary>
		public DirectEditOpenParam(TBGlobalInfo info, Form formToClose)
		{
			globalInfo = info;
			formToCloseIfNotCancelled = formToClose;
		}

		public TBGlobalInfo GlobalInfo
		{
			get { return globalInfo; }
		}
        public Form FormToCloseIfNotCancelled
        {
            get { return formToCloseIfNotCancelled; }
        }
	}
}
