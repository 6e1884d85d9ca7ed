using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Schema;

using System.IO;

using RentaZo.CoreStructures;
using RentaZo.Common;
using Bridarix.Utils;

namespace RentaZo.DocConverterFramework.Sdk
{
  public abstract class CharacterBasedConverterBase : ConverterBase, ICharacterBasedConverter, IDocumentConverter
	{
		protected bool stringIDBasedContext;
		protected bool useAsposeForPreview;
		private int progressFlushAt = 5000000;

		#region ICharacterBasedConverter Members

    protected CharacterBasedConverterBase()
      : base()
    {
    }

    // this will be overriden
    public override DocumentConverterConfigurationBase Configuration
		{
			get
			{
				return null;
			}
			set
			{}
		}

		public bool StringIDContext
		{
			get
			{
				return this.stringIDBasedContext;
			}
		}

		public bool UseAsposeForPreview
		{
			get
			{
				return this.useAsposeForPreview;
			}
			set
			{
				this.useAsposeForPreview = value;
			}
		}

    protected RentaZo.Common.LanguagePair languagePair = null;
		public RentaZo.Common.LanguagePair LanguagePair
		{
			get
			{
				return this.languagePair;
			}
			set
			{
			    this.languagePair = value;
            }
		}

    protected IProgressContext progressListener = null;
    public IProgressContext ProgressListener
    {
      get
      {
        return this.progressListener;
      }
      set
      {
        this.progressListener = value;
      }
    }

    public void SetProgressListener(IProgressContext pl)
    {
        this.progressListener = pl;
    }

    protected void AddMessageToProgressDlg(string text, bool iswarning)
    {
      if (this.progressListener != null)
      {
        if (iswarning)
        {
          this.progressListener.LogWarning(text);
        }
        else
        {
          this.progressListener.LogInfo(text);
        }
      }
    }

    protected string workingDirectory;
    public string WorkingDirectory
    {
      get
      {
        return this.workingDirectory;
      }
      set
      {
        this.workingDirectory = value;
      }
    }

    protected string workingFileName;
    public string WorkingFileName
    {
      get
      {
        return this.workingFileName;
      }
      set
      {
        this.workingFileName = value;
      }
    }

    private MinRequiredVersion minRequiredVersion = MinRequiredVersion.NotSpecified;

    public MinRequiredVersion MinRequiredVersion
    {
      get
      {
        return minRequiredVersion;
      }
      protected set
      {
        minRequiredVersion = minRequiredVersion.IncreaseToAtLeast(value);
      }
    }

    protected string externalPreviewInfoBaseUrl;
    public string ExternalPreviewInfoBaseUrl { get { return externalPreviewInfoBaseUrl; } }

    public virtual void CleanupAfterException()
    {}

    public virtual void ExportToPlainText(ExSegmentCollection segmentedText, string targetPath, System.Text.Encoding encoding)
    {}

		public abstract override bool IsMyConfiguration(DocumentConverterConfigurationBase config);
		public abstract char GetNextChar();
		public abstract void OpenDocument(string filePath, ImportTask importTask);
		public abstract void ExportDocument(ExSegmentCollection segmentedText, ExTranslationStatusCollection status, string targetPath, DocumentExportInfo docExportInfo, List<RentaZo.CoreStructures.TranslationRowImpl> rows = null);
		public abstract void ImportFinished();
		public abstract override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null);

		public SegmentPartInfo HandleSegmentPartCreated(int segmentPartNumber, int segmentPartLength, int segmentPartEndOffset)
		{
			return this.ReplaceCurrentSegmentPartWithID(this.FormatPartNumber(segmentPartNumber), segmentPartLength, segmentPartEndOffset);
		}
		protected abstract SegmentPartInfo ReplaceCurrentSegmentPartWithID(string segmentPartStringID, int length, int offset);

		public virtual ExITag FillTag(ExITag tagToBeFilled)
		{
			return tagToBeFilled;
		}

		/// <summary>
		/// Can do additional modifications on the change track info structure before it is displayed
		/// </summary>
		/// <param name="ctInfoToBeFilled">ChangeTrackInfo structure to be modified</param>
		public virtual ExChangeTrackInfo FillChangeTrackInfo(ExChangeTrackInfo ctInfoToBeFilled)
		{
			return ctInfoToBeFilled;
		}

