using RentaZo.CommonControls.RegexAssistant;
using RentaZo.CommonControls.RegexAssistant.Models;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.CommonControls.RegexAssistant.Models
{
    public class RegexLibraryUIItem
    {
        private readonly double LabelMargin = 8;
        private Dictionary<string, double> measuredLabels;

        public string NameKey { get; set; }
        public string Name { get; set; }
        public string FindValue { get; set; }
        public string ReplaceValue { get; set; }
        public string Description { get; set; }

        public List<RegexLibraryUIILabelItem> ShownLabels { get; private set; }
        public List<RegexLibraryItemLabel> Labels { get; set; }

        public bool IsBuiltIn { get; set; }
        public bool IsCustomRegex { get; set; }
        public bool IsLastInserted { get; set; }
        public bool IsPlaceholder { get; set; }
        public bool IsSeparator { get; set; }
        public bool IsLabelsPlaceholder { get; set; }

        public void AddLabels(List<RegexLibraryItemLabel> labels, bool sortLabels = true)
        {
            if(labels == null)
            {
                labels = new List<RegexLibraryItemLabel>();
            }            
            
            labels = labels.Select(x => x.Value).Distinct().Select(x => new RegexLibraryItemLabel() { Value = x }).ToList();

            ShownLabels = new List<RegexLibraryUIILabelItem>();
            Labels = new List<RegexLibraryItemLabel>();
            measuredLabels = MeasureLabels(labels);
            if(sortLabels)
                Labels.AddRange(labels.OrderBy(x => x.Value));
            else
                Labels.AddRange(labels);
            FilterLabels(Labels);
        }

        public void SelectLabels(string findString)
        {
            FilterLabels(Labels, findString);
        }

        public void ShowAllLabels()
        {
            FilterLabels(Labels);
        }

        private void FilterLabels(List<RegexLibraryItemLabel> list, string searchText = "", double maxWidth = 185)
        {
            double currentWidth = 0;
            int count = 0;
            bool endLoop = false;
            var newShownLabels = new List<RegexLibraryUIILabelItem>();

            var searchedLabels = new List<RegexLibraryItemLabel>();
            var restLabels = new List<RegexLibraryItemLabel>();

            var lastFoundIndex = -1;
            var sortedLabels = new List<RegexLibraryItemLabel>();
            foreach (var item in list)
            {
                if (item.Value.ToUpper().Contains(searchText))
                {
                    searchedLabels.Add(item);
                }
                else
                {
                    restLabels.Add(item);
                }
            }
            sortedLabels.AddRange(searchedLabels);
            sortedLabels.AddRange(restLabels);
            lastFoundIndex = searchedLabels.Count;
            if (searchText == string.Empty)
            {
                lastFoundIndex = 0;
            }

            for (int i = 0; i < sortedLabels.Count; i++)
            {
                var label = sortedLabels[i];
                bool isSelected = i < lastFoundIndex;
                double labelWidth = measuredLabels[label.Value];
                if (endLoop)
                {
                    newShownLabels.Add(new RegexLibraryUIILabelItem() { LabelValue = label.Value, HasBackground = true, IsShown = false, IsSelected = isSelected });
                    continue;
                }
                currentWidth += labelWidth;
                if (maxWidth - currentWidth > 20)
                {
                    newShownLabels.Add(new RegexLibraryUIILabelItem() { LabelValue = label.Value, HasBackground = true, IsShown = true, IsSelected = isSelected });
                }
                else
                {
                    newShownLabels.Add(new RegexLibraryUIILabelItem() { LabelValue = "+" + (list.Count - count).ToString(), HasBackground = false, IsShown = true});
                    endLoop = true;
                }
                count++;
            }

            ShownLabels.Clear(); ShownLabels.AddRange(newShownLabels);
        }

        public void MeasureAllLabels(double maxWidth, string searchText)
        {
            if(measuredLabels == null)
            {
                measuredLabels = MeasureLabels(Labels);
            }
            if(searchText == null)
            {
                searchText = string.Empty;
            }
            FilterLabels(Labels, searchText, maxWidth);
        }
        private Dictionary<string, double> MeasureLabels(List<RegexLibraryItemLabel> labels)
        {
            List<System.Tuple<string, double>> tupleList = new List<System.Tuple<string, double>>();
            foreach (var label in labels)
            {
                tupleList.Add(new System.Tuple<string, double>(label.Value, new HighlightSupportedTextBlock().MeasureString(label.Value).Width + LabelMargin));
            }

            var sortedTupleList = tupleList.OrderBy(x => x.Item1).ToList();
            return sortedTupleList.ToDictionary(x => x.Item1, x=> x.Item2);
        }
    }

    public class RegexLibraryUIILabelItem
    {
        public string LabelValue { get; set; }
        public bool HasBackground { get; set; }
        public bool IsSelected { get; set; }
        public bool IsShown { get; set; }
    }
}
