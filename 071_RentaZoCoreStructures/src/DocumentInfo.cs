/*
 * Bundles the parts of one document's metadata: static info, dynamic info, segment counts,
 * comments, an optional image info and an analyzed size, plus two storage numbers that default to
 * -1. The part references are fixed at construction, but their contents stay mutable. The clone
 * methods share every part except the rebuilt static info, so a change made through a clone's
 * DynamicInfo shows in the original. Shortcut properties read through to the parts, and setters of
 * dynamic values write into DynamicInfo, which raises its Dirty flag. For .NET serialization each
 * part is stored as a compact byte array beside the guid, target language and name that the part
 * constructors need.
 */
namespace RentaZo.CoreStructures
{
	using System;
	using System.IO;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	using Bridarix.Utils;
	using Bridarix.Utils.Serialization;
	using Bridarix.Utils.Utils;

	using sh = Bridarix.Utils.SerializationHelper;

	/// <summary>
	/// The DocumentInfo contains all metadata about a document.
	/// </summary>
	/// <remarks>
	/// The usage is likely with two parts of the system, like:
	/// - local copy dir has the logic for managing documents in one or multiple projects as local copies
	/// - ServerProxy gives access to server copies of the metadata list.
	/// </remarks>
	[Serializable]
	public class DocumentInfo : ISerializable
	{
		/// <summary>
		/// These are the suffixes of a storage directory's sibling folders:
		/// GetDocumentStorageDirectoryPath appends -skl, GetPreviewDirectoryPath appends -prv, and
		/// the same array is passed when a random folder is chosen.
		/// </summary>
		public static string[] DocumentFolderPosfixes = new[] { "-skl", "-prv" };

		/// <summary>
		/// The ID of the document in T_TRANSLATION_DOCUMENT
		/// </summary>
		public int DBDocumentID = -1;

		/// <summary>
		/// The number of documents in the storage directory. Usually 1.
		/// </summary>
		/// <remarks><para>
		/// Cluster-related only. The storage directory, for cluster learning purposes,
		/// contains a directory with the StorageDirectoryName, and also
		/// &lt;storagedir&gt;-skl
		/// &lt;storagedir&gt;-prv
		/// directories as needed. Those are not counted.
		/// </para>
		/// <para>
		/// On server and server backup, this should always be -1.
		/// </para></remarks>
		public int StorageClusterSize = -1;

		public readonly DocumentStaticInfo StaticInfo;

		public readonly DocumentDynamicInfo DynamicInfo;

		public readonly SegmentCounts SegmentStatistics;

		public readonly DocumentComments DocumentComments;

		public readonly ImageDocumentInfo ImageInfo;

		public readonly DocumentAnalyzedSize AnalyzedSize;

		/// <summary>
		/// Static, dynamic, segment count and comment parts are required. ImageInfo may be null,
		/// which makes IsImage false, and a null analyzedSize is replaced by a not-available
		/// instance, so AnalyzedSize is not null after this constructor.
		/// </summary>
		public DocumentInfo(DocumentStaticInfo staticInfo, DocumentDynamicInfo dynamicInfo, SegmentCounts statusCounts, DocumentComments comments, ImageDocumentInfo imageInfo, DocumentAnalyzedSize analyzedSize)
		{
			if (staticInfo == null) throw new ArgumentNullException("staticInfo");
			if (dynamicInfo == null) throw new ArgumentNullException("dynamicInfo");
			if (statusCounts == null) throw new ArgumentNullException("statusCounts");
			if (comments == null) throw new ArgumentNullException("comments");

			SegmentStatistics = statusCounts;
			DynamicInfo = dynamicInfo;
			StaticInfo = staticInfo;
			DocumentComments = comments;
			ImageInfo = imageInfo;
			AnalyzedSize = analyzedSize ?? DocumentAnalyzedSize.CreateNotAvailable();
		}