		/// <summary>
		/// Formats the segment part id as: L2.
		/// </summary>
		/// <param name="segmentPartNumber">Number of this part of the segment.</param>
		/// <returns>The formatted ID.</returns>
		public string FormatPartNumber(int segmentPartNumber)
		{
			return "L" + segmentPartNumber.ToString();
		}
		#endregion // ICharacterBasedConverter Members

    protected void CopyDocAsRaw(string sourceFilePath, string destFilePath)
    {
      try
      {
        FileSystem.File.Copy(sourceFilePath, destFilePath, true);
      }
      catch (Exception exc)
      {
        throw exc;
      }
    }

    // Integer progress indicators.
    private int maxProgress = 0;
    protected int MaxProgress
    {
      get
      {
        return this.maxProgress;
      }
      set
      {
        this.maxProgress = value;
        if (OnProgressChanged != null)
        {
          OnProgressChanged(this.maxProgress, this.progress);
        }
      }
    }
    private int progress = 0;
    protected int Progress
    {
      get
      {
        return this.progress;
      }
      set
      {
        this.progress = value;
        if (OnProgressChanged != null)
        {
          OnProgressChanged(this.maxProgress, this.progress);
        }
      }
    }

    private long tickCountAtLastFlush = 0;
    protected int ProgressN
    {
      get
      {
        return this.progress;
      }
      set
      {
        long nowTicks = DateTime.Now.Ticks;

        if (nowTicks - this.tickCountAtLastFlush > this.progressFlushAt)
        {
          if (OnProgressChanged != null)
          {
            OnProgressChanged(this.maxProgress, value);
          }
          this.tickCountAtLastFlush = nowTicks;
        }

        if (this.progress != value)
        {
          this.progress = value;
        }
      }
    }

    public event ProgressChangedEventHandler OnProgressChanged;

    public virtual void Cancel()
    {}

    // Generator can call this to see if we are to be cancelled.
    public bool Cancelled
    {
      get
      {
        if (this.progressListener == null)
        {
            return false;
        }

        return this.progressListener.IsCancelled;
      }
    }

    public virtual bool PostProcessSegmentCollections(List<RentaZo.CoreStructures.TranslationRowImpl> rows, EmbeddedMatchCollection embeddedMatchCollection, LabelTransformationDictionary labelTransformationDictionary, ExternalPreviewInfo externalPreviewInfo = null)
    {
      return false;
    }

    public virtual void PostProcessLabelTransformDictionary(LabelTransformationDictionary labelTransformationDictionary, List<RentaZo.CoreStructures.TranslationRowImpl> rows, LabelTransformationDictionary ltdFinal)
    {
      ltdFinal.CopyFrom(labelTransformationDictionary);
    }

    public virtual void AnnounceLabelMappingChange(LabelTransformationDictionary labelTransformationDictionary)
    {
    }

