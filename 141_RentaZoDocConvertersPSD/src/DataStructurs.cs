/*
 * Reads a Photoshop file as five sections in their on-disk order (header, color mode, image
 * resources, layers and masks, image data) and writes it back out section by section. The export
 * re-opens the original file, and each section copies from it while writing, so the file at
 * PsdFilePath must still exist and be unchanged. ProgressInfo turns each section's read position
 * into a value inside one slice of a shared progress range. Static helpers dump each section into
 * separate text files for inspection. TextLocationInfo holds a collector, a paragraph index and a
 * style id for later text rewriting.
 */
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Linq;
using System.IO;
using RentaZo.Common;

namespace RentaZo.DocConverters.PSD
{
	/// <summary>
	/// Locates one paragraph inside a text collector and carries the default style id to use when
	/// that paragraph is rewritten; the converter passes -1 when no shared style was recorded.
	/// </summary>
	class TextLocationInfo
	{
		private TextEntryCollector textCollector;
		private int paragraphIndex;
		private int defaultStyleId;

		public TextLocationInfo(TextEntryCollector textCollector, int paragraphIndex, int defaultStyleId)
		{
			this.textCollector = textCollector;
			this.paragraphIndex = paragraphIndex;
			this.defaultStyleId = defaultStyleId;
		}

		public int ParagraphIndex {
			get {
				return paragraphIndex;
			}
			set {
				paragraphIndex = value;
			}
		}

		public TextEntryCollector TextCollector {
			get {
				return textCollector;
			}
			set {
				textCollector = value;
			}
		}

		public int DefaultStyleId {
			get {
				return defaultStyleId;
			}
			set {
				defaultStyleId = value;
			}
		}
	}

    /// <summary>
    /// Maps a local ratio onto a slice [ProgressStartValue, ProgressStartValue +
    /// ProgressLengthValue] of a listener's progress, so several phases can share one 0..100 range.
    /// </summary>
    public class ProgressInfo
    {
        private IProgressContext progressListener;
        private int progressStartValue;
        private int progressLengthValue;

        public ProgressInfo(IProgressContext progressListener, int progressStartValue, int progressLengthValue)
        {
            this.progressListener = progressListener;
            this.progressStartValue = progressStartValue;
            this.progressLengthValue = progressLengthValue;
        }

        public int ProgressStartValue
        {
            get
            {
                return progressStartValue;
            }

            set
            {
                progressStartValue = value;
            }
        }

        public int ProgressLengthValue
        {
            get
            {
                return progressLengthValue;
            }

            set
            {
                progressLengthValue = value;
            }
        }

        public IProgressContext ProgressListener
        {
            get
            {
                return progressListener;
            }
        }

        /// <summary>
        /// The result is truncated by the int cast: start 35, length 55 and ratio 0.5 give (int)(35
        /// + 27.5) = 62.
        /// </summary>
        public void SetProgressRatio(double ratio)
        {
            progressListener.CurrentProgress = (int)(progressStartValue + ratio * progressLengthValue);
        }
    }



  /// <summary>
  /// Holds the parsed sections of one PSD file; each section object receives this instance as its
  /// owner when it is built.
  /// </summary>
  public class PSDFileStructure : PSDSection
  {
    private PSDHeader header;
    private PSDColorMode colorMode;
    private PSDImageResources imageResources;
    private PSDLayerAndMask layerAndMask;
    private PSDImageData imageData;

		private string psdFilePath;

		public string PsdFilePath {
			get {
				return psdFilePath;
			}
			set {
				psdFilePath = value;
			}
		}

		public PSDHeader Header {
			get {
				return header;
			}
			set {
				header = value;
			}
		}

		public PSDColorMode ColorMode {
			get {
				return colorMode;
			}
			set {
				colorMode = value;
			}
		}

		public PSDImageResources ImageResources {
			get {
				return imageResources;
			}
			set {
				imageResources = value;
			}
		}

		public PSDImageData ImageData {
			get {
				return imageData;
			}
			set {
				imageData = value;
			}
		}

		public PSDLayerAndMask LayerAndMask {
			get {
				return layerAndMask;
			}
			set {
				layerAndMask = value;
			}
		}

