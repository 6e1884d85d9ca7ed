using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.Common;
using RentaZo.Languages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using Bridarix.Utils;

namespace RentaZo.ReferenceDocuments.Transport
{
	/// <summary>
	/// This implementation of <see cref="IXliffImportPolicy"/> imports the document, but writes nothing
	/// back to the DB.
	/// </summary>
	public class BinaryRefDocXliffImportPolicy : XliffImportPolicyBase, IXliffImportPolicy
	{
		/// <summary>
		/// This is the object we are going to fill. The caller will use it to construct the actual document.
		/// </summary>
		public class ImportAspect
		{
			/// <summary>
			/// Name of the document.
			/// </summary>
			public string Name;

			/// <summary>
			/// The original extension.
			/// </summary>
			public string OriginalExtension;

			/// <summary>
			/// Source language. Binary files do not have targets.
			/// </summary>
			public string SourceLangCode;

			/// <summary>
			/// The temp file containing the binary document.
			/// </summary>
			public string BinaryFilePath;

			/// <summary>
			/// Keywords for the doc.
			/// </summary>
			public List<string> Keywords = new List<string>();

			/// <summary>
			/// Defaults to empty rather than null when the header has no description.
			/// </summary>
			public string Description = "";
		}

		private IProgressContext progressContext;

		private ImportAspect aspect = new ImportAspect();

		public BinaryRefDocXliffImportPolicy(IProgressContext progressContext = null)
		{
			this.progressContext = progressContext;
		}

		#region IXliffImportPolicy Members

		public void ReadFileTag(XmlTextReader orig)
		{
			orig.MoveToAttribute("original");
			this.aspect.Name = Path.GetFileNameWithoutExtension(orig.Value);
			this.aspect.OriginalExtension = Path.GetExtension(orig.Value);
			orig.MoveToAttribute("source-language");
			this.aspect.SourceLangCode = LanguageData.GetIsoCode3LetterFromIsoCode2Letter(orig.Value);
		}

		public void ReadHeader(XmlTextReader orig)
		{
			bool dummyHasPreview = false;
			TagDefinition dummyTagDef = null;
			ReadReferenceDocumentHeader(orig, ref dummyTagDef, ref aspect.Keywords, ref dummyHasPreview, ref externalPreviewInfo, ref aspect.Description);
		}

		public Guid BirthId
		{
			get { return Guid.Empty; }
		}

		public string SourceLangCode
		{
			get { return this.aspect.SourceLangCode; }
		}

		/// <summary>
		/// Does not exist here.
		/// </summary>
		public string TargetLangCode
		{
			get { return null; }
		}

		public object Aspect
		{
			get { return this.aspect; }
		}

		public bool NoSplitJoin
		{
			get { return false; }
		}

		/// <summary>
		/// This one does not exist here.
		/// </summary>
		public string DocumentName
		{
			get { return null; }
		}

		public Guid LangIndependentGroupId
		{
			get { return Guid.Empty; }
		}

		public Guid MultiDocGroupId
		{
			get { return Guid.Empty; }
		}

		public TagDefinition TagDefinition
		{
			get { return null; }
		}

		public override ExternalPreviewInfo ExternalPreviewInfo
		{
			get { return externalPreviewInfo; }
		}

		/// <summary>
		/// Gets the namespace URI that the implementation works with.
		/// </summary>
		protected override string NamespaceURI
		{
			get { return "MQXliff-BinaryRefDoc"; }
		}

		/// <summary>
		/// Reads the rows from the given xliff.
		/// </summary>
		public void ReadRows(XmlTextReader xliff, string endTagName, Stream progressStream)
		{
			while (!xliff.EOF && xliff.Name != endTagName)
			{
				if (xliff.LocalName == "internal-file" && xliff.NodeType == XmlNodeType.Element)
				{
					if (progressContext != null)
					{
						// Progress is the byte position in the input stream.
						this.progressContext.CurrentProgress = (int)progressStream.Position;

						if (this.progressContext.IsCancelled)
							return;
					}

					// Each internal-file element gets a new temp file. A second element replaces
					// the path recorded from the first.
					this.aspect.BinaryFilePath = TempPathHelper.GetTempFileNameC(null);
					using (FileStream binaryStream = new FileStream(aspect.BinaryFilePath, FileMode.Create, FileAccess.Write))
					{
						// Write it into the tempfile.
						byte[] buffer = new byte[64 * 1024];
						int length;
						// ReadElementContentAsBase64 returns 0 once the element's content is used
						// up and moves past it, which ends the loop.
						while ((length = xliff.ReadElementContentAsBase64(buffer, 0, buffer.Length)) > 0)
						{
							binaryStream.Write(buffer, 0, length);
						}
					}
				}
				else
				{
					xliff.Read();
				}
			}
		}

		/// <summary>
		/// No translation rows in binary docs.
		/// </summary>
		public IEnumerable<TranslationRowImpl> Rows
		{
			// Binary documents carry their content in BinaryFilePath, so no rows are returned.
			get { return Enumerable.Empty<TranslationRowImpl>(); }
		}

		public void ReadSkeleton(XmlTextReader xliff, string skeletonDir)
		{
			throw new NotSupportedException();
		}

		public bool ReadPreview(XmlTextReader xliff, string previewDir)
		{
			// Binary documents have no preview; reporting success lets the import continue.
			return true;
		}

		public RentaZo.CoreStructures.Versioning.MajorVersionInfo MajorVersionInfo
		{
			get { return null; }
		}

		public List<VersioningAspect.RowHistoryData> RowHistory
		{
			get { return null; }
		}

		public LQAModel LQAModel
		{
			get { return null; }
		}

		#endregion
	}
}
