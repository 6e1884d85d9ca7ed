using System.IO;
using System.Windows.Forms;
using RentaZo.Languages;
using RentaZo.Termbase.CellBased.Import.Csv.RentaZo;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.GUI.Import
{
    /// <summary>
    /// Written from its callers (TBImporter, ExcelImporter, 120's handoff termbase import; no part holds it):
    /// the CSV importer of the termbase import, which asks for its settings in TBImportSettingsForm.
    /// </summary>
    public class CSVImporter : TermbaseCsvImporter
    {
        private readonly TBGlobalInfo info;

        public CSVImporter(string file, TBGlobalInfo info)
            : base(file, new TBInfo(info))
        {
            this.info = info;
        }

        public CSVImporter(Stream inputStream, TBGlobalInfo info)
            : base(inputStream, new TBInfo(info))
        {
            this.info = info;
        }

        /// <summary>
        /// Shows the import settings; false (the user cancelled) means no import.
        /// </summary>
        public override bool Init()
        {
            using (TBImportSettingsForm settingsForm = new TBImportSettingsForm())
            {
                settingsForm.Init(this, info, LanguageData.Languages);
                if (settingsForm.ShowDialog() != DialogResult.OK)
                    return false;

                configuration = settingsForm.Configurations;
                return true;
            }
        }
    }
}
