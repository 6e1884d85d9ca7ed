using System.Collections.Generic;
using System.Text.RegularExpressions;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.Translation;

namespace RentaZo.Project
{
    /// <summary>
    /// A class whose instances create a job which guides the process of finding abbreviations in their context
    /// </summary>
    public abstract class FindAbbreviationsJobBase<TGuiContext>: JobBaseWithExecutionContext<TGuiContext> where TGuiContext : IGuiContext
    {
        protected IScopeManager ScopeManager;
        protected string SourceLangCode;
        /// <summary>
        /// Each element holds the text of one paragraph, rebuilt from consecutive scope items.
        /// </summary>
        protected List<CoreStructures.Segment> AllParagraphs = new List<CoreStructures.Segment>();

        protected List<string> ListNames;
        protected List<Regex> SegRules;
        protected string[][] ExistingLists;

        protected List<string> NewAbbreviations;
        protected bool IsView;

        /// <summary>
        /// Constructor of the instances t job which guides the process of finding abbreviations in their context
        /// </summary>
        protected FindAbbreviationsJobBase()
		{
			// The job description comes from a localized resource.
			JobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.FindAbbreviations");
		}
                
        /// <summary>
        /// Method which is responsible for proper work with found abbreviations
        /// </summary>
        public override void DoJob()
        {
            // The overall progress maximum is the number of documents in scope, while
            // CurrentProgress counts every item.
            JobInfo.MaxGlobalProgress = ScopeManager.NumberOfDocuments;
            SegmentBuilder segBuilder = new SegmentBuilder();
            // This start value is larger than any smaller FirstStructuralTagLabel, so the first
            // item never closes an empty paragraph.
            int currentLabel = 10000000;
            foreach (IScopeItem item in ScopeManager)
            {
                // In view mode items only advance progress: no text is collected, and the finder
                // runs over an empty paragraph list.
                if (IsView)
                {
                    JobInfo.CurrentProgress++;
                }
                else
                {
                    //Now we try to add the segment value to the paragraph which is currently being built depending on the starting of the segment which is processed
                    if (currentLabel < item.Meta.FirstStructuralTagLabel)
                    {
                        AllParagraphs.Add(segBuilder.ToSegment());
                        segBuilder = new SegmentBuilder();
                    }

                    // The whitespace around a segment is kept, so the paragraph text matches the
                    // source.
                    segBuilder.Append(item.Meta.StartingWhitespaces);
                    segBuilder.Append(item.SourceSegment.FinalText);
                    segBuilder.Append(item.Meta.EndingWhitespaces);
                    currentLabel = item.Meta.LastStructuralTagLabel;
                    JobInfo.CurrentProgress++;
                    if (JobInfo.IsCancelled)
                    {
                        // After a cancel, the text collected so far is still flushed and searched
                        // below.
                        break;
                    }
                }
            }
            //If there is any text which has not been added yet we add it now
            if (segBuilder.Length > 0)
            {
                AllParagraphs.Add(segBuilder.ToSegment());
            }
            FindAbbreviationsHelper.FindAbbreviations(new RentaZo.TranslationEnvironment.SegmentationRules.SegmentationRuleHelper.DocParagraphsWithLanguage(AllParagraphs, SourceLangCode), SegRules, ExistingLists, out NewAbbreviations);
        }

        private IDocumentAccessor acc;

        /// <summary>
        /// Method which is responsible for starting the document progress and puts the job info to the log
        /// </summary>
        /// <param name="trgLangCode">The language of the trg segments</param>
        /// <param name="docName">The name of the document</param>
        /// <param name="acc">The accessor of the document</param>
        protected void DocStarted(string trgLangCode, string docName, IDocumentAccessor acc)
        {
            // Keeps the accessor for the current document, and each new document resets
            // CurrentProgress to its own row count.
            this.acc = acc;
            JobInfo.CurrentProgress = 0;
            JobInfo.MaxProgress = acc.RowCount;
            JobInfo.LogInfo(string.Format("{0} ({1})", docName, trgLangCode));
        }
                
        /// <summary>
        /// Method which ends one document progress
        /// </summary>
        protected void DocEnded()
        {
            JobInfo.CurrentGlobalProgress++;
        }
    }
}
