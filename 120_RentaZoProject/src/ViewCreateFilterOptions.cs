/*
 * Bundles the filter choices used to create a view: frequency threshold, duplicate handling,
 * segment range, status settings and source and target keyword lists, each keyword paired with a
 * bool flag.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Application;
using RentaZo.CommonControls;
using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.Project;

namespace RentaZo.Project
{
	public struct ViewCreateFilterOptions
	{
		public int frequencyThreshold;
        public bool keepDuplicates;
		public RowFilterOptions statusSettings;
		public List<KeyValuePair<string, bool>> keywordsSource;
		public List<KeyValuePair<string, bool>> keywordsTarget;
		public int segmentRangeStart;
		public int segmentRangeEnd;

		/// <summary>
		/// Copies each argument into its field; the keyword lists are stored as the same list
		/// objects the caller passed in.
		/// </summary>
		public ViewCreateFilterOptions( int frequencyThreshold, bool keepDuplicates, int segmentRangeStart, int segmentRangeEnd,
			List<KeyValuePair<string, bool>> keywordsSource, List<KeyValuePair<string, bool>> keywordsTarget, RowFilterOptions statusSettings )
		{
			this.frequencyThreshold = frequencyThreshold;
			this.keepDuplicates = keepDuplicates;
			this.segmentRangeStart = segmentRangeStart;
			this.segmentRangeEnd = segmentRangeEnd;
			this.statusSettings = statusSettings;
			this.keywordsSource = keywordsSource;
			this.keywordsTarget = keywordsTarget;
		}
	}
}