		/// <summary>
		/// Sections must be built in this exact order because each constructor reads from wherever
		/// the previous one left the shared reader.
		/// </summary>
		public PSDFileStructure(string filename, ProgressInfo progressInfo)
		{
			PsdFilePath = filename;
			
			// Any exception thrown while opening or parsing is replaced by a single Exception with
			// a fixed message and no inner exception.
			try
			{
				using (Stream fileStream = fileSystem.FileStream.New (filename, FileMode.Open, FileAccess.Read, FileShare.Read))
				using (BEBinaryReader reader = new BEBinaryReader(fileStream))
				{
					header = new PSDHeader(reader, this);
		            colorMode = new PSDColorMode(reader, this);
					// Progress is reported from the reader's position after each section, so large
					// sections such as layers show up as large jumps.
					progressInfo.SetProgressRatio(reader.GetPositionPercentage());
					imageResources = new PSDImageResources(reader, this);
					progressInfo.SetProgressRatio(reader.GetPositionPercentage());
	                layerAndMask = new PSDLayerAndMask(reader, this, progressInfo);
					progressInfo.SetProgressRatio(reader.GetPositionPercentage());
					imageData = new PSDImageData(reader, this);
					progressInfo.SetProgressRatio(reader.GetPositionPercentage());
				}
			}
			catch (Exception)
			{
				throw new Exception("Parsing of the PSD file failed.");
			}
		}


		/// <summary>
		/// Writes a new PSD to outputFile while reading the original file again in parallel; each
		/// section's Export takes both streams, so the calls must follow the on-disk section order
		/// to keep the reader aligned.
		/// </summary>
		public void ExportDocument(string outputFile, ProgressInfo progressInfo)
    {
        using (Stream stream = fileSystem.FileStream.New(outputFile, FileMode.Create))
        using (BEBinaryWriter writer = new BEBinaryWriter(stream))
        using (Stream fileStream = fileSystem.FileStream.New(psdFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
        using (BEBinaryReader reader = new BEBinaryReader(fileStream))
        {
					header.Export(writer, reader);
					colorMode.Export(writer, reader);
					progressInfo.SetProgressRatio(reader.GetPositionPercentage());
					imageResources.Export(writer, reader);
					progressInfo.SetProgressRatio(reader.GetPositionPercentage());
					layerAndMask.MemorySaverExport(writer, reader, progressInfo);
					progressInfo.SetProgressRatio(reader.GetPositionPercentage());
					imageData.Export(writer, reader);

		}
    }

		/// <summary>
		/// Dumps each top-level section into its own text file under dir, reading them one after
		/// another from one reader, so the calls must stay in file order.
		/// </summary>
		public static void Separate(string filename, string dir)
	    {
	        var fileSystem = DocConverterFileSystem.Default;
	        using (var stream = fileSystem.FileStream.New(filename, FileMode.Open))
	        using (BEBinaryReader reader = new BEBinaryReader(stream))
	        {
	            // The header is parsed with no owning file structure, because only its data is
	            // needed for the dump.
	            PSDHeader header = new PSDHeader(reader, null);
	            header.Write(dir + "/FileHeader.txt");

	            PSDSection.ReadDataAndWrite(reader, dir + "/ColorModeData.txt");
	            PSDSection.ReadDataAndWrite(reader, dir + "/ImageResources.txt");
	            PSDLayerAndMask.SimpleReadAndWrite(reader, dir + "/LayerAndMaskInfo.txt");
	            PSDImageData.ReadAndWriteSection(reader, dir + "/ImageData.txt");
	        }
	    }



	/// <summary>
	/// Writes only the layer and mask section into dir; the color mode and image resources sections
	/// are skipped first to reach it, and image data is skipped afterwards.
	/// </summary>
	public static void SeparateLayersAndMasks(string filename, string dir)
	{
	    var fileSystem = DocConverterFileSystem.Default;
	    using (var stream = fileSystem.FileStream.New(filename, FileMode.Open))
	    using (BEBinaryReader reader = new BEBinaryReader(stream))
	    {
	        PSDHeader header = new PSDHeader(reader, null);
	        PSDSection.Skip(reader);
	        PSDSection.Skip(reader);
	        PSDLayerAndMask.ReadAndWriteSection(reader, dir);
	        PSDSection.Skip(reader);
	    }
	}


	public void SaveXml(string filename)
	{
	    using (Stream fileStream = fileSystem.File.Create (filename))
	    using (StreamWriter writer = new StreamWriter (fileStream))
        {
        }
	}

	/// <summary>
	/// Uses the fixed relative directories psdsections and psdlayers, resolved against the current
	/// directory.
	/// </summary>
	public static void Analize(string filePath)
	{

	    var fileSystem = DocConverterFileSystem.Default;
	    string sectionsDir = "psdsections";
	    string layerdir = "psdlayers";

	    // Both output directories are deleted recursively and recreated, so results from an
	    // earlier run never mix with the new dumps.
	    if (fileSystem.Directory.Exists(sectionsDir))
	        fileSystem.Directory.Delete(sectionsDir, true);
	    if (fileSystem.Directory.Exists(layerdir))
	        fileSystem.Directory.Delete(layerdir, true);

	    fileSystem.Directory.CreateDirectory(sectionsDir);
	    fileSystem.Directory.CreateDirectory(layerdir);

	    Separate(filePath, sectionsDir);
	    SeparateLayersAndMasks(filePath, layerdir);
	}
}
}