		/// <summary>
		/// We read the first 2048 chars and search inside for the charset attribute. We don't check if
		/// XML or HTML or whatever, we just search for charset= and try to figure out what to do with the
		/// next characters (up until a whitespace or end tag) as an encoding.
		/// 
		/// If we could get an encoding name, that encoding is returned. If not, we fall back to
		/// whatever default these two found us in the byte order mark: UTF-8, ASCII, Unicode or BigEndianUnicode.
		/// If they are not found, we pass back ASCII.
		/// </summary>
		/// <param name="fileName">The file to check for encoding.</param>
		/// <returns>A valid encoding.</returns>
		public static Encoding DetectEncoding(string fileName)
		{
      var fileSystem = DocConverterFileSystem.Default;
			Stream fs = null;
			int counter = 0;
			while(fs == null)
			{
				try
				{
					++counter;
					fs = fileSystem.FileStream.New(fileName, FileMode.Open, FileAccess.Read);
				}
				catch
				{
					if (counter > 100)  //retry 100 times
					{
						throw;
					}
					System.Threading.Thread.Sleep(10);
				}
			}
			Encoding encoding = Encoding.ASCII;

			// 2048 bytes. Some may say this is too much, but:
			// (1) file reading is practically instantal, unless the file is extremely large.
			// (2) I do not want to invent my own encoding for the blah in this file, since we do
			//    not know anything about it.
			// (3) I do not want to search for all the chars, because the brackets and quotes could be
			//    for example after 100KB in the file.

			byte[] buf = new byte[2048];
			int read = fs.Read(buf, 0, 2048);
				
			if (buf[0] == 0xEF && buf[1] == 0xBB && buf[2] == 0xBF)
			{
				encoding = Encoding.UTF8;
			}
			else if (buf[0] == 0xFF && buf[1] == 0xFE)
			{
				encoding = Encoding.Unicode;
			}
			else if (buf[0] == 0xFE && buf[1] == 0xFF)
			{
				encoding = Encoding.BigEndianUnicode;
			}

			fs.Close();

			// now convert bytes to characters:
			StringBuilder sb = new StringBuilder(read);
			for (int i = 0; i < read; i++)
			{
				sb.Append((char)(buf[i]));
			}

			string text = sb.ToString();

			int encStart = text.IndexOf("charset=");
			if (encStart > 0)
			{
				encStart += "charset=".Length;
				while(encStart < text.Length && char.IsWhiteSpace(text[encStart])) encStart++;

				string encText = "";
				while (encStart < text.Length
					&& !char.IsWhiteSpace(text[encStart])
					&& text[encStart] != '\"'
					&& text[encStart] != '\''
					&& text[encStart] != '/'
					&& text[encStart] != '>')
				{
					encText += text[encStart++];
				}
		
				try
				{
			    	encoding = Encoding.GetEncoding(encText);
				}
				catch
				{}
			}

			return encoding;
		}

		#region Convert to HTMLP
		public enum SourceType
		{
			Rtf,
			Ppt,
			Pptx,
			Docx,
			Xls,
			Xlsx,
			Html,
			// 132's Word filter: the HTML that it has Aspose make of any Word document; its tags are handled as Rtf/Docx ones.
			All
		};

		/// <summary>
		/// Converts a during the extracting process created temporary file, cotaining some documents specific information
		/// together with the document content into an HTMLP document, which is a valid HTML but contains
        /// PlaceHolder labels instead of '{', '@', '}' characters.
		/// </summary>
		public void Convert2Htmlp(string srcFilename, string destFilename, Encoding encoding, SourceType sourcetype, string fileSubDirname, float progressFrom, float progressTo, Dictionary<string, ExITagPreviewInfo> iTagPreviewInfos = null )
		{
			float progressRange = progressTo - progressFrom;
			ProgressN = (int) (progressFrom + progressRange/8);
			PreviewConverter.Convert2Htmlp(srcFilename, destFilename, encoding, sourcetype, fileSubDirname, this.ProgressListener , (int)progressTo, iTagPreviewInfos);
			ProgressN = (int) progressTo;
		}

		/// <summary>
		/// Returns the PlaceHolder Label which should be inserted instead of a PlaceHolder character ('@').
		/// </summary>
        /// <param name="segpartid">Will be the suffix of the label: #MQprvl#<paramref name="segpartid"/>#</param>
        /// <returns>The replacement label text</returns>
        public string GetLabelReplacementForPreview(int segpartid)
        {
            return "#MQprvl#" + segpartid.ToString() + "#";
        }

    // why doesn't .NET have a Stream ReadAllText overriden to get an encoding?
    public static string ReadFileWithEncoding(string srcFilename, Encoding encoding)
    {
      var fileSystem = DocConverterFileSystem.Default;
      Stream fs = fileSystem.FileStream.New(srcFilename, FileMode.Open, FileAccess.Read);
      char[] rbuff = new char[fs.Length];
      fs.Close();
      StreamReader sr = new StreamReader(fileSystem.File.OpenRead(srcFilename), encoding);
      int charsRead = sr.Read(rbuff, 0, rbuff.Length);
      sr.Close();
      string rvl = new string(rbuff, 0, charsRead);
      return rvl;
    }
    
