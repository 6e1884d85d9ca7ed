/*
 * Shared base for converters that read a document one character at a time. Subclasses supply
 * GetNextChar, OpenDocument, ExportDocument and ImportFinished, while this class holds the
 * language pair, working paths and progress listener they share. Progress flows through
 * MaxProgress, Progress and the throttled ProgressN into OnProgressChanged, and messages and
 * cancellation go through the listener. Static helpers detect a file's encoding from its byte
 * order mark or a charset declaration, read text in that encoding and strip script blocks. The
 * preview methods hand HTML preview building to PreviewConverter, and each created segment part is
 * renamed "L" plus its number through ReplaceCurrentSegmentPartWithID.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

using Bridarix.Utils;
using Aspose.Words.Drawing;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverterFramework.Legacy
{
	public abstract class CharacterBasedConverterBase:ConverterBase, ICharacterBasedConverter
	{

        #region ICharacterBasedConverter members

        /// <summary>
        /// Minimum gap in DateTime ticks between events raised by ProgressN. A tick is 100
        /// nanoseconds, so 5,000,000 ticks is half a second.
        /// </summary>
        private int progressFlushAt = 5000000;

        int maxProgress;
        int progress;
		/// <summary>
		/// Starts at zero, so the first ProgressN set always raises the event, because the current
		/// tick count is far larger than the gap.
		/// </summary>
		long tickCountAtLastFlush;

		/// <summary>
		/// Read through StringIDContext; only subclasses can set it.
		/// </summary>
		protected bool stringIDBasedContext = false;

        protected bool useAsposeForPreview;



		protected string workingDirectory;
		protected string workingFileName;

		protected LanguagePair languagePair;
		protected IProgressContext progressListener;
        protected string externalPreviewInfoBaseUrl = null;

        private bool canEmmitStartingAndEndingWS = false;

        private RentaZo.Common.MinRequiredVersion minRequiredVersion = Common.MinRequiredVersion.NotSpecified;


        private bool trimStartingAndEndingWs = true;
        

        protected CharacterBasedConverterBase() { }

        #region Abstract part of code shared for inheritors.
        public abstract char GetNextChar();
		public abstract void OpenDocument(string filePath, ImportTask importTask);
        public abstract void ExportDocument(ExSegmentCollection segmentedText, ExTranslationStatusCollection status, string targetPath, DocumentExportInfo docExportInfo, List<TranslationRowImpl> rows=null);
		public abstract void ImportFinished();

		public abstract override ConverterConfiguratorControlBase CreateConfigControl(string fileName, string[] fileNames=null);

		public abstract override ConverterConfiguratorControlBase GetConfigControl();

		public abstract override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null);


        /// <summary>
        /// Always reads as null and drops any value set, so this class keeps no configuration
        /// object of its own.
        /// </summary>
        public override DocumentConverterConfigurationBase Configuration
        {
            get
            { return null; }
            set
            {
                /*do nothing*/
            }
        }


        public bool StringIDContext
        {
            get
            {
                return stringIDBasedContext;
            }
        }

        public bool UseAsposeForPreview
        {
            get { return useAsposeForPreview; }
            set { useAsposeForPreview = value; }
        }

        public LanguagePair LanguagePair
        {
            get { return languagePair; }
            set { languagePair = value; }
        }

        public IProgressContext ProgressListener
        {
            get { return progressListener; }
            set { progressListener = value; }
        }

        public void SetProgressListener(IProgressContext pl)
        {
            progressListener = pl;
        }
		/// <summary>
		/// Does nothing when no listener is set; otherwise iswarning picks LogWarning over LogInfo.
		/// </summary>
		protected void AddMessageToProgressDlg(string text, bool iswarning)
		{
			if (progressListener != null)
			{
                if (iswarning)
                {
                    progressListener.LogWarning(text);
                }
                else
                {
                    progressListener.LogInfo(text);
                }
			}
		}
		public event ProgressChangedEventHandler OnProgressChanged;
		protected int MaxProgress 
		{ 
			get 
			{ 
				return maxProgress; 
			} 
			set 
			{
				this.maxProgress = value;
                // Every set raises the event with the new maximum and the current progress,
                // without the throttling that ProgressN applies.
                if (this.OnProgressChanged != null)
                {
				    OnProgressChanged(this.maxProgress, this.progress);
                }
			}
		}
		
		protected int Progress
		{
			get 
			{ 
				return progress; 
			} 
			set 
			{
				this.progress = value;
                if (this.OnProgressChanged != null)
                {
				    OnProgressChanged(this.maxProgress, this.progress);
                }
			}
		}
		/// <summary>
		/// Throttled progress setter. The event fires only if more than progressFlushAt ticks have
		/// passed since the last event, yet the value is stored every time. Example: sets at 0.0 s,
		/// 0.2 s and 0.6 s raise events at 0.0 s and 0.6 s only, and the 0.2 s value is stored but
		/// never reported.
		/// </summary>
		protected int ProgressN
		{
			get
			{ 
				return this.progress; 
			} 
			set 
			{
				Int64 tickCount = System.DateTime.Now.Ticks;
                if (tickCount - tickCountAtLastFlush > progressFlushAt)
                {
                    if (this.OnProgressChanged != null)
                    {
                        OnProgressChanged(this.maxProgress, value);
                    }
                    // The timestamp resets only when an event is raised, so the gap is measured
                    // from the last reported value.
                    tickCountAtLastFlush = tickCount;
                }

				this.progress = value;
			}
		}

		public virtual void Cancel(){}
		/// <summary>
		/// False when no listener is set; otherwise the listener's IsCancelled.
		/// </summary>
		public bool Cancelled 
		{
			get 
			{
				if (null == this.progressListener)
					return false;
				return this.progressListener.IsCancelled;
			}
		}

		/// <summary>
		/// Default changes nothing and returns false.
		/// </summary>
		public virtual bool PostProcessSegmentCollections(List<TranslationRowImpl> rows,
            EmbeddedMatchCollection embeddedMatchCollection,
            LabelTransformationDictionary labelTransformationDictionary,
            ExternalPreviewInfo externalPreviewInfo = null)
		{
            return false;
        }

		public virtual void PostProcessLabelTransformDictionary(
            LabelTransformationDictionary labelTransformationDictionary, 
            List<TranslationRowImpl> rows, 
            LabelTransformationDictionary ltdFinal)
		{
			// Default passes the dictionary through unchanged by copying it into ltdFinal; rows
			// are not consulted.
			ltdFinal.CopyFrom(labelTransformationDictionary);
		}

		public virtual void AnnounceLabelMappingChange(LabelTransformationDictionary labelTransformationDictionary)
		{
        }

        #endregion

		#region helper methods
		/// <summary>
		/// Guesses a file's encoding. It starts with ASCII, replaces that with a byte order mark
		/// match, and then replaces it again with any charset= declaration in the first 2048 bytes
		/// whose name Encoding.GetEncoding accepts.
		/// </summary>
		public static System.Text.Encoding DetectEncoding(string fileName)
		{
			FileStream fs = null;
			int i=0;
			// Opening is tried up to 101 times, with a 10 ms pause after each of the first 100
			// failures; the 101st failure rethrows.
			while (fs==null)
			{
				try
				{
					i++;
					fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
				} 
				catch 
				{
					if (i>100)
						throw;
					System.Threading.Thread.Sleep(10);
				}
			}

			System.Text.Encoding encoding = System.Text.Encoding.ASCII;
			// Only the first 2048 bytes are examined. For a shorter file the unread tail stays
			// zero, so a file of fewer than two or three bytes never matches a mark.
			byte[] pBom = new byte[2048];
			int bomChars = fs.Read(pBom, 0, 2048);

			// EF BB BF is the UTF-8 mark, FF FE is little-endian UTF-16 and FE FF is big-endian
			// UTF-16.
			if (pBom[0] == 0xEF && pBom[1] == 0xBB && pBom[2] == 0xBF)
				encoding = System.Text.Encoding.UTF8;
			else if (pBom[0] == 0xFF && pBom[1] == 0xFE)
				encoding = System.Text.Encoding.Unicode;
			else if (pBom[0] == 0xFE && pBom[1] == 0xFF)
				encoding = System.Text.Encoding.BigEndianUnicode;

			fs.Close();

			StringBuilder sb = new StringBuilder(bomChars);
			// Each byte becomes one char so that "charset=" can be found in ASCII-compatible text.
			// Multibyte characters turn into unrelated chars but do not shift positions.
			for (int i2=0; i2<bomChars; i2++)
				sb.Append((char)pBom[i2]);

			string textCode = sb.ToString();
			int charSetIndex = textCode.IndexOf("charset=");
			// A declaration at position 0 is ignored because the test is > 0. Example:
			// charset=utf-8"> yields utf-8 after leading whitespace is skipped, stopping at the
			// quote.
			if (charSetIndex > 0)
			{
				charSetIndex+="charset=".Length;
				for (; charSetIndex < textCode.Length && Char.IsWhiteSpace(textCode[charSetIndex]); charSetIndex++);

				string encodingCode = "";
				// The name ends at whitespace, a quote, an apostrophe, a slash, '>' or the end of
				// the buffer.
				while (charSetIndex < textCode.Length && !Char.IsWhiteSpace(textCode[charSetIndex]) && textCode[charSetIndex]!='"' && textCode[charSetIndex]!='\'' 
											&& textCode[charSetIndex]!='/' && textCode[charSetIndex]!='>')
					encodingCode += textCode[charSetIndex++];

				// An unknown name makes GetEncoding throw; the exception is swallowed and the
				// earlier guess stands.
				try
				{
					encoding = System.Text.Encoding.GetEncoding(encodingCode);
				} 
				catch 
				{
				}
			}

			return encoding;
		}

		/// <summary>
		/// Convert2Htmlp casts this to the Sdk SourceType by numeric value, so the member order
		/// here has to line up with that enum's.
		/// </summary>
		public enum SourceType { Rtf,Ppt,Pptx,Docx,Xls, Xlsx,Html};
		public void Convert2Htmlp(string srcFilename, string destFilename, System.Text.Encoding encoding, SourceType sourcetype, 
                                  string fileSubDirname, float progressFrom, float progressTo, Dictionary<string, ExITagPreviewInfo> iTagPreviewInfos = null)
		{
            // Progress moves to one eighth of the range before the conversion and to progressTo
            // after it; with 20 and 60 that is 25, then 60. Both go through the throttled
            // ProgressN, so either may go unreported.
            float progressvalue = progressTo - progressFrom;
            this.ProgressN = (int)(progressFrom + (progressvalue / 8));

            PreviewConverter.Convert2Htmlp(srcFilename, destFilename, encoding, 
                                           (Sdk.CharacterBasedConverterBase.SourceType)sourcetype, fileSubDirname, this.ProgressListener, (int)progressTo, iTagPreviewInfos);


            this.ProgressN = (int)progressTo;
		}


		/// <summary>
		/// Builds the preview placeholder for a segment part; 12 gives "#MQprvl#12#".
		/// </summary>
		public string GetLabelReplacementForPreview(int segpartid)
		{
			return "#MQprvl#" + segpartid + "#";
		}

		public static string ReadFileWithEncoding(string srcFilename, System.Text.Encoding encoding)
		{
            FileInfo fileInfo = new FileInfo(srcFilename);
            // The buffer holds one char per byte of the file, and the returned string is cut to
            // the number of chars the Read call returned.
            char[] charContent = new char[fileInfo.Length];

            Stream stms = new FileStream(srcFilename, FileMode.Open, FileAccess.Read);
            stms.Close();

            StreamReader sr = new StreamReader(srcFilename, encoding);
            int charsRead = sr.Read(charContent, 0, charContent.Length); 

            sr.Close();

            String content = new String(charContent, 0, charsRead);
            return content;
		}

		/// <summary>
		/// Delegates to PreviewConverter, then sets ProgressN to progressTo.
		/// </summary>
		public void Convert2HtmlpFromHTML(string srcFilename, string destFilename, float progressFrom, float progressTo, bool bodyTagFound, bool keepTargetBlankAttributes = false)
		{
            PreviewConverter.Convert2HtmlpFromHTML(srcFilename, destFilename, this.ProgressListener, (int)progressTo, bodyTagFound, keepTargetBlankAttributes);
			this.ProgressN = (int)progressTo; 
		}

		/// <summary>
		/// Removes every span from "&lt;script" through the '&gt;' that ends the following
		/// "&lt;/script", keeping the text around it; "a&lt;script&gt;x&lt;/script&gt;b" gives
		/// "ab". Matching ignores case, so "&lt;SCRIPT" is removed too.
		/// </summary>
		protected static string RemoveScripts(string s)
		{
			string start = "<script";
			string end = "</script";
			int i=0;
			string retval=""; 
			// Each pass appends the text before "<script" and cuts s just past the closing tag's
			// '>', so the search restarts from index 0 of the shorter remainder.
			for (; (i=s.IndexOf(start, i, StringComparison.OrdinalIgnoreCase))>=0;i=0)
			{
				int j = s.IndexOf('>', i);
				int k = j < 0 ? -1 : s.IndexOf(end, j, StringComparison.OrdinalIgnoreCase);

				retval = retval + s.Substring(0, i);
				if (k >= 0)
					k = s.IndexOf('>', k);
				// Everything from "<script" to the end is dropped in three cases: no '>' follows
				// "<script", no "</script" follows that, or no '>' follows "</script". Example:
				// "a<script>x" gives "a".
				if (k < 0)
				{
					s = "";
					break;
				}
				k++;
				s = s.Substring(k);
			}
			retval = retval + s;

			return retval;
		}
		#endregion

		public static void ThrowNotSupportedFormatException()
		{
			throw new DocFormatNotSupportedException();
		}

		#endregion

        public override bool AvailableForNewFilterConfigResourceCreation
        {
            get { return true; }
        }

        public virtual bool ProvidesRtlRangesExplicitely { get { return false; } }
        public bool CanEmmitStartingAndEndingWS { get { return canEmmitStartingAndEndingWS; } set { canEmmitStartingAndEndingWS = value; } }

        public string ExternalPreviewInfoBaseUrl { get { return externalPreviewInfoBaseUrl; } }

        public bool TrimStartingAndEndingWs { get { return trimStartingAndEndingWs; } set { trimStartingAndEndingWs = value; } }

        public abstract override bool IsMyConfiguration(DocumentConverterConfigurationBase config);

        public string WorkingDirectory
        {
            get { return workingDirectory; }
            set { workingDirectory = value; }
        }

        public string WorkingFileName
        {
            get { return workingFileName; }
            set { workingFileName = value; }
        }

        /// <summary>
        /// The setter passes the value to IncreaseToAtLeast on the current requirement instead of
        /// assigning it, and only subclasses can call it.
        /// </summary>
        public MinRequiredVersion MinRequiredVersion { get { return minRequiredVersion; } protected set {minRequiredVersion = minRequiredVersion.IncreaseToAtLeast(value);} 
}
        /// <summary>
        /// Subclasses replace the current segment part with the given string ID;
        /// HandleSegmentPartCreated supplies IDs from FormatPartNumber.
        /// </summary>
        protected abstract SegmentPartInfo ReplaceCurrentSegmentPartWithID(string segmentPartStringID, int length, int offset);

        public virtual void CleanupAfterException(){}


        public virtual void ExportToPlainText(ExSegmentCollection segmentedText, string targetPath) { }

        /// <summary>
        /// Part 7 becomes ID "L7" before it is handed to ReplaceCurrentSegmentPartWithID.
        /// </summary>
        public SegmentPartInfo HandleSegmentPartCreated(int segmentPartNumber, int segmentPartLength, int segmentPartEndOffset)
        {
            return ReplaceCurrentSegmentPartWithID(FormatPartNumber(segmentPartNumber), segmentPartLength, segmentPartEndOffset);
        }

        /// <summary>
        /// Default returns the same tag object unchanged.
        /// </summary>
        public virtual ExITag FillTag(ExITag tagToBeFilled)
		{
			return tagToBeFilled;
		}

        /// <summary>
        /// Default returns the same change-tracking object unchanged.
        /// </summary>
        public virtual ExChangeTrackInfo FillChangeTrackInfo(ExChangeTrackInfo ctInfoToBeFilled)
        {
            return ctInfoToBeFilled;
        }

		public string FormatPartNumber(int segmentPartNumber)
		{
			return "L" + segmentPartNumber.ToString();
		}

        protected void CopyDocAsRaw(string sourceFilePath, string destFilePath)
        {
            try
            {
                // Overwrites any existing file at destFilePath because the overwrite flag is true.
                File.Copy(sourceFilePath, destFilePath, true);
            }
            catch (Exception ex) {
                throw ex;
            }
        }
	}

}
