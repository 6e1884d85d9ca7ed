/*
 * Builds a document preview. Each trans unit's inline tags become an ExSegment in which each
 * previewed tag sits between start and end delimiters, numbered by a running counter. The segments
 * are exported to a temporary document next to the working file and turned into HTML by the
 * converter, the delimiter-to-tag table is saved as "<working file>.preview", and the temporary
 * document is deleted. ProcessInlineTagsInHtml rewrites generated HTML, resolving the delimiter
 * markers through the same preview-info table. Both collections are emptied when
 * CreateOpenXPreview finishes, so anything that reads them must run before it returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.FontSubstitution;

namespace RentaZo.DocConverters.OpenXML.Common
{
  public class PreviewCreator
  {
    private readonly IOpenXMLConverter converter;
    private readonly IOpenXMLFramework framework;
    private readonly string filePath;
    private readonly RentaZo.Common.LanguagePair languagePair;
    /// <summary>
    /// Read in CreateSegmentPreviews for its progress budget; a null listener would fail there.
    /// </summary>
    private readonly RentaZo.Common.IProgressContext progressListener;
    /// <summary>
    /// Preview info per inline tag, keyed by the decimal string of the global tag number.
    /// </summary>
    private readonly Dictionary<string, ExITagPreviewInfo> iTagPreviewInfos;
    /// <summary>
    /// Inline-tag elements per trans-unit id, filled through the public property and read by
    /// CreateTagPreview.
    /// </summary>
    private readonly Dictionary<string, List<TransUnitElement>> previewITagCollection;
    private bool inPreviewCreation;
    /// <summary>
    /// Running tag number. It is increased before each new preview info, so the numbers start at
    /// one more than its starting value.
    /// </summary>
    private int globalITagCount;

    public bool InPreviewCreation
    {
      get
      {
        return this.inPreviewCreation;
      }
    }

    public Dictionary<string, ExITagPreviewInfo> ITagPreviewInfos
    {
      get
      {
        return this.iTagPreviewInfos;
      }
    }

    public Dictionary<string, List<TransUnitElement>> PreviewITagCollection
    {
      get
      {
        return this.previewITagCollection;
      }
    }

    public int GlobalITagCount
    {
      get
      {
        return this.globalITagCount;
      }
      set
      {
        this.globalITagCount = value;
      }
    }

    public PreviewCreator(IOpenXMLConverter converter, IOpenXMLFramework framework, string filePath, RentaZo.Common.IProgressContext progressListener)
    {
      this.iTagPreviewInfos = new Dictionary<string, ExITagPreviewInfo>();
      this.previewITagCollection = new Dictionary<string, List<TransUnitElement>>();
      this.converter = converter;
      this.framework = framework;
      this.filePath = filePath;
      this.progressListener = progressListener;
      if (!(converter is CharacterBasedConverterBase))
        return;
      // Set only for character-based converters; otherwise it stays null and CreateOpenXPreview
      // uses its fixed fallback pair.
      this.languagePair = (converter as CharacterBasedConverterBase).LanguagePair;
    }

    public void AddItagPvInfo(ExITagPreviewInfo itagPvInfo)
    {
      // Keyed by the current counter value, so callers must increase the counter first; a second
      // info stored without an increase replaces the first.
      this.iTagPreviewInfos[this.globalITagCount.ToString()] = itagPvInfo;
    }

    /// <summary>
    /// Appends the trans unit's stored inline tags to s and returns how many were added. With
    /// tabHandlingSegBreak, mq-ch elements whose val is a tab are skipped and not counted: 5 stored
    /// elements with 2 tabs return 3. The tuid must already be a key of previewITagCollection, or
    /// the lookup throws.
    /// </summary>
    public int CreateTagPreview(ExSegment s, string tuid, List<string> noPreviewITags = null, bool tabHandlingSegBreak = false)
    {
      List<TransUnitElement> unitElementList = this.previewITagCollection[tuid];
      int num = unitElementList.Count;
      foreach (TransUnitElement transUnitElement in unitElementList)
      {
        this.CheckCancelled();
        bool flag = false;
        if (tabHandlingSegBreak && transUnitElement.Name == "mq-ch" && transUnitElement.Attributes.Count > 0)
        {
          foreach (TransUnitAttribute attribute in transUnitElement.Attributes)
          {
            if (attribute.Name == "val" && attribute.Value == "\t")
            {
              flag = true;
              break;
            }
          }
        }
        if (flag)
        {
          --num;
        }
        else
        {
          ExITag tag = new ExITag(ExITagType.Open, 0);
          // A transform attribute decides the type alone. Otherwise IsEmpty is checked after
          // IsClose, so an element that is both becomes OpenClose.
          if (transUnitElement.HasAttribute("transform", false))
          {
            ExITagType transformType = transUnitElement.GetTransformType();
            tag.Type = transformType;
          }
          else
          {
            if (transUnitElement.IsClose)
              tag.Type = ExITagType.Close;
            if (transUnitElement.IsEmpty)
              tag.Type = ExITagType.OpenClose;
          }
          tag.Name = transUnitElement.Name;
          List<ExAttr> exAttrList = new List<ExAttr>();
          foreach (TransUnitAttribute attribute in transUnitElement.Attributes)
          {
            ExAttr exAttr = new ExAttr() { TextHolderSegment = -1, Name = attribute.Name, Value = attribute.Value };
            exAttrList.Add(exAttr);
          }
          tag.Attributes = exAttrList.ToArray();
          ExITagPreviewInfo itagPvInfo = (ExITagPreviewInfo) null;
          // For a previewed tag, the start delimiter is written first, the tag is placed at the
          // end of the text, and the end delimiter follows, so the tag sits between its
          // delimiters. Tags named in noPreviewITags get no delimiters and no info entry, but they
          // are still added and counted.
          if (noPreviewITags == null || !noPreviewITags.Contains(tag.Name))
          {
            // Pre-increment: with the counter at 4 the info gets number 5, and AddItagPvInfo
            // stores it under "5".
            itagPvInfo = new ExITagPreviewInfo(tag, tag.Name == "rpr", ++this.globalITagCount);
            this.AddItagPvInfo(itagPvInfo);
            s.resetText(s.Text + itagPvInfo.StartDelimiter);
          }
          tag.pos = s.Text.Length;
          s.AddTag((ExTag) tag);
          // Same test as above, so itagPvInfo is never null here.
          if (noPreviewITags == null || !noPreviewITags.Contains(tag.Name))
            s.resetText(s.Text + itagPvInfo.EndDelimiter);
        }
      }
      return num;
    }

    /// <summary>
    /// Any exception ends preview creation without passing on to the caller. The preview folder is
    /// then deleted and the progress is set to its maximum. The finally block also runs after the
    /// early return when previews are turned off.
    /// </summary>
    public void CreateOpenXPreview(TransUnitLabelMapper tulpm, string previewFolderName)
    {
      try
      {
        this.iTagPreviewInfos.Clear();
        if (!this.converter.CreatePreview)
          return;
        this.inPreviewCreation = true;
        this.converter.AddMessageToProgressDialog(RentaZoResourceManager.Instance.GetString("Import.CreatePreview"), false);
        string workingDirectory = this.converter.WorkingDirectory;
        char directorySeparatorChar = Path.DirectorySeparatorChar;
        // Example: a preview folder "...\prev" with extension ".docx" gives "<working
        // dir>\prev.docx". For the ".xlsx" converter, the source file's own extension is used
        // instead, so an "a.xlsm" source gives "prev.xlsm".
        string str = workingDirectory + directorySeparatorChar.ToString() + Path.GetFileName(previewFolderName) + (this.converter.Extension == ".xlsx" ? Path.GetExtension(this.filePath) : this.converter.Extension);
        DocumentExportInfo exportInfo = new DocumentExportInfo(this.converter.WorkingFileName, Guid.Empty, Guid.Empty, this.languagePair ?? new RentaZo.Common.LanguagePair(new RentaZo.Languages.Language("eng"), new RentaZo.Languages.Language("hun")), new DocumentExportInfo.ExportAdditionalInfo(FontSubstitutionData.CreateEmptyData(), DocumentExportInfo.CommentExportBehaviourInfo.DefaultCommentExportBehaviour, new DocumentComments(), DocumentExportInfo.TrackChangesExport.UndefinedInTMX), false);
        Dictionary<string, List<string>> transUnitLabels = tulpm.TransUnitLabels;
        ExSegmentCollection previews = this.CreateSegmentPreviews(tulpm);
        // The order matters: the export writes str, HTML is made from it, and only after the table
        // has been saved is str deleted.
        this.converter.ExportDocument(previews, (ExTranslationStatusCollection) null, str, exportInfo, (List<TranslationRowImpl>) null);
        this.converter.CreateHTMLFromDocument(str, previewFolderName);
        ITagPreviewInformationCreator previewInformationCreator = new ITagPreviewInformationCreator(this.iTagPreviewInfos);
        ITagPreviewInformationCreator previewInformationCreator1 = previewInformationCreator;
        string workingDirectory1 = this.converter.WorkingDirectory;
        directorySeparatorChar = Path.DirectorySeparatorChar;
        string str1 = directorySeparatorChar.ToString();
        string workingFileName = this.converter.WorkingFileName;
        string str2 = workingDirectory1 + str1 + workingFileName + ".preview";
        previewInformationCreator1.SaveITagTransformationTable(str2);
        this.converter.FileSystem.File.Delete(str);
      }
      catch (PreviewCreator.PreviewSizeLimitExceededException ex)
      {
        if (!this.converter.Cancelled)
        {
          this.converter.AddMessageToProgressDialog(RentaZoResourceManager.Instance.GetString("OpenXMLFramework.CreatePreviewFailedSizeLimit"), true);
          this.converter.SetPreviewCreationFailed((Exception) ex);
        }
        try
        {
          this.converter.FileSystem.Directory.Delete(previewFolderName, true);
        }
        catch
        {
        }
        this.converter.SetProgressToMax();
      }
      catch (Exception ex)
      {
        if (!this.converter.Cancelled)
          this.converter.SetPreviewCreationFailed(ex);
        try
        {
          this.converter.FileSystem.Directory.Delete(previewFolderName, true);
        }
        catch
        {
        }
        this.converter.SetProgressToMax();
      }
      finally
      {
        this.previewITagCollection.Clear();
        this.iTagPreviewInfos.Clear();
        this.inPreviewCreation = false;
      }
    }

    /// <summary>
    /// Makes one segment per trans unit that has labels; units with an empty label list produce no
    /// segment. A label that is not an integer makes int.Parse throw, which ends the whole preview.
    /// </summary>
    private ExSegmentCollection CreateSegmentPreviews(TransUnitLabelMapper tulpm)
    {
      Dictionary<string, List<string>> transUnitLabels = tulpm.TransUnitLabels;
      ExSegmentCollection segmentCollection = new ExSegmentCollection();
      // The divisor is at least one, also when fewer than three progress steps remain.
      int num1 = transUnitLabels.Keys.Count / Math.Max(1, (this.progressListener.MaxProgress - this.progressListener.CurrentProgress) / 3);
      // Progress moves once num2 exceeds num1, so roughly every num1 + 1 units. With 300 labelled
      // units and 90 steps left, the divisor is 30 and num1 is 10; progress then moves about every
      // 11 units, about 27 steps within a budget of 30.
      int num2 = 0;
      foreach (string key in transUnitLabels.Keys)
      {
        ExSegment s = new ExSegment();
        List<string> stringList = transUnitLabels[key];
        if (stringList.Count != 0)
        {
          int num3 = this.converter.CreateTagPreview(s, key);
          for (int index = 0; index < stringList.Count; ++index)
          {
            this.CheckCancelled();
            string str = stringList[index];
            ExSegmentPart tag = new ExSegmentPart(str);
            // Each label's placeholder is placed at the current end of the text, after the tags
            // and any earlier labels.
            tag.@pos = s.Text.Length;
            tag.HasFollowingObject = true;
            s.AddTag((ExTag) tag);
            s.InsertString2(s.Text.Length, num3 + index - 1, this.converter.GetLabelReplacementForPreview(int.Parse(str)), false, false, false, false, false);
          }
          s.CheckSegmentHealth(true);
          segmentCollection.Add(s);
          if (num2 > num1)
          {
            RentaZo.Common.IProgressContext progressListener = this.progressListener;
            progressListener.CurrentProgress = progressListener.CurrentProgress + 1;
            num2 = 0;
          }
          ++num2;
        }
      }
      return segmentCollection;
    }

    /// <summary>
    /// Rewrites the HTML file by copying it token by token into a temporary file. Delimiter markers
    /// are resolved through the preview infos, and b, i, u, strong and em tags outside inline tags
    /// are dropped. The temporary file then replaces the original.
    /// </summary>
    public void ProcessInlineTagsInHtml(string htmlPath)
    {
      Encoding encoding = this.DetectHTMLEncoding(htmlPath);
      PreviewInlineTagStack inlineTagStack = new PreviewInlineTagStack(this.iTagPreviewInfos, this.converter.Extension);
      string path;
      using (TempPathHelper.GetTempFolderForScope(out path, (string) null))
      {
        string str = Path.Combine(path, Path.GetFileName(htmlPath));
        // Without a detected charset, both the reader and the writer use the StreamReader and
        // StreamWriter defaults.
        using (StreamWriter writer = encoding == null ? new StreamWriter((Stream) this.converter.FileSystem.File.Create(str)) : new StreamWriter((Stream) this.converter.FileSystem.File.Create(str), encoding))
        {
          using (StreamReader streamReader = encoding == null ? new StreamReader((Stream) this.converter.FileSystem.File.OpenRead(htmlPath)) : new StreamReader((Stream) this.converter.FileSystem.File.OpenRead(htmlPath), encoding))
          {
            using (RentaZoXmlReader memoQxmlReader = new RentaZoXmlReader(streamReader, (List<string>) null, false))
            {
              while (!memoQxmlReader.EOF)
              {
                memoQxmlReader.Read();
                switch (memoQxmlReader.State)
                {
                  case RentaZoXmlReaderStates.sbase:
                    // Text inside the title element is dropped, although the title tags themselves
                    // are still written.
                    if (!inlineTagStack.InsideTitleTag)
                    {
                      bool flag = false;
                      inlineTagStack.FullValue = memoQxmlReader.FullValue;
                      while (inlineTagStack.FullValue.Length > 0)
                      {
                        // Whichever marker comes first is handled. When the handler reports true,
                        // the label it gives is written and the scan continues on the new
                        // FullValue.
                        int num1 = inlineTagStack.FullValue.IndexOf("MMQITP");
                        int num2 = inlineTagStack.FullValue.IndexOf("PTIQMM");
                        bool flag1 = false;
                        if (num1 >= 0 && (num1 < num2 || num2 == -1))
                        {
                          this.CheckCancelled();
                          flag1 = inlineTagStack.HandleDelimiterStart(num1);
                        }
                        else if (num2 >= 0)
                          flag1 = inlineTagStack.HandleDelimiterEnd(num2);
                        if (flag1)
                        {
                          if (!string.IsNullOrEmpty(inlineTagStack.PrecedingLabel))
                            writer.Write(inlineTagStack.PrecedingLabel);
                        }
                        else
                        {
                          // Reached when no marker is left or a handler returns false. The rest of
                          // the text is then buffered while inside an inline tag, or written out
                          // otherwise.
                          flag = true;
                          break;
                        }
                      }
                      if (flag)
                      {
                        if (inlineTagStack.InsideInlineTag)
                        {
                          inlineTagStack.AppendItpiHtmlText(inlineTagStack.FullValue);
                          break;
                        }
                        writer.Write(inlineTagStack.FullValue);
                        break;
                      }
                      break;
                    }
                    break;
                  case RentaZoXmlReaderStates.stag:
                    RentaZoXmlITag tag = memoQxmlReader.Tag;
                    if (inlineTagStack.InsideInlineTag)
                    {
                      inlineTagStack.AppendItpiHtmlText(tag.ToString());
                      break;
                    }
                    // Outside an inline tag, these five formatting tags are dropped; every other
                    // tag is written, and title tags also switch title mode on the stack.
                    if (!(tag.Name == "b") && !(tag.Name == "i") && (!(tag.Name == "u") && !(tag.Name == "strong")) && !(tag.Name == "em"))
                    {
                      if (tag.Name == "title")
                        inlineTagStack.TitleTag(tag.Type);
                      tag.WriteToStream(writer);
                      break;
                    }
                    break;
                  default:
                    if (!inlineTagStack.InsideTitleTag)
                    {
                      if (inlineTagStack.InsideInlineTag)
                      {
                        inlineTagStack.AppendItpiHtmlText(memoQxmlReader.FullValue);
                        break;
                      }
                      writer.Write(memoQxmlReader.FullValue);
                      break;
                    }
                    break;
                }
              }
            }
          }
        }
        // Runs after the writer's using block has closed and flushed the temporary file, and
        // before the temporary-folder scope ends.
        this.converter.FileSystem.File.Copy(str, htmlPath, true);
      }
    }

    /// <summary>
    /// Takes the text after the first "charset=" up to the next double quote. For example,
    /// charset=utf-8" gives "utf-8". Any failure, such as an unknown name or a read error, gives
    /// null, and the default encoding is used instead.
    /// </summary>
    private Encoding DetectHTMLEncoding(string s)
    {
      try
      {
        using (StreamReader streamReader = new StreamReader((Stream) this.converter.FileSystem.File.OpenRead(s)))
        {
          string end = streamReader.ReadToEnd();
          int num = end.IndexOf("charset=");
          if (num >= 0)
          {
            int startIndex = end.IndexOf('"', num);
            if (startIndex > 0)
              return Encoding.GetEncoding(end.Substring(num + 8, startIndex - (num + 8)));
          }
        }
      }
      catch (Exception)
      {
      }
      return (Encoding) null;
    }

    /// <summary>
    /// Called inside the preview loops so that a cancellation ends them through the exception path
    /// of CreateOpenXPreview.
    /// </summary>
    public void CheckCancelled()
    {
      if (this.converter.Cancelled)
        throw new ProcessingCancelledException();
    }

    /// <summary>
    /// CreateOpenXPreview catches this type before the general handler and reports it with its own
    /// size-limit message.
    /// </summary>
    [Serializable]
    public class PreviewSizeLimitExceededException : Exception
    {
      public PreviewSizeLimitExceededException()
      {
      }

      /// <summary>
      /// Serialization constructor that goes with the Serializable attribute.
      /// </summary>
      protected PreviewSizeLimitExceededException(SerializationInfo info, StreamingContext context)
        : base(info, context)
      {
      }
    }

    [Serializable]
    public class OfficeNotPreviewCapableException : Exception
    {
      public OfficeNotPreviewCapableException()
      {
      }

      protected OfficeNotPreviewCapableException(SerializationInfo info, StreamingContext context)
        : base(info, context)
      {
      }
    }
  }
}
