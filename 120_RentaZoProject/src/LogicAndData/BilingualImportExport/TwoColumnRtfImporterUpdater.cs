/*
 * Imports or updates translation documents from a two-column RTF bilingual file. Prepare examines
 * the file through the converter and keeps the row data of each document it holds. Each Import
 * call then advances to the next document and either marks it skipped or creates a new, empty
 * document record. The caller follows with UpdateDocument, which writes changed targets and
 * comments into an existing document by matching rows on source segment id, or with
 * FinishImportAfterNewDoc, which fills the new record with every row. Both paths rebuild tags
 * through fixUpSegment, and counters and warnings go into a per-document report that CreateReport
 * returns.
 */
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo; // the project's document record of the current model (177's older TranslationDocInfo is out, see 022's csproj)
using IProjectInfo2 = RentaZo.Common.IProjectInfo; // the project info interface of the current model (IProjectInfo2 is in no part)
using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Common.Utils;
using RentaZo.Activator.Common;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.SegmentationRules;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverters.MSWord;
using static RentaZo.DocConverters.MSWord.TwoColumnRTFHelper;
using RentaZo.ApplicationFramework;
using RentaZo.Controls;
using System.IO;

namespace RentaZo.Project.LogicAndData.BilingualImportExport {
  public class TwoColumnRtfImporterUpdater : BilingualImporterSupportsUpdateBase {
    /// <summary>
    /// Set as GeneratorId on each warning this class adds, and the only id in the list passed to
    /// SegmentInfoCollection.Merge in UpdateDocument.
    /// </summary>
    public const int TwoColumnRtfWarningProviderId = 5;

    /// <summary>
    /// Index into documentData of the document taken by the last Import; starts at -1 so the first
    /// Import's pre-increment lands on 0.
    /// </summary>
    private int documentIndex = -1;
    string fileName;
    IProgressListener progressListener;
    IProjectInfo2 projectInfo;
    List<DocumentDataInTwoColumnRTF> documentData;
    TwoColumnRtfUpdateReportItem currentReport;
    /// <summary>
    /// Starts true in the constructor and in Prepare, and each Import recomputes it as whether
    /// another document follows the current one.
    /// </summary>
    bool hasMoreFiles;
    /// <summary>
    /// Null after a failed Prepare or when Import skips a document; otherwise the record built by
    /// Import and filled by FinishImportAfterNewDoc.
    /// </summary>
    TranslationDocInfo translationDocInfo;
    bool skipCurrentDoc;

    public List<Guid> DocumentGuids = new List<Guid>();
    /// <summary>
    /// Import marks a document skipped when its birth id is listed here, and UpdateDocument throws
    /// if asked to update such a document.
    /// </summary>
    public List<Guid> DocumentGuidsToSkip = new List<Guid>();
    /// <summary>
    /// When set, rows the helper marked with the tag-format context id get a
    /// SuspiciousTagTextWithoutProperFormatting warning on update.
    /// </summary>
    public bool TagsMustBeMqInternal { get; set; }
    /// <summary>
    /// When set, a row's target is written even if the file's source no longer equals the
    /// document's source; otherwise such rows only get a SourceMismatch warning.
    /// </summary>
    public bool UpdateTargetEvenIfSourceDifferent { get; set; }
    /// <summary>
    /// Set by Prepare when the file is not read as a two-column RTF.
    /// </summary>
    public bool InvalidRtf { get; private set; }
    /// <summary>
    /// Holds the display name and text of each warning type; the constructor fills it and each
    /// warning recorder receives it.
    /// </summary>
    TwoColumnRtfWarningRegistry warningReg = new TwoColumnRtfWarningRegistry();

