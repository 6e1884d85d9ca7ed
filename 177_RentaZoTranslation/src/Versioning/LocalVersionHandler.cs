/*
 * Keeps each document's version history on disk under projectDir\Documents\{guid}\ver{n}. Each
 * major version directory holds a minor-version row store, a major-version info file and a tag
 * definition file. Major numbers come from scanning the ver* directory names, and the info file,
 * read back as an ExtendedDocumentInfo, records where each minor version's row index sits inside
 * the store. A new minor version diffs the document against the last stored minor and appends only
 * the changed rows, while a new major version starts a fresh directory. When storage fills, the
 * store file is deleted and the document's version info is reset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using static RentaZo.CoreStructures.VersioningAspect;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Translation.Versioning;

public class LocalVersionHandler
{
	/// <summary>
	/// Name of the tag definition file kept in each ver{n} directory beside the store file.
	/// </summary>
	private const string TAGDEFFILENAME = "tagDefinition.dat";

	/// <summary>
	/// Info file name written when clientToServer is true; loadMajorVersionInfo uses this file
	/// whenever it is present.
	/// </summary>
	public const string ServerInfoFileName = "majorVersionStore_v2.info";

	/// <summary>
	/// For projectDir "P" and major 2 this yields P\Documents\{guid}\ver2\majorVersionStore.dat;
	/// the backslashes are fixed, and an empty GUID throws ArgumentNullException.
	/// </summary>
	public static string GetVersionStoreFileName(string projectDir, Guid docGUID, int majorVersion)
	{
		if (docGUID.Equals(Guid.Empty))
		{
			throw new ArgumentNullException("docGUID");
		}
		return $"{GetVersionStoreDir(projectDir, docGUID)}\\ver{majorVersion}\\majorVersionStore.dat";
	}

	/// <summary>
	/// All major versions of one document share this directory, so removing or copying it affects
	/// the whole history.
	/// </summary>
	public static string GetVersionStoreDir(string projectDir, Guid docGUID)
	{
		if (docGUID.Equals(Guid.Empty))
		{
			throw new ArgumentNullException("docGUID");
		}
		return $"{projectDir}\\Documents\\{docGUID.ToString()}";
	}

	/// <summary>
	/// Returns null when the document has no history directory. Otherwise the list is indexed by
	/// major number minus one, so ver1 lands at index 0, and an entry is null when that version's
	/// store file is absent.
	/// </summary>
	public static List<MajorVersionInfo> ListMajorVersions(string projectDir, Guid documentGuid)
	{
		DirectoryInfo directoryInfo = new DirectoryInfo(GetVersionStoreDir(projectDir, documentGuid));
		if (!directoryInfo.Exists)
		{
			return null;
		}
		DirectoryInfo[] directories = directoryInfo.GetDirectories("ver*");
		MajorVersionInfo[] array = new MajorVersionInfo[directories.Length];
		DirectoryInfo[] array2 = directories;
		foreach (DirectoryInfo directoryInfo2 in array2)
		{
			// Strips the three-character "ver" prefix, so "ver3" gives 3.
			int num = int.Parse(directoryInfo2.Name.Substring(3));
			ExtendedDocumentInfo extendedDocumentInfo = loadMajorVersionInfo(projectDir, documentGuid, num);
			array[num - 1] = extendedDocumentInfo?.DocVersion;
		}
		return new List<MajorVersionInfo>(array);
	}

	/// <summary>
	/// Returns null when the store .dat file is absent. Otherwise it prefers
	/// majorVersionStore_v2.info beside the store and falls back to the file name of the registered
	/// IVersionHistorySerializer; the boolean given to ExtendedDocumentInfo tells which file was
	/// picked.
	/// </summary>
	private static ExtendedDocumentInfo loadMajorVersionInfo(string projectDir, Guid documentGuid, int majorV)
	{
		string versionStoreFileName = GetVersionStoreFileName(projectDir, documentGuid, majorV);
		if (!File.Exists(versionStoreFileName))
		{
			return null;
		}
		string directoryName = Path.GetDirectoryName(versionStoreFileName);
		string text = Path.Combine(directoryName, "majorVersionStore_v2.info");
		bool num = File.Exists(text);
		string text2 = (num ? text : Path.Combine(directoryName, MSDependencyContainer.Instance.ServiceProvider.GetService<IVersionHistorySerializer>().FileName));
		return new ExtendedDocumentInfo(text2, documentGuid, num);
	}

	private static void saveMajorVersionInfo(string datFileName, ExtendedDocumentInfo edi, bool clientToServer = false)
	{
		IVersionHistorySerializer service = MSDependencyContainer.Instance.ServiceProvider.GetService<IVersionHistorySerializer>();
		// The clientToServer flag picks the v2 info name, matching the preference in
		// loadMajorVersionInfo; otherwise the serializer's file name is used.
		string text = Path.Combine(Path.GetDirectoryName(datFileName), clientToServer ? "majorVersionStore_v2.info" : service.FileName);
		if (!Directory.Exists(Path.GetDirectoryName(text)))
		{
			Directory.CreateDirectory(Path.GetDirectoryName(text));
		}
		edi.Save(text, clientToServer);
	}

	/// <summary>
	/// Returns the highest number among the ver* directories, or 0 when there is no history
	/// directory or no ver directory, so callers add 1 to get the next major number.
	/// </summary>
	public static int GetLastMajorInVersionStore(string projectDir, Guid docGuid)
	{
		string versionStoreDir = GetVersionStoreDir(projectDir, docGuid);
		if (!Directory.Exists(versionStoreDir))
		{
			return 0;
		}
		int result = 0;
		string[] directories = Directory.GetDirectories(versionStoreDir, "ver*");
		foreach (string path in directories)
		{
			int num = Convert.ToInt32(Path.GetFileName(path).Substring("ver".Length));
			if (num > result)
			{
				result = num;
			}
		}
		return result;
	}

	/// <summary>
	/// Rebuilds a snapshot of one stored minor version; passing minorV -1 selects the latest minor
	/// recorded in the info file. It expects the major version's info to exist. Rows are read at
	/// the file position recorded for that minor, and the tag definition comes from
	/// tagDefinition.dat in the same ver directory.
	/// </summary>
	public static VersionedDocumentData LoadMinorVersion(string projectDir, Guid documentGuid, int majorV, int minorV)
	{
		ExtendedDocumentInfo extendedDocumentInfo = loadMajorVersionInfo(projectDir, documentGuid, majorV);
		if (minorV == -1)
		{
			minorV = extendedDocumentInfo.DynamicInfo.MinorVersion;
		}
		List<TranslationRowImpl> rows = new List<TranslationRowImpl>();
		using (MinorVersionStore minorVersionStore = new MinorVersionStore(GetVersionStoreFileName(projectDir, documentGuid, majorV)))
		{
			rows = minorVersionStore.ReadRows(extendedDocumentInfo.DocVersion.GetMinorVersionInfo(minorV).MinorVersionStoreFilePos);
		}
		// The snapshot reports the requested minor rather than the latest one saved in the info
		// file.
		extendedDocumentInfo.DynamicInfo.MinorVersion = minorV;
		DocumentInfo documentInfo = new DocumentInfo(extendedDocumentInfo.StaticInfo, extendedDocumentInfo.DynamicInfo, extendedDocumentInfo.StatusCounts, extendedDocumentInfo.Comments, null, DocumentAnalyzedSize.CreateNotAvailable());
		documentInfo.DBDocumentID = -2;
		TranslationDocumentCore translationDocumentCore = new TranslationDocumentCore(documentInfo, rows, null);
		translationDocumentCore.DocVersion = extendedDocumentInfo.DocVersion;
		VersionedDocumentData versionedDocumentData = new VersionedDocumentData();
		versionedDocumentData.DocumentCore = translationDocumentCore;
		string directoryName = Path.GetDirectoryName(GetVersionStoreFileName(projectDir, translationDocumentCore.DocumentGuid, translationDocumentCore.DocVersion.MajorVersion));
		using (FileStream stream = new FileStream(Path.Combine(directoryName, "tagDefinition.dat"), FileMode.Open, FileAccess.Read))
		{
			ByteBuffer buf = new ByteBufferWithStream(stream, default(ByteBufferWithStream.Mode));
			versionedDocumentData.TagDefinition = new TagDefinition(buf);
		}
		return versionedDocumentData;
	}

	/// <summary>
	/// Copies the whole history directory of oldID into newID's directory. Nothing happens when
	/// oldID is empty or has no history; an empty newID throws from GetVersionStoreDir.
	/// </summary>
	public static void ImportVersionHistory(string projectDir, Guid oldID, Guid newID)
	{
		if (!oldID.Equals(Guid.Empty))
		{
			string versionStoreDir = GetVersionStoreDir(projectDir, oldID);
			string versionStoreDir2 = GetVersionStoreDir(projectDir, newID);
			if (Directory.Exists(versionStoreDir))
			{
				IOHelper.CopyContentOfFolder(versionStoreDir, versionStoreDir2, makeDirIfSrcMissing: false);
			}
		}
	}

	/// <summary>
	/// Records a new minor version. It loads the last stored minor, diffs it against tDoc, and
	/// appends only the changed rows plus a fresh row index. After the store is closed, the info
	/// file is rewritten so it names the new minor. On storage full, the store file is deleted and
	/// version info is reset instead of throwing.
	/// </summary>
	public static void IncreaseMinorVersion(string projectDir, TranslationDocumentCore tDoc, MinorVersionCreateParams mvcp)
	{
		if (tDoc.IsReadOnlyOldVersion)
		{
			throw new Exception("No version creation is allowed in readonly mode.");
		}
		AssureDocversionIsLoaded(projectDir, tDoc);
		VersionedDocumentData versionedDocumentData = LoadMinorVersion(projectDir, tDoc.DocumentGuid, tDoc.MajorVersion, tDoc.DocVersion.CurrentMinorVersion);
		DocumentRowDiffRange[] array = TranslationDocDiffer.DiffMinor(versionedDocumentData.DocumentCore, tDoc);
		string versionStoreFileName = GetVersionStoreFileName(projectDir, tDoc.DocumentGuid, tDoc.MajorVersion);
		try
		{
			using (MinorVersionStore minorVersionStore = new MinorVersionStore(versionStoreFileName))
			{
				// Read before AddMinorVersion, so it still describes the previous minor whose
				// index position can be reused.
				MinorVersionInfo currentMinorVersionInfo = tDoc.DocVersion.CurrentMinorVersionInfo;
				MinorVersionInfo currentMinorVersionInfo2 = tDoc.DocVersion.AddMinorVersion(mvcp);
				// A null diff means nothing changed, so the new minor points at the previous index
				// and nothing is written to the store.
				if (array == null)
				{
					currentMinorVersionInfo2.MinorVersionStoreFilePos = currentMinorVersionInfo.MinorVersionStoreFilePos;
				}
				else
				{
					minorVersionStore.SaveModifiedRows(array, tDoc.DocVersion.CurrentMinorVersion);
					currentMinorVersionInfo2.MinorVersionStoreFilePos = minorVersionStore.SaveRowIndices(tDoc.Rows);
				}
			}
			// The info file saved next is built from DocumentInfo, so its minor number must be
			// updated first.
			tDoc.DocumentInfo.MinorVersion = tDoc.DocVersion.CurrentMinorVersion;
			saveMajorVersionInfo(versionStoreFileName, new ExtendedDocumentInfo(tDoc.DocumentInfo, tDoc.DocVersion));
		}
		catch (VersionStorageFullException)
		{
			handleVersionStorageFullException(tDoc, versionStoreFileName);
		}
	}

	/// <summary>
	/// Throws when the document has no major version (-1). Otherwise it loads DocVersion from the
	/// info file only while it is still null.
	/// </summary>
	public static void AssureDocversionIsLoaded(string projectDir, TranslationDocumentCore tDoc)
	{
		if (tDoc.MajorVersion == -1)
		{
			throw new Exception("This document has no major version record.");
		}
		if (tDoc.DocVersion == null)
		{
			tDoc.DocVersion = loadMajorVersionInfo(projectDir, tDoc.DocumentGuid, tDoc.MajorVersion).DocVersion;
		}
	}

	/// <summary>
	/// Returns the row's versions newest first. A row never saved (LastSavedMinorVersionNumber -1)
	/// yields only a copy of the live row stamped as the next minor. Otherwise the stored row is
	/// read, the live row is put in front as the next minor if it differs, and the loop follows the
	/// previous-position links until one is -1.
	/// </summary>
	public static List<TranslationRow> GetRowVersionHistory(string projectDir, TranslationDocumentCore tDoc, Guid rowId)
	{
		AssureDocversionIsLoaded(projectDir, tDoc);
		List<TranslationRow> list = new List<TranslationRow>();
		TranslationRow translationRow = tDoc[rowId];
		if ((translationRow.Decoration as IRowDecorationVersionEdit).LastSavedMinorVersionNumber == -1)
		{
			list.Add(cloneRowAndSetVersion(translationRow, tDoc.DocVersion.CurrentMinorVersion + 1));
			return list;
		}
		string versionStoreFileName = GetVersionStoreFileName(projectDir, tDoc.DocumentGuid, tDoc.DocVersion.MajorVersion);
		using MinorVersionStore minorVersionStore = new MinorVersionStore(versionStoreFileName);
		IRowDecorationVersionEdit rowDecorationVersionEdit = translationRow.Decoration as IRowDecorationVersionEdit;
		TranslationRow translationRow2 = minorVersionStore.GetOneRow(rowDecorationVersionEdit.SrcMetaMinorVersionStoreFilePos, rowDecorationVersionEdit.TrgDecorMinorVersionStoreFilePos);
		if (!MinorVersionComparator.RowsEqual(translationRow, translationRow2))
		{
			list.Add(cloneRowAndSetVersion(translationRow, tDoc.DocVersion.CurrentMinorVersion + 1));
		}
		// Holds the last target position followed; meeting the same position again right away
		// means a link points back to itself.
		int num = -1;
		while (true)
		{
			list.Add(translationRow2);
			rowDecorationVersionEdit = translationRow2.Decoration as IRowDecorationVersionEdit;
			int previousTrgDecorMinorVersionStoreFilePos = rowDecorationVersionEdit.PreviousTrgDecorMinorVersionStoreFilePos;
			if (previousTrgDecorMinorVersionStoreFilePos == -1)
			{
				break;
			}
			if (num == previousTrgDecorMinorVersionStoreFilePos)
			{
				throw new Exception("Version history reference mix-up found, infinite cycle detected.");
			}
			num = previousTrgDecorMinorVersionStoreFilePos;
			// A -1 previous source/meta position means the current source/meta position is reused
			// together with the older target decoration.
			int num2 = rowDecorationVersionEdit.PreviousSrcMetaMinorVersionStoreFilePos;
			if (num2 == -1)
			{
				num2 = rowDecorationVersionEdit.SrcMetaMinorVersionStoreFilePos;
			}
			translationRow2 = minorVersionStore.GetOneRow(num2, previousTrgDecorMinorVersionStoreFilePos);
		}
		return list;
	}

	/// <summary>
	/// Deep-copies the decoration through a byte buffer, so stamping the version number leaves the
	/// live row's decoration untouched; source, target and meta are passed through.
	/// </summary>
	private static TranslationRowImpl cloneRowAndSetVersion(TranslationRow currentRow, int newVersion)
	{
		RowDecorationImpl rowDecorationImpl = (currentRow.Decoration as RowDecorationImpl).CloneThroughByteBuffer();
		((IRowDecorationVersionEdit)rowDecorationImpl).LastSavedMinorVersionNumber = newVersion;
		return new TranslationRowImpl(currentRow.Source, currentRow.Target, currentRow.Meta, rowDecorationImpl);
	}

	/// <summary>
	/// Rebuilds one major version's store from per-row history. The grid is [row, minor], and its
	/// last column, CurrentMinorVersion+1, holds the unsaved working state. With
	/// CurrentMinorVersion 3 the grid has 5 columns, and saved versions outside 0..4 are dropped.
	/// Minors 0..Current are then written in order, each row chained to its previous stored
	/// version, with a row index saved per minor.
	/// </summary>
	public static void BuildMinorVersionStoreAndDocument(string projectPath, TranslationDocumentCore doccore, MajorVersionInfo minorVersionHistory, List<RowHistoryData> rowHistory, bool forActualMajorVersion = false, bool clientToServer = false)
	{
		DocumentInfo documentInfo = doccore.DocumentInfo;
		minorVersionHistory.MajorVersion = documentInfo.MajorVersion;
		int count = rowHistory.Count;
		TranslationRow[,] array = new TranslationRow[count, minorVersionHistory.CurrentMinorVersion + 2];
		for (int i = 0; i < count; i++)
		{
			for (int j = 0; j < rowHistory[i].RowHistory.Count; j++)
			{
				int num = rowHistory[i].LastSavedMinorVersion[j];
				if (num < minorVersionHistory.CurrentMinorVersion + 2 && num >= 0)
				{
					array[i, num] = rowHistory[i].RowHistory[j];
				}
			}
		}
		// Holds, per row, the latest version seen so far; it starts as nulls so each row's first
		// stored version has no predecessor.
		List<TranslationRowImpl> list = new List<TranslationRowImpl>(count);
		for (int k = 0; k < count; k++)
		{
			list.Add(null);
		}
		string versionStoreFileName = GetVersionStoreFileName(projectPath, documentInfo.DocumentGuid, minorVersionHistory.MajorVersion);
		try
		{
			using (MinorVersionStore minorVersionStore = new MinorVersionStore(versionStoreFileName))
			{
				for (int l = 0; l < minorVersionHistory.CurrentMinorVersion + 1; l++)
				{
					// Set when any row has a version in this minor. flag2 tells AppendRow whether
					// source or meta differ from the previous version; a row's first version
					// counts as different.
					bool flag = false;
					for (int m = 0; m < count; m++)
					{
						TranslationRow translationRow = array[m, l];
						if (translationRow != null)
						{
							flag = true;
							bool flag2 = true;
							IRowDecorationVersionEdit rowDecorationVersionEdit = translationRow.Decoration as IRowDecorationVersionEdit;
							rowDecorationVersionEdit.LastSavedMinorVersionNumber = l;
							if (list[m] != null)
							{
								rowDecorationVersionEdit.CopyVersionInfoFromPreviousRowDecoration(list[m].Decoration as RowDecorationImpl);
								// Set again after copying, since the copied version info may
								// overwrite it.
								rowDecorationVersionEdit.LastSavedMinorVersionNumber = l;
								MinorVersionComparator.Compare(list[m], translationRow, out var _, out var srcOrMetaDifferent);
								flag2 = srcOrMetaDifferent;
							}
							list[m] = translationRow as TranslationRowImpl;
							minorVersionStore.AppendRow(translationRow as TranslationRowImpl, flag2);
						}
					}
					// A minor with no row versions reuses the previous minor's index, and minor 0
					// with none gets an empty index, so every minor ends up with a position.
					if (flag)
					{
						minorVersionHistory.GetMinorVersionInfo(l).MinorVersionStoreFilePos = minorVersionStore.SaveRowIndices(list);
					}
					else if (l > 0)
					{
						minorVersionHistory.GetMinorVersionInfo(l).MinorVersionStoreFilePos = minorVersionHistory.GetMinorVersionInfo(l - 1).MinorVersionStoreFilePos;
					}
					else
					{
						minorVersionHistory.GetMinorVersionInfo(l).MinorVersionStoreFilePos = minorVersionStore.SaveRowIndices(Array.Empty<TranslationRowImpl>());
					}
				}
				// The working column is not appended to the store; its rows only take the chain of
				// their last stored version, or -1 when they were never stored.
				for (int n = 0; n < count; n++)
				{
					TranslationRow translationRow2 = array[n, minorVersionHistory.CurrentMinorVersion + 1];
					if (translationRow2 != null)
					{
						IRowDecorationVersionEdit rowDecorationVersionEdit2 = translationRow2.Decoration as IRowDecorationVersionEdit;
						if (list[n] != null)
						{
							rowDecorationVersionEdit2.CopyVersionInfoFromPreviousRowDecoration(list[n].Decoration as RowDecorationImpl);
						}
						else
						{
							rowDecorationVersionEdit2.LastSavedMinorVersionNumber = -1;
						}
						list[n] = translationRow2 as TranslationRowImpl;
					}
				}
			}
			documentInfo.DynamicInfo.MinorVersion = minorVersionHistory.CurrentMinorVersion;
			documentInfo.DynamicInfo.MajorVersion = minorVersionHistory.MajorVersion;
			saveMajorVersionInfo(versionStoreFileName, new ExtendedDocumentInfo(documentInfo, minorVersionHistory), clientToServer);
			// Scanning from the working column down to 0 copies the newest version info onto the
			// live row at the same index, so doccore.Rows must line up with rowHistory.
			if (forActualMajorVersion)
			{
				for (int num2 = 0; num2 < count; num2++)
				{
					for (int num3 = minorVersionHistory.CurrentMinorVersion + 1; num3 >= 0; num3--)
					{
						TranslationRow translationRow3 = array[num2, num3];
						if (translationRow3 != null)
						{
							((IRowDecorationVersionEdit)doccore.Rows[num2].Decoration).CopyVersionInfoFromPreviousRowDecoration(translationRow3.Decoration as RowDecorationImpl);
							break;
						}
					}
				}
			}
		}
		catch (VersionStorageFullException ex)
		{
			// After the same cleanup as the other paths the exception is rethrown, so
			// BuildVersionStore stops replaying further majors.
			handleVersionStorageFullException(doccore, versionStoreFileName);
			throw ex;
		}
	}

	/// <summary>
	/// The public form always writes all current rows as the initial store.
	/// </summary>
	public static void IncreaseMajorVersion(string projectDir, TranslationDocumentCore tDoc, MinorVersionCreateParams mvcp, TagDefinition tagDef)
	{
		IncreaseMajorVersion(projectDir, tDoc, mvcp, tagDef, saveRows: true);
	}

	/// <summary>
	/// Opens major version last+1. It creates DocVersion if absent, restarts the minor history,
	/// creates the ver directory, optionally writes all rows, then saves the info file and the tag
	/// definition. From the second major on, a CreateVersion reason is recorded as AddRows. If
	/// storage fills while writing rows, the method returns early and writes neither the info file
	/// nor the tag file.
	/// </summary>
	private static void IncreaseMajorVersion(string projectDir, TranslationDocumentCore tDoc, MinorVersionCreateParams mvcp, TagDefinition tagDef, bool saveRows, bool clientToServer = false)
	{
		int num = GetLastMajorInVersionStore(projectDir, tDoc.DocumentGuid) + 1;
		if (tDoc.DocVersion == null)
		{
			tDoc.DocVersion = new MajorVersionInfo();
		}
		if (num > 1 && mvcp.CreateReason == MinorCreationReason.CreateVersion)
		{
			mvcp.CreateReason = MinorCreationReason.AddRows;
		}
		tDoc.DocVersion.MajorVersion = num;
		tDoc.DocVersion.RestartMinorVersionHistory(mvcp);
		string versionStoreFileName = GetVersionStoreFileName(projectDir, tDoc.DocumentGuid, tDoc.DocVersion.MajorVersion);
		string directoryName = Path.GetDirectoryName(versionStoreFileName);
		if (!Directory.Exists(directoryName))
		{
			Directory.CreateDirectory(directoryName);
		}
		if (saveRows)
		{
			try
			{
				using MinorVersionStore minorVersionStore = new MinorVersionStore(versionStoreFileName);
				tDoc.DocVersion.CurrentMinorVersionInfo.MinorVersionStoreFilePos = minorVersionStore.SaveAllRowsAndCreateIdxToInitialiseStore(tDoc.Rows);
			}
			catch (VersionStorageFullException)
			{
				handleVersionStorageFullException(tDoc, versionStoreFileName);
				return;
			}
		}
		tDoc.DocumentInfo.MajorVersion = tDoc.DocVersion.MajorVersion;
		tDoc.DocumentInfo.MinorVersion = 0;
		saveMajorVersionInfo(versionStoreFileName, new ExtendedDocumentInfo(tDoc.DocumentInfo, tDoc.DocVersion), clientToServer);
		using FileStream stream = new FileStream(Path.Combine(directoryName, "tagDefinition.dat"), FileMode.Create);
		ByteBuffer compactSaveTo = new ByteBufferWithStream(stream);
		tagDef.CompactSave(compactSaveTo);
	}

	/// <summary>
	/// Deletes the store file fName, resets the document's version info and logs a warning naming
	/// the document.
	/// </summary>
	private static void handleVersionStorageFullException(TranslationDocumentCore tDoc, string fName)
	{
		File.Delete(fName);
		tDoc.ResetVersionInfo();
		string message = $"Maximum version storage size was exceeded for document {tDoc.DocumentName} ({tDoc.DocumentGuid.ToString()}).";
		Log.WriteWarning(message);
	}

	/// <summary>
	/// Replays imported history. Each versionHistory entry opens the next major from its minor 0
	/// creation parameters and tag definition, without writing rows, and rebuilds its store from
	/// row history. The current major is then opened with tagDef and rebuilt with
	/// forActualMajorVersion, so the live rows receive version info; only this step uses
	/// clientToServer. A storage-full exception ends the replay without propagating.
	/// </summary>
	public static void BuildVersionStore(string projectDirectory, TranslationDocumentCore doccore, TagDefinition tagDef, string skeletonDir, string previewDir, List<MajorVersionData> versionHistory, MajorVersionInfo currentMajorVersionInfo, List<RowHistoryData> currentRowHistory, bool clientToServer = false)
	{
		try
		{
			foreach (MajorVersionData version in versionHistory)
			{
				MinorVersionCreateParams minorVersionCreateParams = new MinorVersionCreateParams(version.MajorVersionInfo.GetMinorVersionInfo(0).CreateReason, version.MajorVersionInfo.GetMinorVersionInfo(0).CreatorUser, version.MajorVersionInfo.GetMinorVersionInfo(0).Details, version.MajorVersionInfo.GetMinorVersionInfo(0).Comment, version.MajorVersionInfo.GetMinorVersionInfo(0).CreationTime);
				minorVersionCreateParams.CreatedThroughView = version.MajorVersionInfo.GetMinorVersionInfo(0).CreatedThroughView;
				minorVersionCreateParams.Tag = version.MajorVersionInfo.GetMinorVersionInfo(0).Tag;
				IncreaseMajorVersion(projectDirectory, doccore, minorVersionCreateParams, version.TagDefinition, saveRows: false);
				BuildMinorVersionStoreAndDocument(projectDirectory, doccore, version.MajorVersionInfo, version.RowHistory);
			}
			if (currentMajorVersionInfo != null)
			{
				MinorVersionInfo minorVersionInfo = currentMajorVersionInfo.GetMinorVersionInfo(0);
				IncreaseMajorVersion(projectDirectory, doccore, new MinorVersionCreateParams(minorVersionInfo.CreateReason, minorVersionInfo.CreatorUser, minorVersionInfo.Details)
				{
					Comment = minorVersionInfo.Comment,
					CreatedThroughView = minorVersionInfo.CreatedThroughView,
					Tag = minorVersionInfo.Tag,
					Time = minorVersionInfo.CreationTime
				}, tagDef, saveRows: false, clientToServer);
				BuildMinorVersionStoreAndDocument(projectDirectory, doccore, currentMajorVersionInfo, currentRowHistory, forActualMajorVersion: true, clientToServer);
			}
		}
		catch (VersionStorageFullException)
		{
		}
	}

	/// <summary>
	/// Loads the target minor and, when the live document is sliced but the target is not, calls
	/// reconsolidate first. It records a RevertVersion minor holding the pre-revert state, replaces
	/// all rows with the loaded ones and marks a full save. A final PostRevertDummy minor then
	/// stores the reverted rows. The first IncreaseMinorVersion must run before the row
	/// replacement, or the pre-revert state is lost.
	/// </summary>
	public static void RevertToMinorVersion(string projectDirectory, TranslationDocumentCore docCore, int minorVersionToRevert, string username, Action reconsolidate = null)
	{
		int majorVersion = docCore.DocumentInfo.MajorVersion;
		TranslationDocumentCore documentCore = LoadMinorVersion(projectDirectory, docCore.DocumentGuid, majorVersion, minorVersionToRevert).DocumentCore;
		if (docCore.IsSliced && !documentCore.IsSliced && reconsolidate != null)
		{
			reconsolidate();
		}
		RevertMinorVersionDetail mvdb = new RevertMinorVersionDetail
		{
			MajorVersionNumber = majorVersion,
			MinorVersionNumber = minorVersionToRevert
		};
		MinorVersionCreateParams mvcp = new MinorVersionCreateParams(MinorCreationReason.RevertVersion, username, mvdb);
		IncreaseMinorVersion(projectDirectory, docCore, mvcp);
		docCore.ReplaceRowRange(0, docCore.Rows.Count, documentCore.Rows.ToArray());
		docCore.FullSaveNeeded = true;
		mvcp = new MinorVersionCreateParams(MinorCreationReason.PostRevertDummy, username, mvdb);
		IncreaseMinorVersion(projectDirectory, docCore, mvcp);
	}
}