		/// <summary>
		/// The static info is rebuilt with DocumentType 0 and every other static field copied. The
		/// other parts are shared, not copied, and DBDocumentID and StorageClusterSize start at -1
		/// in the clone unless InheritStorageRelatedConstants is called.
		/// </summary>
		public DocumentInfo CloneWithDocTypeSetLocal()
		{
			return new DocumentInfo(new DocumentStaticInfo(StaticInfo.DocumentGuid, StaticInfo.TargetLangCode, 0x0, StaticInfo.StorageDirectoryName, StaticInfo.LangIndependentGroupId, StaticInfo.BirthId, StaticInfo.OriginalFile, StaticInfo.FilterName, StaticInfo.HasSkeleton, StaticInfo.MultiDocGroupId, StaticInfo.ParentDocumentBirthId, StaticInfo.ParentDocumentImportPath, StaticInfo.FilterConfigName, StaticInfo.ImportedAt, StaticInfo.ExternalToolDocumentId, StaticInfo.PackageId), DynamicInfo, SegmentStatistics, DocumentComments, ImageInfo, AnalyzedSize);
		}

		public DocumentInfo CloneWithNoSkeletonFlag(bool skeletonFilesExistButShouldBeDownloadedFromServer)
		{
			// This is the same rebuild, but with HasSkeleton false and the original DocumentType
			// kept.
			var newStaticInfo = new DocumentStaticInfo(StaticInfo.DocumentGuid,
				StaticInfo.TargetLangCode, StaticInfo.DocumentType, StaticInfo.StorageDirectoryName, StaticInfo.LangIndependentGroupId,
				StaticInfo.BirthId, StaticInfo.OriginalFile, StaticInfo.FilterName,
				false, StaticInfo.MultiDocGroupId, StaticInfo.ParentDocumentBirthId,
				StaticInfo.ParentDocumentImportPath, StaticInfo.FilterConfigName,
				StaticInfo.ImportedAt, StaticInfo.ExternalToolDocumentId, StaticInfo.PackageId);

			// The extra flag can be set only through the accessor interface, so it is applied to
			// the new static info after construction and only when requested.
			if (skeletonFilesExistButShouldBeDownloadedFromServer)
			{
				((IDocInfoSkeletonFlagAccessor)newStaticInfo).SkeletonFilesExistButShouldBeDownloadedFromServer = true;
			}

			return new DocumentInfo(newStaticInfo, DynamicInfo, SegmentStatistics,
				DocumentComments, ImageInfo, AnalyzedSize);
		}

		/// <summary>
		/// Copies storage related constants, DBDocumentID, StorageClusterSize
		/// from the source document info.
		/// </summary>
		/// <param name="original">Must NOT be null</param>
		public void InheritStorageRelatedConstants(DocumentInfo original)
		{
			DBDocumentID = original.DBDocumentID;
			StorageClusterSize = original.StorageClusterSize;
		}

		#region Staticinfo flag shortcuts

		public string TargetLangCode
		{
			get { return StaticInfo.TargetLangCode; }
		}

		public string SourceFilePath
		{
			get { return StaticInfo.OriginalFile; }
		}

		/// <summary>
		/// The version is stripped from both the parent import path and the source path, and an
		/// embedded document gets "parent#source". Example: a stripped parent "A" and source "B"
		/// give "A#B", while no parent gives "B". Name is the fallback only when the result is
		/// null, which can happen only without a parent, because concatenating a null source still
		/// yields "A#".
		/// </summary>
		public string FullPath
		{
			get
			{
				string withoutParentPackage =
					CpPathHelper.GetImportPathWithoutVersion(StaticInfo.ParentDocumentImportPath);
				string result;
				if (withoutParentPackage == null)
				{
					result = CpPathHelper.GetImportPathWithoutVersion(SourceFilePath);
				}
				else
				{
					result = withoutParentPackage + "#" +
					         CpPathHelper.GetImportPathWithoutVersion(SourceFilePath);
				}

				if (result == null)
				{
					result = Name;
				}

				return result;
			}
		}

		public bool IsEmbedded
		{
			// This uses the same test as FullPath, so IsEmbedded is true exactly when FullPath
			// takes the parent#source form.
			get { return CpPathHelper.GetImportPathWithoutVersion(StaticInfo.ParentDocumentImportPath) != null; }
		}

