/*
 * Option bag for importing a translation document, holding the chosen action (import as new,
 * reimport or update), the match rules for reimport and update, and the update options. The
 * reimport match can be set only through the constructor. Clone is shallow, so the copy shares the
 * referenced objects.
 */
using System;

using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk; // DocumentMatchForUpdate/ForReimport are 148's (Sdk)

namespace RentaZo.Project.Legacy
{
    public class TranslationDocImportOptions : ICloneable
    {
        public enum ImportActions
        {
            ImportAsNew,
            Reimport,
            Update
        }

        public ImportActions ImportAction { get; set; }
        public DocumentMatchForUpdate MatchForUpdate { get; set; }
        public DocumentMatchForReimport MatchForReimport { get; private set; }
        public DocUpdateOptionsBase DocUpdateOptions { get; set; }

        public TranslationDocImportOptions(DocumentMatchForReimport matchForReimport = null)
        {
            this.MatchForReimport = matchForReimport;
        }

        public object Clone()
        {
            return (TranslationDocImportOptions)this.MemberwiseClone();
        }
    }
}
