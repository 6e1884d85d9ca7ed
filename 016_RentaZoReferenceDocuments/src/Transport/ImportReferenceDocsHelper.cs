/*
 * Identifies which kind of reference document an exported package holds, and turns imported pieces
 * into stored documents. Detection unzips the package into a temporary folder, reads the root
 * element of the contained document.mqxliff and maps a recognised namespace declaration value to a
 * RefDocType. The Create methods build a RefDocInfo from a parsed import aspect and the target
 * corpus, stamped with the current local time. The Add methods combine that info with the parsed
 * rows and per-row tags, hand the built document to an IDocumentAdder and then call Finish on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Bridarix.Utils;

using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;

using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Networking.Common;
using RentaZo.Languages;
using RentaZo.Common.Resources;
using RentaZo.Utils.Zip;

namespace RentaZo.ReferenceDocuments.Transport
{
	public static class ImportReferenceDocsHelper
	{
		/// <summary>
		/// Throws instead of returning false, so any package that IsSupportedFileFormat rejects
		/// raises an exception here, including unreadable or non-zip files.
		/// </summary>
		public static RefDocType DetermineDocType(string filename)
		{
			RefDocType? doctype;
			if (IsSupportedFileFormat(filename,out doctype))
				return doctype.Value;
			else
				throw new ApplicationException("This document is not a rentazo refdoc xliff export.");
		}

		public static bool IsSupportedFileFormat(string filename, out RefDocType? doctype)
		{
			// Any failure below, such as a failed extraction, a missing document.mqxliff or
			// malformed XML, is swallowed by the empty catch and reported as false with a null
			// doctype.
			doctype = null;
			try
			{
				string tempdir;

				// The folder is created explicitly before extraction; the scope object is disposed
				// when the check ends, including on the early returns.
				using (TempPathHelper.GetTempFolderForScope(out tempdir))
				{
					Directory.CreateDirectory(tempdir);
					ZipIOHelper.ExtractFile(filename, tempdir);
					const string MQXLIFF_CONTENT_FILE_NAME = "document.mqxliff";
					string mqxliffdocumentpath = Path.Combine(tempdir, MQXLIFF_CONTENT_FILE_NAME);
					using (XmlTextReader xm = new XmlTextReader(new StreamReader(mqxliffdocumentpath)))
					{
						// With no resolver, the reader does not fetch external DTDs or entities
						// referenced by the file.
						xm.XmlResolver = null;
						// Skips the XML declaration, comments and whitespace so that only the
						// first element, the document root, is tested.
						while (!xm.EOF && xm.NodeType != XmlNodeType.Element)
							xm.Read();

						if (!xm.EOF && xm.LocalName == "xliff")
						{
							while (xm.MoveToNextAttribute())
							{
								// Only namespace declaration attributes are examined, and the
								// first value matching one of the four package names decides the
								// type. A root that is not xliff, or that has none of these
								// values, falls through to false.
								if (xm.NamespaceURI == "http://www.w3.org/2000/xmlns/")
								{
									if (xm.Value == "MQXliff-BiLingRefDoc")
									{
										doctype = RefDocType.Bilingual;
										return true;
									}
									if (xm.Value == "MQXliff-MonoLingRefDoc")
									{
										doctype = RefDocType.Monolingual;
										return true;
									}
									if (xm.Value == "MQXliff-AlignmentRefDoc")
									{
										doctype = RefDocType.Alignment;
										return true;
									}
									if (xm.Value == "MQXliff-BinaryRefDoc")
									{
										doctype = RefDocType.Binary;
										return true;
									}
								}
							}
						}
					}
				}
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Only this variant sets StructuralAlignment and FinishedAlignment. The keyword list is a
		/// new list, so later changes to the aspect's list do not reach the info.
		/// </summary>
		public static RefDocInfo CreateAlignmentRefDocInfo(CorpusInfo corpusInfo, AlignmentRefDocXliffImportPolicy.ImportAspect importAspect)
		{
			RefDocInfo rdi = new RefDocInfo();
			rdi.KeyWords = new List<string>();
			rdi.KeyWords.AddRange(importAspect.Keywords);
			rdi.StructuralAlignment = importAspect.IsStructural;
			rdi.ModifiedAt = DateTime.Now;
			rdi.MyCorpusInfo = corpusInfo;
			rdi.Name = importAspect.Name;
			rdi.OriginalExtension = importAspect.OriginalExtension;
			rdi.SourceLangCode = importAspect.SourceLangCode;
			rdi.TargetLangCode = importAspect.TargetLangCode;
			rdi.DocType = RefDocType.Alignment;
			rdi.Description = importAspect.Description;
			rdi.FinishedAlignment = importAspect.FinishedAlignment;
			return rdi;
		}

		/// <summary>
		/// Binary documents carry a source language only; TargetLangCode is not set here.
		/// </summary>
		public static RefDocInfo CreateBinaryRefDocInfo(CorpusInfo corpusInfo, BinaryRefDocXliffImportPolicy.ImportAspect importAspect)
		{
			RefDocInfo rdi = new RefDocInfo();
			rdi.KeyWords = new List<string>();
			rdi.KeyWords.AddRange(importAspect.Keywords);
			rdi.ModifiedAt = DateTime.Now;
			rdi.MyCorpusInfo = corpusInfo;
			rdi.Name = importAspect.Name;
			rdi.OriginalExtension = importAspect.OriginalExtension;
			rdi.SourceLangCode = importAspect.SourceLangCode;
			rdi.DocType = RefDocType.Binary;
			rdi.Description = importAspect.Description;
			return rdi;
		}

		public static RefDocInfo CreateBilingualRefDocInfo(CorpusInfo corpusInfo, BilingualRefDocXliffImportPolicy.ImportAspect importAspect)
		{
			RefDocInfo rdi = new RefDocInfo();
			rdi.KeyWords = new List<string>();
			rdi.KeyWords.AddRange(importAspect.Keywords);
			rdi.ModifiedAt = DateTime.Now;
			rdi.MyCorpusInfo = corpusInfo;
			rdi.Name = importAspect.Name;
			rdi.OriginalExtension = importAspect.OriginalExtension;
			rdi.SourceLangCode = importAspect.SourceLangCode;
			rdi.TargetLangCode = importAspect.TargetLangCode;
			rdi.DocType = RefDocType.Bilingual;
			rdi.Description = importAspect.Description;
			return rdi;
		}

		public static RefDocInfo CreateMonolingRefDocInfo(CorpusInfo corpusInfo, MonolingRefDocXliffImportPolicy.ImportAspect importAspect)
		{
			RefDocInfo rdi = new RefDocInfo();
			rdi.KeyWords = new List<string>();
			rdi.KeyWords.AddRange(importAspect.Keywords);
			rdi.ModifiedAt = DateTime.Now;
			rdi.MyCorpusInfo = corpusInfo;
			rdi.Name = importAspect.Name;
			rdi.OriginalExtension = importAspect.OriginalExtension;
			rdi.SourceLangCode = importAspect.SourceLangCode;
			rdi.TargetLangCode = null; // monoling refdoc has no target language, whatever might be specified in the mqxliff file.
			rdi.DocType = RefDocType.Monolingual;
			rdi.Description = importAspect.Description;
			return rdi;
		}


		#region Import stuff
		/// <summary>
		/// Pairs each row with the tag at the same index in importAspect.Tags, so Tags needs at
		/// least rows.Count entries or the indexer fails. Finish follows the single AddDocument
		/// call, so the adder receives exactly one document.
		/// </summary>
		internal static void AddBilingualRefDocInfo(
			IDocumentAdder adder, 
			RefDocInfo rdi, 
			IList<TranslationRowImpl> rows, 
			BilingualRefDocXliffImportPolicy.ImportAspect importAspect,
			string previewPath,
			TagDefinition tagdef,
			ExternalPreviewInfo externalPreviewInfo)
		{
			List<BiLingRowData> rowdata = new List<BiLingRowData>();
			for (int i = 0; i < rows.Count; i++)
				rowdata.Add(new BiLingRowData(rows[i].Source, rows[i].Target, importAspect.Tags[i]));
			BiLingDocumentCore doc = new BiLingDocumentCore(rdi, rowdata);
			adder.AddDocument(doc, previewPath, tagdef, externalPreviewInfo);
			adder.Finish();
		}
		internal static void AddAlignmentRefDocInfo(
			IDocumentAdder adder, 
			RefDocInfo rdi, 
			IList<TranslationRowImpl> rows, 
			AlignmentRefDocXliffImportPolicy.ImportAspect importAspect)
		{
			List<AlignmentDocumentRow> rowdata = new List<AlignmentDocumentRow>();
			// A row keeps its source or target text only when the matching tag carries SourceMeta
			// or TargetMeta; otherwise that side is passed as null. Row numbers start at 0 and
			// follow the order of rows.
			for (int i = 0; i < rows.Count; i++)
				rowdata.Add(new AlignmentDocumentRow(i,
					importAspect.Tags[i].SourceMeta != null ? rows[i].Source : null,
					importAspect.Tags[i].TargetMeta != null ? rows[i].Target : null, importAspect.Tags[i]));
			AlignmentDocumentCore doc = new AlignmentDocumentCore(rdi, rowdata);
			adder.AddDocument(doc);
			adder.Finish();
		}

		internal static void AddBinaryRefDocInfo(
			IDocumentAdder adder, 
			RefDocInfo rdi, 
			BinaryRefDocXliffImportPolicy.ImportAspect importAspect)
		{
			// The binary file is deleted only after Finish returns; if adding throws, the file at
			// BinaryFilePath stays on disk.
			adder.AddDocument(rdi, importAspect.BinaryFilePath);
			adder.Finish();
			IOHelper.DeleteFileRetry(importAspect.BinaryFilePath);
		}

		internal static void AddMonolingRefDocInfo(
			IDocumentAdder adder, 
			RefDocInfo rdi, 
			IList<TranslationRowImpl> rows, 
			MonolingRefDocXliffImportPolicy.ImportAspect importAspect,
			string previewPath,
			TagDefinition tagdef,
			ExternalPreviewInfo externalPreviewInfo)
		{
			// Only the source text is kept; any target text in rows is dropped, matching the null
			// target language on the info.
			List<MonoLingRowData> rowdata = new List<MonoLingRowData>();
			for (int i = 0; i < rows.Count; i++)
				rowdata.Add(new MonoLingRowData(rows[i].Source, importAspect.Tags[i]));
			MonoLingDocumentCore doc = new MonoLingDocumentCore(rdi, rowdata);
			adder.AddDocument(doc, previewPath, tagdef, externalPreviewInfo);
			adder.Finish();
		}
		#endregion
	}
}