    public TwoColumnRtfImporterUpdater(string fileName, IProgressListener progressListener,
        IProjectInfo2 projectInfo) {
      this.fileName = fileName;
      this.progressListener = progressListener;
      this.projectInfo = projectInfo;
      this.hasMoreFiles = true;

      // Registers a name and a text from the resource strings for each of the six warning types
      // this class can add, keyed by the enum value.
      warningReg.AddProblemName((int)TwoColumnRtfWarningsTypes.SuspiciousTagTextWithoutProperFormatting,
          RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Warnings.SuspiciousTagTextWithoutProperFormatting.Name"),
          RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Warnings.SuspiciousTagTextWithoutProperFormatting.Text"));
      warningReg.AddProblemName((int)TwoColumnRtfWarningsTypes.InvalidTagContent,
          RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Warnings.InvalidTagContent.Name"),
          RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Warnings.InvalidTagContent.Text"));
      warningReg.AddProblemName((int)TwoColumnRtfWarningsTypes.SegmentLocked,
          RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Warnings.SegmentLocked.Name"),
          RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Warnings.SegmentLocked.Text"));
      warningReg.AddProblemName((int)TwoColumnRtfWarningsTypes.OriginalTargetMismatch,
          RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Warnings.OriginalTargetMismatch.Name"),
          RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Warnings.OriginalTargetMismatch.Text"));
      warningReg.AddProblemName((int)TwoColumnRtfWarningsTypes.SourceMismatch,
          RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Warnings.SourceMismatch.Name"),
          RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Warnings.SourceMismatch.Text"));
      warningReg.AddProblemName((int)TwoColumnRtfWarningsTypes.ExtraTag,
          RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Warnings.ExtraTag.Name"),
          RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Warnings.ExtraTag.Text"));
    }

    /// <summary>
    /// Required to call before import/merge
    /// </summary>
    public override void Prepare() {
      // documentData stays null unless the file turns out to be a valid two-column RTF.
      documentData = null;
      hasMoreFiles = true;
      MSWordConverter converter = null;
      // The file is read as two-column RTF the way the built Word filter examines a file (MSWordConverter.ExamineFile:
      // the converter set to two-column RTF without melting or unifying groups, the file opened and its plain text
      // read, then validated); the older ConvertController, segmentation and PostProcessDocument are this step of the
      // built filter. The first converter made is the two-column one.
      List<RentaZo.DocConverterFramework.Sdk.ImportTask> tasks = ((MSWordConverter)DocumentConverterFactory.GetConverterByFilterName(
          "RentaZo.DocConverters.MSWord.MSWordConverter")).ExamineFile(
          new RentaZo.DocConverterFramework.Sdk.ImportTask(projectInfo.SourceLangCode, new RentaZo.DocConverterFramework.Sdk.ImportOptions(fileName, ImportLang)),
          new RentaZo.DocConverterFramework.Sdk.EmptyProgressContext(),
          (t, p) => {
            // ExamineFile calls this factory for each converter it needs; the first one that is an
            // MSWordConverter is captured, because the parsed rows and creator version are read
            // from its helper afterwards.
            var c = ConvertControllerFactory.CreateConverterThroughController(t, p);
            if (converter == null)
              converter = c as MSWordConverter;
            return c;
          });
      // Accepted only when a converter was captured, ExamineFile returned at least one task and
      // that first task's bilingual format is TableRTF; any other outcome is treated as invalid.
      if (converter != null && tasks != null && tasks.Count > 0
          && tasks[0].ImportOptions.BilingualFormat == RentaZo.DocConverterFramework.Sdk.ImportOptions.BilingualFormats.TableRTF) {
        documentData = converter.TwoColumnRTFHelper.DocumentData;
        creatorToolVersion = converter.TwoColumnRTFHelper.CreatorMQVersion;
      } else { // not a valid two-column RTF (the older TwoColumnRtfInvalidFileException)
        // documentData stays null here, so a later Import or UpdateDocument throws the "Must call
        // Prepare() first" exception before its InvalidRtf check; the report still carries the
        // file name.
        this.InvalidRtf = true;
        this.translationDocInfo = null;
        currentReport = new TwoColumnRtfUpdateReportItem();
        currentReport.FileName = fileName;
      }
    }

    /// <summary>
    /// Takes the next document of the file. With two documents, the first call reads index 0 and
    /// leaves HasMoreFiles true, and the second reads index 1 and sets it false; a further call
    /// indexes past the list and throws ArgumentOutOfRangeException.
    /// </summary>
    public override void Import() {
      if (documentData == null)
        throw new InvalidOperationException("Must call Prepare() first.");
      if (InvalidRtf)
        throw new InvalidOperationException("This RTF is invalid two-column RTF file, Import should not be called.");
      DocumentDataInTwoColumnRTF document = documentData[++documentIndex];
      // A skipped document gets no record, only a report with the file name and document id.
      if (DocumentGuidsToSkip.Contains(document.DocumentBirthId)) {
        this.skipCurrentDoc = true;
        this.translationDocInfo = null;
        currentReport = new TwoColumnRtfUpdateReportItem();
        currentReport.FileName = fileName;
        currentReport.DocumentGuid = document.DocumentBirthId;
      } else {
        // Uses ImportLang, so it must be set beforehand; the record's Document starts empty and is
        // filled by FinishImportAfterNewDoc.
        this.translationDocInfo = TranslationDocInfo.CreateNew(document.DocumentBirthId, this.ImportLang); // the record of the file's document in the language it is imported into
        translationDocInfo.Name = document.DocumentName;
        // (the record's LastChanged is not set: the current record's is its save time)
        translationDocInfo.Document = new TranslationDocument(this.ImportLang);
        this.skipCurrentDoc = false;
        currentReport = new TwoColumnRtfUpdateReportItem();
        currentReport.FileName = fileName;
        currentReport.DocumentGuid = document.DocumentBirthId;
      }
      this.hasMoreFiles = (documentIndex + 1) < documentData.Count;
    }

    /// <summary>
    /// Writes the current document's file rows into an existing document. Each file row is matched
    /// by row id against the source ids of documentToUpdate, and only the first matching row is
    /// touched. The changed targets and comments, the warnings and the report counters all follow
    /// from that match; the method returns true whenever it does not throw.
    /// </summary>
    public override bool UpdateDocument(RentaZo.Translation.TranslationDocument documentToUpdate) {
      if (documentData == null)
        throw new InvalidOperationException("Must call Prepare() first.");
      if (InvalidRtf)
        throw new InvalidOperationException("Invalid rtf file, this function is not valid.");
      // This checks documentToUpdate's own GUID, while the warnings below are tagged with the
      // DocumentGuid property.
      if (DocumentGuidsToSkip.Contains(documentToUpdate.DocumentGuid))
        throw new InvalidOperationException("The current document should be skipped.");
      // Rows are read and written by accessor index j, so a filtered or sorted view is refused.
      if (documentToUpdate.DataAccessor.IsFilteredSorted)
        throw new InvalidOperationException(
            "Cannot use update mechanism when document's accessor is filtered or sorted");
      this.currentReport.DocumentName = documentToUpdate.Name;
      this.currentReport.TargetLanguage = documentToUpdate.TargetLangCode;
      this.currentReport.FileName = fileName;
      // Uses the document chosen by the last Import; OriginalTargets is read at the same index as
      // Content, so it needs an entry for each row.
      DocumentDataInTwoColumnRTF doc = documentData[documentIndex];
      for (int i = 0; i < doc.Content.Count; i++) {
        Guid id = doc.Content[i].Meta.RowID;
        // The helper's rows hold the current segments; the document's accessor holds the older ones: converted with their
        // formatting and tags by 147's GridSegmentConverter. The original target is kept beside the rows (132's OriginalTargets).
        Segment source = GridSegmentConverter.ToGridSegment(doc.Content[i].Source);
        Segment target = GridSegmentConverter.ToGridSegment(doc.Content[i].Target);
        Segment originalTarget = doc.OriginalTargets[i] == null ? null : GridSegmentConverter.ToGridSegment(doc.OriginalTargets[i]);
        // All three segments are normalized alike before they are compared with the document's
        // segments below.
        source.NormalizeCharFormats();
        source.NormalizeJamoCharacters();
        target.NormalizeCharFormats();
        target.NormalizeJamoCharacters();
        if (originalTarget != null) {
          originalTarget.NormalizeCharFormats();
          originalTarget.NormalizeJamoCharacters();
        }
        // the ids can be Guid.Empty
        bool mismatchingGuids = false;
        bool invalidTagContent = false;
        bool extraTags = false;
        // An empty id never matches, so the row falls through to WarningMismatchingGuids.
        if (id != Guid.Empty) {
          // Linear search over every accessor row for each file row: a 500-row file against a
          // 500-row document reads up to 250,000 sources.
          for (int j = 0; j < documentToUpdate.DataAccessor.RowCount; j++) {
            Segment src = documentToUpdate.DataAccessor._GetSourceDirectly(j);
            if (src.Id == id) {
              // Set on a match, so here true means the row was found.
              mismatchingGuids = true;
              SegmentInfoCollection docWarnings = new SegmentInfoCollection();
              SegmentInfoCollection newWarnings = new SegmentInfoCollection();
              // newWarnings, handed to the recorder, is what gets merged into the row's warnings
              // at the end of this branch; it starts empty for each matched row.
              TwoColumRtfErrorWarningRecorder errorWarningRecorder = new TwoColumRtfErrorWarningRecorder(TwoColumnRtfWarningProviderId, docWarnings, newWarnings, warningReg);

              // The file's source gets its numbered placeholders replaced by tags cloned from the
              // document's source src; invalidTagContent and extraTags accumulate over this call
              // and the two below.
              invalidTagContent = invalidTagContent | fixUpSegment(source, src, ref extraTags);
              if (this.UpdateTargetEvenIfSourceDifferent || Segment.EqualWithOptions(src, source, true, true, true, true)) {
                Segment t = documentToUpdate.DataAccessor.GetTarget(j);
                // Target and original target also take their numbered tags from src, since their
                // placeholders index the source's tags.
                invalidTagContent = invalidTagContent | fixUpSegment(target, src, ref extraTags);
                if (originalTarget != null) {
                  invalidTagContent = invalidTagContent | fixUpSegment(originalTarget, src, ref extraTags);
                }
                // If the document's target differs from the original target kept in the file, the
                // row is not written and gets OriginalTargetMismatch instead.
                if (originalTarget == null || Segment.EqualWithOptions(t, originalTarget, true, true, true, true)) {
                  bool updatedTarget = false;
                  bool updatedComment = false;
                  // Nothing is written when the file's target already equals the document's; the
                  // comment below may still be updated.
                  if (!Segment.EqualWithOptions(t, target, true, true, true, true)) {
                    if (!documentToUpdate.DataAccessor.GetLocked(j)) {
                      // HasFollowingObject is read before the rewrite and put back after
                      // resetText, so copying from the file's target leaves it unchanged.
                      bool hasFollowingObject = t.HasFollowingObject;
                      t.CharFormats = target.CharFormats;
                      t.RightToLeftRuns = target.RightToLeftRuns;
                      t.SpellingErrors = null;
                      t.Tags = target.Tags;
                      t.ClearTagBuffers();
                      t.resetText(target.Text);
                      t.HasFollowingObject = hasFollowingObject;
                      // Words and hash are rebuilt after the text changes, before SetTarget stores
                      // the segment.
                      t.BuildWords();
                      t.UpdateHash();
                      documentToUpdate.DataAccessor.SetTarget(j, t);
                      documentToUpdate.DataAccessor.SetTranslationStateNotConfirmed(j, TranslationState.ManuallyConfirmed);
                      updatedTarget = true;

                      //Update warnings
                      //PRoblems: 
                      //      InvalidTagContent (if extratags - add extratag warning too)
                      //      SuspiciousTagTextWithoutProperFormatting
                      bool hasWarnings = false;
                      if (TagsMustBeMqInternal && doc.Content[i].Meta.ContextId == "#MQ-TwoColRtf-TagFormatWarning") { // the built helper marks the row so (CurrentRowData.ToRow)
                        errorWarningRecorder.AddWarning(new SegmentInfo { GeneratorId = TwoColumnRtfImporterUpdater.TwoColumnRtfWarningProviderId, Code = (int)TwoColumnRtfWarningsTypes.SuspiciousTagTextWithoutProperFormatting, Ignore = false, SegmentId = documentToUpdate.DataAccessor.GetSourceId(j), TranslationDocId = this.DocumentGuid });
                        hasWarnings = true;
                      }
                      if (invalidTagContent) {
                        errorWarningRecorder.AddWarning(new SegmentInfo { GeneratorId = TwoColumnRtfImporterUpdater.TwoColumnRtfWarningProviderId, Code = (int)TwoColumnRtfWarningsTypes.InvalidTagContent, Ignore = false, SegmentId = documentToUpdate.DataAccessor.GetSourceId(j), TranslationDocId = this.DocumentGuid });
                        hasWarnings = true;
                      }
                      if (extraTags) {
                        errorWarningRecorder.AddWarning(new SegmentInfo { GeneratorId = TwoColumnRtfImporterUpdater.TwoColumnRtfWarningProviderId, Code = (int)TwoColumnRtfWarningsTypes.ExtraTag, Ignore = false, SegmentId = documentToUpdate.DataAccessor.GetSourceId(j), TranslationDocId = this.DocumentGuid });
                        hasWarnings = true;
                      }
                      // Also counts a tag problem, without adding a warning, when any inline tag
                      // in the new target has no equal inline tag in src.
                      foreach (Tag tag in t.Tags)
                        if (tag is ITag) {
                          bool b = false;
                          foreach (Tag tag2 in src.Tags)
                            if (tag2 is ITag && ((ITag)tag).Equals(tag2 as ITag, true)) {
                              b = true;
                              break;
                            }
                          if (!b) {
                            hasWarnings = true;
                            break;
                          }
                        }
                      // At most one increment per row, however many problems the row has.
                      if (hasWarnings)
                        currentReport.WarningTagProblems++;
                    } else {
                      //locked, no tag updated.
                      errorWarningRecorder.AddWarning(new SegmentInfo { GeneratorId = TwoColumnRtfImporterUpdater.TwoColumnRtfWarningProviderId, Code = (int)TwoColumnRtfWarningsTypes.SegmentLocked, Ignore = false, SegmentId = documentToUpdate.DataAccessor.GetSourceId(j), TranslationDocId = this.DocumentGuid });
                      currentReport.WarningSegmentLocked += 1;

                    }
                  }

                  // Runs whether or not the target was written and even for a locked row; a null
                  // document comment compares as empty.
                  if (doc.HasCommentColumn)
                    if ((documentToUpdate.DataAccessor.GetComment(j) ?? "") != rowComment(doc.Content[i])) {
                      documentToUpdate.DataAccessor.SetComment(j, rowComment(doc.Content[i]));
                      updatedComment = true;
                    }
                  // Each row counts once: a changed target and comment adds only to
                  // UpdatedTargetAndComment, and a row with neither changed adds to none.
                  if (updatedTarget && updatedComment != false)
                    currentReport.UpdatedTargetAndComment++;
                  else if (updatedTarget && !updatedComment)
                    currentReport.UpdatedTargetOnly++;
                  else if (updatedComment && !updatedTarget)
                    currentReport.UpdatedCommentOnly++;
                } else {
                  //Mismatching target

                  errorWarningRecorder.AddWarning(new SegmentInfo { GeneratorId = TwoColumnRtfImporterUpdater.TwoColumnRtfWarningProviderId, Code = (int)TwoColumnRtfWarningsTypes.OriginalTargetMismatch, Ignore = false, SegmentId = documentToUpdate.DataAccessor.GetSourceId(j), TranslationDocId = this.DocumentGuid });
                  currentReport.WarningMismatchingTarget++;
                }
              } else {
                //mismatching source
                errorWarningRecorder.AddWarning(new SegmentInfo { GeneratorId = TwoColumnRtfImporterUpdater.TwoColumnRtfWarningProviderId, Code = (int)TwoColumnRtfWarningsTypes.SourceMismatch, Ignore = false, SegmentId = documentToUpdate.DataAccessor.GetSourceId(j), TranslationDocId = this.DocumentGuid });

                currentReport.WarningMismatchingSource++;
              }
              // Merges the new warnings into the row's existing ones with this class's provider
              // id; this runs for every matched row, including rows that got no new warning.
              documentToUpdate.DataAccessor.SetWarnings(j, SegmentInfoCollection.Merge(
                documentToUpdate.DataAccessor.GetWarnings(j), newWarnings,
                new List<int>(new int[] { TwoColumnRtfWarningProviderId })));
              // Stops at the first document row with this id.
              break;
            }
          }
        }
        // Counts rows whose id was empty or not found in the document.
        if (!mismatchingGuids)
          currentReport.WarningMismatchingGuids++;
      }
      return true;
    }

    /// <summary>
    /// Rebuilds seg's tags from the helper's placeholders: segment-part markers become
    /// SegmentParts, numbered placeholders become clones of original's inline tags at index num-1,
    /// and text placeholders are parsed as inline markup. Text placeholders that cannot be parsed
    /// are written into the text in brackets. Returns true when a cloned tag's type differs from
    /// its placeholder or any text was inserted; tagIndexDuplicated is only ever set to true, so
    /// callers must initialize it.
    /// </summary>
    private bool fixUpSegment(Segment seg, Segment original, ref bool tagIndexDuplicated) {
      // Works from a copy because seg.Tags is cleared and refilled in the loop.
      List<Tag> tagCopy = new List<Tag>(seg.Tags);
      seg.Tags.Clear();
      List<ITag> extra = new List<ITag>();
      bool changed = false;
      List<int> tagOrder = new List<int>();
      // Tags that are not ITag are kept unchanged; ITags with other names, or with a first
      // attribute other than num or text, are not added back.
      foreach (Tag tag in tagCopy) {
        if (tag is ITag) {
          ITag tag2 = tag as ITag;
          if (tag2.Name == "MQTwoColumnRtf#SegPart") {
            SegmentPart part = new SegmentPart();
            part.pos = tag.pos;
            part.HasFollowingObject = true;
            seg.AddTag(part);
          } else if (tag2.Name == "MQTwoColumnRtf#ITag" || tag2.Name == "mq:it") { // the built helper names its numbered placeholder mq:it
            // Only the first attribute is inspected, so a placeholder must carry at least one.
            if (tag2.Attributes[0].Name == "num") {
              //num="3"
              if (original != null) {
                int tagIndex;
                // Example: num="3" gives index 2 and clones original.ITags[2]; num="0" gives -1
                // and falls to the else branch, which makes a tag named "*0*". int.Parse throws
                // FormatException for a non-numeric value.
                tagIndex = int.Parse(tag2.Attributes[0].Value) - 1;
                if (tagIndex > -1 && tagIndex < original.ITags.Length) {
                  ITag itag = original.ITags[tagIndex].Clone();
                  itag.pos = tag.pos;
                  seg.AddTag(itag);
                  // Two placeholders with the same num both get a clone, and the second one flags
                  // the duplicate.
                  if (tagOrder.Contains(tagIndex))
                    tagIndexDuplicated = true;
                  tagOrder.Add(tagIndex);

                  // A type mismatch, such as an open placeholder for a close tag, still keeps the
                  // clone but makes the method return true.
                  if (tag2.Type != itag.Type)
                    changed = true;
                } else {
                  ITag tag3 = new ITag(tag2.Type, tag.pos);
                  tag3.Name = String.Format("*{0}*", (tagIndex + 1));
                  seg.AddTag(tag3);
                }
              } else {
                // Without an original, as in FinishImportAfterNewDoc, the tag is named by the num
                // value itself, e.g. "3".
                ITag tag3 = new ITag(tag2.Type, tag.pos);
                tag3.Name = tag2.Attributes[0].Value;
                seg.AddTag(tag3);
              }
            } else if (tag2.Attributes[0].Name == "text") {
              //text="&lt;36&gt;"
              string text = "";
              // Rebuilds markup from the type: for value b, Close gives "</b>", OpenClose gives
              // "<b/>", and any other type gives "<b>".
              if (tag2.Type == ITagType.Close)
                text += "</";
              else text += "<";
              text += tag2.Attributes[0].Value;
              if (tag2.Type == ITagType.OpenClose) // the older STag
                text += "/>";
              else text += ">";

              ITag itag = TranslationDocExportController.resolveInline(text, tag.pos); // the older SegmentXml.ResolveInline: the export controller's reading of the same markup
              if (itag != null) {
                foreach (Attr a in itag.Attributes)
                  a.TextHolderSegment = -1;
                itag.pos = tag.pos;
                seg.AddTag(itag);
              } else
                extra.Add(tag2);
            }
          }
        } else seg.AddTag(tag);
      }
      // Sorts by ascending position. The reverse loop below therefore inserts at the highest
      // position first.
      extra.Sort(delegate(ITag a, ITag b) { return a.pos.CompareTo(b.pos); });

      // Inserting text moves everything after it, so working from the end keeps the remaining
      // stored positions valid: with extras at 3 and 10, inserting three characters at 3 first
      // would shift the text at old position 10 to 13.
      for (int i = extra.Count - 1; i >= 0; i--) {
        // The brackets encode the type: for value b, Open gives "[b}", Close gives "{b]", and any
        // other type gives "[b]".
        string ins;
        if (extra[i].Type == ITagType.Close)
          ins = "{";
        else ins = "[";
        ins += extra[i].Attributes[0].Value;
        if (extra[i].Type == ITagType.Open)
          ins += "}";
        else ins += "]";
        seg.InsertString(extra[i].pos, ins, false, false, false);
      }
      // Any text inserted counts as invalid tag content for the caller.
      return changed || extra.Count > 0;

    }

    /// <summary>
    /// Fills the record created by Import with every row of the current document. It needs a
    /// preceding Import that did not skip, because a skipped document leaves translationDocInfo
    /// null. The source, target and status collections are replaced wholesale, with one entry per
    /// row.
    /// </summary>
    public override void FinishImportAfterNewDoc() {
      // reset all the segment ids which will be used
      DocumentDataInTwoColumnRTF document = documentData[documentIndex];
      // (the older record's AllSegmentCount and SourceFilePath are not set: the current record counts its document's
      // rows in its statistics, and its static info, made at Import, holds no file for a document read from a bilingual file)
      translationDocInfo.DocumentGuid = document.DocumentBirthId;
      translationDocInfo.IsAbstractDocument = true;
      translationDocInfo.IsAbstractDocument = true;
      translationDocInfo.Document.TargetLangCode = ImportLang;
      translationDocInfo.Document._data._source = new SegmentCollection();
      translationDocInfo.Document._data._target = new SegmentCollection();
      translationDocInfo.Document._data._translationStatusCollection = new TranslationStatusCollection();
      bool tagIndexDup = false;
      // Each source and target gets a new GUID, so the row ids stored in the file are not reused;
      // fixUpSegment runs without an original, so numbered placeholders become tags named by their
      // number.
      foreach (RentaZo.CoreStructures.TranslationRowImpl segments in document.Content) { // the helper's rows, their segments converted as in UpdateDocument
        Segment source = GridSegmentConverter.ToGridSegment(segments.Source);
        source.Id = Guid.NewGuid();
        fixUpSegment(source, null, ref tagIndexDup);
        translationDocInfo.Document._data._source.Add(source);

        Segment target = GridSegmentConverter.ToGridSegment(segments.Target);
        target.Id = Guid.NewGuid();
        fixUpSegment(target, null, ref tagIndexDup);
        translationDocInfo.Document._data._target.Add(target);

        TranslationSegmentStatus tranStatus = new TranslationSegmentStatus();
        tranStatus.Note = rowComment(segments);
        // Every imported row is marked ManuallyConfirmed and takes its note from the row's
        // comments.
        tranStatus.TranslationState = TranslationState.ManuallyConfirmed;
        translationDocInfo.Document._data._translationStatusCollection.Add(tranStatus);
      }
      currentReport.DocumentName = translationDocInfo.Name;
      currentReport.TargetLanguage = ImportLang;
      currentReport.FileName = fileName;
    }

    /// <summary>
    /// The row's comment as the older one-string comment of the file's comment cell: the built helper keeps each comment of
    /// the cell in the row decoration (the helper splits the cell at its comment separator), joined back by lines here ("" for none).
    /// </summary>
    private static string rowComment(RentaZo.CoreStructures.TranslationRowImpl row) {
      List<string> texts = new List<string>();
      foreach (RentaZo.CoreStructures.Comment comment in row.__Decoration.Comments)
        texts.Add(comment.Text);
      // Two comments "a" and "b" give "a", a line break, then "b".
      return String.Join(Environment.NewLine, texts);
    }

    /// <returns>List of key-value pairs: key is the document id, value is the document name.</returns>
    public List<KeyValuePair<Guid, string>> GetDocumentGuidNames() {
      // One pair per document in file order, skipped ones included; throws before Prepare and
      // after a failed Prepare, since documentData stays null in both cases.
      if (documentData == null)
        throw new InvalidOperationException("Must call Prepare() first.");
      List<KeyValuePair<Guid, string>> result = new List<KeyValuePair<Guid, string>>();
      foreach (DocumentDataInTwoColumnRTF data in documentData)
        result.Add(new KeyValuePair<Guid, string>(data.DocumentBirthId, data.DocumentName));
      return result;
    }

    #region properties:

    /// <summary>
    /// Returns the current document's report: null before the first Prepare or Import, and replaced
    /// by each Import and by a failed Prepare, so callers read it once per document.
    /// </summary>
    public override Dialogs.BiLingImportExport.BilingualImportUpdateReportItem CreateReport() {
      return currentReport;
    }

    /// <summary>
    /// Never assigned in this class; UpdateDocument tags every warning it adds with this value.
    /// </summary>
    public override Guid DocumentGuid {
      get;
      set;
    }

    /// <summary>
    /// Prepare uses it in the import options, and Import and FinishImportAfterNewDoc use it as the
    /// new document's language, so it must be set before Prepare.
    /// </summary>
    public override string ImportLang {
      get;
      set;
    }

    public override RentaZoVersion CreatorToolVersion {
      get { return creatorToolVersion; }
    }

    public override bool HasMoreFiles {
      get { return hasMoreFiles; }
    }

    public override TranslationDocInfo TranslationDocInfo {
      get { return translationDocInfo; }
    }

    public override bool SkipCurrentDoc {
      get { return skipCurrentDoc; }
    }

    #endregion
  }
}
