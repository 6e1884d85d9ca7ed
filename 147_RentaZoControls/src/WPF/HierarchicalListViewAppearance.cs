/*
 * Serializable bag of public fields for a list view's saved appearance: per-column settings,
 * display and sort options stored as bytes, several on/off flags, and a column order list.
 */
using System.Collections.Generic;

namespace RentaZo.Controls.WPF
{
    [System.Serializable]
    public class HierarchicalListViewAppearance
    {
        public List<HierarchicalListViewColumnSettings> ColumnSettings;
        public byte DisplayMode;
        public bool ShowFullPath;
        public bool ShowStructure;
        public bool ShowPackages;
        public bool ShowDetails;
        public bool GroupDocumentsInAllLangView;
        public string SortPropertyName;
        public byte  SortDirection;
        public List<string> ColumnOrder;
    }
}
