using System.Drawing;

namespace RentaZo.DeepLV2MT.Settings
{
    /// <summary>A row of the options form's glossary grid: whether it is used, its name, languages, id and delete icon.</summary>
    public class DisplayGlossaryData
    {
        public bool Use { get; set; }
        public string Name { get; set; }
        public string Source { get; set; }
        public string Target { get; set; }
        public string Id { get; set; }
        public Image Delete { get; set; }
    }
}
