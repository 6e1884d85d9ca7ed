using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.Common.Utils;
using RentaZo.CoreStructures;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace RentaZo.Translation
{
	/// <summary>
	/// The "binary transport" archive format is a neutral exchange format, only to be used internally within the rentaZo system.
	/// It contains a binary representation of a single or multiple translation documents along with their original skeletons
	/// and preview files (if present). It is independent of the underlying file format the translation took place in, and it may
	/// be a good way to provide better performance than the .mqxliff translation format when importing/exporting a large number
	/// of translation documents. 
	/// A binary transport archive also contains project-unaware metadata information inside each translation document entry. The
	/// metadata layout can be found in the source code of <see cref="T:RentaZo.CoreStructures.DocumentInfo" />. The metadata 
	/// fields of imported documents (by default all fields) will be overwritten with the information in this archive. Use the 
	/// <see cref="P:RentaZo.CoreStructures.DocumentInfo.IsView" /> property of the metadata object to determine if the document 
	/// represented by the metadata instance is a <see cref="P:RentaZo.CoreStructures.DocumentInfo.IsView" /> type document or 
	/// not. View type documents do not contain skeletons and are stored without DocumentInfo objects (just the SegmentRowInfo 
	/// instances).
	/// Preview information is contained within the metadata in the form of a <see cref="T:RentaZo.CoreStructures.ExternalPreviewInfo" /> object.
	/// </summary>
	public class BinaryTransportExporter : IDisposable
	{
		/// <summary>
		/// Specify false to skip encoding the skeleton-related information
		/// </summary>
		public bool IncludeSkeletons = true;

		/// <summary>
		/// Specify false to skip encoding the preview-related information
		/// </summary>
		public bool IncludePreview = true;

		/// <summary>
		/// Specify false to skip encoding version store information
		/// </summary>
		public bool IncludeVersionStore = true;

		/// <summary>
		/// Location of the output file, if specified in this way (may be null)
		/// </summary>
		public readonly string FilePath;

		private ZipOutputStream stream;

		private int nameCounter;

		private HashSet<string> skeletonsAdded = new HashSet<string>();

		private HashSet<string> previewAdded = new HashSet<string>();

		private ByteBuffer buf = new ByteBuffer(84975);

		/// <summary>
		/// Initializes an object that will create an output zip archive at the specified location.
		/// </summary>
		/// <param name="targetFilePath">Output file path</param>
		public BinaryTransportExporter(string targetFilePath)
		{
			if (string.IsNullOrEmpty(targetFilePath))
			{
				throw new ArgumentNullException("targetFilePath");
			}
			FilePath = targetFilePath;
			stream = new ZipOutputStream((Stream)new FileStream(FilePath, FileMode.Create, FileAccess.Write));
		}

		/// <summary>
		/// Initializes the object, sets the target stream for the output zip archive.
		/// </summary>
		/// <param name="targetStream">Target stream to write into</param>
		public BinaryTransportExporter(Stream targetStream)
		{
			if (targetStream == null)
			{
				throw new ArgumentNullException("targetStream");
			}
			FilePath = null;
			stream = new ZipOutputStream(targetStream);
		}

		/// <summary>
		/// Adds a translation document to the output archive.
		/// Attention: Caller must not modify input arguments after this method's call.
		/// </summary>
		/// <param name="documentInfo">Metadata of the document, may not be null</param>
		/// <param name="rows">Translation rows of the document</param>
		/// <param name="tagDefinition">Tag definition of the document, may be null for non-XML documents</param>
		/// <param name="externalPreviewInfo">Optional information if a preview should be shown for this document</param>
		/// <param name="lqaModel">Document's LQA model, optional</param>
		public void AddDocument(DocumentInfo documentInfo, IList<TranslationRowImpl> rows, TagDefinition tagDefinition, ExternalPreviewInfo externalPreviewInfo, LQAModel lqaModel)
		{
			if (documentInfo == null)
			{
				throw new ArgumentNullException("documentInfo");
			}
			if (rows == null)
			{
				throw new ArgumentNullException("rows");
			}
			// One buffer is shared by all entries. It is reset so earlier document bytes are not
			// written again, and because of this the exporter cannot be used from several threads
			// at once.
			buf.Reset();
			MinRequiredVersion minimumRequiredContentVersion = DocumentExtensions.GetMinimumRequiredContentVersion(rows);
			// Flags 4, 5 and 6 are written in a separately skippable region, so this must be true
			// exactly when any of their payloads will be written. Otherwise the region is omitted
			// or left empty while its flags disagree.
			bool bHasRecentFlags = documentInfo.AnalyzedSize.HasAnyValidCounts || minimumRequiredContentVersion.IsAnySpecified || externalPreviewInfo != null;
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf, bHasRecentFlags, isClipboardData: false);
			if (tagDefinition != null)
			{
				compactSerializationHelper.SetFlag(1);
			}
			if (lqaModel != null && !lqaModel.IsDefaultEmptyModel)
			{
				compactSerializationHelper.SetFlag(2);
			}
			if (documentInfo.ImageInfo != null)
			{
				compactSerializationHelper.SetFlag(3);
			}
			if (documentInfo.AnalyzedSize.HasAnyValidCounts)
			{
				compactSerializationHelper.SetFlag(4);
			}
			if (minimumRequiredContentVersion.IsAnySpecified)
			{
				compactSerializationHelper.SetFlag(5);
			}
			if (externalPreviewInfo != null)
			{
				compactSerializationHelper.SetFlag(6);
			}
			// The flags are saved ahead of the payload so the reader knows which optional parts
			// follow. Setting a flag after this line would not reach the archive.
			compactSerializationHelper.SaveFlags();
			buf.WriteGUID(documentInfo.DocumentGuid);
			buf.WriteString(documentInfo.TargetLangCode);
			documentInfo.StaticInfo.CompactSave(buf);
			buf.WriteString(documentInfo.Name);
			documentInfo.DynamicInfo.CompactSave(buf);
			documentInfo.SegmentStatistics.CompactSave(buf);
			buf.WriteCompactNumber(rows.Count);
			for (int i = 0; i < rows.Count; i++)
			{
				rows[i].CompactSave(buf);
			}
			if (tagDefinition != null)
			{
				tagDefinition.CompactSave(buf);
			}
			documentInfo.DocumentComments.CompactSave(buf);
			if (lqaModel != null && !lqaModel.IsDefaultEmptyModel)
			{
				lqaModel.CompactSave(buf);
			}
			if (documentInfo.ImageInfo != null)
			{
				documentInfo.ImageInfo.CompactSave(buf);
			}
			// The optional data is written in the same order as flags 4, 5 and 6, which is the
			// order ReadDocument expects.
			if (bHasRecentFlags)
			{
				compactSerializationHelper.StartSkipBytesRegion();
				if (documentInfo.AnalyzedSize.HasAnyValidCounts)
				{
					documentInfo.AnalyzedSize.CompactSave(buf);
				}
				if (minimumRequiredContentVersion.IsAnySpecified)
				{
					minimumRequiredContentVersion.CompactSave(buf);
				}
				externalPreviewInfo?.CompactSave(buf);
				compactSerializationHelper.EndSkipBytesRegion();
			}
			// Entry names are doc/1, doc/2 and so on, numbered by call order. The buffer is
			// written only after every CompactSave has succeeded, so a failing save adds no entry.
			stream.PutNextEntry(new ZipEntry($"doc/{++nameCounter}"));
			((Stream)stream).Write(buf.GetRawBuffer(), 0, buf.Position);
		}

		/// <summary>
		/// Adds the folder contents of a skeleton directory (that will be accessible by the specified DocumentInfo) to the output archive.
		/// Attention: Caller must not modify input arguments after this method's call.
		/// </summary>
		/// <param name="documentInfo">Document metadata of the document in this directory</param>
		/// <param name="skeletonsDir">Directory to zip and include in the transport exchange archive</param>
		/// <param name="skipFilePredicate">A predicate of file names, to skip certain files that should not be part of the archive</param>
		/// <returns>True if the skeleton directory has been added to the output archive</returns>
		public bool AddSkeletons(DocumentInfo documentInfo, string skeletonsDir, Predicate<string> skipFilePredicate = null)
		{
			if (!IncludeSkeletons)
			{
				return false;
			}
			// The storage directory name is recorded before the directory is checked. A second
			// document sharing a storage directory is skipped, and so is a retry after the
			// directory was missing the first time.
			if (!skeletonsAdded.Add(documentInfo.StaticInfo.StorageDirectoryName))
			{
				return false;
			}
			if (!Directory.Exists(skeletonsDir))
			{
				return false;
			}
			zipFolderContents(skeletonsDir, "skl/" + documentInfo.StaticInfo.StorageDirectoryName + "/", skipFilePredicate);
			return true;
		}

		/// <summary>
		/// Adds the folder contents of a preview directory (that will be accessible by the specified DocumentInfo) to the output archive.
		/// Attention: Caller must not modify input arguments after this method's call.
		/// </summary>
		/// <param name="documentInfo">Document metadata of the document in this directory</param>
		/// <param name="previewDir">Directory to zip and include in the transport exchange archive</param>
		/// <returns>True if the preview directory has been added to the output archive</returns>
		public bool AddPreview(DocumentInfo documentInfo, string previewDir)
		{
			if (!IncludePreview)
			{
				return false;
			}
			if (!previewAdded.Add(documentInfo.StaticInfo.StorageDirectoryName))
			{
				return false;
			}
			if (!Directory.Exists(previewDir))
			{
				return false;
			}
			zipFolderContents(previewDir, "prv/" + documentInfo.StaticInfo.StorageDirectoryName + "/");
			return true;
		}

		/// <summary>
		/// Adds the folder contents of a version store directory (that will be accessible by the specified DocumentInfo) to the output archive.
		/// Attention: Caller must not modify input arguments after this method's call.
		/// </summary>
		/// <param name="documentInfo">Document metadata of the document in this directory</param>
		/// <param name="versionStoreDir">Directory to zip and include in the transport exchange archive</param>
		/// <param name="filesToConvert">The files to be cleared from some of their content</param>
		/// <param name="changeFileName">The names of the files to be changed</param>
		/// <returns>True if the version store directory has been added to the output archive</returns>
		public bool AddVersionStore(DocumentInfo documentInfo, string versionStoreDir, Dictionary<string, Func<Stream, Stream>> filesToConvert = null, Dictionary<string, string> changeFileName = null)
		{
			if (!IncludeVersionStore)
			{
				return false;
			}
			if (!Directory.Exists(versionStoreDir))
			{
				return false;
			}
			// Version stores are keyed by document guid rather than storage directory, so there is
			// no duplicate check. Calling this twice for one document writes its entries twice.
			zipFolderContents(versionStoreDir, "ver/" + documentInfo.DocumentGuid.ToString() + "/", null, filesToConvert, changeFileName);
			return true;
		}

		/// <summary>
		/// Embeds custom data into the archive. The arbitrary data can be inserted into the transfer archive in two ways. With a document reference
		/// with <see cref="M:RentaZo.Translation.BinaryTransportExporter.AddCustomData(RentaZo.CoreStructures.DocumentInfo,Bridarix.Utils.Serialization.ICompactSerializable,System.String)" />
		/// or without a document reference with <see cref="M:RentaZo.Translation.BinaryTransportExporter.AddCustomData(Bridarix.Utils.Serialization.ICompactSerializable,System.String)" />.
		/// </summary>
		/// <param name="docInfo">Reference to the document</param>
		/// <param name="data">Data to encode into the archive file.</param>
		/// <param name="dataIdentifierString">
		/// A unique string value that identifies the type of data that's being inserted into the file
		/// along with the piece of document data that it refers to. For possible values see <see cref="M:RentaZo.CoreStructures.DocumentDynamicInfo.GetProjectAttributeKey" />
		/// for example.
		/// </param>
		public void AddCustomData(DocumentInfo docInfo, ICompactSerializable data, string dataIdentifierString)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			assertCustomDataIdentifierString(dataIdentifierString);
			string fileName = $"{dataIdentifierString}/{docInfo.DocumentGuid.ToString()}";
			putCustomData(fileName, data);
		}

		/// <summary>
		/// Embeds custom data into the archive. The arbitrary data can be inserted into the transfer archive in two ways. With a document reference
		/// with <see cref="M:RentaZo.Translation.BinaryTransportExporter.AddCustomData(RentaZo.CoreStructures.DocumentInfo,Bridarix.Utils.Serialization.ICompactSerializable,System.String)" />
		/// or without a document reference with <see cref="M:RentaZo.Translation.BinaryTransportExporter.AddCustomData(Bridarix.Utils.Serialization.ICompactSerializable,System.String)" />.
		/// </summary>
		/// <param name="data">Data to encode into the archive file.</param>
		/// <param name="dataIdentifierString">
		/// A unique string value that identifies the type of data that's being inserted into the file.
		/// If it needs a document reference use the <see cref="M:RentaZo.Translation.BinaryTransportExporter.AddCustomData(RentaZo.CoreStructures.DocumentInfo,Bridarix.Utils.Serialization.ICompactSerializable,System.String)" />
		/// or <see cref="M:RentaZo.CoreStructures.DocumentDynamicInfo.GetProjectAttributeKey" /> method overload.
		/// </param>
		public void AddCustomData(ICompactSerializable data, string dataIdentifierString)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			assertCustomDataIdentifierString(dataIdentifierString);
			putCustomData(dataIdentifierString, data);
		}

		private static void assertCustomDataIdentifierString(string str)
		{
			if (string.IsNullOrEmpty(str))
			{
				throw new ArgumentNullException("dataIdentifierString");
			}
			// These are the prefixes used for document, skeleton, preview and version entries.
			// Only exact matches are refused, so an identifier such as "skl/x" still passes.
			if (str == "skl" || str == "prv" || str == "doc" || str == "ver")
			{
				throw new ArgumentOutOfRangeException("dataIdentifierString is a reserved value");
			}
		}

		private void putCustomData(string fileName, ICompactSerializable data)
		{
			buf.Reset();
			data.CompactSave(buf);
			stream.PutNextEntry(new ZipEntry(fileName));
			((Stream)stream).Write(buf.GetRawBuffer(), 0, buf.Position);
		}

		private void zipFolderContents(string path, string directoryPrefix, Predicate<string> skipFilePredicate = null, Dictionary<string, Func<Stream, Stream>> filesToConvert = null, Dictionary<string, string> changeFileName = null)
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(path);
			DirectoryInfo[] directories = directoryInfo.GetDirectories();
			foreach (DirectoryInfo directoryInfo2 in directories)
			{
				// The skip predicate is passed down, so files in subfolders are filtered as well.
				// Subfolder separators are backslashes, which CleanName normalizes
				// to forward slashes.
				zipFolderContents(directoryInfo2.FullName, directoryPrefix + directoryInfo2.Name + "\\", skipFilePredicate, filesToConvert, changeFileName);
			}
			FileInfo[] files = directoryInfo.GetFiles();
			foreach (FileInfo fileInfo in files)
			{
				if (skipFilePredicate == null || !skipFilePredicate(fileInfo.FullName))
				{
					// Renames and conversions look up the bare file name, so they apply to every
					// file with that name at any depth.
					string path2 = (changeFileName?.ContainsKey(fileInfo.Name) == true) ? changeFileName[fileInfo.Name] : fileInfo.Name;
					// Each entry is opened before its file is read. If the file cannot be opened,
					// an empty entry is left behind.
					stream.PutNextEntry(new ZipEntry(ZipEntry.CleanName(directoryPrefix + path2)));
					using (FileStream fileStream = File.OpenRead(fileInfo.FullName))
					{
						// When a converter is used, the converted stream is disposed here and the
						// file stream by the outer using.
						using (Stream stream = ((filesToConvert?.ContainsKey(fileInfo.Name) == true) ? filesToConvert[fileInfo.Name](fileStream) : fileStream))
						{
							IOHelper.CopyStreamToStreamRWOverlapped(stream, this.stream);
						}
					}
				}
			}
		}

		/// <summary>
		/// Finishes the zip file. The zip output is Finished automatically if this object is disposed, but you can call this
		/// method to explicitly initialize the finalization.
		/// </summary>
		public void Finish()
		{
			// Calling this again, or disposing after Finish, does nothing, because the stream is
			// set to null.
			if (stream != null)
			{
				((DeflaterOutputStream)stream).Finish();
				((Stream)stream).Close();
			}
			stream = null;
		}

		public void Dispose()
		{
			Finish();
		}
	}
	/// <summary>
	/// Import facility of the rentaZo binary transport exchange archive format. See <see cref="T:RentaZo.Translation.BinaryTransportExporter" /> for further details.
	/// </summary>
	public class BinaryTransportImporter : IDisposable, IEnumerable<BinaryTransportImporter.DocumentEntry>, IEnumerable
	{
		/// <summary>
		/// A document stored in the archive. Provides its metadata, possible tag definition and translation rows.
		/// </summary>
		public class DocumentEntry
		{
			/// <summary>
			/// Project-unaware document information
			/// </summary>
			public DocumentInfo DocumentInfo;

			/// <summary>
			/// Translation rows
			/// </summary>
			public List<TranslationRowImpl> Rows;

			/// <summary>
			/// Tag definition of the document. It can be filled for XLIFF and XML documents.
			/// </summary>
			public TagDefinition TagDefinition;

			/// <summary>
			/// Preview-related information if there is a preview for the document
			/// </summary>
			public ExternalPreviewInfo ExternalPreviewInfo;

			/// <summary>
			/// The individual LQA model (if present) for this document. If there is no LQA model for the document, this
			/// field won't be null, but will refer to the default, empty, immutable instance.
			/// </summary>
			public LQAModel DocumentLQAModel;

			/// <summary>
			/// Minimum supported rentaZo content version by the imported content. Will not be null.
			/// </summary>
			public MinRequiredVersion MinRequiredContentVersion = MinRequiredVersion.NotSpecified;
		}

		private ZipFile source;

		private readonly ZipEntryAccessor zipEntryAccessor;

		private readonly ByteBuffer buf = new ByteBuffer(84975);

		private HashSet<string> skeletonsExtracted = new HashSet<string>();

		private HashSet<string> previewExtracted = new HashSet<string>();

		public int NumberOfDocuments => zipEntryAccessor.NumberOfDocuments;

		/// <summary>
		/// Initialize the importer object, specify the source .zip file path to read from.
		/// </summary>
		/// <param name="sourceZipFilePath">Path of the .zip file to read from</param>
		public BinaryTransportImporter(string sourceZipFilePath)
		{
			if (string.IsNullOrEmpty(sourceZipFilePath))
			{
				throw new ArgumentNullException("sourceZipFilePath");
			}
			if (!File.Exists(sourceZipFilePath))
			{
				throw new FileNotFoundException(sourceZipFilePath);
			}
			source = new ZipFile(sourceZipFilePath);
			zipEntryAccessor = new ZipEntryAccessor(new ZipEntryProvider(source));
		}

		/// <summary>
		/// Initialize the object with a stream, specified by the stream the source archive is stored in.
		/// </summary>
		/// <param name="sourceStream">Stream to read the .zip file from</param>
		public BinaryTransportImporter(Stream sourceStream)
		{
			if (sourceStream == null)
			{
				throw new ArgumentNullException("sourceStream");
			}
			source = new ZipFile(sourceStream);
			zipEntryAccessor = new ZipEntryAccessor(new ZipEntryProvider(source));
		}

		/// <summary>
		/// Enumerate all documents in the archive, contained within DocumentEntry objects.
		/// </summary>
		/// <returns>An enumerator for the documents in the archive.</returns>
		public IEnumerator<DocumentEntry> GetEnumerator()
		{
			// Documents are read lazily, one per step. The importer must not be disposed before
			// enumeration finishes.
			foreach (ZipEntry document in zipEntryAccessor.Documents)
			{
				yield return ReadDocument(document);
			}
		}

		private DocumentEntry ReadDocument(ZipEntry e)
		{
			buf.Reset();
			// Reads the whole entry into the shared buffer, so this entry's size must fit in an
			// int. The buffer is reused, so a previous DocumentEntry is fully built before the
			// next read starts.
			buf.CopyDataFromZipEntryIntoBuffer(source.GetInputStream(e), Convert.ToInt32(e.Size));
			buf.Position = 0;
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf);
			DocumentEntry result = new DocumentEntry();
			// The read order must match AddDocument exactly: guid, target language code, static
			// info, name, dynamic info, segment statistics, row count, rows. Any change on one
			// side must be made on the other.
			DocumentStaticInfo staticInfo = new DocumentStaticInfo(buf.ReadGUID(), buf.ReadString(), buf);
			DocumentDynamicInfo dynamicInfo = new DocumentDynamicInfo(buf.ReadString(), buf);
			SegmentCounts segmentCounts = new SegmentCounts(buf);
			DocumentAnalyzedSize analyzedSize = DocumentAnalyzedSize.CreateNotAvailable();
			ImageDocumentInfo imageInfo = null;
			result.Rows = new List<TranslationRowImpl>();
			int num = buf.ReadCompactNumber();
			for (int i = 0; i < num; i++)
			{
				result.Rows.Add(new TranslationRowImpl(buf));
			}
			if (compactSerializationHelper.IsFlagSet(1))
			{
				result.TagDefinition = new TagDefinition(buf);
			}
			// Set first, so the field is never null when flag 2 is absent.
			result.DocumentLQAModel = LQAModel.GetDefaultEmptyModel();
			// Comments are read after the optional tag definition and before the optional LQA
			// model and image info, following the write order. Reordering these calls would shift
			// every later field.
			DocumentComments documentComments = new DocumentComments(buf);
			if (compactSerializationHelper.IsFlagSet(2))
			{
				result.DocumentLQAModel = new LQAModel(buf);
			}
			if (compactSerializationHelper.IsFlagSet(3))
			{
				imageInfo = new ImageDocumentInfo(buf);
			}
			// Flags 4 to 6 are only read inside the skip-bytes region, mirroring the exporter,
			// which writes that region only when bHasRecentFlags is set. A reader that does not
			// know a flag can still skip the rest of the region by its length.
			if (compactSerializationHelper.GetSkipBytes())
			{
				if (compactSerializationHelper.IsFlagSet(4))
				{
					analyzedSize = new DocumentAnalyzedSize(buf);
				}
				if (compactSerializationHelper.IsFlagSet(5))
				{
					result.MinRequiredContentVersion = new MinRequiredVersion(buf);
				}
				if (compactSerializationHelper.IsFlagSet(6))
				{
					result.ExternalPreviewInfo = new ExternalPreviewInfo(buf);
				}
			}
			result.DocumentInfo = new DocumentInfo(staticInfo, dynamicInfo, segmentCounts, documentComments, imageInfo, analyzedSize);
			return result;
		}

		/// <summary>
		/// Extract the skeletons of a document in this binary transport exchange archive.
		/// Attention: Caller must not modify input arguments after this method's call.
		/// </summary>
		/// <param name="documentInfo">The document information instance that holds all necessary information for this method</param>
		/// <param name="targetDirectory">Target directory to copy files into</param>
		/// <returns>True if at least one skeleton file is sucessfully copied from the archive. </returns>
		public bool CopySkeletons(DocumentInfo documentInfo, string targetDirectory)
		{
			if (documentInfo.IsView || documentInfo.StaticInfo.StorageDirectoryName == null)
			{
				return false;
			}
			// A storage directory that was already extracted returns true without copying again,
			// since documents may share skeletons. The directory is marked before extraction, so a
			// failure leaves it marked. Use CaptureExtractionState to undo this.
			if (!skeletonsExtracted.Add(documentInfo.StaticInfo.StorageDirectoryName))
			{
				return true;
			}
			string filePathPrefix = "skl/" + documentInfo.StaticInfo.StorageDirectoryName;
			return ExtractFolder(targetDirectory, filePathPrefix);
		}

		/// <summary>
		/// Extract the preview of a document in this binary transport exchange archive.
		/// Attention: Caller must not modify input arguments after this method's call.
		/// </summary>
		/// <param name="documentInfo">The document information instance that holds all necessary information for this method</param>
		/// <param name="targetDirectory">Target directory to copy files into</param>
		/// <returns>True if at least one preview file is sucessfully copied from the archive. </returns>
		public bool CopyPreview(DocumentInfo documentInfo, string targetDirectory)
		{
			if (documentInfo.IsView || documentInfo.StaticInfo.StorageDirectoryName == null)
			{
				return false;
			}
			if (!previewExtracted.Add(documentInfo.StaticInfo.StorageDirectoryName))
			{
				return true;
			}
			string filePathPrefix = "prv/" + documentInfo.StaticInfo.StorageDirectoryName;
			return ExtractFolder(targetDirectory, filePathPrefix);
		}

		/// <summary>
		/// Extract the version store of a document in this binary transport exchange archive.
		/// Attention: Caller must not modify input arguments after this method's call.
		/// </summary>
		/// <param name="documentInfo">The document information instance that holds all necessary information for this method</param>
		/// <param name="targetDirectory">Target directory to copy files into</param>
		/// <returns>True if at least one version store file is sucessfully copied from the archive. </returns>
		public bool CopyVersionStore(DocumentInfo documentInfo, string targetDirectory)
		{
			// There is no duplicate guard here, so every call extracts again and overwrites the
			// files.
			string filePathPrefix = "ver/" + documentInfo.DocumentGuid.ToString();
			return ExtractFolder(targetDirectory, filePathPrefix);
		}

		/// <summary>
		/// Attempts to find and extract custom data from the transport archive. If it finds it,
		/// it deserializes it using the specified deserializer function.
		/// Custom data can be put in the archive with methods <see cref="M:RentaZo.Translation.BinaryTransportExporter.AddCustomData(RentaZo.CoreStructures.DocumentInfo,Bridarix.Utils.Serialization.ICompactSerializable,System.String)" />
		/// and <see cref="M:RentaZo.Translation.BinaryTransportExporter.AddCustomData(Bridarix.Utils.Serialization.ICompactSerializable,System.String)" />.
		/// Attention: Caller must not modify input arguments after this method's call.
		/// </summary>
		/// <param name="entryName">The entry name, corresponding to the <i>dataIdentifierString</i> argument of the custom data's output method</param>
		/// <param name="deserializer">A function that accepts a rentaZo serialization buffer and is able to deserialize it from there</param>
		/// <param name="data">The output data, in case the file is found, or null.</param>
		/// <returns>True if the custom data has been found and deserializated to <i>data</i></returns>
		public bool TryGetCustomData<T>(string entryName, Func<ByteBuffer, T> deserializer, out T data)
		{
			if (string.IsNullOrEmpty(entryName))
			{
				throw new ArgumentNullException("entryName");
			}
			if (zipEntryAccessor.TryGetEntry(entryName, out var entry))
			{
				buf.Reset();
				// The same shared buffer as ReadDocument is used, so data must not be read while a
				// document enumeration is partway through reading an entry.
				buf.CopyDataFromZipEntryIntoBuffer(source.GetInputStream(entry), Convert.ToInt32(entry.Size));
				buf.Position = 0;
				data = deserializer(buf);
				return true;
			}
			data = default(T);
			return false;
		}

		/// <summary>
		/// Captures current extraction state (which documents' skeletons and previews have been already extracted).
		/// If the current operation with this importer throws an exception, bring back the captured state by invoking the returned action.
		/// </summary>
		/// <returns>An action that restores the captured state of the importer.</returns>
		public Action CaptureExtractionState()
		{
			HashSet<string> skeletons = new HashSet<string>(skeletonsExtracted);
			HashSet<string> previews = new HashSet<string>(previewExtracted);
			return delegate
			{
				// Intersecting removes only the names added since the capture. Names that were
				// present at capture time stay marked.
				skeletonsExtracted.IntersectWith(skeletons);
				previewExtracted.IntersectWith(previews);
			};
		}

		private bool ExtractFolder(string targetDirectory, string filePathPrefix)
		{
			if (!zipEntryAccessor.TryGetDocumentRelatedEntries(filePathPrefix, out var entries))
			{
				return false;
			}
			foreach (ZipEntry item in entries)
			{
				// The prefix has no trailing slash, so the separator is trimmed off the remainder.
				// The resolver maps that remainder under the target directory.
				string text = ZipEntryPathResolver.Resolve(targetDirectory, item.Name.Substring(filePathPrefix.Length).TrimStart('\\', '/'));
				if (!Directory.Exists(Path.GetDirectoryName(text)))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(text));
				}
				// Existing files are overwritten. Directories are created as needed for nested
				// entries.
				using (FileStream target = new FileStream(text, FileMode.Create, FileAccess.Write))
				{
					using (Stream stream = source.GetInputStream(item))
					{
						IOHelper.CopyStreamToStream(stream, target);
					}
				}
			}
			return true;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Closes the internal zip stream.
		/// </summary>
		public void Dispose()
		{
			source?.Close();
			source = null;
		}
	}
}