		public bool IsInPackage
		{
			get
			{
				// True for any of the five package kinds; this flag changes both DisplayName and
				// CalculateQualifiedName.
				return StaticInfo.IsIdiomWorldserverPackageDocument ||
				       StaticInfo.IsSDLPackageDocument ||
				       StaticInfo.IsTIPPPackageDocument ||
				       StaticInfo.IsTransitDocument ||
				       StaticInfo.IsSdlWorldserverPackageDocument;
			}
		}

		public string FilterName
		{
			get { return StaticInfo.FilterName; }
		}

		public byte TranslationDocumentType
		{
			get { return StaticInfo.DocumentType; }
		}

		public Guid DocumentGuid
		{
			get { return StaticInfo.DocumentGuid; }
		}

		public ViewSource ViewInfo
		{
			get { return StaticInfo.ViewInfo; }
		}

		public bool IsView
		{
			get { return StaticInfo.IsView; }
		}

		public bool HasSkeleton
		{
			get { return StaticInfo.HasSkeleton; }
		}

		public bool IsImage
		{
			get { return ImageInfo != null; }
		}

		#endregion

		#region SegmentCount shortcuts

		/// <summary>
		/// These counts and the percentages below are read live from SegmentStatistics, with no
		/// caching here.
		/// </summary>
		public int AllSegmentCount { get { return SegmentStatistics.SegmentsAll; } }
		public int AllWordCount { get { return SegmentStatistics.WordsAll; } }
		public int AllCharCount { get { return SegmentStatistics.CharsAll; } }


		public int CompletedSegmentCount { get { return SegmentStatistics.SegmentsCompleted; } }
		public int CompletedWordCount { get { return SegmentStatistics.WordsCompleted; } }

		public int CompletedCharCount { get { return SegmentStatistics.CharsCompleted; } }


		public int ConfirmedSegmentCount { get { return SegmentStatistics.SegmentsConfirmed; } }
		public int ConfirmedWordCount { get { return SegmentStatistics.WordsConfirmed; } }

		public int ConfirmedCharCount { get { return SegmentStatistics.CharsConfirmed; } }


		public int ProofreadSegmentCount { get { return SegmentStatistics.SegmentsProofread; } }
		public int ProofreadWordCount { get { return SegmentStatistics.WordsProofread; } }

		public int ProofreadCharCount { get { return SegmentStatistics.CharsProofread; } }


		public int Reviewer1ConfirmedSegmentCount { get { return SegmentStatistics.SegmentsReviewer1Confirmed; } }
		public int Reviewer1ConfirmedWordCount { get { return SegmentStatistics.WordsReviewer1Confirmed; } }

		public int Reviewer1ConfirmedCharCount { get { return SegmentStatistics.CharsReviewer1Confirmed; } }


		public int LockedSegmentCount { get { return SegmentStatistics.SegmentsLocked; } }
		public int LockedWordCount { get { return SegmentStatistics.WordsLocked; } }

		public int LockedCharCount { get { return SegmentStatistics.CharsLocked; } }



		public double StatusPercentSegs { get { return SegmentStatistics.PercentCompletedSegments; } }
		public double StatusPercentWords { get { return SegmentStatistics.PercentCompletedWords; } }
		public double StatusPercentChars { get { return SegmentStatistics.PercentCompletedChars; } }

		public double ProofreadStatusPercentSegs { get { return SegmentStatistics.PercentProofreadSegments; } }
		public double ProofreadStatusPercentWords { get { return SegmentStatistics.PercentProofreadWords; } }
		public double ProofreadStatusPercentChars { get { return SegmentStatistics.PercentProofreadChars; } }

		public double Rev1ConfirmedStatusPercentSegs { get { return SegmentStatistics.PercentRev1ConfirmedSegments; } }
		public double Rev1ConfirmedStatusPercentWords { get { return SegmentStatistics.PercentRev1ConfirmedWords; } }
		public double Rev1ConfirmedStatusPercentChars { get { return SegmentStatistics.PercentRev1ConfirmedChars; } }

		#endregion

		#region variableInfo shortcuts

		public string Name
		{
			get { return DynamicInfo.DocumentName; }
		}

		/// <summary>
		/// Outside packages the file name of FullPath is shown, so "C:\Docs\a.docx" gives "a.docx";
		/// package documents, and documents with an empty FullPath, show Name.
		/// </summary>
		public string DisplayName
		{
			get
			{
				if (!string.IsNullOrEmpty(FullPath) && !IsInPackage)
				{
					return Path.GetFileName(FullPath);
				}
				return Name;
			}
		}

