/*
 * Builds an alignment reference document from two documents already in a corpus. LinkDocuments
 * copies the rows of each side into new translation rows, runs the initial alignment with the
 * chosen options, adds the result to the same corpus and then saves the options. The constructor
 * only stores its arguments, and all the work happens in LinkDocuments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.DocConverterConfiguration;
using RentaZo.Common.Job;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.ReferenceDocuments.Alignment;
using RentaZo.CoreStructures;

namespace RentaZo.ReferenceDocuments.GUI
{
	public class CorpusDocumentLinker
	{

		public CorpusDocumentLinker(Form ownerForm,
			CorpusInfo corpusInfo,
			RefDocInfo sourceDocInfo, RefDocInfo targetDocInfo, 
			bool structuralAlignment, AlignmentOptions alignOptions)
		{
			this.ownerForm = ownerForm;
			this.corpusInfo = corpusInfo;
			this.sourceDocInfo = sourceDocInfo;
			this.targetDocInfo = targetDocInfo;
			this.structuralAlignment = structuralAlignment;
			this.alignOptions = alignOptions;
		}

		public void LinkDocuments()
		{
			RefDocInfo info = new RefDocInfo();
			info.DocType = RefDocType.Alignment;
			info.MyCorpusInfo = corpusInfo;
			// Sources "a" and "b" give the name "a-b".
			info.Name = sourceDocInfo.Name + "-" + targetDocInfo.Name;

			// Each language comes from a document's SourceLangCode, so the target document's own
			// language becomes the new target side.
			info.SourceLangCode = sourceDocInfo.SourceLangCode;
			info.TargetLangCode = targetDocInfo.SourceLangCode;
			List<string> keyWords = new List<string>();
			keyWords.AddRange(sourceDocInfo.KeyWords);
			keyWords.AddRange(targetDocInfo.KeyWords);
			info.KeyWords = keyWords;

			info.OriginalExtension = ".Linked document";
			
			var sourceSideStorage = CorpusFunctions.GetCorpus(corpusInfo).GetDocumentStorageService(sourceDocInfo);
			// Each copied row gets a fresh Guid and empty metadata, and a null segment becomes
			// Segment.Empty, so the aligner never sees a null.
			List<TranslationRowImpl> sourceRows = new List<TranslationRowImpl>(
				from DocumentRow r in sourceSideStorage.RetrieveDocument()
				select new TranslationRowImpl(
					r.SourceSegment ?? Segment.Empty,
					r.TargetSegment ?? Segment.Empty,
					new RowMeta(Guid.NewGuid(), null, null, FormattedString.Empty, FormattedString.Empty, 0, 0),
                    new RowDecorationImpl()
				));
			var targetSideStorage = CorpusFunctions.GetCorpus(corpusInfo).GetDocumentStorageService(targetDocInfo);
			List<TranslationRowImpl> targetRows = new List<TranslationRowImpl>(
				from DocumentRow r in targetSideStorage.RetrieveDocument()
				select new TranslationRowImpl(
					r.SourceSegment ?? Segment.Empty,
					r.TargetSegment ?? Segment.Empty,
					new RowMeta(Guid.NewGuid(), null, null, FormattedString.Empty, FormattedString.Empty, 0, 0),
                    new RowDecorationImpl()
				));
			AlignmentDocumentCore doc = new AlignmentDocumentCore(info, sourceRows, targetRows, this.structuralAlignment);
			doc.DoInitialAlignment(new JobInfo(String.Empty), alignOptions, structuralAlignment, false, (Dictionary<Guid, List<int>>)null, (TagDefinition)null);

			IDocumentAdder docAdder = CorpusFunctions.GetCorpus(corpusInfo).GetDocumentAdder();
			
			// Finish is called after the single add.
			docAdder.AddDocument(doc);
			docAdder.Finish();

			// The options are saved only after the document has been added, so they are not saved
			// if an earlier step throws.
			alignOptions.Save();
		}

		private Form ownerForm;
		private CorpusInfo corpusInfo;
		private RefDocInfo sourceDocInfo;
		private RefDocInfo targetDocInfo;
		private bool structuralAlignment;
		private AlignmentOptions alignOptions;
	}
}
