using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment;
using RentaZo.Translation.Storage;
using Bridarix.Utils;
using RentaZo.Translation;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Project.ImageLocalization
{
    /// <summary>
    /// Class that provides accessor functions for image transcripts.
    /// </summary>
    /// <remarks>There can be multiple <see cref="DocumentInfo"/> objects (in multiple languages) for the same image, 
    /// and all of them can have a <see cref="ImageDocumentInfo"/> object.</remarks>
    internal class ImageTranscriptAccessor
    {
        private readonly ProjectDocument projectDoc;
        private readonly ReadOnlyCollection<DocumentInfo> documentInfos;

        /// <summary>
        /// Gets the name of the image.
        /// </summary>
        public string ImageName => documentInfos.First().Name;

        /// <summary>
        /// Gets the full path to the image file.
        /// </summary>
        public readonly string ImageFilePath;


        /// <summary>
        /// Initializes a new <see cref="ImageTranscriptAccessor"/> for an image document.
        /// </summary>
        /// <param name="projectDoc">The project document instance.</param>
        /// <param name="docInfo">The document info for the image.</param>
        public ImageTranscriptAccessor(ProjectDocument projectDoc, DocumentInfo docInfo)
        {
            if (projectDoc == null)
                throw new ArgumentNullException(nameof(projectDoc));
            if (docInfo == null)
                throw new ArgumentNullException(nameof(docInfo));
            if (! docInfo.IsImage) 
                throw new InvalidOperationException("Not an image.");

            this.projectDoc = projectDoc;

            // Collects every language version of the same image by its language-independent group
            // id, so reads come from the first version and writes reach all of them.
            var imageInfos = projectDoc.TranslationInfos
                .Where(ptdi => ptdi.IsImage && ptdi.DocumentInfo.StaticInfo.LangIndependentGroupId == docInfo.StaticInfo.LangIndependentGroupId)
                .Select(x => x.DocumentInfo);

            // Snapshot taken once at construction: versions added to the project later are not
            // seen by this instance. The list holds at least the version it was built from only if
            // that version is itself in TranslationInfos as an image; otherwise First() calls
            // below throw on an empty list.
            documentInfos = new ReadOnlyCollection<DocumentInfo>(imageInfos.ToArray());

            // image file path
            ImageFilePath = Path.Combine(docInfo.GetDocumentStorageDirectoryPath(projectDoc.ProjectDirectory), "doc" + Path.GetExtension(docInfo.SourceFilePath));
        }

        /// <summary>
        /// Gets the locked status of the image.
        /// </summary>
        /// <returns>Locked state of the image.</returns>
        public bool GetLocked()
        {
            // Every setter writes the same value to all versions, so reading the first one stands
            // for the whole image.
            return documentInfos.First().ImageInfo.Locked;
        }
        /// <summary>
        /// Sets the locked status of the image.
        /// </summary>
        /// <param name="locked">The Locked state.</param>
        public void SetLocked(bool locked)
        {
            // Each version is saved separately; a failure partway leaves earlier versions changed
            // and later ones not.
            foreach (var imageInfo in documentInfos)
            {
                imageInfo.ImageInfo.Locked = locked;
                projectDoc.StorageService.SaveDocumentProperties(imageInfo);
            }
        }


        /// <summary>
        /// Gets the formatted instruction text.
        /// </summary>
        /// <returns>The instruction text.</returns>
        public Segment GetInstruction()
        {
            return documentInfos.First().ImageInfo.Instructions;
        }
        /// <summary>
        /// Sets the instruction text.
        /// </summary>
        /// <param name="instruction">The instruction Segment.</param>
        public void SetInstruction(Segment instruction)
        {
            if (instruction == null)
                throw new ArgumentNullException(nameof(instruction));

            foreach (var imageInfo in documentInfos)
            {
                // Only the plain text is kept, and a fresh segment is built per version so the
                // versions never share one instance; formatting of the instruction is dropped.
                imageInfo.ImageInfo.Instructions = SegmentBuilder.CreateFromString(instruction.FinalView.PlainText);
                projectDoc.StorageService.SaveDocumentProperties(imageInfo);
            }
        }


        /// <summary>
        /// Gets the transcript text.
        /// </summary>
        /// <returns>The transcript Segment.</returns>
        public Segment GetTranscript()
        {
            return documentInfos.First().ImageInfo.Transcript;
        }
        /// <summary>
        /// Sets the transcript text.
        /// </summary>
        /// <param name="transcript">The transcript Segment.</param>
        public async Task SetTranscriptAsync(Segment transcript)
        {
            if (transcript == null)
                throw new ArgumentNullException(nameof(transcript));

            // Segmentation rules are loaded once per accessor for all target languages and reused
            // by every later call.
            if (segmentMatchers == null)
            {
                // no preloaded segmentationrules
                if (!prepareSegmentation(new HashSet<string>(documentInfos.Select(s => s.TargetLangCode))))
                {
                    // Thrown before any version is changed, so a missing ruleset leaves all
                    // versions untouched.
                    throw new Exception("segmentation rules not available");
                }
            }

            foreach (var imageInfo in documentInfos)
            {
                // The same transcript segment object is shared by all versions.
                imageInfo.ImageInfo.Transcript = transcript;
                // State must be sync set by caller - it can not use await in between here - because of
                // this parent loop - which would concurr parallel levels of this method - which is not normal
                imageInfo.ImageInfo.Status = object.Equals(transcript, Segment.Empty) ? ImageDocumentStatus.Imported : ImageDocumentStatus.Transcribed;
                // Status and transcript are saved before the rows are rebuilt, so they persist
                // even if the import job below fails.
                projectDoc.StorageService.SaveDocumentProperties(imageInfo);
                
                // text -> xml -> docconverter (segmetation is done here) -> transcript with target lang.
                var job = new ImageTranscriptSavingController(imageInfo.ImageInfo.Transcript.FinalText, imageInfo.TargetLangCode, projectDoc.SourceLangCode, segmentMatchers);
                // execute in separate thread, otherwise the project editor will stuck if the whole process is invoked from it
                await Task.Factory.StartNew(() => job.Execute()).ConfigureAwait(true);

                // Rows are rebuilt after the background job finishes, each version getting its own
                // segmentation for its target language.
                using (var doc = new TranslationDocumentScope(projectDoc.TranslationInfos[imageInfo.DocumentGuid], projectDoc, false))
                {
                    // existing rows
                    if (doc.Document.Accessor.RowCount == job.TranslationRows.Count)
                    {
                        // Only when the new row count equals the old one are existing targets
                        // carried over by position; a different count drops every existing
                        // translation.
                        for (int i = 0; i < job.TranslationRows.Count; i++)
                        {
                            var row = doc.Document.Accessor[i];
                            var tb = job.TranslationRows[i];
                            job.TranslationRows[i] = new TranslationRowImpl(tb.Source, row.Target, tb.Meta, tb.__Decoration);
                        }
                    }

                    // document state
                    if (job.TranslationRows.Any())
                    {
                        // All existing rows are replaced, from index 0 over the whole old count.
                        doc.Document.Accessor.ReplaceRowRange(0, doc.Document.Accessor.RowCount, job.TranslationRows.ToArray());
                    }
                    else
                    {
                        // An empty transcript still leaves one placeholder row asking for
                        // transcription, so the document never ends up without rows.
                        var empty = RentaZoResourceManager.Instance.GetString("Project.ImageLocalization.TranscriptionNeeded");
                        doc.Document.Accessor.ReplaceRowRange(0, doc.Document.Accessor.RowCount, new TranslationRowImpl[]
                        {
                            new TranslationRowImpl(SegmentBuilder.CreateFromString(empty), Segment.Empty,
                                new RowMeta(Guid.Empty, null, null, FormattedString.Empty, FormattedString.Empty, 1, 1), new RowDecorationImpl())
                        });
                    }
                    var tranDoc = new TranslationDocumentCore(imageInfo, doc.Document.Accessor.Rows, null);
                    doc.Document.Accessor.SetFullSaveNeeded();
                    doc.Document.SaveDocument();
                }
            }
        }

        /// <summary>
        /// Gets the source language code.
        /// </summary>
        public string GetSourceLanguage()
        {
            return projectDoc.SourceLangCode;
        }

        /// <summary>
        /// Gets the status of the image 
        /// </summary>
        /// <returns>The status of the image</returns>
        public ImageDocumentStatus GetStatus()
        {
            // Returns the lowest status by enum order among all versions, so one lagging version
            // decides the image status.
            return documentInfos.Select(di => di.ImageInfo.Status).OrderBy(s => s).First();
        }


        #region preloaded segmentation rules

        /// <summary>
        /// Contrary to normal <see cref="SegmentMatchingJobWithExecutionContext"/> code, constructing here is separate from 
        /// prearing of segmentation rules because we can do the segmentation rule preparing one-time for multiple job executions.
        /// </summary>
        Dictionary<string, ISegmentMatcher> segmentMatchers;

        /// <summary>
        /// Preloads the segmentation ruleset if this job does segmentation. Also checks if segmentation is enabled
        /// and the ruleset can be loaded
        /// </summary>
        /// <returns>
        /// True if the ruleset was loaded without errors and the segmentation can continue.
        /// </returns>
        bool prepareSegmentation(IEnumerable<string> segmentationLangCodes)
        {
            // Built anew on each call; when a language fails, the dictionary is reset to null so
            // a later call prepares again.
            segmentMatchers = new Dictionary<string, ISegmentMatcher>();
            foreach (var lang in segmentationLangCodes)
            {
                // Returning false on the first failing language stops loading the rest.
                if (!projectDoc.TranslationEnvironments[lang].PrepareSegmentationHandlerForSourceAndTarget(projectDoc.SegmentationRuleResources))
                {
                    segmentMatchers = null;
                    return false;
                }
                // Add throws on a duplicate language code; callers pass a set, so codes are
                // unique.
                segmentMatchers.Add(lang, projectDoc.TranslationEnvironments[lang].SegmentationHandler);
            }
            return true;
        }
        #endregion preloaded segmentation rules

    }
}
