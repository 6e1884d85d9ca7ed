/*
 * Shows one configurable check severity as a list row with two mutually exclusive Error and
 * Warning flags. Each flag writes straight into the shared severity object and then calls back the
 * owner. HasMatch decides whether the row passes a text filter.
 */
using System;
using System.Linq;

namespace RentaZo.QA
{
	public class ErrorWarningSeverityViewModel : RentaZo.Controls.WPF.Common.ViewModelBase
	{
		private readonly QASeverityConfigurationBuilder.ConfigurableSeverity configurableSeverity;
		private readonly Action dataChanged;

		public ErrorWarningSeverityViewModel(QASeverityConfigurationBuilder.ConfigurableSeverity configurableSeverity, Action dataChanged)
		{
			this.configurableSeverity = configurableSeverity;
			this.dataChanged = dataChanged;
		}

		/// <summary>
		/// For an int, GetHashCode returns the value itself, so code 3007 yields "3007".
		/// </summary>
		public string GroupName { get => configurableSeverity.Code.GetHashCode().ToString(); }

		public int Code { get => configurableSeverity.Code; }

		public string ProblemName { get => configurableSeverity.ProblemName; }

		public bool Error
		{
			get => configurableSeverity.Severity == QASeverity.Error;

			set
			{
				configurableSeverity.Severity = value ? QASeverity.Error : QASeverity.Warning;
				// Both names are raised because either setter flips the other flag, and
				// dataChanged runs on every set, even when the severity is unchanged.
				RaisePropertyChanged(nameof(Error));
				RaisePropertyChanged(nameof(Warning));
				dataChanged();
			}
		}

		public bool Warning
		{
			get => configurableSeverity.Severity == QASeverity.Warning;

			set
			{
				configurableSeverity.Severity = value ? QASeverity.Warning : QASeverity.Error;
				RaisePropertyChanged(nameof(Error));
				RaisePropertyChanged(nameof(Warning));
				dataChanged();
			}
		}

		public bool HasMatch(string filter)
		{
			// Passes when the filter is null or empty, when the code's digits contain it (filter
			// "30" matches 3007), or when the problem name contains it ignoring case.
			if (!string.IsNullOrEmpty(filter) && !configurableSeverity.Code.ToString().Contains(filter) && !configurableSeverity.ProblemName.ToLower().Contains(filter.ToLower()))
			{
				return false;
			}
			else
			{
				return true;
			}
		}
	}

}
