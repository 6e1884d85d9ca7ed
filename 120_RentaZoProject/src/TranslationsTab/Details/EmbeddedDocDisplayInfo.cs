/*
 * Name and icon displayed for one embedded document or image in the details strip.
 */
using System.Windows.Media;

namespace RentaZo.Project.TranslationsTab.Details
{
    internal class EmbeddedDocDisplayInfo
    {
        public string Name { get; set; }
        public ImageSource Icon { get; set; }
    }
}
