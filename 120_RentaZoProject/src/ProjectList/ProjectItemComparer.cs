using System;
using System.ComponentModel;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Project.ProjectList
{
    /// <summary>
    /// Orders project list rows for the column named by SortBy, in the order set by SortDirection;
    /// this class reads both but never sets them. Each helper applies the direction itself, so a
    /// result needs no further flipping.
    /// </summary>
    public class ProjectItemComparer : ListViewCustomComparer<ProjectItemViewModel>
    {
        public override int Compare(ProjectItemViewModel x, ProjectItemViewModel y)
        {
            // Stays 0 for an unrecognised SortBy key, so such a sort falls through to the Name
            // tie-break alone.
            int result = 0;
            try
            {
                switch (SortBy)
                {
                case "Alert":
                    // In ascending order, rows without alerts come before rows with alerts.
                    result = compareBooleans(x.AreAlertsPresent, y.AreAlertsPresent);
                    break;
                case "Archived":
                    // Only recycle-bin rows carry an archive date. If either row is another kind,
                    // result stays 0 and the pair is ordered by Name.
                    RecycleBinItemViewModel left = x as RecycleBinItemViewModel;
                    RecycleBinItemViewModel right = y as RecycleBinItemViewModel;
                    if (left == null || right == null) break;
                    result = compareDates(left.Archived, right.Archived);
                    break;
                case "CreatedAt":
                    result = compareDates(x.Created, y.Created);
                    break;
                case "CreatedBy":
                    result = compareStrings(x.CreatedBy, y.CreatedBy);
                    break;
                case "LastModified":
                    result = compareDates(x.LastModified, y.LastModified);
                    break;
                case "Deadline":
                    // The deadline is converted with AsLocalDateTime so it can go through the same
                    // minute-truncating comparison as the other dates.
                    result = compareDates(
                        x.Deadline.AsLocalDateTime(), y.Deadline.AsLocalDateTime());
                    break;
                case "Languages":
                    result = compareStrings(x.Languages, y.Languages);
                    break;
                case "LastAccessed":
                    result = compareDates(x.LastAccessed, y.LastAccessed);
                    break;
                case "Location":
                    result = compareStrings(x.Location, y.Location);
                    break;
                case "MetaClient":
                    result = compareStrings(x.MetaClient, y.MetaClient);
                    break;
                case "MetaDomain":
                    result = compareStrings(x.MetaDomain, y.MetaDomain);
                    break;
                case "MetaProject":
                    result = compareStrings(x.MetaProject, y.MetaProject);
                    break;
                case "MetaSubject":
                    result = compareStrings(x.MetaSubject, y.MetaSubject);
                    break;
                case "Name":
                    result = compareStrings(x.Name, y.Name);
                    break;
                case "PhysicalSize":
                    // As with Archived, physical size exists only on recycle-bin rows. A mixed
                    // pair skips this comparison.
                    RecycleBinItemViewModel left2 = x as RecycleBinItemViewModel;
                    RecycleBinItemViewModel right2 = y as RecycleBinItemViewModel;
                    if (left2 == null || right2 == null) break;
                    result = compareDoubles(left2.PhysicalSize, right2.PhysicalSize);
                    break;
                case "Progress":
                    // Progress compares derived keys rather than the raw percentages; see
                    // normalizeThenCompareProgressTrios.
                    result = normalizeThenCompareProgressTrios(
                        x.ProgressTranslator, x.ProgressReviewer1, x.ProgressReviewer2,
                        y.ProgressTranslator, y.ProgressReviewer1, y.ProgressReviewer2);
                    break;
                case "ProgressReviewer1":
                    result = compareDoubles(x.ProgressReviewer1, y.ProgressReviewer1);
                    break;
                case "ProgressReviewer2":
                    result = compareDoubles(x.ProgressReviewer2, y.ProgressReviewer2);
                    break;
                case "ProgressTranslator":
                    result = compareDoubles(x.ProgressTranslator, y.ProgressTranslator);
                    break;
                case "Size":
                    // Sorts on SortableSize, not on any displayed size text.
                    result = compareIntegers(x.SortableSize, y.SortableSize);
                    break;
                case "WorkflowStatus":
                    result = compareWorkflowStatus(x, y);
                    break;
                case "Type":
                    result = compareProjectTypes(x, y);
                    break;
                }
                // Every column, including an unknown key, breaks ties by Name. compareStrings
                // applies the sort direction here too, so descending sorts also reverse the tie
                // order.
                if (result == 0) result = compareStrings(x.Name, y.Name);
                return result;
            }
            catch (Exception) { return 0; }
        }

        /// <summary>
        /// In ascending order, false sorts before true. Descending flips the sign.
        /// </summary>
        private int compareBooleans(bool valueX, bool valueY)
        {
            if (valueX == valueY) return 0;
            int step = ((valueX) && (!valueY)) ? 1 : -1;
            return (SortDirection.Equals(ListSortDirection.Ascending)) ? step : -1 * step;
        }

        /// <summary>
        /// Both values are rebuilt with seconds and all smaller units dropped, keeping their Kind.
        /// For example, 10:15:59 and 10:15:02 on the same day compare equal, so the Name tie-break
        /// decides. DateTime.Compare looks at ticks only and ignores Kind.
        /// </summary>
        private int compareDates(DateTime valueX, DateTime valueY)
        {
            valueX = new DateTime(
                valueX.Year, valueX.Month, valueX.Day, valueX.Hour, valueX.Minute, 0, valueX.Kind);
            valueY = new DateTime(
                valueY.Year, valueY.Month, valueY.Day, valueY.Hour, valueY.Minute, 0, valueY.Kind);
            return (SortDirection.Equals(ListSortDirection.Ascending))
                ? -1 * DateTime.Compare(valueX, valueY)
                : DateTime.Compare(valueX, valueY);
        }

        private int compareDoubles(double valueX, double valueY)
        {
            return (SortDirection.Equals(ListSortDirection.Ascending))
                ? valueX.CompareTo(valueY)
                : -1 * valueX.CompareTo(valueY);
        }

        private int compareIntegers(int valueX, int valueY)
        {
            return (SortDirection.Equals(ListSortDirection.Ascending))
                ? valueX.CompareTo(valueY)
                : -1 * valueX.CompareTo(valueY);
        }

        /// <summary>
        /// The three values are weighed from last to first: the third decides, then the second on a
        /// tie, then the first. Full equality is checked up front, so the nested branches only
        /// choose between 1 and -1.
        /// </summary>
        private int compareProgressTrios(
            double valueX0, double valueX1, double valueX2,
            double valueY0, double valueY1, double valueY2)
        {
            if ((valueX0 == valueY0) && (valueX1 == valueY1) && (valueX2 == valueY2)) return 0;
            int step = 0;
            if (valueX2 == valueY2)
            {
                step = (valueX1 == valueY1)
                    ? ((valueX0 > valueY0) ? 1 : -1)
                    : ((valueX1 > valueY1) ? 1 : -1);
            }
            else step = (valueX2 > valueY2) ? 1 : -1;
            return (SortDirection.Equals(ListSortDirection.Ascending))
                ? step
                : -1 * step;
        }

        /// <summary>
        /// Sorts by the rank from getProjectTypeIndex. The numbers only set an order; they are not
        /// compared to anything else.
        /// </summary>
        private int compareProjectTypes(ProjectItemViewModel x, ProjectItemViewModel y)
        {
            int indexX = getProjectTypeIndex(x);
            int indexY = getProjectTypeIndex(y);
            if (indexX == indexY) return 0;
            int step = (indexX > indexY) ? 1 : -1;
            return (SortDirection.Equals(ListSortDirection.Ascending))
                ? step
                : -1 * step;
        }

        private int compareStrings(string valueX, string valueY)
        {
            return (SortDirection.Equals(ListSortDirection.Ascending))
                ? string.Compare(valueX, valueY)
                : -1 * string.Compare(valueX, valueY);
        }

        /// <summary>
        /// The sort key is the workflow rank multiplied by the sum of the three progress values.
        /// For example, rank 3 with progress 40, 0 and 0 gives 120, and rank 5 with 100, 10 and 0
        /// gives 550, so the first row is lower. Size replaces the key only when both products are
        /// zero. If just one is zero, that row is simply lower.
        /// </summary>
        private int compareWorkflowStatus(ProjectItemViewModel x, ProjectItemViewModel y)
        {
            double workflowStatusX = getWorkflowStatusIndex(x) *
                (x.ProgressTranslator + x.ProgressReviewer1 + x.ProgressReviewer2);
            double workflowStatusY = getWorkflowStatusIndex(y) *
                (y.ProgressTranslator + y.ProgressReviewer1 + y.ProgressReviewer2);
            if ((workflowStatusX == 0) && (workflowStatusY == 0))
            {
                workflowStatusX = x.SortableSize;
                workflowStatusY = y.SortableSize;
            }
            if (workflowStatusX == workflowStatusY) return 0;
            int step = (workflowStatusX > workflowStatusY) ? 1 : -1;
            return (SortDirection.Equals(ListSortDirection.Ascending))
                ? step
                : -1 * step;
        }

        /// <summary>
        /// Rows with remote info rank 8 to 12. A connected row ranks 10 if template based,
        /// otherwise 8. An unconnected row ranks 11 if template based, otherwise 12. Rows without
        /// remote info are checked in a fixed order: local copy 2, core type TemplateBased 3, core
        /// type Local 6, source connection 5, then 4 or 1 by TemplateBased. The first match wins.
        /// If reading any of these members throws, the catch in Compare returns 0.
        /// </summary>
        private int getProjectTypeIndex(ProjectItemViewModel projectItemViewModel)
        {
            if (projectItemViewModel.Model.RemoteProjectInfo != null)
            {
                if (projectItemViewModel.Model.RemoteProjectInfo.IsContentConnected ||
                    projectItemViewModel.Model.RemoteProjectInfo.IsCGConnected)
                {
                    if (projectItemViewModel.Model.TemplateBased) return 10;
                }
                if (projectItemViewModel.Model.RemoteProjectInfo.IsContentConnected ||
                    projectItemViewModel.Model.RemoteProjectInfo.IsCGConnected)
                {
                    return 8;
                }
                return (projectItemViewModel.Model.TemplateBased) ? 11 : 12;
            }
            if (projectItemViewModel.Model.LocalCopyInfo != null) return 2;
            if (projectItemViewModel.Model.CoreInfo.Type == RentaZo.TranslationEnvironment.ProjectType.TemplateBased) return 3;
            if (projectItemViewModel.Model.CoreInfo.Type == RentaZo.TranslationEnvironment.ProjectType.Local) return 6;
            if (projectItemViewModel.Model.SourceConnectionInfo != null) return 5;
            return (projectItemViewModel.Model.TemplateBased) ? 4 : 1;
        }

        /// <summary>
        /// The first matching condition wins, so the order of the tests is part of the ranking. A
        /// wrapped-up remote project ranks 12. Second reviewer at 100 ranks 11. Any second-reviewer
        /// progress ranks 8 to 10, depending on whether the first reviewer and translator also have
        /// progress. Then first reviewer at 100 ranks 7, first reviewer with translator 5, first
        /// reviewer alone 6, translator at 100 ranks 4, translator partial 3, translator at 0 ranks
        /// 2. Anything else, such as a negative value, ranks 1.
        /// </summary>
        private int getWorkflowStatusIndex(ProjectItemViewModel x)
        {
            return (x.Model.RemoteProjectInfo != null && x.Model.RemoteProjectInfo.IsWrappedUp)
                ? 12
                : (x.ProgressReviewer2 == 100)
                    ? 11
                    : ((x.ProgressReviewer2 > 0) &&
                        (x.ProgressReviewer1 > 0) &&
                        (x.ProgressTranslator > 0))
                            ? 8
                            : ((x.ProgressReviewer2 > 0) &&
                                (x.ProgressReviewer1 > 0))
                                ? 9
                                : (x.ProgressReviewer2 > 0)
                                    ? 10
                                    : (x.ProgressReviewer1 == 100)
                                        ? 7
                                        : ((x.ProgressReviewer1 > 0) &&
                                            (x.ProgressTranslator > 0))
                                            ? 5
                                            : (x.ProgressReviewer1 > 0)
                                                ? 6
                                                : (x.ProgressTranslator == 100)
                                                    ? 4
                                                    : (x.ProgressTranslator > 0)
                                                        ? 3
                                                        : (x.ProgressTranslator == 0)
                                                            ? 2
                                                            : 1;
        }

        /// <summary>
        /// The first value is passed through unchanged, then the smaller of the first two, then the
        /// smallest of all three. compareProgressTrios weighs the last value first, so the overall
        /// minimum leads, then the minimum of the first two, then the first value. For example,
        /// (80, 50, 0) gives (80, 50, 0) and (100, 20, 10) gives (100, 20, 10). The minimum 0 is
        /// below 10, so the first row sorts first when ascending.
        /// </summary>
        private int normalizeThenCompareProgressTrios(
            double valueX0, double valueX1, double valueX2,
            double valueY0, double valueY1, double valueY2)
        {
            double minX01 = Math.Min(valueX0, valueX1);
            double minX012 = Math.Min(minX01, valueX2);
            double minY01 = Math.Min(valueY0, valueY1);
            double minY012 = Math.Min(minY01, valueY2);
            return compareProgressTrios(
                valueX0, minX01, minX012, valueY0, minY01, minY012);
        }
    }
}
