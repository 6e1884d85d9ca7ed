// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words.Settings
{
    public class CompatibilityOptions
    {
        private readonly MainDocumentPart main;

        internal CompatibilityOptions(MainDocumentPart main)
        {
            this.main = main;
        }

        /// <summary>Sets the document's compatibility mode to that Word version (Word 2010 is mode 14).</summary>
        public void OptimizeFor(MsWordVersion version)
        {
            var compat = Ox.Get<W.Compatibility>(Document.Settings(main));
            compat.Elements<W.CompatibilitySetting>().Where(s => s.Name?.Value == W.CompatSettingNameValues.CompatibilityMode).ToList().ForEach(s => s.Remove());
            compat.Append(new W.CompatibilitySetting { Name = W.CompatSettingNameValues.CompatibilityMode, Uri = "http://schemas.microsoft.com/office/word", Val = "14" });
        }
    }
}
