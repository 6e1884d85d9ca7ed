/*
 * Builds the initial concordance sort settings for the three-column layout or the other layout. It
 * starts from SortInfo.Default and overrides column, first/last, meta field and direction with
 * values from the user's LookupSettings.
 */
using SortInfo = RentaZo.CoreStructures.ConcordanceSettings.SortInfo;
using ColumnField = RentaZo.CoreStructures.ConcordanceSettings.ColumnField;
using FirstLastField = RentaZo.CoreStructures.ConcordanceSettings.FirstLastField;
using MetaField = RentaZo.CoreStructures.ConcordanceSettings.MetaField;
using LookupSettings = RentaZo.Controls.Application.UserSettings.LookupSettings;

namespace RentaZo.Project.ConcordanceUI
{
    internal static class ConcordanceSettingsExtensions {
        public static SortInfo InitSortInfoFromUserAppData(bool is3Column) {
            SortInfo sortInfo = SortInfo.Default(is3Column);
            LookupSettings instance = LookupSettings.Instance;
            // Every value is read from the Conc3C or the ConcST group, chosen by is3Column.
            int conc3CSortColumn = is3Column ? instance.Conc3CSortColumn : instance.ConcSTSortColumn;
            // A stored column of -1 keeps all the defaults. Otherwise the other three values are
            // applied together, with the stored integers cast straight to their enum types.
            if (conc3CSortColumn != -1) {
                sortInfo.Column = (ColumnField)conc3CSortColumn;
                sortInfo.FirstLast = (FirstLastField)(is3Column ? instance.Conc3CSortFirstLast : instance.ConcSTSortFirstLast);
                sortInfo.Meta = (MetaField)(is3Column ? instance.Conc3CSortMeta : instance.ConcSTSortMeta);
                sortInfo.Ascending = (is3Column ? instance.Conc3CSortAscending : instance.ConcSTSortAscending);
            }
            return sortInfo;
        }
    }
}