		/// <summary>
		/// For a non-embedded package document, Name is appended to FullPath before the path is
		/// made relative to relativePathBase. A relative result with a directory part gets a
		/// leading backslash, so "sub\a.docx" becomes "\sub\a.docx", while "a.docx" and rooted
		/// results stay unchanged. An empty FullPath returns DisplayName, which is Name in that
		/// case.
		/// </summary>
		public string CalculateQualifiedName(string relativePathBase)
		{
			if (string.IsNullOrEmpty(FullPath)) return DisplayName;

			string pathForComparison = !IsInPackage || IsEmbedded ? FullPath : FullPath + "\\" + Name;
			string result = Bridarix.Utils.Utils.PathHelper.GetRelativePath(pathForComparison, relativePathBase);
			if (result.Contains("\\") && !Path.IsPathRooted(result))
				return '\\' + result;
			return result;
		}

		/// <summary>
		/// These setters write through to DynamicInfo, so a changed value raises its Dirty flag
		/// and, through it, this document's Dirty.
		/// </summary>
		public int CurrentSegmentIndex
		{
			get { return DynamicInfo.CurrentSegmentIndex; }
			set { DynamicInfo.CurrentSegmentIndex = value; }
		}

		public bool SynchronizationInProgress
		{
			get { return DynamicInfo.SynchronizationInProgress; }
			set { DynamicInfo.SynchronizationInProgress = value; }
		}

		public int MajorVersion
		{
			get { return DynamicInfo.MajorVersion; }
			set { DynamicInfo.MajorVersion = value; }
		}

		public int MinorVersion
		{
			get { return DynamicInfo.MinorVersion; }
			set { DynamicInfo.MinorVersion = value; }
		}

		public TimeStamp LastChanged
		{
			// LastChanged reports the LastSaved timestamp of the dynamic info.
			get { return DynamicInfo.LastSaved; }
		}

		public string ExportPath
		{
			get { return DynamicInfo.ExportPath; }
			set { DynamicInfo.ExportPath = value; }
		}

		#endregion

		public bool Dirty
		{
			get
			{
				// Image info counts only when present; AnalyzedSize, DBDocumentID and
				// StorageClusterSize play no part in the flag.
				return
					StaticInfo.Dirty ||
					DynamicInfo.Dirty ||
					SegmentStatistics.Dirty ||
					DocumentComments.Dirty ||
					(ImageInfo != null && ImageInfo.Dirty);
			}
		}

		public static string GetRandomDocumentFolder(string documentsDir)
		{
			return IOHelper.GetUniqueRandomSubFolder(documentsDir, DocumentFolderPosfixes);
		}

		/// <summary>
		/// With StorageDirectoryName null the result is null. Otherwise, if
		/// Documents\&lt;guid&gt;\ver&lt;MajorVersion + 1&gt; exists, the current version's prv
		/// folder is returned: with MajorVersion 3 it checks ver4 and returns
		/// Documents\&lt;guid&gt;\ver3\prv. Without that folder it falls back to
		/// Documents\&lt;StorageDirectoryName&gt;-prv.
		/// </summary>
		public string GetPreviewDirectoryPath(string projectDir)
		{
			if (StaticInfo.StorageDirectoryName == null) return null;

			// So we construct a path to the prv dir based on the major version key that we know so far.
			string documentsDirectoryPath = Path.Combine(projectDir, "Documents");
			if (Directory.Exists(Path.Combine(Path.Combine(documentsDirectoryPath, StaticInfo.DocumentGuid.ToString()), 
				"ver" + (DynamicInfo.MajorVersion + 1))))
				return Path.Combine(Path.Combine(Path.Combine(documentsDirectoryPath, StaticInfo.DocumentGuid.ToString()),
					"ver" + DynamicInfo.MajorVersion),
				"prv");

			return Path.Combine(Path.Combine(projectDir, "Documents"), StaticInfo.StorageDirectoryName)
                + "-prv";
		}

