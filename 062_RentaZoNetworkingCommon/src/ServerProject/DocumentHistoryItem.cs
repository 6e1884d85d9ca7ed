/*
 * Runtime detail records attached to document history entries, one class for each history item
 * type. Each class reports its kind through HistoryItemType and writes itself to a ByteBuffer with
 * CompactSave. A constructor taking a ByteBuffer rebuilds it, and ConvertToPersistable turns it
 * into its XML-persistable counterpart. Classes with data build a CompactSerializationHelper, save
 * its flags and then write their fields; their reading constructors build the helper from the
 * buffer, read the same fields in the same order and end with the helper's skip call. Classes
 * without data write and read nothing, so the byte layout of each class depends on its reader and
 * writer staying in step.
 */
using System;
using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Networking.Common.ServerProject;

/// <summary>
/// Records which automated action started. Its payload is the helper's flags followed by a single
/// byte.
/// </summary>
public class AutomatedActionStartedHistoryDetails : DocumentHistoryDetailsBase
{
    private AutomatedActionTypes actionType;

    public AutomatedActionStartedHistoryDetails(AutomatedActionTypes actionType)
    {
        this.actionType = actionType;
    }

    public override DocumentHistoryItemType HistoryItemType => DocumentHistoryItemType.AutomatedActionStarted;

    public AutomatedActionTypes ActionType => actionType;

    public override void CompactSave(ByteBuffer buf)
    {
        CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf, false, false);
        compactSerializationHelper.SaveFlags();

        // The enum is stored in one byte, so only action types whose numeric value lies in 0–255
        // read back unchanged.
        buf.WriteByte((byte)actionType);
    }

    /// <summary>
    /// The buffer must be positioned at the start of this record. The helper is built first so that
    /// it takes the flags SaveFlags wrote, before the action byte is read.
    /// </summary>
    public AutomatedActionStartedHistoryDetails(ByteBuffer buf)
    {
        CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf);
        actionType = (AutomatedActionTypes)buf.ReadByte();

        // The skip call comes after every field read here, as in the other reading constructors in
        // this file that use the helper.
        compactSerializationHelper.GetSkipBytes_SkipToEndOfSkipRegion();
    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
        // The current instance is passed so the persistable form is built from its action type.
        return new ArchAutomatedActionStartedHistoryDetails(this);
    }
}

/// <summary>
/// Records a deadline change for one role. The layout is flags, then a 2-byte role id, then the new
/// deadline.
/// </summary>
public class DeadlineChangeHistoryDetails : DocumentHistoryDetailsBase
{
    private ushort roleId;
    private DateTime newDeadline;

    public DeadlineChangeHistoryDetails(ushort roleId, DateTime newDeadline)
    {
        this.roleId = roleId;
        this.newDeadline = newDeadline;
    }

    public override DocumentHistoryItemType HistoryItemType => DocumentHistoryItemType.DeadlineChange;

    public ushort RoleId => roleId;

    public DateTime NewDeadline => newDeadline;

    public override void CompactSave(ByteBuffer buf)
    {
        CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf, false, false);
        compactSerializationHelper.SaveFlags();

        // Two bytes cover the whole ushort range, so the cast on read loses nothing. For example,
        // a roleId of 300 is written in two bytes and read back as 300.
        buf.WriteNByteUint(2, roleId);
        buf.WriteDateTime(newDeadline);
    }

    public DeadlineChangeHistoryDetails(ByteBuffer buf)
    {
        CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf);

        // The role id is read before the deadline, matching the write order. Reading them the
        // other way round would misread both values.
        roleId = (ushort)buf.ReadNByteUint(2);
        newDeadline = buf.ReadDateTime();

        compactSerializationHelper.GetSkipBytes_SkipToEndOfSkipRegion();
    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
        return new ArchDeadlineChangeHistoryDetails(this);
    }
}

/// <summary>
/// Marker detail with no payload. CompactSave writes no bytes and the reading constructor reads
/// none, so the buffer position does not change.
/// </summary>
public class DocumentAnalysisReportHistoryDetails : DocumentHistoryDetailsBase
{
    public DocumentAnalysisReportHistoryDetails()
    {

    }

    public override DocumentHistoryItemType HistoryItemType => DocumentHistoryItemType.DocumentAnalysisReport;

    public override void CompactSave(ByteBuffer buf) {

    }

