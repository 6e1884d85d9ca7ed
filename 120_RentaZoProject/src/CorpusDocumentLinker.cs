/*
 * Builds an alignment document from two monolingual documents of the same local corpus, aligns
 * them and adds the result to that corpus. Execute wraps the private constructor and
 * linkDocuments. linkDocuments opens both documents through the application's window manager and
 * copies their segments into a new alignment document. It then runs the alignment with the given
 * options, stores the result through the corpus's document adder and closes the three documents. A
 * corpus that is not local is rejected with an exception.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using RentaZo.Alignment;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;

namespace RentaZo.Project
{
    public class CorpusDocumentLinker
    {
        private Form ownerForm;
        private CorpusInfo corpusInfo;
        private RefDocInfo sourceDocInfo;
        private RefDocInfo targetDocInfo;
        private bool structuralAlignment;
        private AlignmentOptions alignOptions;

        /// <summary>
        /// Returns true whenever linkDocuments returns; any failure surfaces as an exception rather
        /// than as false.
        /// </summary>
        public static bool Execute(Form ownerForm, CorpusInfo corpusInfo, RefDocInfo sourceDocInfo, RefDocInfo targetDocInfo, bool structuralAlignment, AlignmentOptions alignOptions)
        {
            CorpusDocumentLinker linker = new CorpusDocumentLinker(ownerForm, corpusInfo, sourceDocInfo, targetDocInfo, structuralAlignment, alignOptions);
            linker.linkDocuments();

            return true;
        }

        private CorpusDocumentLinker(Form ownerForm, CorpusInfo corpusInfo, RefDocInfo sourceDocInfo, RefDocInfo targetDocInfo, bool structuralAlignment, AlignmentOptions alignOptions)
        {
            this.ownerForm = ownerForm;
            this.corpusInfo = corpusInfo;
            this.sourceDocInfo = sourceDocInfo;
            this.targetDocInfo = targetDocInfo;
            this.structuralAlignment = structuralAlignment;
            this.alignOptions = alignOptions;
        }

        public void linkDocuments()
        {
            // Only a local corpus is handled; any other corpus reaches the throw in the else
            // branch before any document is opened.
            if (corpusInfo.IsLocal())
            {
                #region Create AlignmentDocument header
                RefDocInfo linkedDocument = new RefDocInfo();
                linkedDocument.DocType = RefDocType.Alignment;
                linkedDocument.MyCorpusInfo = this.corpusInfo;
                // The name joins both document names with a hyphen, e.g. "Manual" and "Handbuch"
                // give "Manual-Handbuch".
                linkedDocument.Name = String.Format("{0}-{1}", sourceDocInfo.Name, targetDocInfo.Name);
                linkedDocument.SourceLangCode = sourceDocInfo.SourceLangCode;
                // Both inputs are monolingual, so the target document's own source language
                // becomes the alignment's target language.
                linkedDocument.TargetLangCode = targetDocInfo.SourceLangCode;

                // Keywords of both documents are concatenated in order; a keyword present in both
                // documents appears twice.
                List<string> keywords = new List<string>();
                keywords.AddRange(sourceDocInfo.KeyWords);
                keywords.AddRange(targetDocInfo.KeyWords);
                linkedDocument.KeyWords = keywords;
                linkedDocument.OriginalExtension = ".Linked document";
                #endregion

                // The new alignment document is keyed by the header's ID string; the header itself
                // is attached to it only after both inputs are open.
                AlignmentDocument alignmentDocument = (AlignmentDocument)RentaZoApp.Instance.WindowManager.OnNewDocument(typeof(AlignmentDocument), linkedDocument.ID.ToString());
                MonoLingDocument sourceDocument = (MonoLingDocument)RentaZoApp.Instance.WindowManager.OnOpenDocument(new RentaZo.ReferenceDocuments.Common.CorpusDocumentOpenParam(sourceDocInfo, ClientCorpusManager.Instance.GetCorpus(corpusInfo).GetDocumentStorageService(sourceDocInfo)));
                MonoLingDocument targetDocument = (MonoLingDocument)RentaZoApp.Instance.WindowManager.OnOpenDocument(new RentaZo.ReferenceDocuments.Common.CorpusDocumentOpenParam(targetDocInfo, ClientCorpusManager.Instance.GetCorpus(corpusInfo).GetDocumentStorageService(targetDocInfo)));

                alignmentDocument.DocInfo = linkedDocument;

                alignmentDocument.Source = new SegmentCollection();
                // Each row contributes its SourceSegment, so both segment lists keep the row order
                // of their monolingual documents.
                foreach (ReferenceDocuments.MonoLingRowData row in sourceDocument.Data)
                    alignmentDocument.Source.Add(row.SourceSegment);

                alignmentDocument.Target = new SegmentCollection();
                foreach (ReferenceDocuments.MonoLingRowData row in targetDocument.Data)
                    alignmentDocument.Target.Add(row.SourceSegment);

                // Links start empty; the alignment run in ImportFinished is what fills them.
                alignmentDocument.Links = new AlignmentLinkCollection();

                alignOptions.Save();
                int numberOfAlignedUnits;
                // ImportFinished performs the alignment, structural or not according to the flag,
                // using the options saved just before.
                alignmentDocument.ImportFinished(null, true, structuralAlignment, alignOptions, out numberOfAlignedUnits);

                RentaZo.ReferenceDocuments.CorpusManager.CorpusProxy.IDocumentAdder documentAdder = ClientCorpusManager.Instance.GetCorpus(corpusInfo).GetDocumentAdder();
                // The document is added before Finish is called on the same adder, and nothing is
                // closed until both calls have returned.
                documentAdder.AddDocument(alignmentDocument);
                documentAdder.Finish();

                // The source and target documents opened above are closed as well, so none of the
                // three documents opened here stays open.
                alignmentDocument.OnCloseDocument();
                sourceDocument.OnCloseDocument();
                targetDocument.OnCloseDocument();
            }
            else
            {
                throw new Exception("Linking documents in remote corpuses is not implemented yet.");
            }
        }
    }
}
