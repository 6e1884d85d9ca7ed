/*
 * Adds no behaviour of its own: it passes the parent form and server project document to
 * POVReportsCtrl together with the fixed string "spovReports".
 */
using System.Windows.Forms;

using RentaZo.Project;

namespace RentaZo.Project
{
	internal class SPOVReportsCtrl : POVReportsCtrl
	{
		public SPOVReportsCtrl(Form parentForm, ServerProjectDocument spdoc)
			: base(parentForm, spdoc, "spovReports")
		{
		}
	}
}
