/*
 * Retrains a muse that is stored locally. The nested packing job writes the muse's translation
 * memories and reference documents into a temporary file, the muse is trained on that file, and
 * the muse's stored properties are then updated with the retrain parameters. The packing job reads
 * segments from local TMs through LocalTMIteratorProviderForMuse and from alignment and bilingual
 * documents of local corpora through LocalRefDocIteratorForMuse. Progress has two global steps,
 * and a cancellation after either step returns before the properties are updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx.Heavy;

using RentaZo.Controls.Job;
using RentaZo.Muse.Common;
using RentaZo.Muse.Common.Retrain;
using RentaZo.Muse.GUI.Retrain;
using RentaZo.Muse.Lifecycle;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using AlignmentLinkType = RentaZo.ReferenceDocuments.Common.AlignmentLinkType;

using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;




namespace RentaZo.Muse.GUI
{
    namespace Retrain
    {
        internal class LocalRetrainMuseJob : RetrainMuseJob
        {

            public LocalRetrainMuseJob(MuseInfo museInfo, RetrainParams myParams)
                : base(museInfo, myParams)
            {
            }

            public override void DoJob()
            {

                // The two global steps are packing the data and training on it.
                JobInfo.MaxGlobalProgress = 2;


                string tempFileName = "";
                // The temporary file lives only inside this using block, so packing and training
                // must both run in it, while the properties update runs after it.
                using (TempPathHelper.GetTempFileForScope(out tempFileName))
                {
                    LocalPackRetrainMuseDataJob dataPackerJob = new LocalPackRetrainMuseDataJob(tempFileName, this.museInfo, this.retrainParams);
                    // Runs the packing job under this job and blocks until it ends, so the
                    // temporary file is fully written before train reads it.
                    ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, dataPackerJob, true, false, true);
                    JobInfo.CurrentGlobalProgress++;

                    // Returning here after a cancelled packing skips both training on a partial
                    // file and the properties update.
                    if (JobInfo.IsCancelled)
                    {
                        return;
                    }

                    // Training is given the packed file and the guid of the muse being retrained.
                    train(tempFileName, this.museInfo.Guid);

                    // A cancelled training returns before the update, so the stored properties
                    // keep their earlier retrain parameters.
                    if (JobInfo.IsCancelled)
                    {
                        return;
                    }

                }


                //create update info

                MuseUpdateInfo updateInfo = new MuseUpdateInfo(museInfo.Name, museInfo.Description
                    , museInfo.ClientID, museInfo.ProjectID, museInfo.DefaultDomain, museInfo.DefaultSubject, retrainParams);


                // The update info copies the name, description, IDs and defaults unchanged from
                // museInfo and only adds retrainParams, so the net change is the recorded retrain
                // parameters.
                MuseManager.Instance.UpdateProperties(museInfo.Guid, updateInfo);
            }
        }

        public class LocalPackRetrainMuseDataJob : PackRetrainMuseDataJob
        {

            /// <summary>
            /// The local corpus list is read once, when the job object is created, so corpora
            /// registered after that are not found by getAlignmentAndBilingualDocuments.
            /// </summary>
            private readonly List<CorpusInfo> localCorpusList = CorpusFunctions.GetLocalList();


            public LocalPackRetrainMuseDataJob(string filePath, MuseInfo museInfo, RetrainParams retrainParams)
                : base(filePath, museInfo, retrainParams)
            {
            }

            protected override TMRetrainData getTM(System.Guid tmGuid)
            {
                // The TM entry carries only its guid, name and language pair; its segments are
                // read separately through getSegmentIteratorForTM.
                TMGlobalInfo tmInfo = TMFunctions.Registry.GetInfo(tmGuid, true);
                return new TMRetrainData(tmGuid, tmInfo.Name, tmInfo.LangCodePair);
            }

            protected override RentaZo.CoreStructures.ISegmentIteratorProvider getSegmentIteratorForTM(System.Guid tmGuid)
            {
                // The muse's source language is passed so the provider can tell whether this TM
                // runs in the opposite direction.
                return new LocalTMIteratorProviderForMuse(tmGuid, this.museInfo.LangCodePair.SourceLangCode);
            }

            protected override RentaZo.CoreStructures.ISegmentIteratorProvider getSegmentIteratorForReferenceDocument(RefDocRetrainData refDoc, bool onlyConfirmedLinks)
            {
                // onlyConfirmedLinks only filters alignment documents; bilingual documents always
                // yield all of their rows.
                return new LocalRefDocIteratorForMuse(refDoc.ParentCorpusGuid, refDoc.DocumentGuid, onlyConfirmedLinks);
            }


            protected override IEnumerable<RefDocRetrainData> getAlignmentAndBilingualDocuments(System.Guid corpusGuid)
            {

                // A corpus missing from the list gives null here, and the job then stops with an
                // error.
                CorpusInfo currentCorpusInfo = localCorpusList.Find(x => x.Guid == corpusGuid);
                if (currentCorpusInfo == null)
                {
                    throw new System.InvalidOperationException("Cannot find corpus with the specified guid.");
                }

                CorpusProxy cp = CorpusFunctions.GetCorpus(currentCorpusInfo);
                // Only alignment and bilingual documents are kept; other document types in the
                // corpus are skipped. Each entry carries the corpus guid, so
                // LocalRefDocIteratorForMuse can find the corpus again later.
                return cp.ListDocuments()
                    .Where(c => c.DocType == RefDocType.Alignment || c.DocType == RefDocType.Bilingual)
                    .Select(c => new RefDocRetrainData(c.ID, c.Name, new LangCodePair(c.SourceLangCode, c.TargetLangCode), corpusGuid, currentCorpusInfo.Name));
            }
        }

        /// <summary>
        /// Reads every row of one reference document into memory when it is constructed;
        /// enumeration and Count both work on that array, so later changes to the document are not
        /// seen.
        /// </summary>
        public class LocalRefDocIteratorForMuse : RentaZo.CoreStructures.ISegmentIteratorProvider
        {

            CorpusInfo corpusInfo;
            RefDocInfo refDocInfo;


            DocumentRow[] documentRows;
            public LocalRefDocIteratorForMuse(Guid corpusGuid, Guid refDocGuid, bool onlyConfirmedLinks)
            {
                corpusInfo = ProjectCorpusManager.Instance.ProjectCorpusList.GetCorpus(corpusGuid);
                List<CorpusInfo> localCorpusList = CorpusFunctions.GetLocalList();
                corpusInfo = localCorpusList.FirstOrDefault(c => c.Guid == corpusGuid);
                // The corpus is looked up in the local corpus list, and a guid missing from that
                // list throws here.
                if (corpusInfo == null)
                {
                    throw new System.InvalidOperationException("Cannot find corpus with the specified guid.");
                }

                CorpusProxy corpus = CorpusFunctions.GetCorpus(corpusInfo);

                refDocInfo = corpus.ListDocuments().Find(di => di.ID == refDocGuid);
                if (refDocInfo == null)
                {
                    throw new System.InvalidOperationException("Cannot find document with the specified guid in the corpus.");
                }


                // The storage service is disposed as soon as the rows are read, which is why the
                // rows are kept as an array rather than read lazily.
                using (IDocumentStorageService storageService = corpus.GetDocumentStorageService(refDocInfo))
                {
                    // Filtering applies only to alignment documents with onlyConfirmedLinks set;
                    // every other case keeps all rows.
                    if (refDocInfo.DocType == RefDocType.Alignment && onlyConfirmedLinks)
                    {
                        this.documentRows = storageService.RetrieveDocument().Where(isConfirmedLink).ToArray();
                    }
                    else
                    {
                        this.documentRows = storageService.RetrieveDocument();
                    }
                }
            }

            /// <summary>
            /// A row counts as confirmed only if it has a tag and that tag is LinkedFull; rows with
            /// no tag or any other link type are dropped.
            /// </summary>
            private bool isConfirmedLink(DocumentRow row)
            {
                AlignmentDocumentRow alignmentrow = new AlignmentDocumentRow(row);

                var tag = alignmentrow.RowTag;
                if (tag == null)
                {
                    return false;
                }

                return tag.Type == AlignmentLinkType.LinkedFull;
            }


            public IEnumerator<RentaZo.CoreStructures.SegmentPairData> GetEnumerator()
            {
                // Each call creates a fresh iterator over the same array, so the rows can be
                // enumerated more than once.
                return new ReferenceDocSourceSegmentIterator(this.documentRows);
            }


            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public int Count
            {
                get
                {
                    // Counts the rows that were kept: with 10 alignment rows of which 7 are
                    // LinkedFull and onlyConfirmedLinks set, Count is 7.
                    return this.documentRows.Length;
                }
            }
        }

        class LocalTMIteratorProviderForMuse : RentaZo.CoreStructures.ISegmentIteratorProvider
        {
            private readonly TranslationMemory.Common.TMEngineType tmType;
            private readonly string tmName;
            private readonly Guid tmGuid;
            private readonly string tmDirectory;
            private readonly TMEngineWrapper.TranslationMemory localTM;
            private readonly bool isreverse;

            public LocalTMIteratorProviderForMuse(Guid tmGuid, string museSourceLanguage)
            {
                this.tmGuid = tmGuid;
                var resParams = TMFunctions.GetTMParams(this.tmGuid);
                this.tmType = resParams.Item1.TMEngineType;
                this.tmName = resParams.Item1.Name;
                this.localTM = resParams.Item2;
                this.tmDirectory = resParams.Item1.Directory;
                // isreverse is true when the TM's source language is not similar to the muse's
                // source, for example a TM from English to German used for a muse whose source is
                // German; the enumerator is then told to read the TM reversed.
                this.isreverse = !Languages.Language.Similar(
                    resParams.Item1.LangCodePair.SourceLangCode,
                    museSourceLanguage);
            }


            public IEnumerator<RentaZo.CoreStructures.SegmentPairData> GetEnumerator()
            {
                return new TranslationMemory.TMSegmentEnumerator(this.tmType, this.tmGuid, this.tmName, this.localTM, this.isreverse);
            }


            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public int Count
            {
                get
                {
                    // Uses the info of the TM object returned by GetTMParams when there is one,
                    // and otherwise looks the TM up by guid and directory; the lookup runs again
                    // on every read of Count.
                    var localInfo = (this.localTM?.Info ?? TMFunctions.GetTMInfo(this.tmGuid, this.tmDirectory));
                    return localInfo.EntryNumber;
                }
            }
        }
    }
}
