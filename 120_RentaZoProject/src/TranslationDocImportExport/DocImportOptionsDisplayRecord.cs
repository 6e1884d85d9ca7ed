/*
 * Passes its task host, config repository and reimport selection id straight to the
 * language-supporting base record, which does the work.
 */
using RentaZo.DocConverterConfiguration;
using RentaZo.Project.Logic;

namespace RentaZo.Project.TranslationDocImportExport
{
    public class DocImportOptionsDisplayRecord : ImportOptionsDisplayRecordWithLanguageSupport
    {
        public DocImportOptionsDisplayRecord(ImportTaskHost itask, ImportConfigRepository configrepo, int selectedIdFromReimport)
            : base(itask, configrepo, selectedIdFromReimport)
        { }

        /// <summary>
        /// This override and HasError below only return the base value, so warning and error state
        /// match the base class.
        /// </summary>
        public override bool HasWarning
        {
            get
            {
                return base.HasWarning;
            }
        }

        public override bool HasError
        {
            get
            {
                return base.HasError;
            }
        }
    }
}