		/// <summary>
		/// The skeleton folder is the storage directory name with the -skl suffix, under
		/// projectDir\Documents; the result is null when no storage directory name is set.
		/// </summary>
		public string GetDocumentStorageDirectoryPath(string projectDir)
		{
			if (StaticInfo.StorageDirectoryName == null) return null;
			return Path.Combine(Path.Combine(projectDir, "Documents"), StaticInfo.StorageDirectoryName) +
				   "-skl";
		}

		/// <summary>
		/// Only static info, dynamic info and segment counts are compared; comments, image info,
		/// analyzed size and the storage numbers are ignored. other must not be null.
		/// </summary>
		public bool SerializeEquals(DocumentInfo other)
		{
			return
				StaticInfo.SerializeEquals(other.StaticInfo) &&
				DynamicInfo.SerializeEquals(other.DynamicInfo) &&
				SegmentStatistics.SerializeEquals(other.SegmentStatistics);
		}

		#region ISerializable Members

		/// <summary>
		/// Guid, target language and name are stored as plain values because the reading
		/// constructor passes them to the part constructors instead of reading them from the bytes.
		/// Image info is written only when present, and analyzed size only when HasAnyValidCounts,
		/// so the reader treats both keys as optional.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("documentguid", StaticInfo.DocumentGuid);
			info.AddValue("targetlang", StaticInfo.TargetLangCode);
			info.AddValue("documentname", DynamicInfo.DocumentName);

			info.AddValue("compactbytes_staticinfo", ByteBuffer.CompactSaveAndGetBytes(StaticInfo));
			info.AddValue("compactbytes_dynamicinfo", ByteBuffer.CompactSaveAndGetBytes(DynamicInfo));
			info.AddValue("compactbytes_segmentstat", ByteBuffer.CompactSaveAndGetBytes(SegmentStatistics));
			info.AddValue("compactbytes_comments", ByteBuffer.CompactSaveAndGetBytes(DocumentComments));
			if (ImageInfo != null)
				info.AddValue("compactbytes_imageinfo", ByteBuffer.CompactSaveAndGetBytes(ImageInfo));
			if (AnalyzedSize.HasAnyValidCounts)
				info.AddValue("weightedcounts", ByteBuffer.CompactSaveAndGetBytes(AnalyzedSize));
		}

		public DocumentInfo(SerializationInfo info, StreamingContext context)
		{
			// The storage numbers are not serialized and always come back as -1.
			DBDocumentID = -1;
			StorageClusterSize = -1;

			// These keys and the three compact parts that follow are required;
			// SerializationInfo.GetValue throws SerializationException when a name is missing.
			Guid documentguid = (Guid)info.GetValue("documentguid", typeof(Guid));
			string targetLangCode = (string)info.GetValue("targetlang", typeof(string));
			string documentname = (string)info.GetValue("documentname", typeof(string));

			StaticInfo = new DocumentStaticInfo(documentguid, targetLangCode,
				new ByteBuffer((byte[])info.GetValue("compactbytes_staticinfo", typeof(byte[])))
			);
			DynamicInfo = new DocumentDynamicInfo(documentname,
				new ByteBuffer((byte[])info.GetValue("compactbytes_dynamicinfo", typeof(byte[])))
			);
			SegmentStatistics = new SegmentCounts(
					new ByteBuffer((byte[])info.GetValue("compactbytes_segmentstat", typeof(byte[])))
			);

			// Comments start empty and are replaced only when their key is present, so data
			// without comments still loads.
			DocumentComments = new DocumentComments();
			sh.TryDeserializeByName(info, "compactbytes_comments", (ByteBuffer b) => new DocumentComments(b), ref DocumentComments);

			// A missing image key leaves ImageInfo null, so IsImage reads false.
			ImageInfo = null;
			sh.TryDeserializeByName(info, "compactbytes_imageinfo", (ByteBuffer b) => new ImageDocumentInfo(b), ref ImageInfo);

			// When TryDeserializeByName returns false, the not-available instance is used, so
			// AnalyzedSize is not left null.
			if (!sh.TryDeserializeByName(info, "weightedcounts", (ByteBuffer b) => new DocumentAnalyzedSize(b), ref AnalyzedSize))
				AnalyzedSize = DocumentAnalyzedSize.CreateNotAvailable();
		}

		#endregion
	}
}
