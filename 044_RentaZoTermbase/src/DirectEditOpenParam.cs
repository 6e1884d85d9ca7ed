/*
 * Immutable holder pairing a termbase's global info with a form reference, both fixed in the
 * constructor and exposed through read-only properties.
 */
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase
{
	public class DirectEditOpenParam
	{
		private TBGlobalInfo globalInfo;
		private Form formToCloseIfNotCancelled;

		public DirectEditOpenParam(TBGlobalInfo info, Form formToClose)
		{
			this.globalInfo = info;
			this.formToCloseIfNotCancelled = formToClose;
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
