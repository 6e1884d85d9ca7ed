namespace RentaZo.CommonControls.RegexAssistant.Models
{
    public class RegexCheatSheetUIItem
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public bool IsSeparator { get; set; }

        public string DisplayName => Value + "\t\t\t" + Name;

        public RegexCheatSheetUIItem(string value, string name, bool isSeparator = false)
        {
            Value = value;
            Name = name;
            IsSeparator = isSeparator;
        }
    }
}
