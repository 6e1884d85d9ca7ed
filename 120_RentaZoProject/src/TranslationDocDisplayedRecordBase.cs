/*
 * Base for one grid row that wraps one or more DocumentInfo entries (several when a record groups
 * documents) plus an optional SourceConnectionInfo. Each property is one column value. Name,
 * Version, Status and the file part of ImportPath come from the first document, SegmentNumber sums
 * across documents, and the percentages average across documents. The percentages are computed on
 * each read under the current ProgressCalculationMode. A subclass must call Initialize before any
 * property is read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.Controls.Application.UserSettings;
using ImageProvider = RentaZo.Controls.ImageProviderProxy;

namespace RentaZo.Project
{
    public abstract class TranslationDocDisplayedRecordBase
    {
        protected TranslationDocDisplayedRecordBase() { }

        protected void Initialize(DocumentInfo[] documentInfos, SourceConnectionInfo sourceConnectionInfo)
        {
            this.documentInfos = documentInfos;
            this.sourceConnectionInfo = sourceConnectionInfo;
        }

        /// <summary>
        /// Maps only NotStarted, Confirmed and Proofread to images; any other status of the first
        /// document throws InvalidOperationException.
        /// </summary>
        public virtual Image Status
        {
            get
            {
                if (documentInfos[0].SegmentStatistics.TranslationStatus == TranslationDocumentStatusProvider.NotStarted)
                {
                    return ImageProvider.GetImage(ImageName.NoTranslationProgress);
                }
                else if (documentInfos[0].SegmentStatistics.TranslationStatus == TranslationDocumentStatusProvider.Confirmed)
                {
                    return ImageProvider.GetImage(ImageName.CommittedTranslationProgress);
                }
                else if (documentInfos[0].SegmentStatistics.TranslationStatus == TranslationDocumentStatusProvider.Proofread)
                {
                    return ImageProvider.GetImage(ImageName.ReadWithChanges);
                }
                else
                {
                    throw new InvalidOperationException("Forgotten document status: " + documentInfos[0].SegmentStatistics.TranslationStatus.ToString());
                }
            }
        }

        public virtual string Name
        {
            get
            {
                return documentInfos[0].Name;
            }
        }

        public virtual string Version
        {
            get
            {
                // A major version of -1 marks an unversioned document; otherwise major 2 and minor
                // 5 format as "2.5".
                if (documentInfos[0].MajorVersion == -1)
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("DocumentVersion.NoVersion");
                }
                return string.Format("{0}.{1}", documentInfos[0].MajorVersion, documentInfos[0].MinorVersion);
            }
        }

        public virtual int SegmentNumber
        {
            get
            {
                // Adds SegmentsAll across all documents: 120 and 80 give 200.
                int segmentNumber = 0;
                foreach (DocumentInfo di in documentInfos)
                {
                    segmentNumber += di.SegmentStatistics.SegmentsAll;
                }
                return segmentNumber;
            }
        }
        /// <summary>
        /// Returns both figures as "confirmed% / proofread%", but the first figure counts Completed
        /// items, while ConfirmedPercent counts Confirmed ones.
        /// </summary>
        public virtual string StatusPercent
        {
            get
            {
                double confirmedPercent = 0;
                double proofreadPercent = 0;
                foreach (DocumentInfo di in documentInfos)
                {
                    // A document with segments but zero words or zero characters sets both sums to
                    // -1, and the check below then skips all later documents, so any such document
                    // yields "n/a". A document with no segments at all is not caught here and, if
                    // nothing is locked, adds 100.
                    if (di.SegmentStatistics.WordsAll == 0 || di.SegmentStatistics.CharsAll == 0)
                    {
                        if (di.SegmentStatistics.SegmentsAll != 0)
                        {
                            confirmedPercent = -1;
                            proofreadPercent = -1;
                            continue;
                        }
                    }

                    if (confirmedPercent != -1)
                    {
                        if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.BaseOnSegments)
                        {
                            // Locked items are left out of the denominator: 50 segments with 10
                            // locked and 20 completed give 100 * 20 / 40 = 50.
                            int segmentAllNum = di.SegmentStatistics.SegmentsAll - di.SegmentStatistics.SegmentsLocked;
                            confirmedPercent += segmentAllNum == 0 ? 100 : (100.0 * di.SegmentStatistics.SegmentsCompleted / segmentAllNum);
                            proofreadPercent += segmentAllNum == 0 ? 100 : (100.0 * di.SegmentStatistics.SegmentsProofread / segmentAllNum);
                        }
                        else if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.BasedOnWords)
                        {
                            int wordCountAll = di.SegmentStatistics.WordsAll - di.SegmentStatistics.WordsLocked;
                            confirmedPercent += wordCountAll == 0 ? 100 : (100.0 * di.SegmentStatistics.WordsCompleted / wordCountAll);
                            proofreadPercent += wordCountAll == 0 ? 100 : (100.0 * di.SegmentStatistics.WordsProofread / wordCountAll);
                        }
                        else
                        {
                            int charCountAll = di.SegmentStatistics.CharsAll - di.SegmentStatistics.CharsLocked;
                            confirmedPercent += charCountAll == 0 ? 100 : (100.0 * di.SegmentStatistics.CharsCompleted / charCountAll);
                            proofreadPercent += charCountAll == 0 ? 100 : (100.0 * di.SegmentStatistics.CharsProofread / charCountAll);
                        }
                    }
                }

                // The average is over every document, including ones skipped above: 50 and 100
                // give 75.
                double currentConfirmedPercent = confirmedPercent < 0 ? -1 : confirmedPercent / documentInfos.Length;
                double currentProofreadPercent = proofreadPercent < 0 ? -1 : proofreadPercent / documentInfos.Length;

                if (currentConfirmedPercent == -1 || currentProofreadPercent == -1)
                {
                    return "n/a";
                }
                else
                {
                    // The int cast truncates, so 66.9 shows as 66.
                    return string.Format("{0}% / {1}%", (int)currentConfirmedPercent, (int)currentProofreadPercent);
                }
            }
        }

        /// <summary>
        /// Follows the same rules as StatusPercent using Confirmed counts, but returns the
        /// unrounded average, or -1 where StatusPercent would show "n/a".
        /// </summary>
        public virtual double ConfirmedPercent
        {
            get
            {
                double confirmedPercent = 0;

                foreach (DocumentInfo di in documentInfos)
                {
                    if (di.SegmentStatistics.WordsAll == 0 || di.SegmentStatistics.CharsAll == 0)
                    {
                        if (di.SegmentStatistics.SegmentsAll != 0)
                        {
                            confirmedPercent = -1;
                            continue;
                        }
                    }

                    if (confirmedPercent != -1)
                    {
                        if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.BaseOnSegments)
                        {
                            int segmentAllNum = di.SegmentStatistics.SegmentsAll - di.SegmentStatistics.SegmentsLocked;
                            confirmedPercent += segmentAllNum == 0 ? 100 : (100.0 * di.SegmentStatistics.SegmentsConfirmed / segmentAllNum);
                        }
                        else if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.BasedOnWords)
                        {
                            int wordCountAll = di.SegmentStatistics.WordsAll - di.SegmentStatistics.WordsLocked;
                            confirmedPercent += wordCountAll == 0 ? 100 : (100.0 * di.SegmentStatistics.WordsConfirmed / wordCountAll);
                        }
                        else
                        {
                            int charCountAll = di.SegmentStatistics.CharsAll - di.SegmentStatistics.CharsLocked;
                            confirmedPercent += charCountAll == 0 ? 100 : (100.0 * di.SegmentStatistics.CharsConfirmed / charCountAll);
                        }
                    }
                }

                if (confirmedPercent < 0)
                {
                    return -1;
                }
                else
                {
                    return confirmedPercent / documentInfos.Length;
                }
            }
        }

        /// <summary>
        /// Mirrors ConfirmedPercent with Proofread counts and the same -1 rule.
        /// </summary>
        public virtual double ProofreadPercent
        {
            get
            {
                double proofreadPercent = 0;

                foreach (DocumentInfo di in documentInfos)
                {
                    if (di.SegmentStatistics.WordsAll == 0 || di.SegmentStatistics.CharsAll == 0)
                    {
                        if (di.SegmentStatistics.SegmentsAll != 0)
                        {
                            proofreadPercent = -1;
                            continue;
                        }
                    }

                    if (proofreadPercent != -1)
                    {

                        if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.BaseOnSegments)
                        {
                            int segmentAllNum = di.SegmentStatistics.SegmentsAll - di.SegmentStatistics.SegmentsLocked;
                            proofreadPercent += segmentAllNum == 0 ? 100 : (100.0 * di.SegmentStatistics.SegmentsProofread / segmentAllNum);
                        }
                        else if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.BasedOnWords)
                        {
                            int wordCountAll = di.SegmentStatistics.WordsAll - di.SegmentStatistics.WordsLocked;
                            proofreadPercent += wordCountAll == 0 ? 100 : (100.0 * di.SegmentStatistics.WordsProofread / wordCountAll);
                        }
                        else
                        {
                            int charCountAll = di.SegmentStatistics.CharsAll - di.SegmentStatistics.CharsLocked;
                            proofreadPercent += charCountAll == 0 ? 100 : (100.0 * di.SegmentStatistics.CharsProofread / charCountAll);
                        }
                    }
                }

                if (proofreadPercent < 0)
                {
                    return -1;
                }
                else
                {
                    return proofreadPercent / documentInfos.Length;
                }
            }
        }

        public virtual string ImportPath
        {
            get
            {
                // With a connection the path reads "prefix:name:path"; without one it is just the
                // first document's source path.
                if (sourceConnectionInfo != null)
                {
                    return string.Format("{0}:{1}:{2}", sourceConnectionInfo.ConnectorPrefix,
                        sourceConnectionInfo.Name, documentInfos[0].SourceFilePath);
                }
                else
                {
                    return documentInfos[0].SourceFilePath;
                }
            }
        }

        public virtual string TargetLanguages
        {
            get
            {
                List<string> targetLanguages = new List<string>();
                foreach (DocumentInfo di in documentInfos)
                {
                    // Display names follow documentInfos order and are joined with ", ".
                    targetLanguages.Add(new Bridarix.Utils.Language(di.TargetLangCode).DisplayName); 
                }
                return string.Join(", ", targetLanguages.ToArray());
            }
        }
        /// <summary>
        /// Defaults for an ungrouped row; subclasses may override them.
        /// </summary>
        public virtual bool IsGroup
        {
            get { return false; }
        }
        public virtual bool IsChild
        {
            get { return false; }
        }

        /// <summary>
        /// Must hold at least one element, since several properties read documentInfos[0] and the
        /// percentages divide by its Length.
        /// </summary>
        private DocumentInfo[] documentInfos;
        private SourceConnectionInfo sourceConnectionInfo;
    }
}
