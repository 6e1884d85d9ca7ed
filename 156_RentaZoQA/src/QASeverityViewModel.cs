/*
 * Drives the severity settings list. It loads the defaults and the given configuration into a
 * builder, wraps each item in a row view model in code order, and exposes a filtered subset. Any
 * change to the text filter, the show-only-enabled flag or the hidden code set rebuilds that
 * subset and notifies bindings. Row edits write into the builder's own items, so GetSettings
 * returns the current choices.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace RentaZo.QA
{
	public class QASeverityViewModel : RentaZo.Controls.WPF.Common.ViewModelBase
	{
		private string filter;
		/// <summary>
		/// The show-only-enabled flag lives in this shared settings instance, not in the view
		/// model.
		/// </summary>
		private RentaZo.Controls.Application.UserSettings.UserApplicationData appData = RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance;

		private readonly QASeverityConfigurationBuilder configBuilder;
		private HashSet<int> hiddenErrorWarningCodes;

		private readonly List<ErrorWarningSeverityViewModel> allErrorsWarnings;
		private List<ErrorWarningSeverityViewModel> filteredErrorsWarnings;

		public QASeverityViewModel(QASeverityConfiguration configuration, Action dataChanged)
		{
			configBuilder = new QASeverityConfigurationBuilder();
			configBuilder.AddDefaults();
			configBuilder.AddConfiguration(configuration);

			// This set must exist before doFiltering runs below, because filtering calls Contains
			// on it.
			hiddenErrorWarningCodes = new HashSet<int>();

			allErrorsWarnings = new List<ErrorWarningSeverityViewModel>();
			foreach (var errorWarning in configBuilder.EnumerateItems().OrderBy(i => i.Code))
			{
				allErrorsWarnings.Add(new ErrorWarningSeverityViewModel(errorWarning, dataChanged));
			}

			doFiltering();
		}

		public bool ShowOnlyEnabledChecks
		{
			get => appData.QASettingsSeverityTabShowOnlyEnabledChecks;
			set
			{
				appData.QASettingsSeverityTabShowOnlyEnabledChecks = value;
				doFiltering();
			}
		}

		public string Filter
		{
			get { return filter; }
			set
			{
				// Skipping an unchanged value avoids rebuilding the list and raising a
				// notification.
				if (filter != value)
				{
					filter = value;
					doFiltering();
				}
			}
		}

		public List<ErrorWarningSeverityViewModel> ErrorsWarnings { get { return filteredErrorsWarnings; } }

		public void SetHiddenErrorWarningCodes(IEnumerable<int> errorWarningCodes)
		{
			hiddenErrorWarningCodes = new HashSet<int>(errorWarningCodes);
			doFiltering();
		}

		private void doFiltering()
		{
			filteredErrorsWarnings = new List<ErrorWarningSeverityViewModel>();
			foreach (var errorWarning in allErrorsWarnings)
			{
				// Hidden codes only remove rows while ShowOnlyEnabledChecks is true; otherwise
				// every row faces the text filter alone.
				if(ShowOnlyEnabledChecks && hiddenErrorWarningCodes.Contains(errorWarning.Code))
				{
					continue; // Skip
				}

				if (errorWarning.HasMatch(filter))
				{
					filteredErrorsWarnings.Add(errorWarning);
				}
			}

			RaisePropertyChanged(nameof(ErrorsWarnings));
		}

		public QASeverityConfiguration GetSettings()
		{
			return configBuilder.GetSettings();
		}
	}

}