    /// <summary>
    /// Converts an imported HTML file to htmlp which contains
    /// an encoded version of the document inside.
    /// </summary>
    public void Convert2HtmlpFromHTML(string srcFilename, string destFilename, float progressFrom, float progressTo, bool bodyTagFound, bool keepTargetBlankAttributes = false)
    {
        PreviewConverter.Convert2HtmlpFromHTML(srcFilename, destFilename, this.ProgressListener, (int)progressTo, bodyTagFound, keepTargetBlankAttributes);
        ProgressN = (int)progressTo;
    }

		/// <summary>
		/// Removes script elements from s
		/// </summary>
		protected static string RemoveScripts(string s)
		{
			string elementStart = "<script";
			string elementEnd   = "</script";

			int p   = 0;
			string r = "";
			while ((p = s.IndexOf(elementStart, p, StringComparison.OrdinalIgnoreCase)) >= 0)
			{
				int tagEnd = s.IndexOf('>', p);
				int scriptEnd = tagEnd < 0 ? -1 : s.IndexOf(elementEnd, tagEnd, StringComparison.OrdinalIgnoreCase);
				r += s.Substring(0, p);
				if (scriptEnd >= 0)
					scriptEnd = s.IndexOf('>', scriptEnd);
				if (scriptEnd < 0)
				{
					s = "";
					break;
				}
				scriptEnd++;
				s = s.Substring(scriptEnd);
				p = 0;
			}
			r += s;
			return r;
		}
    #endregion

    public override bool AvailableForNewFilterConfigResourceCreation
    {
      get { return true; }
    }

    public static void ThrowNotSupportedFormatException()
    {
      throw new DocFormatNotSupportedException();
    }

    /// <summary>
    /// Returns true, if BiDi controls are explicitely specified by the doc that should be kept to arrive to the original ones
    /// when producing the output document from the sdlxliff.
    /// </summary>
    public virtual bool ProvidesRtlRangesExplicitely
    {
      get { return false; }
    }

    /// <summary>
    /// Starting and ending Whitespaces are to trimmed for some converters in the WOS case.
    /// </summary>
    public bool CanEmmitStartingAndEndingWS
    {
      get
      {
          return this.canEmmitStartingAndEndingWS;
      }
      set
      {
          this.canEmmitStartingAndEndingWS = value;
      }
    }
    private bool canEmmitStartingAndEndingWS;

    /// <summary>
    /// Starting and ending Whitespaces are to be trimmed for some converters in the non-WOS case.
    /// </summary>
    public bool TrimStartingAndEndingWs
    {
      get
      {
        return this.trimStartingAndEndingWs;
      }
      set
      {
        this.trimStartingAndEndingWs = value;
      }
    }
    private bool trimStartingAndEndingWs = true;
  }

  /// <summary>
  /// Collects the matches calculated upon embedded documents and makes these available in the main
  /// document export/import process.
  /// </summary>
  public class EmbeddedMatchCollection
  {
    Dictionary<Guid, List<EmbeddedSegmentMatch>> rowMatches = new Dictionary<Guid, List<EmbeddedSegmentMatch>>();

    /// <summary>
    /// Constructor.
    /// </summary>
    public EmbeddedMatchCollection()
    {}

    /// <summary>
    /// Registers the found matches calculated by the embedded extractors for one row.
    /// </summary>
    /// <param name="rowID">ID of the row to which the matches belong.</param>
    /// <param name="embeddedMatchList">The matches to be registered for the row.</param>
    public void RegisterMatches(Guid rowID, List<EmbeddedSegmentMatch> embeddedMatchList)
    {
      if (this.rowMatches.ContainsKey(rowID))
      {
        throw new Exception("Matches already registered to this row.");
      }
      this.rowMatches.Add(rowID, embeddedMatchList);
    }

    /// <summary>
    /// Fetches a list of registered embedded matches in the collection that are registered for the row GUID specified.
    /// If no matches are found, an empty list is returned.
    /// </summary>
    /// <param name="rowID">ID of the row to which the matches should belong.</param>
    public List<EmbeddedSegmentMatch> GetRegisteredMatches(Guid rowID)
    {
      if (!this.rowMatches.ContainsKey(rowID))
      {
        return new List<EmbeddedSegmentMatch>();
      }
      return this.rowMatches[rowID];
    }
  }
}