    public DocumentAnalysisReportHistoryDetails(ByteBuffer buf)
    {

    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
        // No instance is passed because this type carries no data to carry over.
        return new ArchDocumentAnalysisReportHistoryDetails();
    }
}

/// <summary>
/// Records a bilingual import together with the name of the format used.
/// </summary>
public class DocumentBilingualImportHistoryDetails : DocumentHistoryDetailsBase
{
    private string bilingualFormat;

    public DocumentBilingualImportHistoryDetails(string bilingualFormat)
    {
        this.bilingualFormat = bilingualFormat;
    }

    public override DocumentHistoryItemType HistoryItemType => DocumentHistoryItemType.DocumentBilingualImport;

    public string BilingualFormat => bilingualFormat;

    public override void CompactSave(ByteBuffer buf)
    {
        CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf, false, false);
        compactSerializationHelper.SaveFlags();

        // The string is the only field after the flags, so the reading constructor reads it right
        // after building the helper.
        buf.WriteString(bilingualFormat);
    }

    public DocumentBilingualImportHistoryDetails(ByteBuffer buf)
    {
        CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf);

        bilingualFormat = buf.ReadString();

        compactSerializationHelper.GetSkipBytes_SkipToEndOfSkipRegion();
    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
        return new ArchDocumentBilingualImportHistoryDetails(this);
    }
}

/// <summary>
/// Marker detail with no payload. It writes and reads zero bytes, and no helper or flags are
/// involved.
/// </summary>
public class DocumentConfirmAndUpdateRowsHistoryDetails : DocumentHistoryDetailsBase
{
    public DocumentConfirmAndUpdateRowsHistoryDetails() { }

    public override DocumentHistoryItemType HistoryItemType => DocumentHistoryItemType.DocumentConfirmAndUpdateRows;

    public override void CompactSave(ByteBuffer buf) { }

    public DocumentConfirmAndUpdateRowsHistoryDetails(ByteBuffer buf) { }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
        return new ArchDocumentConfirmAndUpdateRowsHistoryDetails();
    }
}

/// <summary>
/// Marker detail with no payload, in the same zero-byte form as the other marker classes here.
/// </summary>
public class DocumentCopySourceToTargetHistoryDetails : DocumentHistoryDetailsBase
{
    public DocumentCopySourceToTargetHistoryDetails()
    {
    }

    public override DocumentHistoryItemType HistoryItemType => DocumentHistoryItemType.DocumentCopySourceToTarget;

    public override void CompactSave(ByteBuffer buf)
    {

    }

    public DocumentCopySourceToTargetHistoryDetails(ByteBuffer buf)
    {

    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
        return new ArchDocumentCopySourceToTargetHistoryDetails();
    }
}

/// <summary>
/// Records a delivery along with the new workflow status. Its bytes are laid out exactly like
/// DocumentReturnHistoryDetails: flags, then a 2-byte status.
/// </summary>
public class DocumentDeliverHistoryDetails : DocumentHistoryDetailsBase
{
    private ushort newWorkflowStatus;

    public DocumentDeliverHistoryDetails(ushort newWorkflowStatus)
    {
        this.newWorkflowStatus = newWorkflowStatus;
    }

    public override DocumentHistoryItemType HistoryItemType => DocumentHistoryItemType.DocumentDeliver;

    public ushort NewWorkflowStatus => newWorkflowStatus;

    public override void CompactSave(ByteBuffer buf)
    {
        CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf, false, false);
        compactSerializationHelper.SaveFlags();

        buf.WriteNByteUint(2, newWorkflowStatus);
    }

    public DocumentDeliverHistoryDetails(ByteBuffer buf)
    {
        CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf);
        // Because the bytes match the return record, the buffer alone cannot tell the two apart.
        // The caller must already know the item type to choose this constructor.
        newWorkflowStatus = (ushort)buf.ReadNByteUint(2);

        compactSerializationHelper.GetSkipBytes_SkipToEndOfSkipRegion();
    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
        return new ArchDocumentDeliverHistoryDetails(this);
    }
}

/// <summary>
/// Marker detail with no payload; it writes and reads nothing.
/// </summary>
public class DocumentEditDistanceStatHistoryDetails : DocumentHistoryDetailsBase
{
    public DocumentEditDistanceStatHistoryDetails()
    {
    }

    public override DocumentHistoryItemType HistoryItemType => DocumentHistoryItemType.DocumentEditDistanceStat;

