/*
 * Holds fixed sample data: an unset text property, three Roman-numeral strings, seven name/value
 * settings, and a mixed list of those settings plus one label string.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RentaZo.Controls.FindReplace
{
    public class FakeWM
    {
        public string FakeText { get; set; }

        public ObservableCollection<string> FakeItems { get; set; } = new ObservableCollection<string>() { "I", "II", "III" };

        public List<Setting> FakeSettings { get; set; }
            = Enumerable.Range(1, 7).Select(number => new Setting() { Name = $"Setting{number}", Value = $"Value{number}" }).ToList();

        public List<object> PanelStuff
        {
            // Builds a new list on every read, so changes to the returned list are not kept; with
            // defaults it holds eight items, the settings then the label.
            get
            {
                var fuzzyResult = new List<object>();
                fuzzyResult.AddRange(FakeSettings);
                fuzzyResult.Add("My label text");
                return fuzzyResult;
            }
        }
    }

    public class Setting
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
