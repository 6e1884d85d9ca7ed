/*
 * Holds a project's header data (identity, language codes, six boolean settings and its document
 * headers) and writes and reads it compactly through ByteBuffer. The first constructor sets the
 * fixed data, and SetDocuments then attaches the documents, sorts them through DocHeaderInfo and
 * recomputes the project deadline. The query methods summarize the documents' workflow state, and
 * SortByDeadlineDesc orders projects by the stored deadline. CompactSave and the ByteBuffer
 * constructor mirror each other: they handle the flags first, then the GUID, the three strings,
 * the deadline and the documents array, in that order.
 */
using System;
using Bridarix.Utils.Serialization;
using RentaZo.Common.Model;

namespace RentaZo.Networking.Common.WebTrans;

public class ProjectHeaderInfo : ICompactSerializable
{
	public readonly Guid ProjectGuid;

	public readonly string ProjectName;

	public string SourceLangCode;

	public string TargetLangCodes;

	public readonly bool HasDiscussionTopics;

	public readonly bool AllowPackages;

	public readonly bool HasPackages;

	public readonly bool AllowOverlappingWorkflow;

	public readonly bool WebTransEnabled;

	public readonly bool CommunicationDisabled;

	/// <summary>
	/// Cached latest document deadline. It is set only by UpdateProjectDeadline or read from the
	/// buffer and is never derived on access.
	/// </summary>
	private DateTime deadline;

	private DocHeaderInfo[] documents;

	public DateTime Deadline => deadline;

	public DocHeaderInfo[] Documents => documents;

	public ProjectHeaderInfo(Guid projectGuid, string projectName, string sourceLangCode, string targetLangCodes, bool hasDiscussionTopics, bool allowPackages, bool hasPackages, bool allowOverlappingWorkflow, bool webTransEnabled, bool communicationDisabled)
	{
		ProjectGuid = projectGuid;
		ProjectName = projectName;
		SourceLangCode = sourceLangCode;
		TargetLangCodes = targetLangCodes;
		HasDiscussionTopics = hasDiscussionTopics;
		AllowPackages = allowPackages;
		HasPackages = hasPackages;
		AllowOverlappingWorkflow = allowOverlappingWorkflow;
		WebTransEnabled = webTransEnabled;
		CommunicationDisabled = communicationDisabled;
	}

	public void SetDocuments(DocHeaderInfo[] docs)
	{
		documents = docs;
		DocHeaderInfo.SortByDeadlineDescNameDesc(documents);
		// Recomputing here keeps Deadline, and any sort that uses it, consistent with the newly
		// attached documents.
		UpdateProjectDeadline();
	}

	public void UpdateProjectDeadline()
	{
		// Starting at MinValue means an empty array leaves the deadline at MinValue. For example,
		// documents due on day 5 and day 2 leave it at day 5.
		DateTime dateTime = DateTime.MinValue;
		DocHeaderInfo[] array = Documents;
		foreach (DocHeaderInfo docHeaderInfo in array)
		{
			if (docHeaderInfo.Deadline > dateTime)
			{
				dateTime = docHeaderInfo.Deadline;
			}
		}
		deadline = dateTime;
	}

	public bool AreAllDocumentsFinished()
	{
		if (documents != null)
		{
			// A null array counts as finished, and so does an empty one, because TrueForAll
			// returns true when there are no elements.
			return Array.TrueForAll(documents, (DocHeaderInfo doc) => doc.IsWorkflowStatusFollowingUser() || doc.WorkFlowStatus == 7000);
		}
		return true;
	}

	public bool IsAnyDocumentLate()
	{
		if (documents != null)
		{
			// This compares against the current UTC time, so the result changes as time passes. A
			// null or empty array gives false.
			return Array.Exists(documents, (DocHeaderInfo doc) => doc.IsWorkflowStatusCurrentUser() && doc.Deadline < DateTime.UtcNow);
		}
		return false;
	}

	public static void SortByDeadlineDesc(ProjectHeaderInfo[] items)
	{
		// Comparing b to a reverses the order, so the latest deadline comes first. Array.Sort
		// reorders the passed array itself.
		Array.Sort(items, (ProjectHeaderInfo a, ProjectHeaderInfo b) => b.deadline.CompareTo(a.deadline));
	}

	public override string ToString()
	{
		string text = string.Join("\r\n", Array.ConvertAll(documents ?? Array.Empty<DocHeaderInfo>(), (DocHeaderInfo d) => d.ToString()));
		return $"ProjectGuid: {ProjectGuid}, ProjectName: {ProjectName}, Deadline: {deadline}, SourceLang {SourceLangCode}, TargetLangs: {TargetLangCodes}, Documents: {text}";
	}

	public void CompactSave(ByteBuffer buf)
	{
		// All flags are gathered and written by SaveFlags before any field, matching the reader,
		// which takes them from its helper first.
		CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf, false, false);
		if (HasDiscussionTopics)
		{
			compactSerializationHelper.SetFlag(1);
		}
		if (AllowPackages)
		{
			compactSerializationHelper.SetFlag(2);
		}
		if (HasPackages)
		{
			compactSerializationHelper.SetFlag(3);
		}
		if (AllowOverlappingWorkflow)
		{
			compactSerializationHelper.SetFlag(4);
		}
		if (WebTransEnabled)
		{
			compactSerializationHelper.SetFlag(5);
		}
		if (CommunicationDisabled)
		{
			compactSerializationHelper.SetFlag(6);
		}
		compactSerializationHelper.SaveFlags();
		// The order of these writes must match the ByteBuffer constructor exactly. Changing one
		// side alone misreads every later field.
		buf.WriteGUID(ProjectGuid);
		buf.WriteString(ProjectName);
		buf.WriteString(SourceLangCode);
		buf.WriteString(TargetLangCodes);
		buf.WriteDateTime(Deadline);
		buf.CompactSaveArray(Documents, false);
	}

	public ProjectHeaderInfo(ByteBuffer buf)
	{
		// Flag indices 1 to 6 must stay paired with the same properties as in CompactSave.
		CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf);
		HasDiscussionTopics = compactSerializationHelper.IsFlagSet(1);
		AllowPackages = compactSerializationHelper.IsFlagSet(2);
		HasPackages = compactSerializationHelper.IsFlagSet(3);
		AllowOverlappingWorkflow = compactSerializationHelper.IsFlagSet(4);
		WebTransEnabled = compactSerializationHelper.IsFlagSet(5);
		CommunicationDisabled = compactSerializationHelper.IsFlagSet(6);
		ProjectGuid = buf.ReadGUID();
		ProjectName = buf.ReadString();
		SourceLangCode = buf.ReadString();
		TargetLangCodes = buf.ReadString();
		// The saved deadline is taken as stored rather than recomputed from the documents.
		deadline = buf.ReadDateTime();
		documents = buf.CreateAndCompactLoadArray(false, (ByteBuffer b) => new DocHeaderInfo(b));
		// When the helper reports a skip region, any bytes left in it after the known fields are
		// passed over, so reading continues after this record.
		if (compactSerializationHelper.GetSkipBytes())
		{
			compactSerializationHelper.SkipToEndOfSkipRegion();
		}
	}
}
