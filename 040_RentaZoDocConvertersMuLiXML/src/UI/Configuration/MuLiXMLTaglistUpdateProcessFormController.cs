namespace RentaZo.DocConverters.MuLiXML.UI.Configuration
{
	/// <summary>
	/// Hands the progress of MuLiXMLConfig's tag and entity list reads on to the progress dialog, and its Cancel back to the
	/// read (in no part of the first commit; written from MuLiXMLConfigControl's calls and the interface's).
	/// </summary>
	internal class MuLiXMLTaglistUpdateProcessFormController : IMuLiXMLTaglistUpdateProcessFormController
	{
		private readonly MuLiXMLTaglistUpdateProcessForm form;

		public MuLiXMLTaglistUpdateProcessFormController(MuLiXMLTaglistUpdateProcessForm form)
		{
			this.form = form;
		}

		public long GetCurrentProgress()
		{
			return form.CurrentProgress;
		}

		public void SetCurrentProgress(long value)
		{
			form.SetCurrentProgress(value);
		}

		public bool IsCancelling()
		{
			return form.Cancelling;
		}
	}
}
