/*
 * Gathers segment pairs from the selected translation memories and corpora into one temporary
 * file, then trains the chosen Muse on that file. DoJob writes every pair through a single
 * ByteBufferWithStream with CompactSave, turning each pair so that its first segment is in the
 * Muse's source language. Global progress has two halves: the first ends when the file is written
 * and the second covers the training call. CurrentProgress rises once per selected TM and once per
 * bilingual or alignment document. A cancel check runs between TMs and between pairs, and it
 * returns from DoJob before any training starts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.Controls.Job;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using System.IO;
using System.Runtime.InteropServices;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.GUI;
using RentaZo.TranslationMemory.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.GUI.CorpusManager;
using RentaZo.ReferenceDocuments.GUI;
using RentaZo.ReferenceDocuments;
using RentaZo.Muse.Lifecycle;
using RentaZo.Muse.Common;
using SegmentPair = RentaZo.Muse.Common.Retrain.SegmentPair;
using AlignmentLink = RentaZo.ReferenceDocuments.Common.AlignmentLink;
using AlignmentLinkType = RentaZo.ReferenceDocuments.Common.AlignmentLinkType;
using RentaZo.ApplicationFramework;
using RentaZo.TMEngineWrapper;
using Bridarix.Utils.Serialization;
using Bridarix.Utils;

namespace RentaZo.Muse.GUI.Legacy
{
    class RetrainMuseJob : SimpleClientJobBase
    {
        private RetrainParams retrainParams;
        /// <summary>
        /// Set once in the constructor and never null; its Guid picks the Muse to train and its
        /// LangCodePair decides whether each pair is reversed.
        /// </summary>
        private readonly MuseInfo museInfo;

        /// <summary>
        /// Only museInfo is checked for null; myParams is stored as given and read throughout
        /// DoJob.
        /// </summary>
        public RetrainMuseJob(MuseInfo museInfo, RetrainParams myParams)
        {
            if (museInfo == null) throw new ArgumentNullException("museInfo");
            this.museInfo = museInfo;
            this.retrainParams = myParams;
            this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("Muse.Train.Title");
            //halves of the training process
            this.JobInfo.MaxGlobalProgress = 2;
            this.JobInfo.HasNonGradualGlobalProgress = true;
        }

        public override void DoJob()
        {
            string myTempDir;
            // myTempDir receives a file path, which is used both as the FileStream target and as
            // the training input, so training stays inside this scope.
            using (TempPathHelper.GetTempFileForScope(out myTempDir))
            {
                // The stream's using block closes before Train reads the path, so the file is
                // complete when training starts.
                using (FileStream fs = new FileStream(myTempDir, FileMode.Create, FileAccess.Write))
                {
                    ByteBufferWithStream bbws = new ByteBufferWithStream(fs, ByteBufferWithStream.Mode.Write);
                    //TMs and alignments to X steps, where X is the number of resources the user checked + number of Tms which user checked
                    this.JobInfo.MaxProgress = retrainParams.selectedCorpora.Count + retrainParams.selectedTMs.Count;
                    this.JobInfo.CurrentProgress = 0;
                    // Takes one snapshot of every registered TM info; the lookups below index it
                    // by GUID and resource type.
                    TMGlobalInfoCollection tmresources = new TMGlobalInfoCollection(System.Linq.Enumerable.ToArray(TMFunctions.Registry.GetAllInfos()));

                    //first, let's deal with the TMs
                    foreach (ResourceRef actualTmresource in this.retrainParams.selectedTMs)
                    {
                        if (jobInfo.IsCancelled) //interrupting job if user wants to
                            return;
                        // The local TM is tried first and the remote one second. If neither
                        // matches, the TM is skipped, but progress still advances at the increment
                        // below.
                        var currentTm = tmresources[actualTmresource.Guid, ResourceType.LocalTM];
                        if (currentTm == null)
                            currentTm = tmresources[actualTmresource.Guid, ResourceType.RemoteTM];
                        if (currentTm != null) {
                            // Reversed when the TM source language is not similar to the Muse
                            // source language. For example, a TM of en→de and a Muse of de→en give
                            // true, so each pair is written target first.
                            bool reversed = !RentaZo.Languages.Language.Similar(currentTm.LanguagePair.Source.LangCode, museInfo.LangCodePair.SourceLangCode); //determinig direction!
                            var tm = TMFunctions.GetTM(currentTm.Guid);
                            using (TMIterator tmiterator = new TMIterator( //iterating on whole TM caseInsensitively
                               currentTm.TMEngineType, currentTm.Guid, currentTm.Name, tm, true,
                               LifecycleManagedResourceTag.None, 10,
                               QueryWindowSortDimension.Default,
                               QueryWindowSortOrder.Default, null, 0))
                            {
                                this.JobInfo.LogInfoLocalized(ExceptionMessageSources.Request, "Muse.Train.TMProcessed", new object[] { currentTm.Name, tmiterator.Count });
                                tmiterator.MoveFirst();
                                while (!tmiterator.IsEof())
                                {
                                    if (jobInfo.IsCancelled) //interrupting job if user wants to
                                        return;
                                    // Swaps the two sides when reversed, so the written pair
                                    // always has the Muse source language first.
                                    SegmentPair sp = new SegmentPair((reversed ? tmiterator.GetCurrent().TargetSegment : tmiterator.GetCurrent().SourceSegment), (reversed ? tmiterator.GetCurrent().SourceSegment : tmiterator.GetCurrent().TargetSegment));
                                    sp.CompactSave(bbws);
                                    tmiterator.MoveNext();
                                }
                            }
                        }
                        this.JobInfo.CurrentProgress++;
                    }

                    //now corpora!
                    List<CorpusInfo> myliveDocs = ClientCorpusManager.Instance.GetLocalList(null);
                    foreach (ResourceRef selectedCorpus in this.retrainParams.selectedCorpora) {
                        CorpusInfo currentCorpus = myliveDocs.Find(x => x.Guid == selectedCorpus.Guid); //can't be null, if it were, we couldn't check it in the resource tree
                        CorpusProxy myCorpus = ClientCorpusManager.Instance.GetCorpus(currentCorpus);
                        List<RefDocInfo> mydocs = myCorpus.ListDocuments();
                        foreach (RefDocInfo myinfo in mydocs) {
                            // Only alignment and bilingual documents are read and counted toward
                            // progress; other document types are passed over without a step, so
                            // the default branch below cannot be reached.
                            if (myinfo.DocType == RefDocType.Alignment || myinfo.DocType == RefDocType.Bilingual) {
                                switch (myinfo.DocType) {
                                    case RefDocType.Bilingual: {
                                            //just get the doc and iterate throug it adding sentence pairs
                                            using (IDocumentStorageService storageService = myCorpus.GetDocumentStorageService(myinfo)) {
                                                DocumentRow[] array = storageService.RetrieveDocument();
                                                foreach (DocumentRow documentRow in array) {
                                                    if (jobInfo.IsCancelled) //interrupting job if user wants to
                                                        return;
                                                    // Rows that lack either side are skipped.
                                                    if (documentRow.SourceSegment != null && documentRow.TargetSegment != null) {
                                                        SegmentPair sp;
                                                        // Sides are swapped only when the document's
                                                        // languages are the exact inverse of the Muse pair;
                                                        // any other combination is written as stored.
                                                        if (myinfo.SourceLangCode == museInfo.LangCodePair.TargetLangCode && myinfo.TargetLangCode == museInfo.LangCodePair.SourceLangCode) {
                                                            sp = new SegmentPair(documentRow.TargetSegment, documentRow.SourceSegment);
                                                        }
                                                        else {
                                                            sp = new SegmentPair(documentRow.SourceSegment, documentRow.TargetSegment);
                                                        }
                                                        sp.CompactSave(bbws);
                                                    }
                                                }
                                                // The logged count is the number of rows in the
                                                // document, including rows skipped above.
                                                this.JobInfo.LogInfoLocalized(ExceptionMessageSources.Request, "Muse.Train.LiveDocs", new object[] { selectedCorpus.Name, myinfo.Name, array.Length });
                                            }
                                        }
                                        break;
                                    case RefDocType.Alignment: {
                                            //complicated...
                                            var isReadOnly = currentCorpus.ReadOnly; AlignmentDocument sdoc = null;
                                            try {
                                                currentCorpus.ReadOnly = true;
                                                myinfo.MyCorpusInfo = currentCorpus;
                                                // The document is opened through the main window
                                                // manager, with the corpus marked read-only while it
                                                // opens.
                                                CorpusDocumentOpenParam openParam = new CorpusDocumentOpenParam(myinfo, ClientCorpusManager.Instance.GetCorpus(currentCorpus).GetDocumentStorageService(myinfo), false);
                                                sdoc = (AlignmentDocument)MainWindowManager.Instance.OnOpenDocument(openParam);
                                            } finally {
                                                // Runs even when opening throws, so the corpus never
                                                // keeps the temporary read-only flag.
                                                currentCorpus.ReadOnly = isReadOnly;
                                            }
                                            // A document that fails to open is skipped, which also
                                            // skips its progress increment.
                                            if (sdoc == null)
                                                continue;
                                            bool needReversing = false;
                                            if (sdoc.DocInfo.SourceLangCode == museInfo.LangCodePair.TargetLangCode && sdoc.DocInfo.TargetLangCode == museInfo.LangCodePair.SourceLangCode) {
                                                needReversing = true;
                                            }
                                            foreach (AlignmentLink item in sdoc.Links) {
                                                if (jobInfo.IsCancelled) //interrupting job if user wants to
                                                    return;
                                                // An index of -1 means that side of the link has no
                                                // segment, so no pair can be formed.
                                                if (item.SourceIndex != -1 && item.TargetIndex != -1) {
                                                    // When onlyConfirmedLinks is set, only links of type
                                                    // Confirmed are written; otherwise every link with
                                                    // both sides is written.
                                                    if (!retrainParams.onlyConfirmedLinks || item.Type == AlignmentLinkType.Confirmed) {
                                                        SegmentPair sp;
                                                        if (needReversing) {
                                                            sp = new SegmentPair(sdoc.Target[item.TargetIndex].Segment, sdoc.Source[item.SourceIndex].Segment);
                                                        }
                                                        else {
                                                            sp = new SegmentPair(sdoc.Source[item.SourceIndex].Segment, sdoc.Target[item.TargetIndex].Segment);
                                                        }
                                                        sp.CompactSave(bbws);
                                                    }
                                                }
                                            }
                                            // Logs the total link count, not the number of pairs
                                            // actually written.
                                            this.JobInfo.LogInfoLocalized(ExceptionMessageSources.Request, "Muse.Train.LiveDocs", new object[] { selectedCorpus.Name, myinfo.Name, sdoc.Links.Count });
                                        }
                                        break;
                                    default:
                                        throw new NotSupportedException();
                                }
                                this.JobInfo.CurrentProgress++;
                            }
                        }
                    }
                }
                // Marks the end of the first half; the data file is now closed and ready to train
                // on.
                JobInfo.CurrentGlobalProgress++; //file prepared for training
                JobInfo.LogInfoLocalized(ExceptionMessageSources.Request, "Muse.Train.Training");

                // A linear map from precision to the Dice comparator percentage; for example,
                // precision 5 gives 5*3+8 = 23.
                int diceTrainingPercent = (retrainParams.precision * 3) + 8;

                // The Muse is looked up by GUID, and the training session is disposed once
                // training and the statistics log finish.
                using (Muse.TrainingSession trainingSession = RentaZo.Muse.Lifecycle.MuseManager.Instance.GetMuse(this.museInfo.Guid).GetTrainingSession()) {
                    var options = new TrainingOptions();
                    options.diffFreq = 3;
                    options.freqWordVolCutPercent = 15;
                    options.keyWordVolCutPercent = 85;
                    options.segPairProcessingLimit = -1;
                    options.filterCutFrequencyRatio = 3;
                    options.comparator = ComparatorFactory.CreateDice(diceTrainingPercent);
                    options.expressionCutFreq = retrainParams.minSupportLevel;
                    // Integer arithmetic truncates, so minSupportLevel 5 gives 35/10 = 3 and
                    // minSupportLevel 1 gives 0.
                    options.minimumSupportForCorrelation = (retrainParams.minSupportLevel * 7) / 10;
                    options.createDumpFiles = false;
                    trainingSession.Train(options, myTempDir, JobInfo);
                    JobInfo.LogInfo(trainingSession.GetStatisticsString());
                }
            }
        }
    }
}
