/*
 * Fills a ribbon combo box with localized candidate status names in a fixed order and turns each
 * pick back into a CandidateStatus, raising TEXCandidateStatusChanged. A combo item's index maps
 * directly to orderedCandidateStatusValues, so both must keep the same order. The selector starts
 * on the Candidate text.
 */
using System;
using RentaZo.TEX.Data;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;
using RentaZo.Common;

namespace RentaZo.Project
{
	public class TEXCandidateStatusSelectorRibbonLogic
	{
		private readonly BarEditItem candidateStatusSelector;
		private readonly RepositoryItemComboBox comboBox;
		/// <summary>
		/// Combo item i corresponds to element i here. For example, picking the second item yields
		/// Rejected.
		/// </summary>
		private readonly CandidateStatus[] orderedCandidateStatusValues = { CandidateStatus.Approved, CandidateStatus.Rejected, CandidateStatus.Candidate, CandidateStatus.Unknown };

		public event TEXCandiateStatusChangedHandler TEXCandidateStatusChanged;
		public delegate void TEXCandiateStatusChangedHandler(CandidateStatus newStatus);

		public TEXCandidateStatusSelectorRibbonLogic(BarEditItem candidateStatusSelector, RibbonControl ribbon)
		{
			this.candidateStatusSelector = candidateStatusSelector;
			this.comboBox = (RepositoryItemComboBox)candidateStatusSelector.Edit;

			foreach (CandidateStatus status in orderedCandidateStatusValues)
			{
				comboBox.Items.Add(RentaZoResourceManager.Instance.GetTrickyString("TEXCandidateStatus." + status.ToString()));
			}

			candidateStatusSelector.EditValue = RentaZoResourceManager.Instance.GetTrickyString("TEXCandidateStatus.Candidate");

			subscribeToComboEvents(comboBox);
		}

		private void subscribeToComboEvents(RepositoryItemComboBox combo)
		{
			combo.EditValueChanging += combo_EditValueChanging;
		}

		private void combo_EditValueChanging(object sender, ChangingEventArgs e)
		{
			// The new text is copied to the bar item while the change is still in progress.
			// IndexOf then finds its position among the texts added in the constructor, and that
			// position is the status's position in the ordered array.
			candidateStatusSelector.EditValue = e.NewValue;
			int index = comboBox.Items.IndexOf(e.NewValue);
			if (TEXCandidateStatusChanged != null)
			{
				TEXCandidateStatusChanged((CandidateStatus)Enum.Parse(typeof(CandidateStatus), orderedCandidateStatusValues[index].ToString()));
			}
		}
	}
}
