/*
 * Exports a binary reference document as Base64 inside an XLIFF skl and internal-file element
 * pair. The document's content is a single file fetched from the CorpusProxy. OpenFileTag writes
 * only the name, datatype and source language, and WriteHeader writes a header with no tag
 * definition or preview. WriteRows streams the file's bytes. WritePreview writes nothing, skeleton
 * and major-version requests throw, and the include flags ignore the values set.
 */
using System;
using System.IO;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Common;
using System.Xml;
using RentaZo.DocConverterFramework;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Languages;
using System.Globalization;
using RentaZo.Common.Activation;
using RentaZo.Common;
using Bridarix.Utils;

namespace RentaZo.ReferenceDocuments.Transport
{
	/// <summary>
	/// Exports a document binrefdoc from the refdoc db to an xliff file as binary.
	/// </summary>
	class BinaryRefDocXliffExportPolicy : XliffExportPolicyBase, IXliffExportPolicy
	{
		/// <summary>
		/// Value of the datatype attribute for binary reference documents.
		/// </summary>
		internal const string _DataType = "x-mmq-BinaryRefDoc";
		protected RefDocInfo refDocInfo;

		protected CorpusProxy corpusProxy;

		private IProgressContext progressContext;

		internal BinaryRefDocXliffExportPolicy(RefDocInfo refDocInfo, CorpusProxy corpusProxy, IProgressContext progressContext)
		{
			this.refDocInfo = refDocInfo;
			this.corpusProxy = corpusProxy;
			this.progressContext = progressContext;
		}

		#region IXliffExportPolicy Members

		public void OpenFileTag(XmlTextWriter xliff)
		{
			xliff.WriteStartElement("file");
			xliff.WriteAttributeString("original", refDocInfo.Name + refDocInfo.OriginalExtension);
			xliff.WriteAttributeString("datatype", _DataType);

			string lang2L = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(refDocInfo.SourceLangCode).ToLower(CultureInfo.InvariantCulture);
			xliff.WriteAttributeString("source-language", lang2L);
		}

		public void WriteHeader(XmlTextWriter xliff)
		{
			// Passes a null tag definition and null external preview info with a false preview
			// flag, since the binary document carries neither.
			WriteReferenceDocumentHeader(xliff,null,null, refDocInfo.KeyWords, false, ActivationHandler.GetMainProductVersion().ToString(), false, this.refDocInfo.Description);			
		}

		public string NamespaceURI
		{
			get { return "MQXliff-BinaryRefDoc"; }
		}

		public void WriteRows(XmlTextWriter xliff)
		{
			// The document is retrieved into a temporary file, which the finally block deletes
			// whether or not writing succeeds.
			string tempFile = corpusProxy.RetrieveBinaryDocument(refDocInfo);
			try
			{
				if (progressContext != null)
				{
					// Progress is counted in bytes of the temporary file and set to the stream
					// position after each chunk.
					this.progressContext.MaxProgress = (int)(new FileInfo(tempFile)).Length;
					this.progressContext.CurrentProgress = 0;
				}

				xliff.WriteStartElement("skl");
				xliff.WriteWhitespace("\r\n");
				xliff.WriteStartElement("internal-file");

				// Chunks are read into a fixed buffer and each is Base64-encoded as soon as it is
				// read, so the whole file is never held in memory at once.
				byte[] buffer = new byte[32 * 1024 + 1];
				using (BinaryReader reader = new BinaryReader(File.OpenRead(tempFile)))
				{
					int currentLength = reader.Read(buffer, 0, buffer.Length);
					while (currentLength > 0)
					{
						xliff.WriteBase64(buffer, 0, currentLength);
						if (progressContext != null)
						{
							this.progressContext.CurrentProgress = (int)reader.BaseStream.Position;
						}
						currentLength = reader.Read(buffer, 0, buffer.Length);
					}
				}
				// Closes internal-file first; the full end element below then closes skl.
				xliff.WriteEndElement();
				xliff.WriteWhitespace("\r\n");
				xliff.WriteFullEndElement();
				xliff.WriteWhitespace("\r\n");
			}
			finally
			{
				if (File.Exists(tempFile))
				{
					IOHelper.DeleteFileRetry(tempFile);
				}
			}
		}

		public void WriteSkeleton(XmlTextWriter xml)
		{
			throw new Exception("Ref docs do not have skeleton.");
		}

		/// <summary>
		/// Does nothing in this implementation.
		/// </summary>
		public void WritePreview(XmlTextWriter xml)
		{
		}

		public int AvailableMajorVersions
		{
			get { return 0; }
		}

		public IXliffExportPolicy GetPolicyForMajorVersion(int vernum)
		{
			throw new Exception("Refdocs dont have major versions.");
		}

		public bool IncludeSkeleton
		{
			set { /*nothing*/ }
		}

		public bool IncludePreview
		{
			set { /*nothing*/ }
		}

		public bool ExportMinorVersionStore
		{
			set { /*nothing*/ }
		}

		#endregion
	}
}
