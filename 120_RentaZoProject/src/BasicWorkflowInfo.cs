using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.Project
{
	/// <summary>
	/// The workflow data kept for a document or a division in a project: status, the role of the
	/// local user, the deadline of that role, and the assigned translator and reviewers with their deadlines.
	/// </summary>
	public class BasicWorkflowInfo : ICompactSerializable
	{
		public ushort WorkFlowStatus;
		public ushort Role = 127;
		public TimeStamp Deadline = TimeStamp.MinValue;
		public string TranslatorName;
		public string Reviewer1Name;
		public string Reviewer2Name;
		public TimeStamp TranslatorDeadline = TimeStamp.MinValue;
		public TimeStamp Reviewer1Deadline = TimeStamp.MinValue;
		public TimeStamp Reviewer2Deadline = TimeStamp.MinValue;

		public BasicWorkflowInfo()
		{
		}

		public bool IsDeadlineApplicable { get { return Deadline != null && !Deadline.IsMinTimeStamp; } }
		public bool IsTranslatorAssigned { get { return !string.IsNullOrEmpty(TranslatorName); } }
		public bool IsReviewer1Assigned { get { return !string.IsNullOrEmpty(Reviewer1Name); } }
		public bool IsReviewer2Assigned { get { return !string.IsNullOrEmpty(Reviewer2Name); } }

		public BasicWorkflowInfo(ByteBuffer buf)
		{
			CompactSerializationHelper sh = new CompactSerializationHelper(buf);
			WorkFlowStatus = (ushort)buf.ReadNByteUint(2);
			Role = (ushort)buf.ReadNByteUint(2);
			Deadline = new TimeStamp(buf);
			TranslatorName = sh.ReadStringOrEmpty_IfFlagSet(1);
			Reviewer1Name = sh.ReadStringOrEmpty_IfFlagSet(2);
			Reviewer2Name = sh.ReadStringOrEmpty_IfFlagSet(3);
			TranslatorDeadline = new TimeStamp(buf);
			Reviewer1Deadline = new TimeStamp(buf);
			Reviewer2Deadline = new TimeStamp(buf);
		}

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper sh = new CompactSerializationHelper(buf, true, false);
			sh.SetFlag_StringIsNotNullOrEmpty(TranslatorName, 1);
			sh.SetFlag_StringIsNotNullOrEmpty(Reviewer1Name, 2);
			sh.SetFlag_StringIsNotNullOrEmpty(Reviewer2Name, 3);
			sh.SaveFlags();
			buf.WriteNByteUint(2, WorkFlowStatus);
			buf.WriteNByteUint(2, Role);
			Deadline.CompactSave(buf);
			buf.WriteString_IfNotNullOrEmpty(TranslatorName);
			buf.WriteString_IfNotNullOrEmpty(Reviewer1Name);
			buf.WriteString_IfNotNullOrEmpty(Reviewer2Name);
			TranslatorDeadline.CompactSave(buf);
			Reviewer1Deadline.CompactSave(buf);
			Reviewer2Deadline.CompactSave(buf);
		}
	}
}
