/*
 * Holds the settings of an XML document filter and moves them between memory, an XML configuration
 * stream, a zipped XSLT package and an older configuration type. The edit methods change the tag,
 * attribute, entity, entity-group and sample-file lists, set Dirty on real changes and raise the
 * matching change events. Sample files, plus a DTD or XSD processor that is built when first
 * needed, feed the Populate methods that discover tags, attributes and entities; ReadTagLists or
 * ReadEntityLists must run first so that the processors exist. SaveDataContent writes its sections
 * in the exact order LoadDataContent reads them. The entity lookups try custom entities before the
 * selected entity groups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using RentaZo.DocConverterFramework;
using RentaZo.Common.Utils;
using RentaZo.DocConverters.XML.EntityGroupes;
using System.Xml.Xsl;
using RentaZo.Common;
using System.Windows.Forms;
using RentaZo.Common.Application;
using RentaZo.Common.ResFx;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.DocConverters.PlainText;
using System.Globalization;

namespace RentaZo.DocConverters.XML
{

	/// <summary>
	/// This data represents a filter configuration the filter works with.
	/// </summary>
	[Serializable]
	public class XmlFilterConfiguration_v2 : DocumentConverterConfigurationBase
	{
		#region Constants

		/// <summary>
		/// Name of the synthetic inline tag that stands for an entity. GetInlineTagsInfo and
		/// TagList both append it with a single "val" attribute, so these constants must stay in
		/// step with those methods.
		/// </summary>
		public const string EntityTagName = "mq:ch";
		public const string EntityAttributeName = "val";

		public const string InlineNonTransTagName = "mq:nt";
		public const string InlineNonTransAttributeName = "val";

		/// <summary>
		/// Same value as the default of outputEncodingKey; OeName treats an output key of -1 as
		/// "take the input encoding".
		/// </summary>
		public const int SameAsOriginalEncodingKey = -1;

		#endregion

		#region Constants

		/// <summary>
		/// Boolean options are stored as these two strings. On load only an exact match with
		/// Val_Yes turns an option on, so any other text, including "Yes", reads as false.
		/// </summary>
		private const string Val_Yes = "yes";
		private const string Val_No = "no";

        private const string Tag_SampleFileList = "SampleFileList";

        private const string Att_Name = "name";	

	
		private const string Att_Version = "version";

		private const string Tag_SampleDTDPath = "SampleDTDPath";

        private const string Att_Value = "value";

        private const string Att_IsDTD = "isdtd";

		private const string Tag_GeneralOptions = "GeneralOptions";

		private const string Att_LogWarnings = "logwarnings";		
	
		private const string Att_ImportComments = "importcomments";
		private const string Att_DetectEncoding = "detectencoding";
		private const string Att_InputEncodingKey = "inputencodingkey";
		private const string Att_OutputEncodingKey = "outputencodingkey";
		private const string Att_NormalizeWS = "normalizews";
		private const string Att_ObserveXmlSpaceAttribute = "observexmlspace";
		private const string Att_RestoreEntities = "restoreentities";
		private const string Att_AssocDTD = "assocdtd";
		private const string Att_TreatNewLinesAsSegmentBreak = "treatnewlinesassegmentbreak";
		private const string Att_HasProcessingInstructionAttributes = "hasprocessinginstructionattributes";

		private const string Tag_HandledTags = "HandledTags";

		private const string Tag_EntityGroupes = "EntityGroupes";
		private const string Tag_EntityGroupe = "EntityGroupe";

		private const string Tag_CustomEntities = "CustomEntities";

		private const string Tag_XsltData = "XsltData";
		private const string Att_OrigXsltFilePath = "originalfilepath";

		/// <summary>
		/// Written as the filtername attribute on save and compared exactly on load; a stored
		/// configuration with any other value is rejected with InvalidDataException.
		/// </summary>
		public const string Val_FilterName = "XML Filter";
		
		#endregion

		/// <summary>
		/// Raised only when a call really changes the list, so subscribers get no event for
		/// duplicate or absent items.
		/// </summary>
		public event SimpleEventHandler SampleFileListChangedEvent;
		public event SimpleEventHandler TagListChangedEvent;
		   	     
		/// <summary>
		/// Raised by PopulateEntityListFromSampleFiles and RemoveEntity only after a change, but by
		/// AddHandledEntity on every call.
		/// </summary>
		public event SimpleEventHandler EntityListChangedEvenet;
		   	     
		#region Membervariables

        /// <summary>
        /// Holds SampleFile objects. Paths are compared with ordinal, case-sensitive string
        /// equality, so the same file given with different casing is kept twice.
        /// </summary>
        private ArrayList sampleFiles = new ArrayList();

        private string name;

        /// <summary>
        /// Through their setters the DTD and XSD sample paths exclude each other: setting one nulls
        /// the other and drops both cached processors. LoadDataContent and CopyData assign the
        /// fields directly.
        /// </summary>
        private string sampleDTDPath;

        private string sampleXSDPath;

        /// <summary>
        /// Not serialized. ReadTagLists or ReadEntityLists rebuild it from sampleDTDPath when it is
        /// null, and the path setters and CopyData reset it so that the next read uses the current
        /// path.
        /// </summary>
        [NonSerialized]
        private DtdProcessor dtdproc = null;

        [NonSerialized]
        private XsdPreprocessor xsdproc = null;

        /// <summary>
        /// Zip package of the XSLT stylesheet and the files it references, built by
        /// SetXsltTransform; null means no transform. xsltTransformPath keeps the original
        /// main-file path, and its file name locates the main stylesheet inside the package.
        /// </summary>
        private byte[] xsltTransform = null;

        private string xsltTransformPath = string.Empty;

        private bool logWarnings = false;



		/// <summary>
		/// Holds XmlTag_v2 items. The add methods skip exact-name duplicates, but LoadDataContent
		/// appends whatever the stream contains.
		/// </summary>
		protected ArrayList handledTags = new ArrayList();

		private bool detectEncoding = true;
		/// <summary>
		/// Defaults to the UTF-8 code page. OeName uses it whenever outputEncodingKey is -1.
		/// </summary>
		private int inputEncodingKey = System.Text.Encoding.UTF8.CodePage;
		private int outputEncodingKey = -1;
		private bool normalizeWhiteSpace = true;

		private bool observeSpaceAttribute = true;


		/// <summary>
		/// Boxed XmlEntityGroupes values. Order matters, because GetEntity(int) returns the first
		/// group that knows a code.
		/// </summary>
		private ArrayList supportedEntityGroupes = new ArrayList();

		/// <summary>
		/// XmlEntity_v2 items. AddHandledEntity does not check names, so duplicates are possible,
		/// and every lookup by name returns the first match.
		/// </summary>
		private ArrayList handledEntities = new ArrayList();
		protected bool importComments = false;


		/// <summary>
		/// Exposed live through ImportedEntities. LoadDataContent and CopyData replace the object,
		/// so references taken earlier keep pointing at the old collection.
		/// </summary>
		private ImportedEntityCollection_v2 iec = new ImportedEntityCollection_v2();

		private bool treatNewLineAsSegmentBreak;
		private bool restoreCustomEntities = false;

		private string dtdNameOrNsUri;

		/// <summary>
		/// Set to true by setters and edit methods when something changes. No code here sets it
		/// back to false; it is cleared only when a caller assigns false through the property.
		/// </summary>
		private bool dirty;


		private bool hasProcessingInstructionAttributes;

		/// <summary>
		/// TreatOpenTagAsEmpty lower-cases the queried name before searching this list, so entries
		/// must be stored in lower case to match.
		/// </summary>
		protected List<string> EmptyOpenTags = new List<string>();

		#endregion

		#region Initialization and basic filter information

		/// <summary>
		/// V2 is the only member. CurrentVersion writes it on save, and LoadDataContent accepts
		/// nothing else.
		/// </summary>
		internal enum XmlConfigVersion
		{
			V2
		}

		private XmlConfigVersion CurrentVersion
		{
			get
			{
                return XmlConfigVersion.V2;
			}
		}

		/// <summary>
        /// A list of XML namespaces this filter supports. 
		/// </summary>
		internal Dictionary<string,List<string>> XsdNamespaces
		{
			// Builds a fresh dictionary on each call, so callers may change it freely. It stays
			// empty until ReadTagLists or ReadEntityLists has created the XSD processor.
			get
			{
                Dictionary<string,List<string>> nsl = new Dictionary<string,List<string>>(); 
				if (xsdproc == null)
				{
					return nsl;
				}
				xsdproc.FillNamespaceAbbrevs(nsl);
				return nsl;
			}
		}

		public XslCompiledTransform XsltTransform
		{
			// Each call rebuilds the transform from the stored package. The bytes are written as
			// pack.zip into a new unique temp folder and unpacked there, and the main stylesheet
			// is found by the file name of xsltTransformPath. Any failure yields null instead of
			// an exception, and the folder is deleted in finally in every case. Every access
			// repeats the disk work and compilation, so a caller that needs the transform more
			// than once should keep the returned object.
			get
			{
				if (xsltTransform == null)
					return null;
				string tempfolder = IOHelper.GetUniqueSubfolder(IOHelper.GetTempPathC(), "xslt");
				if (!Directory.Exists(tempfolder))
				{
					Directory.CreateDirectory(tempfolder);
				}
				try
				{
					BinaryWriter bw = new BinaryWriter(File.Create(Path.Combine(tempfolder, "pack.zip")));
					bw.Write(xsltTransform);
					bw.Close();
					
					XmlFilterConfiguration_v2.ExtractFile(Path.Combine(tempfolder, "pack.zip"), tempfolder);


					string filepath = Path.Combine(tempfolder, Path.GetFileName(this.xsltTransformPath));

					XmlReaderSettings settings = new XmlReaderSettings();
					settings.CheckCharacters = false;
					// DTDs inside the stylesheet are allowed, and the reader itself gets no
					// resolver. Included or imported files are resolved by the XmlUrlResolver
					// passed to Load, relative to baseUri, which is why baseUri points at the
					// unpacked file.
					settings.ProhibitDtd = false;
					settings.XmlResolver = null;

					string baseUri = filepath;
					using (StreamReader sr = new StreamReader(filepath))
					using (XmlReader xr = XmlReader.Create(sr, settings, baseUri))
					{
						XslCompiledTransform xslTransform = new XslCompiledTransform();
						// The first argument enables the XSLT document() function; the second
						// keeps embedded script disabled.
						XsltSettings templateSettings = new XsltSettings(true, false);
						xslTransform.Load(xr, templateSettings, new XmlUrlResolver());
						xr.Close();
						sr.Close();

						return xslTransform;
					}
				}
				catch (Exception)
				{
					return null;
				}
				finally
				{
					try
					{
						if (Directory.Exists(tempfolder))
						{
							Directory.Delete(tempfolder, true);
						}
					}
					catch (Exception)
					{

					}
				}
			}
		}

		/// <summary>
		/// Unpacks every file entry of the zip into tempFolderName and recreates its subfolders. It
		/// returns false only when the archive cannot be opened. Errors during extraction
		/// propagate, and the XsltTransform getter turns them into null.
		/// </summary>
		private static bool ExtractFile(string filePath, string tempFolderName)
		{
			Stream instream;
			try
			{
				instream = File.OpenRead(filePath);
			}
			catch (IOException)
			{
				return false;
			}
			
			using (instream)
			using (ZipInputStream zipInstream = new ZipInputStream(instream))
			{
				ZipEntry entry;
				int sz;
				int bufsize = 64*1024;
				byte[] data = new byte[bufsize];
				// Normalizing the folder and adding a trailing separator makes the prefix test
				// below exact: without the separator, "C:\t\x" would also match a sibling path
				// such as "C:\t\xy\a.xsl".
				string baseFolder = Path.GetFullPath(tempFolderName);
				if (!baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
				{
					baseFolder += Path.DirectorySeparatorChar;
				}
				while ((entry = zipInstream.GetNextEntry()) != null)
				{
					if (!entry.IsDirectory)
					{
						string fileName = entry.Name;

						string finalfilename = Path.GetFullPath(Path.Combine(tempFolderName, fileName));
						// An entry whose combined full path lands outside the base folder, for
						// example a name starting with "..\", is skipped and not written.
						if (!finalfilename.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
						{
							continue;
						}

						Directory.CreateDirectory(Path.GetDirectoryName(finalfilename));

						Stream fsNewFile = File.OpenWrite(finalfilename);
						// Copies the current entry in 64 KB chunks. Read returns 0 at the end of
						// each entry, not at the end of the archive.
						while ((sz = zipInstream.Read(data, 0, data.Length)) > 0)
						{
							fsNewFile.Write(data, 0, sz);
						}
						fsNewFile.Close();

					}
				}
			}
			return true;
		}

		public string XsltTransformPath
		{
			get { return xsltTransformPath; }
		}

		
		/// <summary>
		/// Returns true when there is no transform or when the stored one cannot be compiled.
		/// Otherwise it returns true only when the stylesheet's output method is HTML. It goes
		/// through XsltTransform, so each call unpacks and compiles the package again.
		/// </summary>
		public bool HasSupportedXslt
		{
			get
			{
				if (this.xsltTransform == null)
				{
					return true;
				}
				XslCompiledTransform x = this.XsltTransform;
				if (x == null)
				{
					return true;
				}
				return x.OutputSettings.OutputMethod == XmlOutputMethod.Html;
			}
		}

		/// <summary>
		/// A null or empty path removes the transform and succeeds. Otherwise the stylesheet and
		/// its referenced files are copied into a temp folder, the copy is compiled once as a
		/// check, and only then is the folder zipped into xsltTransform and the path recorded. Any
		/// exception returns false and leaves the previous transform bytes in place, because the
		/// bytes are assigned last. The temp folder is deleted in every case.
		/// </summary>
		public bool SetXsltTransform(string filepath)
		{
			if (string.IsNullOrEmpty(filepath))
			{
				this.xsltTransformPath = string.Empty;
				this.xsltTransform = null;
				return true;
			}

			string tempfolder = IOHelper.GetUniqueSubfolder(IOHelper.GetTempPathC(), "xslt");
			try
			{
				string[] references = XsltReferenceListFinder.GetReferencedFiles(filepath);
				if (!Directory.Exists(tempfolder))
				{
					Directory.CreateDirectory(tempfolder);
				}
				string srcFolder = Path.GetDirectoryName(filepath);
				// Trims a trailing backslash, which GetDirectoryName returns for a drive root such
				// as "C:\". With "C:\x" as srcFolder, the replacement below maps "C:\x\inc\a.xsl"
				// to "<temp>\inc\a.xsl" with exactly one separator.
				if (srcFolder[srcFolder.Length - 1] == '\\')
				{
					srcFolder = srcFolder.Substring(0,srcFolder.Length -1);
				}
				foreach (string filetocopy in references)
				{
					// String.Replace substitutes every occurrence of srcFolder, not only the
					// leading one. The compiled copy is read from newfilename, and that copy
					// exists only if the reference list contains the main stylesheet; otherwise
					// the StreamReader throws and false is returned.
					string destPath = filetocopy.Replace(srcFolder, tempfolder);
					if (!Directory.Exists(Path.GetDirectoryName(destPath)))
					{
						Directory.CreateDirectory(Path.GetDirectoryName(destPath));
					}
					File.Copy(filetocopy, destPath);
				}
				string newfilename = filepath.Replace(srcFolder, tempfolder);
				
				XmlReaderSettings settings = new XmlReaderSettings();
				settings.CheckCharacters = false;
                settings.ProhibitDtd = false;

				string baseUri = newfilename;
				using (StreamReader sr = new StreamReader(newfilename))
				using (XmlReader xr = XmlReader.Create(sr, settings, baseUri))
				{
					XslCompiledTransform xslTransform = new XslCompiledTransform();
					// Load with default settings serves as a check: a stylesheet that fails to
					// compile throws here, before any package is built.
					xslTransform.Load(xr);
					this.xsltTransformPath = filepath;

                    string packagefilename = Path.Combine(tempfolder, "pack.zip");
                    // The package is written inside the folder it compresses. CompressDirectory
                    // skips the destination file, so the archive does not include itself.
                    CompressDirectory(tempfolder, packagefilename);
                    this.xsltTransform = File.ReadAllBytes(packagefilename);
					xr.Close();
					sr.Close();

					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}
			finally
			{
			    try
				{
					if (Directory.Exists(tempfolder))
					{
						Directory.Delete(tempfolder, true);
					}
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Adds every file below tempFolderName to a zip at destfile. Each entry is named by its
		/// path relative to the folder, so ExtractFile can rebuild the same layout; for example
		/// "&lt;temp&gt;\inc\a.xsl" becomes the entry "inc\a.xsl". The path test against destfile
		/// keeps the archive out of its own contents.
		/// </summary>
		private static void CompressDirectory(string tempFolderName, string destfile)
		{
            using (ZipOutputStream s = new ZipOutputStream(File.Create(destfile)))
            {
                DirectoryInfo tempDirectory = new DirectoryInfo(tempFolderName);
                FileInfo[] files = tempDirectory.GetFiles("*.*", SearchOption.AllDirectories);

                int sz;
                int bufsize = 64 * 1024;

                byte[] data = new byte[bufsize];

                foreach (FileInfo file in files)
                {
                    if (file.FullName.Contains(destfile))
                    {
                        continue;
                    }
                    string entryName = file.FullName.Replace(tempFolderName + "\\", "");

                    ZipEntry entry = new ZipEntry(entryName);
                    entry.Flags = 6;

                    s.PutNextEntry(entry);

                    FileStream fsInputStream = new FileStream(file.FullName, FileMode.Open, FileAccess.Read);

                    while ((sz = fsInputStream.Read(data, 0, data.Length)) > 0)
                    {
                        s.Write(data, 0, sz);
                    }
                    fsInputStream.Close();
                }
                s.Close();
            }
		}
		#endregion

		public override string GetInlineTagPreviewInformationProviderFilter()
		{
			return "RentaZo.DocConverters.XML.XMLConverter";
		}


		#region variable accessors
		   	     
		public ImportedEntityCollection_v2 ImportedEntities 
		{
			get { return iec; }
		}
		   	     
		public bool HasProcessingInstructionAttributes 
		{
			get { return hasProcessingInstructionAttributes; }
			set { hasProcessingInstructionAttributes = value; }
		}
		   	     
		#endregion

		public XmlFilterConfiguration_v2() : this(true, false) { }

		public XmlFilterConfiguration_v2(bool xmlc, bool basicf)
			: base(xmlc, basicf)
		{
			// Both constructors finish with XMLPredefined selected. AddSupportedEntityGroup
			// therefore leaves Dirty set to true on a freshly constructed object.
			this.AddSupportedEntityGroup(XmlEntityGroupes.XMLPredefined);
		}

		/// <summary>
		/// Makes two passes over handledTags: the first counts inline tags to size the array, and
		/// the second fills it, leaving the last slot for the entity tag. With three handled tags
		/// of which two are inline, the result has three entries: the two inline tags in list
		/// order, then EntityTagName. An attribute counts as translatable only when its
		/// Translatable value is AttributeTranslatabilityType.yes.
		/// </summary>
		public override XmlITag[] GetInlineTagsInfo()
		{
			int inlinecount = 0;
			for (int i = 0; i < handledTags.Count; i++)
			{
				if ((handledTags[i] as XmlTag_v2).Inline)
				{
					inlinecount++;
				}
			}
			XmlITag[] tagsi = new XmlITag[inlinecount + 1];
			inlinecount = 0;
			for (int i = 0; i < handledTags.Count; i++)
			{
				if ((handledTags[i] as XmlTag_v2).Inline)
				{
					XmlTag_v2 t = handledTags[i] as XmlTag_v2;
					XmlIAttribute[] attributes = new XmlIAttribute[t.AttributeCount];
					List<string> keys = t.GetAttributeNames();
					for (int j = 0; j < t.AttributeCount; j++)
					{
						XmlAttribute_v2 att = t.GetAttribute(keys[j]);
						attributes[j] = new XmlIAttribute(att.Name, att.Required, att.Translatable == AttributeTranslatabilityType.yes);
					}
					tagsi[inlinecount] = new XmlITag(t.Name, t.Placeholder, attributes);
					inlinecount++;
				}
			}
			// The entity tag's single val attribute is neither required nor translatable, the same
			// attribute TagList gives this tag.
			XmlIAttribute ia = new XmlIAttribute("val", false, false);
			tagsi[inlinecount] = new XmlITag(XmlFilterConfiguration_v2.EntityTagName, false, new XmlIAttribute[]{ia});
			return tagsi;
		}

		/// <summary>
		/// Only the queried name is lower-cased, with the invariant culture; the stored list is not
		/// normalized, so an entry "BR" never matches. A null tagname throws.
		/// </summary>
		public virtual bool TreatOpenTagAsEmpty(string tagname)
		{
			return EmptyOpenTags.Contains(tagname.ToLower(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Replaces the contents of the list rather than the list object, so references obtained
		/// earlier see the new names.
		/// </summary>
		public void SetEmptyOpenTagList(List<string> emptyOpenTagsToSet)
		{
			EmptyOpenTags.Clear();
			this.EmptyOpenTags.AddRange(emptyOpenTagsToSet);
		}
		
		/// <summary>
		/// Returns a prototype of a possibly handled tag.
		/// </summary>
		/// <param name="name">Name of the tag</param>
		/// <param name="attnames">Attribute list of the tag</param>
		/// <returns>The tag prototype. If null the filter shouldn't handle this tag.</returns>
		public override ITag GetHandledTagPrototype(string name, List<string> attnames)
		{
			// For a configuration whose name is exactly "inx", every tag is handled, and every
			// attribute name the caller passes is returned as filtered, regardless of the
			// handled-tag list.
			if (this.name == "inx")
			{
				ITag pt = new ITag();
				pt.Name = name;
				pt.Attributes = new Attr[attnames.Count];
				for (int i = 0; i < pt.Attributes.Length; i++)
				{
					pt.Attributes[i] = new Attr();
					pt.Attributes[i].Name = attnames[i];
					pt.Attributes[i].Filtered = true;
					pt.Attributes[i].TextHolderSegment = -1;
				}
				return pt;
			}
			// In every other case a tag not found by exact-case name gives null. The prototype's
			// attributes come from the configured tag, not from attnames.
			XmlTag_v2 t = GetTag(name);
			if (t == null)
			{
				return null;
			}
			ITag tt = new ITag();
			tt.Name = t.Name;
			List<string> attlist = t.GetAttributeNames();
			tt.Attributes = new Attr[attlist.Count];
			for (int i = 0; i < attlist.Count; i++)
			{
				XmlAttribute_v2 a = t.GetAttribute(attlist[i]);
				tt.Attributes[i] = new Attr();
				tt.Attributes[i].Name = a.Name;
				tt.Attributes[i].Filtered = a.Filtered;
				// TextHolderSegment starts at -1 in both branches; nothing here assigns a segment.
				tt.Attributes[i].TextHolderSegment = -1;
			}
			return tt;
		}

		#region accessors

		public override string Name
		{
			get { return name; }
			set { name = value; }
		}

		public string SampleDTDPath
		{
			get { return sampleDTDPath; }
			// Assigning the current value does nothing. A different value drops both processors
			// and the XSD path, so that only one schema source is active; the processor is rebuilt
			// on the next ReadTagLists or ReadEntityLists.
			set
			{
				if (sampleDTDPath == value)
				{
					return;
				}
				dtdproc = null;
                this.xsdproc = null;
                this.sampleXSDPath = null;
				Dirty = true;


				sampleDTDPath = value;
			}
		}

        public string SampleXSDPath
        {
            get { return sampleXSDPath; }
            // Mirror of SampleDTDPath: a new XSD path clears the DTD path and both processors and
            // sets Dirty.
            set
            {
                if (this.sampleXSDPath == value)
                {
                    return;
                }
                this.xsdproc = null;
                this.dtdproc = null;
                this.sampleDTDPath = null;
                Dirty = true;
                sampleXSDPath = value;
            }
        }


		/// <summary>
		/// The option setters from here on share one pattern: an unchanged value returns early, so
		/// Dirty flips only on a real change.
		/// </summary>
		public bool LogWarnings
		{
			get { return logWarnings; }
			set
			{
				if (logWarnings == value)
				{
					return;
				}
				Dirty = true;

				logWarnings = value;
			}
		}

		public bool Dirty
		{
			get
			{
				return dirty;
			}
			set
			{
				dirty = value;
			}
		}	   
		
		public bool ImportComments
		{
			get
			{
				return importComments;
			}
			set
			{
				if (importComments == value)
				{
					return;
				}
				this.Dirty = true;
				importComments = value;
			}
		}
		/// <summary>
		/// Try to detect encoding automatically
		/// </summary>
		public bool DetectEncoding
		{
			get
			{
				return detectEncoding;
			}
			set
			{
				if (detectEncoding == value)
				{
					return;
				}
				Dirty = true;
				detectEncoding = value;	
			}
		}

		public bool NormalizeWhiteSpaceByDef
		{
			get { return normalizeWhiteSpace; }
			set
			{
				if (normalizeWhiteSpace == value)
				{
					return;
				}
				Dirty = true;
				normalizeWhiteSpace = value;
			}
		}
		
		/// <summary>
		/// This setter stores the value without the change check used by its neighbours, so
		/// changing it does not set Dirty.
		/// </summary>
		public bool TreatNewLineAsSegmentBreak
		{
			get
			{
					return treatNewLineAsSegmentBreak;
			}
			set
			{
					treatNewLineAsSegmentBreak = value;
			}
		}		   	     
		/// <summary>
		/// If turned to true the filter will observe the xml:space="preserve" attribute
		/// and never touch the specified element's content.
		/// </summary>
		public bool ObserveSpaceAttribute
		{
			get
			{
				return observeSpaceAttribute;
			}
			set
			{
				if (observeSpaceAttribute == value)
				{
					return;
				}
				this.Dirty = true;
				observeSpaceAttribute = value;
			}
		}

		public bool RestoreCustomEntities
		{
			get
			{
				return restoreCustomEntities;
			}
			set
			{
				if (restoreCustomEntities == value)
				{
					return;
				}
				Dirty = true;
				restoreCustomEntities = value;
			}
		}

		/// <summary>
		/// Encoding key for the encoding XML is originally encoded in.
		/// Important if DetectEncoding is set to false (which isn't recommended).
		/// </summary>
		public int InputEncodingKey
		{
			get { return inputEncodingKey; }
			set
			{
				if (inputEncodingKey == value)
				{
					return;
				}
				Dirty = true;
				inputEncodingKey = value;
			}
		}

		/// <summary>
		/// Output encoding key for the XML. If it's -1 filter saves progress in the original encoding obtained from
		/// <see cref="InputEncodingKey"/>.
		/// Important if DetectEncoding is set to false (which isn't recommended).
		/// </summary>
        public int OutputEncodingKey
		{
			get { return outputEncodingKey; }
			set
			{
				if (outputEncodingKey == value)
				{
					return;
				}
				Dirty = true;
				outputEncodingKey = value;
			}
		}

		public string DtdNameOrNsUri
		{
			get { return dtdNameOrNsUri; }
			set
			{
				if (dtdNameOrNsUri == value)
				{
					return;
				}
				Dirty = true;
				dtdNameOrNsUri = value;
			}
		}

		#endregion

		#region sample methods

		/// <summary>
		/// Add samples to the filter configuration.
		/// </summary>
		/// <param name="files">List of full file paths</param>
		public void AddSampleFile(string[] files)
		{
			// Adds each path not already present. Each single add sees the earlier ones, so
			// repeats inside files are caught as well. The change event fires and Dirty is set
			// once, and only if at least one path was new.
			bool smthnew = false;
			foreach (string s in files)
			{
				bool done = this.AddSampleFile(s);
				smthnew = done ? true : smthnew;
			}
			if (smthnew)
			{
				if ( SampleFileListChangedEvent != null )
				{
					SampleFileListChangedEvent();
				}
				Dirty = true;
			}
		}

		/// <summary>
		/// Removes sample filespaths from the list.
		/// </summary>
		/// <param name="files">Full path list</param>
		public void RemoveSampleFile(string[] files)
		{
			bool smthdone = false;
			foreach (string s in files)
			{
				bool done = this.RemoveSampleFile(s);
				// Once smthdone is true it stays true; until then it takes the current file's
				// result.
				smthdone = smthdone ? true : done;
			}
			if (smthdone)
			{
				Dirty = true;
				if (SampleFileListChangedEvent != null)
				{
					SampleFileListChangedEvent();
				}
			}
		}

		/// <summary>
		/// Clears the list of sample files
		/// </summary>
		public void RemoveAllSampleFiles()
		{
			// Records whether anything will be removed before clearing, so clearing an empty list
			// raises no event and leaves Dirty alone.
			bool smthdone = sampleFiles.Count > 0;
			this.sampleFiles.Clear();
			if (smthdone)
			{
				Dirty = true;
				if (SampleFileListChangedEvent != null)
				{
					SampleFileListChangedEvent();
				}
			}
		}

		/// <summary>
		/// The loop returns right after Remove, so the enumerator never advances over the changed
		/// list; only the first entry with that exact path is removed.
		/// </summary>
		private bool RemoveSampleFile(string s)
		{
			foreach (SampleFile a in this.sampleFiles)
			{
				if (a.Path == s)
				{
					sampleFiles.Remove(a);
					return true;
				}
			}
			return false;
		}

		private bool AddSampleFile(string path)
		{
			foreach (SampleFile a in this.sampleFiles)
			{
				if (a.Path == path)
				{
					return false;
				}
			}
			SampleFile sf = new SampleFile(path);
			sampleFiles.Add(sf);
			return true;
		}

		/// <summary>
		/// Builds a new array on each call, in insertion order.
		/// </summary>
		public string[] SampleFilePaths
		{
			get
			{
				string[] a = new string[sampleFiles.Count];
				for (int i = 0; i < sampleFiles.Count; i++)
				{
					a[i] = (sampleFiles[i] as SampleFile).Path;
				}
				return a;
			}
		}

		/// <summary>
		/// Returns -1 for a path that is not a sample file; the comparison is exact.
		/// </summary>
		public int GetStoredEncodingForFile(string path)
		{
			foreach (SampleFile a in sampleFiles)
			{
				if (a.Path == path)
				{
					return a.EncodingKey;
				}
			}
			return -1;
		}

		/// <summary>
		/// Unknown paths are ignored without notice, and an unchanged key leaves Dirty alone.
		/// </summary>
		public void SetStoredEncodingForFile(string path, int key)
		{
			foreach (SampleFile a in sampleFiles)
			{
				if (a.Path == path)
				{
					if (a.EncodingKey == key)
						return;
					Dirty = true;
					a.EncodingKey = key;
					return;
				}
			}
		}
		#endregion


		#region tag methods

		/// <summary>
		/// Lets each sample file read its tag list, reporting through tupf, then creates the DTD or
		/// XSD processor if its path is set and none exists yet. It must run before
		/// GetSampleFileTagNames or PopulateHandledTagsFromSampleFiles; otherwise schema tags and
		/// attributes are missing from their results.
		/// </summary>
		internal void ReadTagLists(TaglistUpdateProcessForm tupf)
		{
			foreach (SampleFile a in sampleFiles)
			{
				a.ReadTagList(tupf);
			}
			if (	(dtdproc == null) 
				&&	(!string.IsNullOrEmpty(sampleDTDPath)) )
			{
				dtdproc = new DtdProcessor(sampleDTDPath);
			}

            if (xsdproc == null && !string.IsNullOrEmpty(this.sampleXSDPath))
            {
                xsdproc = new XsdPreprocessor(this.sampleXSDPath, new string[]{});
            }
		}

		/// <summary>
		/// Adds a tag by name and ignores exact-name duplicates. A new tag sets Dirty and raises
		/// TagListChangedEvent, which the public AddHandledTag(XmlTag_v2) overload does not do.
		/// </summary>
		internal void AddHandledTag(string name)
		{
			foreach (XmlTag_v2 t in handledTags)
			{
				if (t.Name == name)
				{
					return;
				}
			}
			Dirty = true;
			handledTags.Add(new XmlTag_v2(name));
			if (TagListChangedEvent != null)
			{
				TagListChangedEvent();
			}
		}

		/// <summary>
		/// Merges tag names from the sample files, then the DTD, then the XSD (converted through
		/// uri2abbrev), keeping the first occurrence of each name. Example: a sample with "a", "b"
		/// and a DTD with "b", "c" give "a", "b", "c".
		/// </summary>
		internal List<string> GetSampleFileTagNames(Dictionary<string,string> uri2abbrev)
		{
			List<string> l = new List<string>();
			foreach (SampleFile a in sampleFiles)
			{
				List<string> l2 = a.GetTagNames();
				foreach (string s in l2)
				{
					if (!l.Contains(s))
					{
						l.Add(s);
					}
				}
			}
			if (this.dtdproc != null)
			{
				string[] names = this.dtdproc.FoundTagNames;
				foreach (string s in names)
				{
					
					if (!l.Contains(s))
					{
						l.Add(s);
					}
				}
			}
            if (this.xsdproc != null)
            {
                string[] names = this.xsdproc.FoundTagNames;
                names = this.ConvertXsdNames(names, uri2abbrev);
                foreach (string s in names)
                {
                    if (!l.Contains(s))
                    {
                        l.Add(s);
                    }
                }
            }
            return l;
		}

        /// <summary>
        /// Rewrites each XSD name into the form used for handled tags. A name without a namespace
        /// part keeps its local name. When the namespace part is a key of uri2abbrev, the result is
        /// value:local, or just local when the value is empty; an unknown key also yields the bare
        /// local name. Example with the map {"n1" → "x"}: "n1:item" becomes "x:item".
        /// </summary>
        private string[] ConvertXsdNames(string[] xsdnames, Dictionary<string, string> uri2abbrev)
        {
            string[] result = new string[xsdnames.Length];
            for (int i = 0; i < xsdnames.Length; i++)
            {
                string n = xsdnames[i];
                string ns = XsdElement.NsAbbrev(n);
                string nn = XsdElement.LocalName(n);
                if (string.IsNullOrEmpty(ns))
                {
                    result[i] = nn;
                    continue;
                }
                if (uri2abbrev.ContainsKey(ns))//this should always be true(safety), just in case... :)
                {
                    nn = string.IsNullOrEmpty(uri2abbrev[ns]) ? nn : uri2abbrev[ns] + ":" + nn;
                }
                result[i] = nn;
            }
            return result;
        }

		#endregion


		#region IDocumentConverterConfiguration Members
		

		/// <summary>
		/// Writes one root element whose sections appear in the order LoadDataContent searches for
		/// them: sample files, schema path, general options, handled tags, entity groups, custom
		/// entities, imported entities and XSLT data. The loader only reads forward, so reordering
		/// sections here without changing the loader breaks loading.
		/// </summary>
		public override void SaveDataContent(Stream stream)
		{
			using (XmlTextWriter config = new XmlTextWriter(stream, Encoding.UTF8))
			{
				config.Formatting = Formatting.Indented;
				config.WriteStartElement("RentaZoFilterConfiguration");
				config.WriteAttributeString("filtername", Val_FilterName);
				config.WriteAttributeString(Att_Version, CurrentVersion.ToString());
				config.WriteAttributeString(Att_Name, name);

				config.WriteStartElement(Tag_SampleFileList);
				foreach (SampleFile sf in sampleFiles)
				{
					sf.Save(config);
				}
				// A full end element is written even for an empty list. The loader steps past the
				// start tag and loops until it meets a node with the list's name. A self-closing
				// tag gives no such node, so the loop would hand the next section's element to
				// SampleFile.Load.
				config.WriteFullEndElement();//Tag_SampleFileList

				config.WriteStartElement(Tag_SampleDTDPath);

                string path = "";
                bool isdtd = true;


                
                // Only one schema path is stored. The DTD path wins when both fields are set, and
                // isdtd tells the loader which field to restore. With neither set, an empty value
                // with isdtd "yes" is written, which loads back as an empty DTD path.
                if (this.sampleDTDPath != null)
                {
                    path = this.sampleDTDPath;
                }
                else if (this.sampleXSDPath != null)
                {
                    path = this.sampleXSDPath;
                    isdtd = false;
                }

                config.WriteAttributeString(Att_Value, path);
                config.WriteAttributeString(Att_IsDTD, isdtd ? Val_Yes : Val_No);
				config.WriteEndElement();//Tag_SampleDTDPath

				config.WriteStartElement(Tag_GeneralOptions);
				config.WriteAttributeString(Att_LogWarnings, logWarnings ? Val_Yes : Val_No);
				config.WriteAttributeString(Att_ImportComments, importComments ? Val_Yes : Val_No);
				config.WriteAttributeString(Att_DetectEncoding, detectEncoding ? Val_Yes : Val_No);
				config.WriteAttributeString(Att_InputEncodingKey, inputEncodingKey.ToString());
				config.WriteAttributeString(Att_OutputEncodingKey, outputEncodingKey.ToString());
				config.WriteAttributeString(Att_NormalizeWS, normalizeWhiteSpace ? Val_Yes : Val_No);
				config.WriteAttributeString(Att_ObserveXmlSpaceAttribute, observeSpaceAttribute ? Val_Yes : Val_No);
				config.WriteAttributeString(Att_RestoreEntities, restoreCustomEntities ? Val_Yes : Val_No);
				// dtdNameOrNsUri may be null, in which case an empty attribute is written; it
				// loads back as an empty string, not null.
				config.WriteAttributeString(Att_AssocDTD, dtdNameOrNsUri);
				config.WriteAttributeString(Att_TreatNewLinesAsSegmentBreak, treatNewLineAsSegmentBreak ? Val_Yes : Val_No);
				config.WriteAttributeString(Att_HasProcessingInstructionAttributes, hasProcessingInstructionAttributes ? Val_Yes : Val_No);
				config.WriteEndElement();//Tag_GeneralOptions

				config.WriteStartElement(Tag_HandledTags);
				foreach (XmlTag_v2 ht in handledTags)
				{
					ht.Save(config);
				}
				config.WriteFullEndElement();

				config.WriteStartElement(Tag_EntityGroupes);
				foreach (XmlEntityGroupes eg in supportedEntityGroupes)
				{
					config.WriteStartElement(Tag_EntityGroupe);
					config.WriteAttributeString(Att_Value, eg.ToString());
					config.WriteEndElement();
				}
				config.WriteFullEndElement();

				config.WriteStartElement(Tag_CustomEntities);
				foreach (XmlEntity_v2 he in handledEntities)
				{
					he.Save(config);
				}
				config.WriteFullEndElement();

				// The imported entities write themselves between the custom entities and the XSLT
				// data, which is where the loader calls ImportedEntityCollection_v2.Load.
				iec.Save(config);

				config.WriteStartElement(Tag_XsltData);
				config.WriteAttributeString(Att_OrigXsltFilePath, this.xsltTransformPath);
				// The zip bytes are stored as base64 text inside XsltData. Without a transform the
				// element stays empty and loads back as no transform.
				SaveXsltTransform(config);
				config.WriteFullEndElement();
				// This second full end element closes the root element.
				config.WriteFullEndElement();
			}
		}

		private void SaveXsltTransform(XmlTextWriter config)
		{
			if (this.xsltTransform == null)
			{
				return;
			}
            config.WriteBase64(this.xsltTransform, 0, this.xsltTransform.Length);
		}

		/// <summary>
		/// Refuses any path that contains the resources root folder, throwing ApplicationException.
		/// The stored name attribute is ignored: the configuration is named after the file, so
		/// "Docs.xml" yields "Docs".
		/// </summary>
		public static XmlFilterConfiguration_v2 LoadBuiltInConfigFile(string filename)
		{
			if (filename.Contains(ResourceStorage.ResourcesRootFolder))
			{
				throw new ApplicationException("An Xml filter configuration which is a resource must not be loaded this way. Only the built-in configurations can be loaded by this function.");
			}
			using (Stream chs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				XmlFilterConfiguration_v2 c = new XmlFilterConfiguration_v2();
				c.LoadDataContent(chs);
				c.name = Path.GetFileNameWithoutExtension(filename);
				return c;
			}			
		}

		/// <summary>
		/// Reads forward only. The root, filtername, name and version checks come first; then each
		/// section is located with ReadToFollowing in the order SaveDataContent writes them. A
		/// missing mandatory section or an unknown value throws InvalidDataException. Items are
		/// appended to the existing lists without clearing them, so loading into a used instance
		/// merges with its contents. Options are assigned to fields directly, so they do not change
		/// Dirty.
		/// </summary>
		public override void LoadDataContent(Stream stream)
		{
			using (XmlTextReader config = new XmlTextReader(stream))
			{
				// With no resolver, DTD references inside the configuration file are not fetched.
				config.XmlResolver = null;
				config.WhitespaceHandling = WhitespaceHandling.Significant;
				if (!config.ReadToFollowing("RentaZoFilterConfiguration"))
				{
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				}
				if (!config.MoveToAttribute("filtername"))
				{
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				}
				if (config.Value != Val_FilterName)
				{
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				}
				// The name attribute must exist, but its value is never read here;
				// LoadBuiltInConfigFile sets the name from the file name instead.
				if (!config.MoveToAttribute(Att_Name))
				{
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				}
				if (!config.MoveToAttribute(Att_Version))
				{
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				}
				XmlConfigVersion that = XmlConfigVersion.V2;

                // MoveToAttribute leaves the reader on the version attribute, so config.Value
                // holds the version string; only "V2" passes.
                switch (config.Value)
				{
                    case "V2":
                        that = XmlConfigVersion.V2;
						break;
					default:
						throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				}





                if (that == XmlConfigVersion.V2)
                {
                    if (!config.ReadToFollowing(Tag_SampleFileList))
                    {
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                    }
                    // Steps from the list's start tag to its first child. Each SampleFile.Load
                    // call must then leave the reader on the next item or on the list's end tag.
                    config.Read();

                    while (config.Name != Tag_SampleFileList && !config.EOF)
                    {
                        SampleFile f = SampleFile.Load(config, that);
                        if (f == null)
                        {
                            throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                        }
                        sampleFiles.Add(f);
                    }

                    if (!config.ReadToFollowing(Tag_SampleDTDPath))
                    {
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                    }
                    bool isdtd = true;
                    if (config.MoveToAttribute(Att_IsDTD))
                    {
                        if (config.Value == Val_No)
                        {
                            isdtd = false;
                        }
                    }

                    if (config.MoveToAttribute(Att_Value))
                    {
                    	// isdtd defaults to true, so a file without the isdtd attribute restores
                    	// the value as a DTD path.
                    	if (isdtd)
                    	{
                        	sampleDTDPath = config.Value;
                    	}
                    	else
                    	{
                    		this.sampleXSDPath = config.Value;
                    	}
                    }

                    if (!config.ReadToFollowing(Tag_GeneralOptions))
                    {
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                    }

                    if (config.MoveToAttribute(Att_LogWarnings))
                    {
                        logWarnings = config.Value == Val_Yes;
                    }

                    if (config.MoveToAttribute(Att_ImportComments))
                    {
                        importComments = config.Value == Val_Yes;
                    }

                    if (config.MoveToAttribute(Att_DetectEncoding))
                    {
                    	detectEncoding = config.Value == Val_Yes;
                    }
                    
					if (config.MoveToAttribute(Att_InputEncodingKey))
                    {
                    	// int.Parse throws FormatException or OverflowException on malformed text,
                    	// and these escape as they are, not as InvalidDataException.
                    	this.inputEncodingKey = int.Parse(config.Value);
                    }
                    
					if (config.MoveToAttribute(Att_OutputEncodingKey))
                    {
                    	this.outputEncodingKey = int.Parse(config.Value);
                    }

                    if (config.MoveToAttribute(Att_NormalizeWS))
                    {
                        normalizeWhiteSpace = config.Value == Val_Yes;

                    }

                    if (config.MoveToAttribute(Att_ObserveXmlSpaceAttribute))
                    {
                        observeSpaceAttribute = config.Value == Val_Yes;
                    }

                    if (config.MoveToAttribute(Att_RestoreEntities))
                    {
                        restoreCustomEntities = config.Value == Val_Yes;
                    }
					
					if (config.MoveToAttribute(Att_AssocDTD))
					{
						dtdNameOrNsUri = config.Value;
					}
					
					if (config.MoveToAttribute(Att_TreatNewLinesAsSegmentBreak))
					{
						treatNewLineAsSegmentBreak = config.Value == Val_Yes;
					}

					if (config.MoveToAttribute(Att_HasProcessingInstructionAttributes))
					{
						hasProcessingInstructionAttributes = config.Value == Val_Yes;
					}

                    if (!config.ReadToFollowing(Tag_HandledTags))
                    {
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                    }
                    config.Read();

                    while (config.Name != Tag_HandledTags && !config.EOF)
                    {
                        XmlTag_v2 t = XmlTag_v2.Load(config, that);
                        if (t == null)
                        {
                            throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                        }
                        handledTags.Add(t);
                    }
            
					if (!config.ReadToFollowing(Tag_EntityGroupes))
					{
						throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
					}
					config.Read();

					while (config.Name != Tag_EntityGroupes && !config.EOF)
					{                     
						// Every child of the group list must be an EntityGroupe element; any other
						// node name aborts the load.
						if (config.Name != Tag_EntityGroupe)
						{
							throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
						}
						if (config.MoveToAttribute(Att_Value))
						{
							// The accepted strings are the enum member names that SaveDataContent
							// writes with eg.ToString(). AddSupportedEntityGroup skips
							// XMLPredefined, which the constructor has already added.
							switch (config.Value)
							{
								case "XMLPredefined":
									this.AddSupportedEntityGroup(XmlEntityGroupes.XMLPredefined);
									break;
								case "HTMLSymbol":
									this.AddSupportedEntityGroup(XmlEntityGroupes.HTMLSymbol);
									break;
								case "HTMLSpecial":
									this.AddSupportedEntityGroup(XmlEntityGroupes.HTMLSpecial);
									break;
								case "HTMLLatin1":
									this.AddSupportedEntityGroup(XmlEntityGroupes.HTMLLatin1);
									break;
								case "ISOAMSAAddedMathSymbols_Arrows":
									this.AddSupportedEntityGroup(XmlEntityGroupes.ISOAMSAAddedMathSymbols_Arrows);
									break;
								case "ISOAMSBAddedMathSymbols_BinaryOperators":
									this.AddSupportedEntityGroup(XmlEntityGroupes.ISOAMSBAddedMathSymbols_BinaryOperators);
									break;
								case "ISOAMSCAddedMathSymbols_Delimiters":
									this.AddSupportedEntityGroup(XmlEntityGroupes.ISOAMSCAddedMathSymbols_Delimiters);
									break;
								case "ISOAMSNAddedMathSymbols_NegatedRelations":
									this.AddSupportedEntityGroup(XmlEntityGroupes.ISOAMSNAddedMathSymbols_NegatedRelations);
									break;
								case "ISOAMSOAddedMathSymbols_Ordinary":
									this.AddSupportedEntityGroup(XmlEntityGroupes.ISOAMSOAddedMathSymbols_Ordinary);
									break;
								case "ISOAMSRAddedMathSymbols_Relations":
									this.AddSupportedEntityGroup(XmlEntityGroupes.ISOAMSRAddedMathSymbols_Relations);
									break;
								case "ISOTECHGeneralTechnical":
									this.AddSupportedEntityGroup(XmlEntityGroupes.ISOTECHGeneralTechnical);
									break;
								case "ISOPUBPublishing":
									this.AddSupportedEntityGroup(XmlEntityGroupes.ISOPUBPublishing);
									break;
								case "ISODIADiacriticalMarcs":
									this.AddSupportedEntityGroup(XmlEntityGroupes.ISODIADiacriticalMarcs);
									break;
								case "ISONUMNumericAndLineDrawing":
									this.AddSupportedEntityGroup(XmlEntityGroupes.ISONUMNumericAndLineDrawing);
									break;
								case "MMLALIASMathMLAliases":
									this.AddSupportedEntityGroup(XmlEntityGroupes.MMLALIASMathMLAliases);
									break;
								case "MMLEXTRAMathMLAdditions":
									this.AddSupportedEntityGroup(XmlEntityGroupes.MMLEXTRAMathMLAdditions);
									break;
								default:
									throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
							}
						}
						// Moves past the empty EntityGroupe element, which has no end tag, so the
						// loop ends on the EntityGroupes end tag.
						config.Read();
					}

					if (!config.ReadToFollowing(Tag_CustomEntities))
					{
						throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
					}
					config.Read();

					while (config.Name != Tag_CustomEntities && !config.EOF)
					{
						XmlEntity_v2 e = XmlEntity_v2.Load(config, that);
						if (e == null)
						{
							throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
						}
						handledEntities.Add(e);
					}
					// This section has no ReadToFollowing guard here, so
					// ImportedEntityCollection_v2.Load has to find its own element.
					iec = ImportedEntityCollection_v2.Load(config);
					// XsltData is optional: a file without it loads with no transform and an empty
					// path.
					if (config.ReadToFollowing(Tag_XsltData))
					{
						string path = "";
						if (config.MoveToAttribute(Att_OrigXsltFilePath))
						{
							path = config.Value;
							// Returns to the element so that ReadBase64 reads the element's
							// content and not the attribute.
							config.MoveToElement();
						}
						int bufsize =64*1024;
						byte[] data = new byte[bufsize];
						List<byte> rest = new List<byte>();
						int passed = config.ReadBase64(data, 0, bufsize);
						while (passed > 0)
						{
							rest.AddRange(data);
							// Each 64 KB buffer is appended whole, and the unfilled tail is cut
							// off again. Example: a final read returning 1000 bytes appends 65536
							// and removes the last 64536, keeping exactly the 1000 decoded bytes.
							rest.RemoveRange(rest.Count - (bufsize - passed), bufsize - passed);
							passed = config.ReadBase64(data, 0, bufsize);
						}
						if (rest.Count > 0)
						{
							xsltTransform = rest.ToArray();
						}
						else
						{
							xsltTransform = null;
						}

						this.xsltTransformPath = path;
					}
					else
					{
						xsltTransformPath = string.Empty;
						xsltTransform = null;
					}
				}
			}
		}

		/// <summary>
		/// Exports the passed filter configuration to the specified path. True if the action succeeded; false if not.
		/// </summary>
		/// <param name="config">The configuration.</param>
		/// <param name="exportpath">The path.</param>
		/// <returns>True if the action succeeded; false if not.</returns>
		public static bool ExportConfiguration(XmlFilterConfiguration_v2 config, string exportpath)
		{
			// FileMode.Create overwrites an existing file. Any exception while opening, saving or
			// setting the file times returns false. Afterwards all three file times are set to the
			// current local time.
			try
			{
				using (Stream stream = new FileStream(exportpath, FileMode.Create, FileAccess.Write, FileShare.None))
				{
					config.SaveDataContent(stream);
				}
				FileInfo fi = new FileInfo(exportpath);
				fi.CreationTime = DateTime.Now;
				fi.LastWriteTime = DateTime.Now;
				fi.LastAccessTime = DateTime.Now;
				
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Chooses the reader by file extension, ignoring case: ".mxbf" and ".mxf" go through the
		/// legacy configuration type and then Migrate, and ".xml" goes through
		/// LoadBuiltInConfigFile. Any other extension, or a legacy reader that returns null, gives
		/// IncorrectFile and null. Exceptions from LoadBuiltInConfigFile are not caught here.
		/// </summary>
		public static XmlFilterConfiguration_v2 ImportConfiguration(string path, out ConfigImportResult result)
		{
			XmlFilterConfiguration_v2 c = null;

			XMLFilterConfiguration migrate = null;
			switch (Path.GetExtension(path).ToLower(CultureInfo.InvariantCulture))
			{
				case ".mxbf":
					migrate = XMLFilterConfiguration.getDeserializedFromPath(path);
					break;
				case ".mxf":
					migrate = XMLFilterConfiguration.getDeserializedXml(path);
					break;
				case ".xml":
					c = LoadBuiltInConfigFile(path);
					break;
			}
			if (c == null && migrate == null)
			{
				result = ConfigImportResult.IncorrectFile;
				return null;
			}
			if (c == null && migrate != null)
			{
				c = Migrate(migrate);
			}
			result = migrate == null ? ConfigImportResult.Success : ConfigImportResult.SuccessMigration;
			return c;
		}

		/// <summary>
		/// Copies the name, output encoding, tags, attributes, entity groups and custom entities
		/// from a legacy configuration. Whitespace normalization and xml:space observance are
		/// switched off, unlike a new configuration, where both default to on.
		/// </summary>
		public static XmlFilterConfiguration_v2 Migrate(XMLFilterConfiguration migrate)
		{
			if (migrate == null)
			{
				return null;
			}
			XmlFilterConfiguration_v2 c = new XmlFilterConfiguration_v2();
			c.name = migrate.name;
			// Goes through the OeName setter, so a null legacy encoding name becomes the UTF-8
			// code page.
			c.OeName = migrate.OeName;
			c.ObserveSpaceAttribute = false;
			c.normalizeWhiteSpace = false;
			
			XMLTagList tl = migrate.getHandledTagList();
			if (tl != null)
			{
				// Every migrated tag inherits whitespace handling, and legacy translatable flags
				// map only to yes or no.
				for (int i = 0; i < tl.getCount(); i++)
				{
					XMLTag t = tl.getTag(i);
					XmlTag_v2 nt = new XmlTag_v2(t.name);
					nt.Inline = t.inline;
					nt.NonTranslated = t.nontrans;
					nt.WSHandling = WSHandlingType.Inherit;
					nt.Placeholder = t.placeholder;
					for (int j = 0; j < t.getHandledAttributeCount(); j++)
					{
						XMLAttribute a = t.getHandledAttribute(j);
						XmlAttribute_v2 na = new XmlAttribute_v2(a.name);
						na.Filtered = a.filtered;
						na.Translatable = a.translatable ? AttributeTranslatabilityType.yes : AttributeTranslatabilityType.no;
						na.Required = a.required;
						nt.AddAttribute(na);
					}
					c.AddHandledTag(nt);
				}
			}
			ArrayList esl = migrate.getSelectedEntityGroupes();
			if (esl != null)
			{
				for (int i = 0; i < esl.Count; i++)
				{
					// Legacy group indices 0 to 15 map to the groups in the same order
					// ConvertToLegacyFormat uses in reverse; any other value is ignored.
					switch ((int)esl[i])
					{
						case 0:
							c.AddSupportedEntityGroup(XmlEntityGroupes.XMLPredefined);
							break;
						case 1:
							c.AddSupportedEntityGroup(XmlEntityGroupes.HTMLSymbol);
							break;
						case 2:
							c.AddSupportedEntityGroup(XmlEntityGroupes.HTMLSpecial);
							break;
						case 3:
							c.AddSupportedEntityGroup(XmlEntityGroupes.HTMLLatin1);
							break;
						case 4:
							c.AddSupportedEntityGroup(XmlEntityGroupes.ISOAMSAAddedMathSymbols_Arrows);
							break;
						case 5:
							c.AddSupportedEntityGroup(XmlEntityGroupes.ISOAMSBAddedMathSymbols_BinaryOperators);
							break;
						case 6:
							c.AddSupportedEntityGroup(XmlEntityGroupes.ISOAMSCAddedMathSymbols_Delimiters);
							break;
						case 7:
							c.AddSupportedEntityGroup(XmlEntityGroupes.ISOAMSNAddedMathSymbols_NegatedRelations);
							break;
						case 8:
							c.AddSupportedEntityGroup(XmlEntityGroupes.ISOAMSOAddedMathSymbols_Ordinary);
							break;
						case 9:
							c.AddSupportedEntityGroup(XmlEntityGroupes.ISOAMSRAddedMathSymbols_Relations);
							break;
						case 10:
							c.AddSupportedEntityGroup(XmlEntityGroupes.ISOTECHGeneralTechnical);
							break;
						case 11:
							c.AddSupportedEntityGroup(XmlEntityGroupes.ISOPUBPublishing);
							break;
						case 12:
							c.AddSupportedEntityGroup(XmlEntityGroupes.ISODIADiacriticalMarcs);
							break;
						case 13:
							c.AddSupportedEntityGroup(XmlEntityGroupes.ISONUMNumericAndLineDrawing);
							break;
						case 14:
							c.AddSupportedEntityGroup(XmlEntityGroupes.MMLALIASMathMLAliases);
							break;
						case 15:
							c.AddSupportedEntityGroup(XmlEntityGroupes.MMLEXTRAMathMLAdditions);
							break;
					}
				}
			}
			XMLEntityList el = migrate.getHandledEntityList();
			if (el != null)
			{
				for (int i = 0; i < el.getCount(); i++)
				{
					XMLEntity e = el.getEntity(i);
					XmlEntity_v2 ne = new XmlEntity_v2(e.name);
					// A negative legacy code marks an entity that is kept as an inline tag, and it
					// is stored with code 0. Example: cod -3 gives Character 0 and InlineTag,
					// while cod 233 gives Character 233 and the Character type.
					ne.Character = e.cod < 0 ? 0 : e.cod;
					ne.Type = e.cod < 0 ? EntityRepresentationType.InlineTag : EntityRepresentationType.Character;
					c.AddHandledEntity(ne.Name, ne.Type, ne.Character);
				}
			}

			return c;
		}

		/// <summary>
		/// Migrates every legacy configuration that has no .xml file of the same name in the
		/// configs folder yet, creating the folder when needed. Each result is written as
		/// "&lt;ConfigsPath&gt;\&lt;name&gt;.xml". Each list entry is a string array whose first
		/// element is the configuration name.
		/// </summary>
		public static void Migrate()
		{
			ArrayList r = XMLFilterConfiguration.getFilterConfigurationsList();
            DirectoryInfo di = new DirectoryInfo(AppPreferences.Instance.ConfigsPath);
            if (!di.Exists)
            {
                di.Create();
            }
            FileInfo[] fi = di.GetFiles("*.xml");

            //skip all configs that have already been migrated
            for (int i = r.Count - 1; i >= 0; i--)
            {
                for (int j = 0; j < fi.Length; j++)
                {
                    if (Path.GetFileNameWithoutExtension(fi[j].Name) == ((string[])r[i])[0])
                    {
                        r.RemoveAt(i);
                        break;
                    }
                }
            }

			for (int i = 0; i < r.Count; i++)
			{
				XmlFilterConfiguration_v2 c = Migrate(XMLFilterConfiguration.getDeserialized(((string[])r[i])[0]));
				using (Stream stream = new FileStream(AppPreferences.Instance.ConfigsPath + "\\" + c.Name + ".xml", FileMode.Create, FileAccess.Write, FileShare.None))
				{
					c.SaveDataContent(stream);
				}
			}
		}

		/// <summary>
		/// Builds a legacy configuration that mirrors this one. Tags become XMLTag with structural
		/// set to the opposite of Inline, groups become their indices 0 to 15, entities carry both
		/// code and character, and imported entities are copied by name and value. The legacy
		/// object also keeps a reference to this configuration in NewTypeConfig.
		/// </summary>
		public static XMLFilterConfiguration ConvertToLegacyFormat(XmlFilterConfiguration_v2 config)
		{
			XMLFilterConfiguration r = new XMLFilterConfiguration();
			r.NewTypeConfig = config;
			r.OeName = config.OeName;
			r.RestoreCustomEntities = config.restoreCustomEntities;
			r.SupportsBasicFormating = config.SupportsBasicFormating;
			r.SupportsXmlCommands = config.SupportsXmlCommands;
			r.name = config.name;
			XMLTagList ntl = new XMLTagList();
			foreach (XmlTag_v2 t in config.handledTags)
			{
				XMLTag nt = new XMLTag();
				nt.inline = t.Inline;
				nt.name = t.Name;
				nt.nontrans = t.NonTranslated;
				nt.placeholder = t.Placeholder;
				nt.structural = !t.Inline;
				ArrayList ha = new ArrayList();
				List<string> el = t.GetAttributeNames();
				foreach (string a in el)
				{
					XmlAttribute_v2 oa = t.GetAttribute(a);
					XMLAttribute na = new XMLAttribute(oa.Name);
					na.filtered = oa.Filtered;
					na.required = oa.Required;
					na.translatable = oa.Translatable == AttributeTranslatabilityType.yes;
					ha.Add(na);
				}
				nt.handledatts = ha;
				ntl.tags.Add(nt);
			}
			r.tlHandled = ntl;
			ArrayList groups = new ArrayList();
			foreach (XmlEntityGroupes eg in config.supportedEntityGroupes)
			{
				switch (eg)
				{
					case XmlEntityGroupes.XMLPredefined:
						groups.Add(0);
						break;
					case XmlEntityGroupes.HTMLSymbol:
						groups.Add(1);
						break;
					case XmlEntityGroupes.HTMLSpecial:
						groups.Add(2);
						break;
					case XmlEntityGroupes.HTMLLatin1:
						groups.Add(3);
						break;
					case XmlEntityGroupes.ISOAMSAAddedMathSymbols_Arrows:
						groups.Add(4);
						break;
					case XmlEntityGroupes.ISOAMSBAddedMathSymbols_BinaryOperators:
						groups.Add(5);
						break;
					case XmlEntityGroupes.ISOAMSCAddedMathSymbols_Delimiters:
						groups.Add(6);
						break;
					case XmlEntityGroupes.ISOAMSNAddedMathSymbols_NegatedRelations:
						groups.Add(7);
						break;
					case XmlEntityGroupes.ISOAMSOAddedMathSymbols_Ordinary:
						groups.Add(8);
						break;
					case XmlEntityGroupes.ISOAMSRAddedMathSymbols_Relations:
						groups.Add(9);
						break;
					case XmlEntityGroupes.ISOTECHGeneralTechnical:
						groups.Add(10);
						break;
					case XmlEntityGroupes.ISOPUBPublishing:
						groups.Add(11);
						break;
					case XmlEntityGroupes.ISODIADiacriticalMarcs:
						groups.Add(12);
						break;
					case XmlEntityGroupes.ISONUMNumericAndLineDrawing:
						groups.Add(13);
						break;
					case XmlEntityGroupes.MMLALIASMathMLAliases:
						groups.Add(14);
						break;
					case XmlEntityGroupes.MMLEXTRAMathMLAdditions:
						groups.Add(15);
						break;
				}
			}
			r.entitygroupes = groups;
			ArrayList chars = new ArrayList();
			foreach (XmlEntity_v2 e in config.handledEntities)
			{
				XMLEntity ne = new XMLEntity();
				ne.charvalue = ((char)e.Character).ToString();
				ne.cod = e.Character;
				ne.name = e.Name;
				// Any type other than Character, such as InlineTag, is flagged as a tag in the
				// legacy entity.
				ne.tag = e.Type != EntityRepresentationType.Character;
				chars.Add(ne);
			}
			r.elHandled = new XMLEntityList();
			r.elHandled.entities = chars;
			r.iecImportedEntities = new ImportedEntityCollection();
			foreach (ImportedEntityCollection_v2.Entity_v2 e in config.iec.chars)
			{
				ImportedEntityCollection.Entity ne = new ImportedEntityCollection.Entity();
				ne.name = e.name;
				ne.val = e.val;
				r.iecImportedEntities.chars.Add(ne);
			}
			return r;
		}
   	     
		/// <summary>
		/// Adds a tag object and ignores exact-name duplicates; Migrate uses it. It neither sets
		/// Dirty nor raises TagListChangedEvent.
		/// </summary>
		public void AddHandledTag(XmlTag_v2 tt)
		{
			foreach (XmlTag_v2 t in handledTags)
			{
				if (t.Name == tt.Name)
				{
					return;
				}
			}
			this.handledTags.Add(tt);
		}
		   	     
		/// <summary>
		/// Adds a tag for each discovered name that is not yet handled, with Inline guessed from
		/// the sample files. It then merges attributes from the samples, DTD and XSD into every
		/// discovered tag, new or existing. Dirty and the event follow only new tags, so adding
		/// attributes alone leaves Dirty unchanged.
		/// </summary>
		internal void PopulateHandledTagsFromSampleFiles(Dictionary<string, string> uri2abbrev)
		{
			List<string> tl = GetSampleFileTagNames(uri2abbrev);
			List<string> htl = GetTagNames();
			bool smthnew = false;
			foreach (string s in tl)
			{
				XmlTag_v2 xn = null;
				if (!htl.Contains(s))
				{
					smthnew = true;
					xn = new XmlTag_v2(s);
					xn.Inline = GetInlineHeuristicForTag(xn.Name);
					this.handledTags.Add(xn);
				}
				else
				{
					xn = GetTag(s);
				}
				PopulateAttributesFromSampleFiles(xn, uri2abbrev);
			}
			if (smthnew)
			{
				Dirty = true;
				if (TagListChangedEvent != null)
				{
					TagListChangedEvent();
				}
			}
		}

		/// <summary>
		/// A tag counts as inline as soon as any one sample file's heuristic says so.
		/// </summary>
		private bool GetInlineHeuristicForTag(string tagname)
		{
			foreach (SampleFile s in sampleFiles)
			{
				if (s.GetInlineHeuristiForTag(tagname))
				{
					return true;
				}
			}
			return false;
		}

		private void PopulateAttributesFromSampleFiles(XmlTag_v2 acttag, Dictionary<string, string> uri2abbrev)
		{
			foreach (SampleFile s in sampleFiles)
			{
				List<string> l = s.GetTagAttributes(acttag.Name);
				acttag.AddAttributes(l.ToArray());
			}
			if (dtdproc != null)
			{
				List<string> l = dtdproc.GetTagAttributes(acttag.Name);
				acttag.AddAttributes(l.ToArray());
			}
            // For XSD attributes the tag's prefix is mapped back. Every uri2abbrev key whose value
            // equals the prefix gives a key:local name to query, and the raw name is queried too;
            // the results pass through ConvertXsdNames before being added. Example: tag "x:item"
            // with the map {"n1" → "x"} queries "n1:item" and "x:item".
            if (this.xsdproc != null)
            {
                string ns = XsdElement.NsAbbrev(acttag.Name);
                List<string> result = new List<string>();
                foreach (KeyValuePair<string, string> pair in uri2abbrev)
                {
                    if (pair.Value == ns)
                    {
                        string tn = acttag.Name;
                        tn = pair.Key + ":" + XsdElement.LocalName(tn);
                        result.AddRange(this.xsdproc.GetTagAttributes(tn));
                    }
                }
                result.AddRange(this.xsdproc.GetTagAttributes(acttag.Name));
                string[] names = result.ToArray();
                acttag.AddAttributes(this.ConvertXsdNames(names, uri2abbrev));
            }
		}
		/// <summary>
		/// Returns with tagnames that are handled.
		/// </summary>
		/// <returns>List of tagnames</returns>
		public List<string> GetTagNames()
		{
			// Returns a new list of distinct handled tag names in list order; editing it does not
			// change the configuration.
			List<string> l = new List<string>();
			foreach (XmlTag_v2 t in handledTags)
			{
				if (!l.Contains(t.Name))
				{
					l.Add(t.Name);
				}
			}
			return l;
		}
		/// <summary>
		/// Get a tag by its name
		/// </summary>
		/// <param name="name">Name of the tag</param>
		/// <returns>null if not available, otherwise with the requested tag</returns>
		public XmlTag_v2 GetTag(string name)
		{
			return GetTag(name, false);
		}

		/// <summary>
		/// Get a tag by its name
		/// </summary>
		/// <param name="name">Name of the tag</param>
		/// <param name="handleTagNamesCaseInsensitive">If true a case insensitive search is done</param>
		/// <returns>null if not available, otherwise with the requested tag</returns>
		public XmlTag_v2 GetTag(string name, bool handleTagNamesCaseInsensitive)
		{
			// The exact comparison runs first. The invariant lower-case comparison is tried only
			// when requested, and the first match in list order is returned.
			foreach (XmlTag_v2 t in handledTags)
			{
				if ((t.Name == name) || (handleTagNamesCaseInsensitive && (t.Name.ToLower(CultureInfo.InvariantCulture) == name.ToLower(CultureInfo.InvariantCulture))))
				{
					return t;
				}
			}
			return null;
		}
		   	     
		/// <summary>
		/// Removes a tag with the given name from the filter.
		/// </summary>
		/// <param name="name">Name of the tag</param>
		internal void RemoveTag(string name)
		{
			bool smthnew = false;
			// Walking backwards keeps the indices valid while every tag with that name is removed.
			for (int i = handledTags.Count - 1; i >= 0; i--)
			{
				if ((handledTags[i] as XmlTag_v2).Name == name)
				{
					handledTags.RemoveAt(i);
					smthnew = true;
				}
			}
			if (smthnew)
			{
				Dirty = true;
				if (TagListChangedEvent != null)
				{
					TagListChangedEvent();
				}
			}
		}
		   	     
		internal void AddHandledAtt(string tagname, string attname)
		{
			// Applies to every tag with the exact name and sets Dirty on each match, even when the
			// attribute was already present.
			foreach (XmlTag_v2 t in handledTags)
			{
				if (t.Name == tagname)
				{
					t.AddAttributes(new string[] { attname });
					Dirty = true;
				}
			}
		}
		   	     
		/// <summary>
		/// Clears only the handled tags; sample files, entities and groups stay as they are.
		/// </summary>
		internal void Clear()
		{
			if (handledTags.Count == 0)
			{
				return;
			}
			Dirty = true;
			handledTags.Clear();
			if (TagListChangedEvent != null)
			{
				TagListChangedEvent();
			}
		}

		internal void RemoveAttribute(string tagname, string attname)
		{
			foreach (XmlTag_v2 t in handledTags)
			{
				if (t.Name == tagname)
				{
					Dirty = true;
					t.RemoveAttribute(attname);
				}
			}
		}

		internal string[] GetSampleFilePaths(string name)
		{
			List<string> s = new List<string>();
			foreach (SampleFile sf in sampleFiles)
			{
				if ((sf.GetTagNames().Contains(name)) && (!s.Contains(sf.Path)))
				{
					s.Add(sf.Path);
				}
			}
			return s.ToArray();
		}

		/// <summary>
		/// This method and the two below forward to the first sample file with the exact path, and
		/// return 0 or "" when no file matches.
		/// </summary>
		internal int GetTagOccurenceCount(string tagname, string filepath)
		{
			foreach (SampleFile sf in sampleFiles)
			{
				if (sf.Path == filepath)
				{
					return sf.GetTagOccurenceCount(tagname);
				}
			}
			return 0;
		}

		internal string GetTagOccurence(string tagname, string filepath, int idx)
		{
			foreach (SampleFile sf in sampleFiles)
			{
				if (sf.Path == filepath)
				{
					return sf.GetTagOccurence(tagname, idx);
				}
			}
			return "";
		}

		internal int GetSameOccurenceCount(string tagname, string filepath, int idx)
		{
			foreach (SampleFile sf in sampleFiles)
			{
				if (sf.Path == filepath)
				{
					return sf.GetSameOccurenceCount(tagname, idx);
				}
			}
			return 0;
		}
		/// <summary>
		/// Returns information about a handled tag.
		/// </summary>
		/// <returns>Info of the tag</returns>
		internal string GetTagInfo(string tagname)
		{
			foreach (XmlTag_v2 t in handledTags)
			{
				if (t.Name == tagname)
				{
					return t.GetInfo();
				}
			}
			return "";
		}

		internal string GetAttributeInfo(string tagname, string attname)
		{
			foreach (XmlTag_v2 t in handledTags)
			{
				if (t.Name == tagname)
				{
					return t.GetInfo(attname);
				}
			}
			return "";
		}
		#endregion

		#region entities
		/// <summary>
		/// Keeps groups unique; only a newly added group sets Dirty.
		/// </summary>
		public void AddSupportedEntityGroup(XmlEntityGroupes e)
		{
			if (!supportedEntityGroupes.Contains(e))
			{
				this.Dirty = true;
				supportedEntityGroupes.Add(e);
			}
		}

		/// <summary>
		/// Removes every occurrence of the group, repeating Remove while the count keeps dropping.
		/// With one occurrence, the first Remove lowers the count, the loop runs once more, removes
		/// nothing and sets Dirty. With no occurrence the loop never runs and Dirty is untouched.
		/// </summary>
		public void RemoveSupportedEntityGroup(XmlEntityGroupes e)
		{
			int i = supportedEntityGroupes.Count;
			supportedEntityGroupes.Remove(e);
			while (i > supportedEntityGroupes.Count)
			{
				i = supportedEntityGroupes.Count;
				supportedEntityGroupes.Remove(e);
				Dirty = true;
			}
		}

		/// <summary>
		/// For each sample file, leaves out names already handled and adds the rest as new custom
		/// entities with default settings. Entities added for one file count as handled for the
		/// next file. Dirty and the event follow only when something was added.
		/// </summary>
		internal void PopulateEntityListFromSampleFiles()
		{
			bool smthnew = false;
			foreach (SampleFile sf in sampleFiles)
			{
				List<string> l = sf.GetEntities();
				foreach (XmlEntity_v2 he in handledEntities)
				{
					if (l.Contains(he.Name))
					{
						l.Remove(he.Name);
					}
				}
				foreach (string s in l)
				{
					handledEntities.Add(new XmlEntity_v2(s));
					smthnew = true;
				}
			}
			if (smthnew)
			{
				Dirty = true;
				if (EntityListChangedEvenet != null)
				{
					EntityListChangedEvenet();
				}
			}
		}

		internal List<string> GetCustomEntityNames()
		{
			List<string> l = new List<string>();
			foreach (XmlEntity_v2 e in handledEntities)
			{
				if (!l.Contains(e.Name))
				{
					l.Add(e.Name);
				}
			}
			return l;
		}
		   	     
		internal string GetCustomEntityInformation(string name)
		{
			foreach (XmlEntity_v2 e in handledEntities)
			{
				if (e.Name == name)
				{
					return e.GetInfo();
				}
			}
			return "";
		}

		internal string GetCustomEntityCharacter(string name)
		{
			foreach (XmlEntity_v2 e in handledEntities)
			{
				if (e.Name == name)
				{
					// Codes above 0xFFFF up to 0x10FFFF become a surrogate pair through
					// ConvertFromUtf32. Other positive codes are cast to a single char, and zero
					// or negative codes give "". Example: 0x41 gives "A", and 0x10000 gives a
					// two-char string.
					return e.Character > 0 ? (e.Character > 0xFFFF && e.Character <= 0x10FFFF ? char.ConvertFromUtf32(e.Character) : ((char)e.Character).ToString()) : "";
				}
			}
			return "";
		}

		internal string GetCustomEntityCode(string name)
		{
			foreach (XmlEntity_v2 e in handledEntities)
			{
				if (e.Name == name)
				{
					// Returns the decimal code as text, for example "233", or "" for codes of 0 or
					// below.
					return e.Character > 0 ? e.Character.ToString() : "";
				}
			}
			return "";
		}

		internal XmlEntity_v2 GetCustomEntity(string name)
		{
			foreach (XmlEntity_v2 e in handledEntities)
			{
				if (e.Name == name)
				{
					return e;
				}
			}
			return null;
		}
		   	     
		internal void RemoveEntity(string name)
		{
			bool smthnew = false;
			for (int i = handledEntities.Count - 1; i >= 0; i--)
			{
				if ((handledEntities[i] as XmlEntity_v2).Name == name)
				{
					handledEntities.RemoveAt(i);
					smthnew = true;
				}
			}
			if (smthnew)
			{
				Dirty = true;
				if (EntityListChangedEvenet != null)
				{
					EntityListChangedEvenet();
				}
			}
		}
		/// <summary>
		/// Add handled entity to the filter.
		/// </summary>
		/// <param name="name">The name of the entity.</param>
		public void AddHandledEntity(string name, EntityRepresentationType ert, int code)
		{
			// No duplicate check and no change to Dirty; the event is raised on every call.
			XmlEntity_v2 e = new XmlEntity_v2(name);
			e.Type = ert;
			e.Character = code;
			this.handledEntities.Add(e);
			if (EntityListChangedEvenet != null)
			{
				EntityListChangedEvenet();
			}
		}

		internal List<XmlEntityGroupes> GetSupportedEntityGroupes()
		{
			List<XmlEntityGroupes> l = new List<XmlEntityGroupes>();
			foreach (XmlEntityGroupes g in supportedEntityGroupes)
			{
				if (!l.Contains(g))
				{
					l.Add(g);
				}
			}
			return l;
		}

		/// <summary>
		/// Only Character-type entities take part, and the method returns false as soon as two of
		/// them share a code. InlineTag entities with the same code never conflict.
		/// </summary>
		internal bool CheckEntityConsistency()
		{
			List<int> cl = new List<int>();
			foreach (XmlEntity_v2 e in handledEntities)
			{
				if (cl.Contains(e.Character) && e.Type == EntityRepresentationType.Character)
				{
					return false;
				}
				if (e.Type == EntityRepresentationType.Character)
				{
					cl.Add(e.Character);
				}
			}
			return true;
		}

		/// <summary>
		/// Returns copies of every Character-type entity whose code is shared. In the first pass,
		/// cl2 collects codes on first sight and cl collects codes seen again. Example: codes 65,
		/// 66, 65 give cl2 {65, 66} and cl {65}, so both entities with 65 are returned and the one
		/// with 66 is not.
		/// </summary>
		internal List<XmlEntity_v2> GetInconsistentEntities()
		{
			List<XmlEntity_v2> l = new List<XmlEntity_v2>();
			List<int> cl = new List<int>();
			List<int> cl2 = new List<int>();
			foreach (XmlEntity_v2 e in handledEntities)
			{
				if (!cl2.Contains(e.Character) && e.Type == EntityRepresentationType.Character)
				{
					cl2.Add(e.Character);
				}
				else if (e.Type == EntityRepresentationType.Character)
				{
					cl.Add(e.Character);
				}
			}
			foreach (XmlEntity_v2 e in handledEntities)
			{
				if (cl.Contains(e.Character) && e.Type == EntityRepresentationType.Character)
				{
					XmlEntity_v2 e2 = new XmlEntity_v2(e.Name);
					e2.Type = e.Type;
					e2.Character = e.Character;
					l.Add(e2);
				}
			}
			return l;
		}
		#endregion

		#region various

		/// <summary>
		/// Copies every setting from orig into this instance. Tags, entities and sample files are
		/// rebuilt as new objects, while the XSLT byte array and the imported entity items are
		/// shared with orig. Processors are reset so that the next read rebuilds them from the
		/// copied paths. Dirty is not copied, but re-adding the entity groups sets it whenever orig
		/// has any group.
		/// </summary>
		internal void CopyData(XmlFilterConfiguration_v2 orig, bool copyname)
		{
			detectEncoding = orig.detectEncoding;
			dtdNameOrNsUri = orig.dtdNameOrNsUri;
			dtdproc = null;
            this.xsdproc = null;
			handledEntities.Clear();
			foreach (XmlEntity_v2 e in orig.handledEntities)
			{
				handledEntities.Add(new XmlEntity_v2(e.Name, e.Type, e.Character));
			}

			handledTags.Clear();
			foreach (XmlTag_v2 t in orig.handledTags)
			{
				handledTags.Add(new XmlTag_v2(t));
			}

			importComments = orig.importComments;
			inputEncodingKey = orig.inputEncodingKey;
			logWarnings = orig.logWarnings;
			if (copyname)
			{
				name = orig.name;
			}
			normalizeWhiteSpace = orig.normalizeWhiteSpace;
			treatNewLineAsSegmentBreak = orig.treatNewLineAsSegmentBreak;
			observeSpaceAttribute = orig.observeSpaceAttribute;
			outputEncodingKey = orig.outputEncodingKey;
			restoreCustomEntities = orig.restoreCustomEntities;
			sampleDTDPath = orig.sampleDTDPath;
            sampleXSDPath = orig.sampleXSDPath;
            this.xsltTransform = orig.xsltTransform;
            this.xsltTransformPath = orig.xsltTransformPath;
			hasProcessingInstructionAttributes = orig.hasProcessingInstructionAttributes;
			sampleFiles.Clear();
			foreach (SampleFile s in orig.sampleFiles)
			{
				sampleFiles.Add(new SampleFile(s.Path, s.EncodingKey));
			}
			this.supportedEntityGroupes.Clear();
			foreach (XmlEntityGroupes eg in orig.supportedEntityGroupes)
			{
				this.AddSupportedEntityGroup(eg);
			}
			this.iec = new ImportedEntityCollection_v2();
			foreach (ImportedEntityCollection_v2.Entity_v2 e in orig.iec.chars)
			{
				iec.chars.Add(e);
			}
			// Guards against a null list before clearing it, then takes orig's names when it has a
			// list.
			if (this.EmptyOpenTags == null)
			{
				this.EmptyOpenTags = new List<string>(); 
			}
			this.EmptyOpenTags.Clear();
			if (orig.EmptyOpenTags != null)
			{
				this.EmptyOpenTags.AddRange(orig.EmptyOpenTags);
			}
		}

		/// <summary>
		/// The base settings are always copied. The XML-specific settings, including the name, are
		/// copied only when config is an XmlFilterConfiguration_v2.
		/// </summary>
		public override void CopyData(DocumentConverterConfigurationBase config)
		{
			base.CopyData(config);
			if (!(config is XmlFilterConfiguration_v2))
			{
				return;
			}
			XmlFilterConfiguration_v2 c = config as XmlFilterConfiguration_v2;
			CopyData(c, true);
		}

		public void ClearImportedEntities()
		{
			if (iec == null)
			{
				iec = new ImportedEntityCollection_v2();
			}
			iec.chars.Clear();
		}

		public bool HasContextOrCommentSettings
		{
			get
			{
				foreach (XmlTag_v2 t in handledTags)
				{
					if (t.HasContextOrCommentSettings)
					{
						return true;
					}
				}
				return false;
			}
		}

		#region XMLEntityFactory methods 

		/// <summary>
		/// Resolves an entity by name. A custom entity with that name wins and is returned as a
		/// copy. Otherwise each selected group is asked in list order, with RentaZoTag marking "not
		/// found yet"; the loop does not stop, so a later group that knows the name overwrites an
		/// earlier group's code. A name that no group knows comes back as an InlineTag with code
		/// -1.
		/// </summary>
		public XmlEntity_v2 GetEntity(string p)
        {
            foreach (XmlEntity_v2 e in this.handledEntities)
            {
            	if (e.Name == p)
            	{
            		return new XmlEntity_v2(e.Name, e.Type, e.Character);
            	}
            }
            XmlEntity_v2 e2 = new XmlEntity_v2(p, EntityRepresentationType.RentaZoTag, -1);
            int i = -1;
            for (int j = 0; j < supportedEntityGroupes.Count; j++)
            {
            	switch ((XmlEntityGroupes)supportedEntityGroupes[j])
            	{
            		case XmlEntityGroupes.XMLPredefined: 
            			i = RentaZo.DocConverters.XML.EntityGroupes.XMLPredefined.getEntity(p);
                        if (i != -1)
                        {
                            e2.Character = i;
							e2.Type = EntityRepresentationType.Character;
                        }
            			break;
            		case XmlEntityGroupes.HTMLSymbol:
            			i = RentaZo.DocConverters.XML.EntityGroupes.HTMLSymbol.getEntity(p);
                        if (i != -1)
                        {
                            e2.Character = i;
                            e2.Type = EntityRepresentationType.Character;
                        }
            			break;
            		case XmlEntityGroupes.HTMLSpecial:
            			i = RentaZo.DocConverters.XML.EntityGroupes.HTMLSpecial.getEntity(p);
                        if (i != -1)
                        {
                            e2.Character = i;
                            e2.Type = EntityRepresentationType.Character;
                        }
            			break;
            		case XmlEntityGroupes.HTMLLatin1:
            			i = RentaZo.DocConverters.XML.EntityGroupes.HTMLLatin1.getEntity(p);
                        if (i != -1)
                        {
                            e2.Character = i;
                            e2.Type = EntityRepresentationType.Character;
                        }
            			break;
            		case XmlEntityGroupes.ISOAMSAAddedMathSymbols_Arrows:
            			i = RentaZo.DocConverters.XML.EntityGroupes.ISOAMSAArrows.getEntity(p);
                        if (i != -1)
                        {
                            e2.Character = i;
                            e2.Type = EntityRepresentationType.Character;
                        }
            			break;
            		case XmlEntityGroupes.ISOAMSBAddedMathSymbols_BinaryOperators:
            			i = RentaZo.DocConverters.XML.EntityGroupes.ISOAMSBBinaryOperators.getEntity(p);
                        if (i != -1)
                        {
                            e2.Character = i;
                            e2.Type = EntityRepresentationType.Character;
                        }
            			break;
            		case XmlEntityGroupes.ISOAMSCAddedMathSymbols_Delimiters:
            			i = RentaZo.DocConverters.XML.EntityGroupes.ISOAMSCDelimiters.getEntity(p);
                        if (i != -1)
                        {
                            e2.Character = i;
                            e2.Type = EntityRepresentationType.Character;
                        }
            			break;
            		case XmlEntityGroupes.ISOAMSNAddedMathSymbols_NegatedRelations:
            			i = RentaZo.DocConverters.XML.EntityGroupes.ISOAMSNNegatedRelations.getEntity(p);
                        if (i != -1)
                        {
                            e2.Character = i;
                            e2.Type = EntityRepresentationType.Character;
                        }
            			break;
            		case XmlEntityGroupes.ISOAMSOAddedMathSymbols_Ordinary:
            			i = RentaZo.DocConverters.XML.EntityGroupes.ISOAMSOOrdinary.getEntity(p);
                        if (i != -1)
                        {
                            e2.Character = i;
                            e2.Type = EntityRepresentationType.Character;
                        }
            			break;
            		case XmlEntityGroupes.ISOAMSRAddedMathSymbols_Relations:
            			i = RentaZo.DocConverters.XML.EntityGroupes.ISOAMSRRelations.getEntity(p);
                        if (i != -1)
                        {
                            e2.Character = i;
                            e2.Type = EntityRepresentationType.Character;
                        }
            			break;
            		case XmlEntityGroupes.ISOTECHGeneralTechnical:
            			i = RentaZo.DocConverters.XML.EntityGroupes.ISOTECH.getEntity(p);
                        if (i != -1)
                        {
                            e2.Character = i;
                            e2.Type = EntityRepresentationType.Character;
                        }
            			break;
            		case XmlEntityGroupes.ISOPUBPublishing:
            			i = RentaZo.DocConverters.XML.EntityGroupes.ISOPUB.getEntity(p);
                        if (i != -1)
                        {
                            e2.Character = i;
                            e2.Type = EntityRepresentationType.Character;
                        }
            			break;
            		case XmlEntityGroupes.ISODIADiacriticalMarcs:
            			i = RentaZo.DocConverters.XML.EntityGroupes.ISODIA.getEntity(p);
                        if (i != -1)
                        {
                            e2.Character = i;
                            e2.Type = EntityRepresentationType.Character;
                        }
            			break;
            		case XmlEntityGroupes.ISONUMNumericAndLineDrawing:
            			i = RentaZo.DocConverters.XML.EntityGroupes.ISONUM.getEntity(p);
                        if (i != -1)
                        {
                            e2.Character = i;
                            e2.Type = EntityRepresentationType.Character;
                        }
            			break;
            		case XmlEntityGroupes.MMLALIASMathMLAliases:
            			i = RentaZo.DocConverters.XML.EntityGroupes.MMLALIAS.getEntity(p);
                        if (i != -1)
                        {
                            e2.Character = i;
                            e2.Type = EntityRepresentationType.Character;
                        }
            			break;
            		case XmlEntityGroupes.MMLEXTRAMathMLAdditions:
            			i = RentaZo.DocConverters.XML.EntityGroupes.MMLEXTRA.getEntity(p);
                        if (i != -1)
                        {
                            e2.Character = i;
                            e2.Type = EntityRepresentationType.Character;
                        }
            			break;
            	}
            }
            if (e2.Type == RentaZo.DocConverters.XML.EntityRepresentationType.RentaZoTag)
            {
                e2.Type = EntityRepresentationType.InlineTag;
            }
            return e2;
        }

		/// <summary>
		/// Searches custom entities by code first and returns a copy of the first match. Otherwise
		/// the first selected group, in list order, that has a name for the code yields a Character
		/// entity. Returns null when nothing matches.
		/// </summary>
		public override object GetEntity(int id)
		{
			foreach (XmlEntity_v2 e in this.handledEntities)
			{
				if (e.Character == id)
				{
					return new XmlEntity_v2(e.Name, e.Type, e.Character);
				}
			}
			string res = null;
			for (int i = 0; i < supportedEntityGroupes.Count; i++)
			{
				switch ((XmlEntityGroupes)this.supportedEntityGroupes[i])
				{
					case XmlEntityGroupes.XMLPredefined:
						res = RentaZo.DocConverters.XML.EntityGroupes.XMLPredefined.getEntity(id);
						if (res != null)
						{
							return new XmlEntity_v2(res, EntityRepresentationType.Character, id);
						}
						break;
					case XmlEntityGroupes.HTMLSymbol:
						res = RentaZo.DocConverters.XML.EntityGroupes.HTMLSymbol.getEntity(id);
						if (res != null)
						{
							return new XmlEntity_v2(res, EntityRepresentationType.Character, id);
						}
						break;
					case XmlEntityGroupes.HTMLSpecial:
						res = RentaZo.DocConverters.XML.EntityGroupes.HTMLSpecial.getEntity(id);
						if (res != null)
						{
							return new XmlEntity_v2(res, EntityRepresentationType.Character, id);
						}
						break;
					case XmlEntityGroupes.HTMLLatin1:
						res = RentaZo.DocConverters.XML.EntityGroupes.HTMLLatin1.getEntity(id);
						if (res != null)
						{
							return new XmlEntity_v2(res, EntityRepresentationType.Character, id);
						}
						break;
					case XmlEntityGroupes.ISOAMSAAddedMathSymbols_Arrows:
						res = RentaZo.DocConverters.XML.EntityGroupes.ISOAMSAArrows.getEntity(id);
						if (res != null)
						{
							return new XmlEntity_v2(res, EntityRepresentationType.Character, id);
						}
						break;
					case XmlEntityGroupes.ISOAMSBAddedMathSymbols_BinaryOperators:
						res = RentaZo.DocConverters.XML.EntityGroupes.ISOAMSBBinaryOperators.getEntity(id);
						if (res != null)
						{
							return new XmlEntity_v2(res, EntityRepresentationType.Character, id);
						}
						break;
					case XmlEntityGroupes.ISOAMSCAddedMathSymbols_Delimiters:
						res = RentaZo.DocConverters.XML.EntityGroupes.ISOAMSCDelimiters.getEntity(id);
						if (res != null)
						{
							return new XmlEntity_v2(res, EntityRepresentationType.Character, id);
						}
						break;
					case XmlEntityGroupes.ISOAMSNAddedMathSymbols_NegatedRelations:
						res = RentaZo.DocConverters.XML.EntityGroupes.ISOAMSNNegatedRelations.getEntity(id);
						if (res != null)
						{
							return new XmlEntity_v2(res, EntityRepresentationType.Character, id);
						}
						break;
					case XmlEntityGroupes.ISOAMSOAddedMathSymbols_Ordinary:
						res = RentaZo.DocConverters.XML.EntityGroupes.ISOAMSOOrdinary.getEntity(id);
						if (res != null)
						{
							return new XmlEntity_v2(res, EntityRepresentationType.Character, id);
						}
						break;
					case XmlEntityGroupes.ISOAMSRAddedMathSymbols_Relations:
						res = RentaZo.DocConverters.XML.EntityGroupes.ISOAMSRRelations.getEntity(id);
						if (res != null)
						{
							return new XmlEntity_v2(res, EntityRepresentationType.Character, id);
						}
						break;
					case XmlEntityGroupes.ISOTECHGeneralTechnical:
						res = RentaZo.DocConverters.XML.EntityGroupes.ISOTECH.getEntity(id);
						if (res != null)
						{
							return new XmlEntity_v2(res, EntityRepresentationType.Character, id);
						}
						break;
					case XmlEntityGroupes.ISOPUBPublishing:
						res = RentaZo.DocConverters.XML.EntityGroupes.ISOPUB.getEntity(id);
						if (res != null)
						{
							return new XmlEntity_v2(res, EntityRepresentationType.Character, id);
						}
						break;
					case XmlEntityGroupes.ISODIADiacriticalMarcs:
						res = RentaZo.DocConverters.XML.EntityGroupes.ISODIA.getEntity(id);
						if (res != null)
						{
							return new XmlEntity_v2(res, EntityRepresentationType.Character, id);
						}
						break;
					case XmlEntityGroupes.ISONUMNumericAndLineDrawing:
						res = RentaZo.DocConverters.XML.EntityGroupes.ISONUM.getEntity(id);
						if (res != null)
						{
							return new XmlEntity_v2(res, EntityRepresentationType.Character, id);
						}
						break;
					case XmlEntityGroupes.MMLALIASMathMLAliases:
						res = RentaZo.DocConverters.XML.EntityGroupes.MMLALIAS.getEntity(id);
						if (res != null)
						{
							return new XmlEntity_v2(res, EntityRepresentationType.Character, id);
						}
						break;
					case XmlEntityGroupes.MMLEXTRAMathMLAdditions:
						res = RentaZo.DocConverters.XML.EntityGroupes.MMLEXTRA.getEntity(id);
						if (res != null)
						{
							return new XmlEntity_v2(res, EntityRepresentationType.Character, id);
						}
						break;
				}
			}
			return null;
		}

		/// <summary>
		/// Counts the sources that know the code: one for each custom entity with that code, plus
		/// one for each selected group that has a name for it. Example: a code defined by one
		/// custom entity and by two selected groups gives 3.
		/// </summary>
		public override int GetEntityCount(int id)
		{
			int ret = 0;
			foreach (XmlEntity_v2 e in this.handledEntities)
			{
				if (e.Character == id)
				{
					ret++;
				}
			}
			string res = null;
			for (int i = 0; i < supportedEntityGroupes.Count; i++)
			{
				switch ((XmlEntityGroupes)this.supportedEntityGroupes[i])
				{
					case XmlEntityGroupes.XMLPredefined:
						res = RentaZo.DocConverters.XML.EntityGroupes.XMLPredefined.getEntity(id);
						if (res != null)
						{
							ret++;
						}
						break;
					case XmlEntityGroupes.HTMLSymbol:
						res = RentaZo.DocConverters.XML.EntityGroupes.HTMLSymbol.getEntity(id);
						if (res != null)
						{
							ret++;
						}
						break;
					case XmlEntityGroupes.HTMLSpecial:
						res = RentaZo.DocConverters.XML.EntityGroupes.HTMLSpecial.getEntity(id);
						if (res != null)
						{
							ret++;
						}
						break;
					case XmlEntityGroupes.HTMLLatin1:
						res = RentaZo.DocConverters.XML.EntityGroupes.HTMLLatin1.getEntity(id);
						if (res != null)
						{
							ret++;
						}
						break;
					case XmlEntityGroupes.ISOAMSAAddedMathSymbols_Arrows:
						res = RentaZo.DocConverters.XML.EntityGroupes.ISOAMSAArrows.getEntity(id);
						if (res != null)
						{
							ret++;
						}
						break;
					case XmlEntityGroupes.ISOAMSBAddedMathSymbols_BinaryOperators:
						res = RentaZo.DocConverters.XML.EntityGroupes.ISOAMSBBinaryOperators.getEntity(id);
						if (res != null)
						{
							ret++;
						}
						break;
					case XmlEntityGroupes.ISOAMSCAddedMathSymbols_Delimiters:
						res = RentaZo.DocConverters.XML.EntityGroupes.ISOAMSCDelimiters.getEntity(id);
						if (res != null)
						{
							ret++;
						}
						break;
					case XmlEntityGroupes.ISOAMSNAddedMathSymbols_NegatedRelations:
						res = RentaZo.DocConverters.XML.EntityGroupes.ISOAMSNNegatedRelations.getEntity(id);
						if (res != null)
						{
							ret++;
						}
						break;
					case XmlEntityGroupes.ISOAMSOAddedMathSymbols_Ordinary:
						res = RentaZo.DocConverters.XML.EntityGroupes.ISOAMSOOrdinary.getEntity(id);
						if (res != null)
						{
							ret++;
						}
						break;
					case XmlEntityGroupes.ISOAMSRAddedMathSymbols_Relations:
						res = RentaZo.DocConverters.XML.EntityGroupes.ISOAMSRRelations.getEntity(id);
						if (res != null)
						{
							ret++;
						}
						break;
					case XmlEntityGroupes.ISOTECHGeneralTechnical:
						res = RentaZo.DocConverters.XML.EntityGroupes.ISOTECH.getEntity(id);
						if (res != null)
						{
							ret++;
						}
						break;
					case XmlEntityGroupes.ISOPUBPublishing:
						res = RentaZo.DocConverters.XML.EntityGroupes.ISOPUB.getEntity(id);
						if (res != null)
						{
							ret++;
						}
						break;
					case XmlEntityGroupes.ISODIADiacriticalMarcs:
						res = RentaZo.DocConverters.XML.EntityGroupes.ISODIA.getEntity(id);
						if (res != null)
						{
							ret++;
						}
						break;
					case XmlEntityGroupes.ISONUMNumericAndLineDrawing:
						res = RentaZo.DocConverters.XML.EntityGroupes.ISONUM.getEntity(id);
						if (res != null)
						{
							ret++;
						}
						break;
					case XmlEntityGroupes.MMLALIASMathMLAliases:
						res = RentaZo.DocConverters.XML.EntityGroupes.MMLALIAS.getEntity(id);
						if (res != null)
						{
							ret++;
						}
						break;
					case XmlEntityGroupes.MMLEXTRAMathMLAdditions:
						res = RentaZo.DocConverters.XML.EntityGroupes.MMLEXTRA.getEntity(id);
						if (res != null)
						{
							ret++;
						}
						break;
				}
			}
			return ret;
		}
		#endregion 

		/// <summary>
		/// Always true for this configuration type.
		/// </summary>
		public override bool IsValidXmlConfig
		{
			get
			{
				return true;
			}
		}

		public override string OeName
		{
			get
			{
				// An output key of -1 means "same as input", so the name comes from the input
				// encoding. Encoding.GetEncoding throws for a code page the system does not
				// support.
				if (this.outputEncodingKey == -1)
				{
					return Encoding.GetEncoding(inputEncodingKey).BodyName;
				}
				return Encoding.GetEncoding(outputEncodingKey).BodyName;
			}
			set
			{
				// Setting null selects UTF-8, not "same as input". Any other name is turned into
				// its code page, and Dirty is not touched.
				if (value == null)
				{
					outputEncodingKey = System.Text.Encoding.UTF8.CodePage;
					return;
				}
				outputEncodingKey = Encoding.GetEncoding(value).CodePage;
			}
		}

		/// <summary>
		/// Returns a new list with the handled tags followed by two synthetic inline tags,
		/// EntityTagName and InlineNonTransTagName, each with a val attribute; handledTags itself
		/// is not changed.
		/// </summary>
		public override object TagList
		{
			get
			{
				List<XmlTag_v2> tl = new List<XmlTag_v2>();
				foreach (XmlTag_v2 t in handledTags)
				{
					tl.Add(t);
				}
				XmlTag_v2 t2 = new XmlTag_v2(XmlFilterConfiguration_v2.EntityTagName);
				t2.Inline = true;
				t2.IsContextID = false;
				t2.NonTranslated = false;
				t2.WSHandling = WSHandlingType.Inherit;
				t2.AddAttribute(new XmlAttribute_v2("val"));
				tl.Add(t2);
				t2 = new XmlTag_v2(XmlFilterConfiguration_v2.InlineNonTransTagName);
				t2.Inline = true;
				t2.IsContextID = false;
				t2.NonTranslated = false;
				t2.WSHandling = WSHandlingType.Inherit;
				t2.AddAttribute(new XmlAttribute_v2("val"));
				tl.Add(t2);
				return tl;
			}
		}

		/// <summary>
		/// Sums the progress maximum of every sample file, giving the total for one tag list
		/// update.
		/// </summary>
		internal long GetTagListUpdateMaxProgress()
		{
			long res = 0;
			foreach (SampleFile s in sampleFiles)
			{
				res += s.GetTagListUpdateMaxProgress();
			}
            return res;

        }

        /// <summary>
        /// Same processor set-up as ReadTagLists, run after each sample file has read its entities.
        /// </summary>
        internal void ReadEntityLists(TaglistUpdateProcessForm tupf)
        {
            foreach (SampleFile sf in sampleFiles)
            {
                sf.ReadEntityList(tupf);
            }
            if (dtdproc == null && !string.IsNullOrEmpty(sampleDTDPath))
            {
                dtdproc = new DtdProcessor(sampleDTDPath);
            }
            if (this.xsdproc == null && !string.IsNullOrEmpty(this.sampleXSDPath))
            {
                xsdproc = new XsdPreprocessor(this.sampleXSDPath, new string[] { });
            }

        }

        /// <summary>
        /// A null or unknown tag counts as not inline, and the lookup is case-sensitive.
        /// </summary>
        public bool IsInlineTag(string tagname)
        {
            if (tagname == null) { return false; }
            XmlTag_v2 t = this.GetTag(tagname);
            if (t == null) { return false; }
            return t.Inline;
        }

        public bool ContainsCustomEntity(string entName)
        {
            return GetCustomEntity(entName) != null;
        }
        #endregion



        /// <summary>
        /// Result of ImportConfiguration: Success for a direct .xml load, SuccessMigration when a
        /// legacy file was converted, and IncorrectFile when nothing could be read.
        /// </summary>
        public enum ConfigImportResult
		{
			Success, UsedName, IncorrectFile, SuccessMigration
		}
    }
}
