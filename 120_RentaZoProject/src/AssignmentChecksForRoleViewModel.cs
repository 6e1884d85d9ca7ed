/*
 * Wraps a caller-supplied collection of completeness errors and a total document count, and turns
 * them into a localized summary text and a flag for whether any details exist.
 */
using System.Collections.ObjectModel;
using System.Linq;
using RentaZo.Common;
using GalaSoft.MvvmLight.Command;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Project
{
	internal class AssignmentChecksForRoleViewModel
	{
		private readonly int totalDocumentCount;

		public AssignmentChecksForRoleViewModel(ObservableCollection<AssignmentCompletenessErrorViewModel> completenessErrors, int totalDocumentCount)
		{
			this.CompletenessErrors = completenessErrors;
			this.totalDocumentCount = totalDocumentCount;
		}

		public ObservableCollection<AssignmentCompletenessErrorViewModel> CompletenessErrors
		{
			get;
			private set;
		}

		/// <summary>
		/// With no errors this returns the OK text; otherwise it fills the missing text with the
		/// error count and the total, for example 3 and 10.
		/// </summary>
		public string Summary
		{
			get
			{
				if (CompletenessErrors.Count == 0)
					return RentaZoResourceManager.Instance.GetTrickyString("AssignmentChecksView.AssignmentIsOK");

				return string.Format(RentaZoResourceManager.Instance.GetTrickyString("AssignmentChecksView.AssignmentIsMissing"), CompletenessErrors.Count, totalDocumentCount);
			}
		}

		public bool HasDetails
		{
			get { return CompletenessErrors.Count > 0; }
		}
	}
}
