/*
 * Adapts one TranslationDocument to the pre-translation base type. The source language code is
 * fixed at construction, while the target language, id and accessor are read from the document on
 * each access. Machine translation queries go to the document's MT handler, which is cast to
 * IMTManagerCommon on every call.
 */
using RentaZo.Common;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.MT.Common;
using System;
using System.Linq;

namespace RentaZo.Project
{
    class LocalPreTranslateDocumentData : PreTranslateDocumentDataBase
    {
        private TranslationDocument document;

        /// <summary>
        /// The document is stored without a null check, so a null argument fails only when a member
        /// reads it.
        /// </summary>
        public LocalPreTranslateDocumentData(TranslationDocument document, string sourceLanguageCode)
        {
            this.document = document;

            SourceLanguageCode = sourceLanguageCode;
        }

        public override string TargetLanguageCode
        {
            get { return document.TargetLangCode; }
        }

        public override Guid DocumentId
        {
            get { return document.DocumentGuid; }
        }

        public override IDocumentAccessor DocumentAccessor
        {
            get { return document.Accessor; }
        }

        public override bool IsLangSupportedByMT(LanguagePair lp)
        {
            // The explicit cast throws InvalidCastException if the handler does not implement
            // IMTManagerCommon.
            return ((IMTManagerCommon)document.MTHandler).IsLangPairSupported(lp);
        }

        public override string GetPreTranslationPluginName(string lookupPluginId)
        {
            // The pair joins the constructor's source code with the document's current target
            // code.
            return
                ((IMTManagerCommon)document.MTHandler).GetPreTranslationPluginName(
                    new LanguagePair(SourceLanguageCode, TargetLanguageCode), lookupPluginId);
        }

        public MachineTranslatableHit[] Lookup(MTLookupOptions lookupOptions, out Exception[] exceptions)
        {
            // Per-lookup failures are returned through the out array.
            return ((IMTManagerCommon)document.MTHandler).Lookup(lookupOptions, out exceptions);
        }

        public TranslationDocument GetDocument()
        {
            return document;
        }
    }
}