    public override void CompactSave(ByteBuffer buf)
    {

    }

    public DocumentEditDistanceStatHistoryDetails(ByteBuffer buf)
    {

    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
        return new ArchDocumentEditDistanceStatHistoryDetails();
    }
}

/// <summary>
/// Marker detail with no payload; it writes and reads nothing.
/// </summary>
public class DocumentFromAsiaOnlineHistoryDetails : DocumentHistoryDetailsBase
{
    public DocumentFromAsiaOnlineHistoryDetails()
    {
    }

    public override DocumentHistoryItemType HistoryItemType => DocumentHistoryItemType.DocumentFromAsiaOnline;

    public override void CompactSave(ByteBuffer buf)
    {

    }

    public DocumentFromAsiaOnlineHistoryDetails(ByteBuffer buf)
    {

    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
        return new ArchDocumentFromAsiaOnlineHistoryDetails();
    }
}

/// <summary>
/// Records an import and whether it was a reimport. The value is kept only as a flag in the helper,
/// with no field bytes after it.
/// </summary>
public class DocumentImportHistoryDetails : DocumentHistoryDetailsBase
{
    private bool reimport;

    public DocumentImportHistoryDetails(bool reimport)
    {
        this.reimport = reimport;
    }

    public override DocumentHistoryItemType HistoryItemType => DocumentHistoryItemType.DocumentImport;

    public bool Reimport => reimport;

    public override void CompactSave(ByteBuffer buf)
    {
        CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf, false, false);
        // A false value leaves flag 1 clear, so only the flags are written in either case.
        if (reimport)
        {
            compactSerializationHelper.SetFlag(1);
        }
        compactSerializationHelper.SaveFlags();
    }

    public DocumentImportHistoryDetails(ByteBuffer buf)
    {
        // When no bytes remain, the constructor returns before creating the helper and reimport
        // keeps its default of false. A record saved with no data therefore reads as a first
        // import.
        if (buf.EndReached)
        {
            return;
        }

        CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf);
        // Flag 1 is the same bit CompactSave sets, so true round-trips as true.
        reimport = compactSerializationHelper.IsFlagSet(1);

        compactSerializationHelper.GetSkipBytes_SkipToEndOfSkipRegion();
    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
        return new ArchDocumentImportHistoryDetails(this);
    }
}

/// <summary>
/// Marker detail with no payload; it writes and reads nothing.
/// </summary>
public class DocumentPreTranslationHistoryDetails : DocumentHistoryDetailsBase
{
    public DocumentPreTranslationHistoryDetails()
    {

    }

    public override DocumentHistoryItemType HistoryItemType => DocumentHistoryItemType.DocumentPreTranslation;

    public override void CompactSave(ByteBuffer buf)
    {

    }

    public DocumentPreTranslationHistoryDetails(ByteBuffer buf)
    {

    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
        return new ArchDocumentPreTranslationHistoryDetails();
    }
}

/// <summary>
/// Marker detail with no payload; it writes and reads nothing.
/// </summary>
public class DocumentProgressReportHistoryDetails : DocumentHistoryDetailsBase
{
    public DocumentProgressReportHistoryDetails()
    {

    }

    public override DocumentHistoryItemType HistoryItemType => DocumentHistoryItemType.DocumentProgressReport;

    public override void CompactSave(ByteBuffer buf) {

    }

    public DocumentProgressReportHistoryDetails(ByteBuffer buf)
    {

    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
        return new ArchDocumentProgressReportHistoryDetails();
    }
}

/// <summary>
/// Marker detail with no payload; it writes and reads nothing.
/// </summary>
public class DocumentPTAHistoryDetails : DocumentHistoryDetailsBase
{
    public DocumentPTAHistoryDetails()
    {

    }

    public override DocumentHistoryItemType HistoryItemType => DocumentHistoryItemType.DocumentPTA;

    public override void CompactSave(ByteBuffer buf)
    {

    }

    public DocumentPTAHistoryDetails(ByteBuffer buf)
    {

    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
        return new ArchDocumentPTAHistoryDetails();
    }
}

/// <summary>
/// Marker detail with no payload; it writes and reads nothing.
/// </summary>
public class DocumentReconsolidationHistoryDetails : DocumentHistoryDetailsBase
{
    public DocumentReconsolidationHistoryDetails()
    {
    }

