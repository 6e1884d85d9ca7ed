/*
 * Writes the segment pairs of the selected translation memories and corpora, one after another,
 * into a single file as retraining input. DoJob creates the file, wraps it in a write buffer and
 * calls collectFromTMs and then collectFromCorpora. Subclasses supply the TM metadata, the segment
 * iterators and the corpus documents. Each pair is flipped when needed so that it follows the
 * muse's language direction. Cancellation is checked before each resource, document and segment,
 * and a cancelled run stops early and leaves a partial file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Bridarix.Utils.Serialization;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;

namespace RentaZo.Muse.Common.Retrain
{
	public abstract class PackRetrainMuseDataJob : JobBase
	{
		protected string targetPath;
		protected readonly MuseInfo museInfo;

		private readonly RetrainParams retrainParams;

		protected abstract TMRetrainData getTM(Guid tmGuid);
		protected abstract ISegmentIteratorProvider getSegmentIteratorForTM(Guid tmGuid);
		protected abstract ISegmentIteratorProvider getSegmentIteratorForReferenceDocument(RefDocRetrainData refDoc, bool onlyConfirmedLinks);
		protected abstract IEnumerable<RefDocRetrainData> getAlignmentAndBilingualDocuments(Guid corpusGuid);

		protected PackRetrainMuseDataJob(string filePath, MuseInfo museInfo, RetrainParams retrainParams)
			: base(null)
		{
			this.targetPath = filePath;
			this.retrainParams = retrainParams;
			this.museInfo = museInfo;
		}

		public override void DoJob()
		{
			// Global progress counts one step per selected TM and one per selected corpus, plus
			// the final packing step, e.g. 3 TMs and 2 corpora give a maximum of 6.
			JobInfo.MaxGlobalProgress = retrainParams.SelectedCorpora.Length + retrainParams.SelectedTMs.Length + 1;

			// FileMode.Create overwrites any existing file at the path.
			using (var targetFile = new FileStream(targetPath, FileMode.Create, FileAccess.Write))
			{
				ByteBufferWithStream buf = new ByteBufferWithStream(targetFile, ByteBufferWithStream.Mode.Write);
				collectFromTMs(buf);
				// A cancel during the TM phase returns before the final progress step. A cancel
				// during the corpus phase falls through to that step.
				if (JobInfo.IsCancelled)
				{
					return;
				}

				collectFromCorpora(buf);
			}

			// This step runs after every TM and corpus step has been counted, so it takes
			// global progress to the maximum.
			JobInfo.CurrentGlobalProgress++;
		}

		/// <summary>
		/// With reverse set, target and source trade places in the saved pair. CurrentProgress is
		/// advanced per pair only when stepProgress is true.
		/// </summary>
		private void saveSegmentPairs(ISegmentIteratorProvider iterator, bool reverse, ByteBufferWithStream buf, bool stepProgress)
		{
			foreach (var segPairData in iterator)
			{
				if (jobInfo.IsCancelled)
				{
					return;
				}

				SegmentPair sp = new SegmentPair(reverse ? segPairData.Target : segPairData.Source, reverse ? segPairData.Source : segPairData.Target);
				sp.CompactSave(buf);

				if (stepProgress)
				{
					jobInfo.CurrentProgress++;
				}
			}
		}

		private void collectFromTMs(ByteBufferWithStream buf)
		{
			foreach (ResourceRef tm in retrainParams.SelectedTMs)
			{
				if (jobInfo.IsCancelled)
				{
					return;
				}

				collectFromTM(tm.Guid, buf);
				JobInfo.CurrentGlobalProgress++;
			}
		}

		private void collectFromTM(Guid tmGuid, ByteBufferWithStream buf)
		{
			ISegmentIteratorProvider iterator = getSegmentIteratorForTM(tmGuid);
			// Local progress restarts for each TM, with one unit per segment.
			JobInfo.MaxProgress = iterator.Count;
			JobInfo.CurrentProgress = 0;

			TMRetrainData tmData = getTM(tmGuid);
			// Flips the pairs whenever the TM's source language is not similar to the muse's
			// source. For a muse en→de, a TM de→en is reversed.
			bool reverse = !Languages.Language.Similar(tmData.LangCodePair.SourceLangCode, museInfo.LangCodePair.SourceLangCode);
			JobInfo.LogInfoLocalized(ExceptionMessageSources.Service, "Muse.Train.TMProcessed", tmData.Name, iterator.Count);

			saveSegmentPairs(iterator, reverse, buf, true);
		}

		private void collectFromCorpora(ByteBufferWithStream buf)
		{
			foreach (ResourceRef corpus in retrainParams.SelectedCorpora)
			{
				if (jobInfo.IsCancelled)
				{
					return;
				}

				List<RefDocRetrainData> refDocList = getAlignmentAndBilingualDocuments(corpus.Guid).ToList();
				// Each document advances CurrentProgress twice, once inside collectFromCorpusDoc
				// and once here, so 3 documents give a maximum of 6.
				jobInfo.MaxProgress = refDocList.Count * 2;
				jobInfo.CurrentProgress = 0;

				foreach (RefDocRetrainData doc in refDocList)
				{
					if (jobInfo.IsCancelled)
					{
						return;
					}

					collectFromCorpusDoc(doc, buf);

					jobInfo.CurrentProgress++;
				}

				jobInfo.CurrentGlobalProgress++;
			}
		}

		private void collectFromCorpusDoc(RefDocRetrainData refDoc, ByteBufferWithStream buf)
		{
			// The pairs are flipped only when the document's pair is the exact swap of the muse's,
			// using plain string equality. For a muse en→de, a document de→en is reversed, and
			// de→fr is left as it is.
			bool reverse = refDoc.LangCodePair.SourceLangCode == museInfo.LangCodePair.TargetLangCode
					&& refDoc.LangCodePair.TargetLangCode == museInfo.LangCodePair.SourceLangCode;

			ISegmentIteratorProvider segModelList = getSegmentIteratorForReferenceDocument(refDoc, retrainParams.OnlyConfirmedLinks);
			
			jobInfo.LogInfoLocalized(ExceptionMessageSources.Service, "Muse.Train.LiveDocs", refDoc.ParentCorpusName, refDoc.Name, segModelList.Count);

			// Corpus progress counts documents, so segments do not step it here.
			saveSegmentPairs(segModelList, reverse, buf, false);

			jobInfo.CurrentProgress++;
		}
	}
}
