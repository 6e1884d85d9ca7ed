/*
 * Holds the filter options shown in the pane and tells listeners through SettingsChanged when one
 * of them is set. Each setter stores its value through ViewModelBase.Set and then raises
 * SettingsChanged. Turning on searching contexts or comments enables the exclude-source-and-target
 * option, and turning both off clears it. Highlight-all and filter-all start from the constructor
 * values; the other flags start false and the match type starts at its default.
 */
using System.ComponentModel;
using System.Windows;
using RentaZo.CoreStructures;
using RentaZo.Controls.WPF.Common;
using System;

namespace RentaZo.Translation
{
	public class FilteringOptionsPaneViewModel : ViewModelBase
	{
		private bool isCaseSens;
		private bool useRegex;
		private bool filterAll;
		private bool searchContexts;
		private bool searchComments;
		private bool excludeSourceAndTarget;
		private bool isExcludeSourceAndTargetEnabled;

		private FindMatchType matchType;

		private bool highlightAll;

        public event Action SettingsChanged;

		public FilteringOptionsPaneViewModel(bool highlightAll, bool filterAll)
		{
			this.highlightAll = highlightAll;
			this.filterAll = filterAll;

			this.PropertyChanged += new PropertyChangedEventHandler(FilteringOptionsPaneViewModel_PropertyChanged);
		}

		void FilteringOptionsPaneViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			SettingsChanged();
		}

		public bool IsCaseSens
		{
            set
            {
                Set(() => IsCaseSens, ref isCaseSens, value);
                SettingsChanged();
            }
            get { return isCaseSens; }
		}

		public bool UseRegex
		{
            set
            {
                Set(() => UseRegex, ref useRegex, value);
                SettingsChanged();
            }
            get { return useRegex; }
		}

		public bool FilterAll
		{
            set
            {
                Set(() => FilterAll, ref filterAll, value);
                SettingsChanged();
            }
            get { return filterAll; }
		}

		public bool SearchContexts
		{
            set
            {
                Set(() => SearchContexts, ref searchContexts, value);
                // Enablement is recomputed before SettingsChanged, so listeners already see the
                // updated exclude flag.
                EnableExcludeSourceAndTarget();
                SettingsChanged();
            }
            get { return searchContexts; }
		}


		public bool SearchComments
		{
            set
            {
                Set(() => SearchComments, ref searchComments, value);
                EnableExcludeSourceAndTarget();
                SettingsChanged();
            }
            get { return searchComments; }
		}

		public bool ExcludeSourceAndTarget
		{
            set
            {
                Set(() => ExcludeSourceAndTarget, ref excludeSourceAndTarget, value);
                SettingsChanged();
            }
            get { return excludeSourceAndTarget; }
		}

		/// <summary>
		/// Unlike the other setters, this one does not raise SettingsChanged when the enablement
		/// changes.
		/// </summary>
		public bool IsExcludeSourceAndTargetEnabled
		{
            set
            {
                Set(ref isExcludeSourceAndTargetEnabled, value);
            }
			get { return isExcludeSourceAndTargetEnabled; }
		}

		public FindMatchType MatchType
		{
            set
            {
                Set(() => MatchType, ref matchType, value);
                SettingsChanged();
            }
            get { return matchType; }
		}

		public bool HighlightAll
		{
            set
            {
                Set(() => HighlightAll, ref highlightAll, value);
                SettingsChanged();
            }
            get { return highlightAll; }
		}

		/// <summary>
		/// Example: with SearchContexts true and SearchComments false, the option is enabled and
		/// keeps its value. With both false, it is disabled and ExcludeSourceAndTarget is set to
		/// false through its setter, which raises SettingsChanged once more.
		/// </summary>
		private void EnableExcludeSourceAndTarget()
		{
			IsExcludeSourceAndTargetEnabled = SearchContexts || SearchComments;

			if (!SearchComments && !SearchContexts)
			{
				ExcludeSourceAndTarget = false;
			}
		}
	}
}