    public override DocumentHistoryItemType HistoryItemType => DocumentHistoryItemType.DocumentReconsolidation;

    public override void CompactSave(ByteBuffer buf)
    {

    }

    public DocumentReconsolidationHistoryDetails(ByteBuffer buf)
    {

    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
        return new ArchDocumentReconsolidationHistoryDetails();
    }
}

/// <summary>
/// Marker detail with no payload; it writes and reads nothing.
/// </summary>
public class DocumentRemoveHistoryDetails : DocumentHistoryDetailsBase
{
    public DocumentRemoveHistoryDetails()
    {
    }

    public override DocumentHistoryItemType HistoryItemType => DocumentHistoryItemType.DocumentRemove;

    public override void CompactSave(ByteBuffer buf)
    {

    }

    public DocumentRemoveHistoryDetails(ByteBuffer buf)
    {

    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
        return new ArchDocumentRemoveHistoryDetails();
    }
}

/// <summary>
/// Marker detail with no payload; it writes and reads nothing.
/// </summary>
public class DocumentReturnedToSourceHistoryDetails : DocumentHistoryDetailsBase
{
    public DocumentReturnedToSourceHistoryDetails()
    {
    }

    public override DocumentHistoryItemType HistoryItemType => DocumentHistoryItemType.DocumentReturnedToSource;

    public override void CompactSave(ByteBuffer buf)
    {

    }

    public DocumentReturnedToSourceHistoryDetails(ByteBuffer buf)
    {

    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
        return new ArchDocumentReturnedToSourceHistoryDetails();
    }
}

/// <summary>
/// Records a return along with the new workflow status, using the same flags-plus-2-byte layout as
/// the delivery record.
/// </summary>
public class DocumentReturnHistoryDetails : DocumentHistoryDetailsBase
{
    private ushort newWorkflowStatus;

    public DocumentReturnHistoryDetails(ushort newWorkflowStatus)
    {
        this.newWorkflowStatus = newWorkflowStatus;
    }

    public override DocumentHistoryItemType HistoryItemType => DocumentHistoryItemType.DocumentReturn;

    public ushort NewWorkflowStatus => newWorkflowStatus;

    public override void CompactSave(ByteBuffer buf)
    {
        CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf, false, false);
        compactSerializationHelper.SaveFlags();

        buf.WriteNByteUint(2, newWorkflowStatus);
    }

    public DocumentReturnHistoryDetails(ByteBuffer buf)
    {
        CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf);

        // The value is read after the helper is built, matching CompactSave, where SaveFlags runs
        // before the status is written.
        newWorkflowStatus = (ushort)buf.ReadNByteUint(2);

        compactSerializationHelper.GetSkipBytes_SkipToEndOfSkipRegion();
    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
        // The current instance is passed so the persistable form is built from its workflow
        // status.
        return new ArchDocumentReturnHistoryDetails(this);
    }
}

/// <summary>
/// Marker detail with no payload. It reports DocumentHistoryItemType.ReviewerChangeReport as its
/// kind.
/// </summary>
public class DocumentReviewerChangeReportHistoryDetails : DocumentHistoryDetailsBase
{
    public DocumentReviewerChangeReportHistoryDetails()
    {

    }

    public override DocumentHistoryItemType HistoryItemType => DocumentHistoryItemType.ReviewerChangeReport;

    public override void CompactSave(ByteBuffer buf)
    {

    }

    public DocumentReviewerChangeReportHistoryDetails(ByteBuffer buf)
    {

    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
        return new ArchDocumentReviewerChangeReportHistoryDetails();
    }
}

/// <summary>
/// Marker detail with no payload. Its CompactSave and reading constructor are both empty, so the
/// record adds no bytes to the buffer.
/// </summary>
public class DocumentReviewerEditDistanceStatHistoryDetails : DocumentHistoryDetailsBase
{
    public DocumentReviewerEditDistanceStatHistoryDetails()
    {
    }

    public override DocumentHistoryItemType HistoryItemType => DocumentHistoryItemType.DocumentReviewerEditDistanceStat;

    public override void CompactSave(ByteBuffer buf)
    {

    }

    public DocumentReviewerEditDistanceStatHistoryDetails(ByteBuffer buf)
    {

    }

    public override ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable()
    {
        return new ArchDocumentReviewerEditDistanceStatHistoryDetails();
    }
}
