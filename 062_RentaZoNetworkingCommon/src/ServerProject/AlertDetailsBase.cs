using Bridarix.Utils.Serialization;
using RentaZo.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// Base class of alert details. Behind every alert there should be a subclass 
    /// of this class. These contain the details of the alerts, by which they are 
    /// distinguished and aggregated. 
    /// </summary>
    public abstract class AlertDetailsBase : ICompactSerializable
    {

        /// <summary>
        /// The type of the alert. It's corresponding to the class itself, but we have 
        /// to add this value because the AlertType value is saved separately in the 
        /// compact byte stream, so we skip it as deserialization time. 
        /// </summary>
        public abstract byte AlertType
        {
            get;
        }

        /// <summary>
        /// Saves this alert instance into a compact byte buffer. The AlertType 
        /// value will not be saved here. 
        /// </summary>
        /// <param name="buf">The buffer to save </param>
        public abstract void CompactSave(ByteBuffer buf);


        /// <summary>
        /// Returns a byte array that carries information on the fingerprint of the 
        /// alert instance. If this array changes, the alert gets a different 
        /// fingerprint and thus becomes a new alert. 
        /// </summary>
        /// <returns></returns>
        public abstract byte[] GetFingerprintSource();

        /// <summary>
        /// Returns a byte array that carries information on the semantic of the 
        /// alert, i.e., if this changes, the hash value (which idenitifies the alert 
        /// instance in the AS database) will change as well. The primary idea 
        /// here is that existing AS alert instances should change based on 
        /// changes in the actual details, and once an alert disappears, the 
        /// previous version should disappear (because the hash will also 
        /// change). 
        /// </summary>
        /// <returns></returns>
        public abstract byte[] GetDetailsHashSource();

        /// <summary>
        /// Reconstruction of a details class instance based on the type and the 
        /// compact byte stream. 
        /// </summary>
        /// <param name="alertType">The type of the alert that corresponds to 
        /// the serialized version in the "buf" parameter. </param>
        /// <param name="buf">The buffer that contains the serialized instance of the 
        /// respective alert type. </param>
        /// <returns></returns>
        public static AlertDetailsBase GetDetails(byte alertType, ByteBuffer buf)
        {
            // Dispatches on the type byte stored separately from the details body, so each case
            // must match the AlertType value that the class returns; a mismatch rebuilds the wrong
            // class and misreads the rest of the stream. Unknown type bytes return null, so
            // callers must handle a null result.
            switch (alertType)
            {
                case 2:
                    return new DocumentImportProblemAlertDetails(buf);

                case 3:
                    return new DocumentReadyForExportDetails(buf);

                case 4:
                    return new FirstAcceptFailedDetails(buf);

                case 5:
                    return new ProjectNotCheckedOutDetails(buf);

                case 6:
                    return new DeadlineMissedDetails(buf);

                case 7:
                    return new SlowProgressDetails(buf);

                // Automation alert types use their AlertTypeByte constants here, so the switch
                // stays in step with the value that each class writes. The literal cases above use
                // 2 to 7 and 10 to 13, and the automation constants use 0, 1, 8, 9, 14 and 15. A
                // C# switch will not compile with duplicate case labels, which keeps every value
                // in the switch unique.
                case AutomationDocumentAlertDetails.AlertTypeByte:
                    return new AutomationDocumentAlertDetails(buf);

                case AutomationTMAlertDetails.AlertTypeByte:
                    return new AutomationTMAlertDetails(buf);

                case AutomationTBAlertDetails.AlertTypeByte:
                    return new AutomationTBAlertDetails(buf);

                case AutomationCorpusAlertDetails.AlertTypeByte:
                    return new AutomationCorpusAlertDetails(buf);

                case 10:
                    return new LTOnlinePmFunctionalityDeactivatedAlertDetails(buf);

                case 11:
                    return new JobFailedAlertDetails(buf);

                case 12:
                    return new NewCustomerPortalProjectDetails(buf);

                case ExportDeliveredCustomerPortalFilesDetails.AlertTypeByte:
                    return new ExportDeliveredCustomerPortalFilesDetails(buf);

                // Value 13 sits below the constant case for 14; the order of the cases has no
                // effect because a switch matches by value, not by position.
                case 13:
                    return new ContentConnectorDisconnectedDetails(buf);

                case DeliverToCustomerPortalDetails.AlertTypeByte:
                    return new DeliverToCustomerPortalDetails(buf);

                // Returning null instead of throwing lets a reader of a newer stream pass over
                // alert types it does not know, provided the caller can skip that alert's bytes.
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Details such alerts that relate to a corpus. 
    /// </summary>
    public class CorpusAlertSourceInfo : ICompactSerializable
    {
        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="corpusGuid">The GUID of the corpus.</param>
        /// <param name="corpusName">The name of the corpus, by which the corpus was known at the time of the alert generation. </param>
        public CorpusAlertSourceInfo(Guid corpusGuid, String corpusName)
        {
            this.corpusGuid = corpusGuid;
            this.corpusName = corpusName;
        }

        /// <summary>
        /// GUID of the corpus. 
        /// </summary>
        public Guid CorpusGuid => corpusGuid;

        /// <summary>
        /// Name of the corpus, by which the corpus was known at the time of the alert generation. 
        /// </summary>
        public String CorpusName => corpusName;


        /// <summary>
        /// The GUID of the corpus. 
        /// </summary>
        readonly Guid corpusGuid;

        /// <summary>
        /// The name of the corpus, by which the corpus was known at the time of the alert generation. 
        /// </summary>
        readonly String corpusName;


        /// <summary>
        /// See ICompactSerializable 
        /// </summary>
        /// <param name="buf"></param>
        public void CompactSave(ByteBuffer buf)
        {
            // No flags are set, but SaveFlags still runs so that the layout matches what the
            // reading constructor expects.
            CompactSerializationHelper hlp = new CompactSerializationHelper(buf, false, false);

            hlp.SaveFlags();

            buf.WriteGUID(corpusGuid);
            buf.WriteString(corpusName);
        }

        /// <summary>
        /// See ICompactSerializable 
        /// </summary>
        /// <param name="buf"></param>
        public CorpusAlertSourceInfo(ByteBuffer buf)
        {
            CompactSerializationHelper hlp = new CompactSerializationHelper(buf);

            corpusGuid = buf.ReadGUID();
            corpusName = buf.ReadString();

            // Passes over any trailing fields that this reader does not know, which keeps the
            // position in the stream right for the data after this object.
            if (hlp.GetSkipBytes())
                hlp.SkipToEndOfSkipRegion();
        }
    }

    /// <summary>
    /// Details such alerts that relate to a document. 
    /// </summary>
    public class DocumentOrDivisionAlertSourceInfo : ICompactSerializable
    {
        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="documentOrDivisionGuid">The GUID of the document or division.</param>
        /// <param name="documentName">The name of the document or division, by which it was known at the time of the alert generation. </param>
        /// <param name="languageCode">The language code of the document or division.</param>
        public DocumentOrDivisionAlertSourceInfo(Guid documentOrDivisionGuid, String documentName, String languageCode)
            : this(documentOrDivisionGuid, documentName, languageCode, null, null)
        {
        }

        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="documentOrDivisionGuid">The document guid.</param>
        /// <param name="documentName">The document name.</param>
        /// <param name="languageCode">The language code.</param>
        /// <param name="firstRowIndex">Index of the first row of the sentence.</param>
        /// <param name="lastRowIndex">Index of the last row of the sentence.</param>
        /// <exception cref="System.ArgumentException">Arguments are not correct.</exception>
        public DocumentOrDivisionAlertSourceInfo(Guid documentOrDivisionGuid, String documentName, String languageCode, Int32? firstRowIndex, Int32? lastRowIndex)
        {
            // First and last row index must be both set or both null; a half-set range is rejected
            // so that the two flags written by CompactSave are always set or cleared together.
            if (firstRowIndex.HasValue != lastRowIndex.HasValue)
            {
                throw new ArgumentException();
            }

            this.documentOrDivisionGuid = documentOrDivisionGuid;
            this.documentName = documentName;
            this.languageCode = languageCode;
            this.firstRowIndex = firstRowIndex;
            this.lastRowIndex = lastRowIndex;
        }

        /// <summary>
        /// GUID of the document. 
        /// </summary>
        public Guid DocumentOrDivisionGuid => documentOrDivisionGuid;

        /// <summary>
        /// Name of the document, by which the document was known at the time of the alert generation. 
        /// </summary>
        public String DocumentName => documentName;

        /// <summary>
        /// The language code of the target language. 
        /// If null, then the alert is valid for all languages of the document 
        /// </summary>
        public string LanguageCode => languageCode;

        /// <summary>
        /// First row of the problematic sentence.
        /// </summary>
        public Int32? FirstRowIndex => firstRowIndex;

        /// <summary>
        /// Last row of the problematic sentence. Maybe null.
        /// </summary>
        public Int32? LastRowIndex => lastRowIndex;


        /// <summary>
        /// The GUID of the document. 
        /// </summary>
        readonly Guid documentOrDivisionGuid;

        /// <summary>
        /// The name of the document, by which the document was known at the time of the alert generation. 
        /// </summary>
        readonly String documentName;

        /// <summary>
        /// The language code of the target language. 
        /// If null, then the alert is valid for all languages of the document 
        /// </summary>
        readonly String languageCode;

        /// <summary>
        /// First row of the problematic sentence.
        /// </summary>
        readonly Int32? firstRowIndex;

        /// <summary>
        /// Last row of the problematic sentence.
        /// First row must be set when this is set.
        /// </summary>
        readonly Int32? lastRowIndex;


        /// <summary>
        /// See ICompactSerializable 
        /// </summary>
        /// <param name="buf"></param>
        public void CompactSave(ByteBuffer buf)
        {
            // Flags record which optional fields follow, so the reader knows whether to read each
            // int; they must be set before SaveFlags writes them, or the reader will not see them.
            CompactSerializationHelper hlp = new CompactSerializationHelper(buf, false, false);
            if (firstRowIndex != null)
            {
                hlp.SetFlag(1);
            }
            if (lastRowIndex != null)
            {
                hlp.SetFlag(2);
            }

            hlp.SaveFlags();

            // The field order here must match the stream-reading constructor exactly: GUID, name,
            // language code, then the optional row indexes in flag order 1 and 2.
            buf.WriteGUID(documentOrDivisionGuid);
            buf.WriteString(documentName);
            buf.WriteString(languageCode);
            if (firstRowIndex != null)
            {
                buf.WriteInt(firstRowIndex.Value);
            }
            if (lastRowIndex != null)
            {
                buf.WriteInt(lastRowIndex.Value);
            }
        }

        /// <summary>
        /// See ICompactSerializable 
        /// </summary>
        /// <param name="buf"></param>
        public DocumentOrDivisionAlertSourceInfo(ByteBuffer buf)
        {
            // The helper reads the flags and skip information written by SaveFlags, and it must be
            // created before any field is read.
            CompactSerializationHelper hlp = new CompactSerializationHelper(buf);

            documentOrDivisionGuid = buf.ReadGUID();
            documentName = buf.ReadString();
            languageCode = buf.ReadString();
            // A missing flag leaves the row index null, so data written without row indexes loads
            // as an alert that has no sentence range.
            if(hlp.IsFlagSet(1))
            {
                firstRowIndex = buf.ReadInt();
            }
            if (hlp.IsFlagSet(2))
            {
                lastRowIndex = buf.ReadInt();
            }

            // When the stream holds a skip region, any trailing bytes that a newer writer added
            // are passed over, so the next object starts at the right position.
            if (hlp.GetSkipBytes())
                hlp.SkipToEndOfSkipRegion();
        }
    }

    /// <summary>
    /// Details such alerts that relate to a term base. 
    /// </summary>
    public class TBAlertSourceInfo : ICompactSerializable
    {
        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="tbGuid">The GUID of the TB.</param>
        /// <param name="tbName">The name of the TB, by which the TB was known at the time of the alert generation. </param>
        /// <param name="languageCodes">The list of participating language codes. </param>
        public TBAlertSourceInfo(Guid tbGuid, String tbName, List<String> languageCodes)
        {
            this.tbGuid = tbGuid;
            this.tbName = tbName;
            this.languageCodes = languageCodes;
        }

        /// <summary>
        /// GUID of the termbase. 
        /// </summary>
        public Guid TBGuid => tbGuid;

        /// <summary>
        /// Name of the termbase, by which the termbase was known at the time of the alert generation. 
        /// </summary>
        public String TBName => tbName;

        /// <summary>
        /// The list of participating language codes. 
        /// </summary>
        public List<String> LanguageCodes => languageCodes;


        /// <summary>
        /// The GUID of the termbase. 
        /// </summary>
        readonly Guid tbGuid;

        /// <summary>
        /// The name of the termbase, by which the termbase was known at the time of the alert generation. 
        /// </summary>
        readonly String tbName;

        /// <summary>
        /// The list of participating language codes. 
        /// </summary>
        readonly List<String> languageCodes;


        /// <summary>
        /// See ICompactSerializable 
        /// </summary>
        /// <param name="buf"></param>
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper hlp = new CompactSerializationHelper(buf, false, false);

            hlp.SaveFlags();

            buf.WriteGUID(tbGuid);
            buf.WriteString(tbName);
            // Each language code is written as a string in list order; the reader rebuilds the
            // list in the same order.
            buf.CompactSaveArray(languageCodes, false,
                (l, b) => { b.WriteString(l); });
        }

        /// <summary>
        /// See ICompactSerializable 
        /// </summary>
        /// <param name="buf"></param>
        public TBAlertSourceInfo(ByteBuffer buf)
        {
            CompactSerializationHelper hlp = new CompactSerializationHelper(buf);

            tbGuid = buf.ReadGUID();
            tbName = buf.ReadString();
            // The loaded array is copied into a List so that the property type matches the one the
            // normal constructor receives.
            languageCodes = buf.CreateAndCompactLoadArray(false,
                b => b.ReadString()).ToList();

            if (hlp.GetSkipBytes())
                hlp.SkipToEndOfSkipRegion();
        }
    }

    /// <summary>
    /// Details such alerts that relate to a TM. 
    /// </summary>
    public class TMAlertSourceInfo : ICompactSerializable
    {
        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="tmGuid">The GUID of the TM.</param>
        /// <param name="tmName">The name of the TM, by which the TM was known at the time of the alert generation. </param>
        /// <param name="assignmentLanguageCode">The language code of the target language, to which this TM assignment was relating. </param>
        public TMAlertSourceInfo(Guid tmGuid, String tmName, String assignmentLanguageCode)
        {
            this.tmGuid = tmGuid;
            this.tmName = tmName;
            this.assignmentLanguageCode = assignmentLanguageCode;
        }


        /// <summary>
        /// GUID of the translation memory. 
        /// </summary>
        public Guid TMGuid => tmGuid;

        /// <summary>
        /// Name of the translation memory, by which the TM was known at the time of the alert generation. 
        /// </summary>
        public String TMName => tmName;

        /// <summary>
        /// The language code of the target language, to which this TM assignment was relating. 
        /// </summary>
        public String AssignmentLanguageCode => assignmentLanguageCode;


        /// <summary>
        /// The GUID of the TM. 
        /// </summary>
        readonly Guid tmGuid;

        /// <summary>
        /// The name of the TM, by which the TM was known at the time of the alert generation. 
        /// </summary>
        readonly String tmName;

        /// <summary>
        /// The language code of the target language, to which this TM assignment was relating. 
        /// </summary>
        readonly String assignmentLanguageCode;


        /// <summary>
        /// See ICompactSerializable 
        /// </summary>
        /// <param name="buf"></param>
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper hlp = new CompactSerializationHelper(buf, false, false);

            hlp.SaveFlags();

            buf.WriteGUID(tmGuid);
            buf.WriteString(tmName);
            buf.WriteString(assignmentLanguageCode);
        }

        /// <summary>
        /// See ICompactSerializable 
        /// </summary>
        /// <param name="buf"></param>
        public TMAlertSourceInfo(ByteBuffer buf)
        {
            CompactSerializationHelper hlp = new CompactSerializationHelper(buf);

            tmGuid = buf.ReadGUID();
            tmName = buf.ReadString();
            assignmentLanguageCode = buf.ReadString();

            if (hlp.GetSkipBytes())
                hlp.SkipToEndOfSkipRegion();
        }
    }

    /// <summary>
    /// Base class for automation alert details. 
    /// </summary>
    public abstract class AutomationAlertDetailsBase : AlertDetailsBase
    {
        /// <summary>
        /// The type of the trigger. 
        /// </summary>
        protected int triggerType;

        /// <summary>
        /// The type of the automated action that generated the alert instance. 
        /// </summary>
        protected int actionType;

        /// <summary>
        /// The numeric ID of the detected problem. 
        /// </summary>
        protected int problemId;

        /// <summary>
        /// The exception that was thrown server side. 
        /// </summary>
        protected string exception;

        /// <summary>
        /// Creates a new instance. 
        /// </summary>
        /// <param name="triggerType">The type of the trigger, see AndmationTriggerTypes class. </param>
        /// <param name="actionType">The type fo the automated action that generated the 
        /// alert instance. </param>
        /// <param name="problemId">The HS numeric ID of the detected problem. </param>
        /// <param name="exception">The exception that was thrown server side. </param>
        public AutomationAlertDetailsBase(int triggerType, int actionType, int problemId, string exception = null)
        {
            this.triggerType = triggerType;
            this.actionType = actionType;
            this.problemId = problemId;
            this.exception = exception;
        }

        /// <summary>
        /// Parameterless constructor for the stream-reading constructors in subclasses, which fill
        /// the protected fields themselves after the base runs.
        /// </summary>
        public AutomationAlertDetailsBase()
        { }

        /// <summary>
        /// The type of the trigger, see AndmationTriggerTypes class.
        /// </summary>
        public int TriggerType => triggerType;

        /// <summary>
        /// The type fo the automated action that generated the alert instance. 
        /// </summary>
        public int ActionType => actionType;

        /// <summary>
        /// The HS numeric ID of the detected problem. 
        /// </summary>
        public int ProblemId => problemId;

        /// <summary>
        /// The exception that was thrown server side.
        /// </summary>
        public string Exception => exception;

        /// <summary>
        /// Returns a byte array that carries information on the fingerprint of the 
        /// alert instance. If this array changes, the alert gets a different 
        /// fingerprint and thus becomes a new alert. 
        /// </summary>
        /// <returns></returns>
        public override byte[] GetFingerprintSource()
        {
            // A fresh random GUID on every call means no two calls give the same fingerprint, so
            // automation alerts are never aggregated with an earlier instance; each call yields a
            // new alert.
            return Guid.NewGuid().ToByteArray();
        }

        /// <summary>
        /// Returns a byte array that carries information on the semantic of the 
        /// alert, i.e., if this changes, the hash value (which idenitifies the alert 
        /// instance in the AS database) will change as well. The primary idea 
        /// here is that existing AS alert instances should change based on 
        /// changes in the actual details, and once an alert disappears, the 
        /// previous version should disappear (because the hash will also 
        /// change). 
        /// </summary>
        /// <returns></returns>
        public override byte[] GetDetailsHashSource()
        {
            // Also random on every call, so the details hash never repeats and an earlier
            // automation alert instance is never matched and updated by a later one.
            return Guid.NewGuid().ToByteArray();
        }
    }

    /// <summary>
    ///  This class contains details of the automation alerts that relate to
    ///  corpora. 
    /// </summary>
    public class AutomationCorpusAlertDetails : AutomationAlertDetailsBase, ICompactSerializable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="triggerType">The type of the trigger, see AndmationTriggerTypes class. </param>
        /// <param name="actionType">The type fo the automated action that generated the alert instance. </param>
        /// <param name="problemId">The HS numeric ID of the detected problem. </param>
        /// <param name="corpora">The corpora that were reffered in the alert instance. </param>
        /// <param name="exception">The exception that was thrown server side. </param>
        public AutomationCorpusAlertDetails(int triggerType, int actionType, int problemId,
            List<CorpusAlertSourceInfo> corpora, string exception = null)
            : base(triggerType, actionType, problemId, exception)
        {
            this.corpora = corpora;
        }


        /// <summary>
        /// The corpora that were reffered in the alert instance. 
        /// </summary>
        public List<CorpusAlertSourceInfo> Corpora => corpora;

        /// <summary>
        /// The corpora that were reffered in the alert instance. 
        /// </summary>
        readonly List<CorpusAlertSourceInfo> corpora;


        #region AlertDetailsBase Members

        public override byte AlertType
        {
            get
            {
                return AlertTypeByte;
            }
        }

        /// <summary>
        /// Must not collide with any other alert type byte, because GetDetails picks the class by
        /// this value.
        /// </summary>
        public const byte AlertTypeByte = 9;       // should be unique inside project alerts. 

        
        /// <summary>
        /// See AlertDetailsBase
        /// </summary>
        /// <param name="buf"></param>
        public override void CompactSave(ByteBuffer buf)
        {
            // Flag 1 marks that an exception text follows. A null exception and an empty one are
            // both left out, so both read back as null.
            CompactSerializationHelper hlp = new CompactSerializationHelper(buf, false, false);

            if (!String.IsNullOrEmpty(exception))
                hlp.SetFlag(1);

            hlp.SaveFlags();

            // These three ints and the optional exception must be written in the same order that
            // the stream-reading constructor reads them.
            buf.WriteInt(triggerType);
            buf.WriteInt(actionType);
            buf.WriteInt(problemId);

            if (!String.IsNullOrEmpty(exception))
                buf.WriteString(exception);

            // The corpora are saved through their own CompactSave, and each carries its own flags
            // and skip region.
            buf.CompactSaveArray(corpora, false);
        }

        #endregion

        /// <summary>
        /// See ICompactSerializable Members
        /// </summary>
        public AutomationCorpusAlertDetails(ByteBuffer buf)
        {
            CompactSerializationHelper hlp = new CompactSerializationHelper(buf);

            triggerType = buf.ReadInt();
            actionType = buf.ReadInt();
            problemId = buf.ReadInt();

            // Without flag 1 the exception field stays null, even if an empty string was passed at
            // construction.
            if (hlp.IsFlagSet(1))
                 exception = buf.ReadString();

            // Each element is rebuilt with the stream-reading constructor of
            // CorpusAlertSourceInfo, which matches the way CompactSaveArray wrote it.
            corpora = buf.CreateAndCompactLoadArray(false,
                b => new CorpusAlertSourceInfo(b)).ToList();

            if (hlp.GetSkipBytes())
                hlp.SkipToEndOfSkipRegion();
        }
    }

    /// <summary>
    ///  This class contains details of the automation alerts that relate to
    ///  documents. 
    /// </summary>
    public class AutomationDocumentAlertDetails : AutomationAlertDetailsBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="triggerType">The type of the trigger, see AndmationTriggerTypes class. </param>
        /// <param name="actionType">The type fo the automated action that generated the alert instance. </param>
        /// <param name="problemId">The HS numeric ID of the detected problem. </param>
        /// <param name="documents">The documents that were reffered in the alert instance. </param>
        /// <param name="exception">The exception that was thrown server side. </param>
        public AutomationDocumentAlertDetails(int triggerType, int actionType, int problemId,
            List<DocumentOrDivisionAlertSourceInfo> documents, string exception = null)
            : base(triggerType, actionType, problemId, exception)
        {
            this.documents = documents;
        }


        /// <summary>
        /// The documents that were reffered in the alert instance. 
        /// </summary>
        public List<DocumentOrDivisionAlertSourceInfo> Documents => documents;

        /// <summary>
        /// The documents that were reffered in the alert instance. 
        /// </summary>
        readonly List<DocumentOrDivisionAlertSourceInfo> documents;

        #region AlertDetailsBase Members

        public override byte AlertType
        {
            get
            {
                return AlertTypeByte;
            }
        }

        /// <summary>
        /// Value 0 is taken by the document alerts; it must stay unique across every case in
        /// GetDetails.
        /// </summary>
        public const byte AlertTypeByte = 0;       // should be unique inside project alerts. 

        
        /// <summary>
        /// See AlertDetailsBase
        /// </summary>
        /// <param name="buf"></param>
        public override void CompactSave(ByteBuffer buf)
        {
            // Same layout as the other automation details: flags, the three ints, the optional
            // exception, then the list of document entries.
            CompactSerializationHelper hlp = new CompactSerializationHelper(buf, false, false);

            if (!String.IsNullOrEmpty(exception))
                hlp.SetFlag(1);

            hlp.SaveFlags();

            buf.WriteInt(triggerType);
            buf.WriteInt(actionType);
            buf.WriteInt(problemId);

            if (!String.IsNullOrEmpty(exception))
                buf.WriteString(exception);

            buf.CompactSaveArray(documents, false);
        }

        #endregion

        /// <summary>
        /// See ICompactSerializable Members
        /// </summary>
        public AutomationDocumentAlertDetails(ByteBuffer buf)
        {
            CompactSerializationHelper hlp = new CompactSerializationHelper(buf);

            triggerType = buf.ReadInt();
            actionType = buf.ReadInt();
            problemId = buf.ReadInt();

            if (hlp.IsFlagSet(1))
                exception = buf.ReadString();

            // Document entries may carry optional row indexes; their own flags decide this, and
            // the outer flags do not.
            documents = buf.CreateAndCompactLoadArray(false,
                b => new DocumentOrDivisionAlertSourceInfo(b)).ToList();

            if (hlp.GetSkipBytes())
                hlp.SkipToEndOfSkipRegion();
        }
    }

    /// <summary>
    ///  This class specifies the error message numbers that can be used with
    ///  the BusinessErrorException class, and that will be shown in macoaleret with the alert. 
    /// </summary>
    /// <remarks>
    /// The actual format of the messages is defined in the resources. 
    /// </remarks>
    public static class AutomationProblemIdentifiers
    {
        /// <summary>
        /// This constant is used for internal processes, where no other constant can be used. 
        /// 
        /// MEC-10348: Every internal exception is translated to this constant at the AA, so
        /// that no internal exceptions go forward to the caller. 
        /// </summary>
        public const int UnexpectedError = 0;

        /// <summary>
        /// Used when a project does not have any documents saved yet with the setting 
        /// provide_version_history = true;
        /// </summary>
        public const int CalculateReviewerEditDistance_DocNotVersioned = 1;

        /// <summary>
        /// Used when a project or any of its targets do not have any complete deliveries that 
        /// would contain the necessary information to perform the action. 
        /// </summary>
        public const int CalculateReviewerEditDistance_DocNotDelivered = 2;

        /// <summary>
        /// Used when a project does not have a TM that was selected as the Master TM. 
        /// </summary>
        public const int ConfirmAndUpdate_NoMasterTM = 3;

        /// <summary>
        /// Used when a project does not have a TM that was selected as the Working TM. 
        /// </summary>
        public const int ConfirmAndUpdate_NoWorkingTM = 27;

        /// <summary>
        ///  Used when a project does not have any documents saved yet with the setting 
        /// provide_version_history = true;
        /// </summary>
        public const int CreateSnapshot_DocNotVersioned = 4;

        /// <summary>
        ///  Used when a project has primary TMs all of which are also selected to be Master TMs, so that deleting all 
        /// primary TMs would delete the Master TMs of the project. 
        /// </summary>
        public const int DeleteWorkingTMs_PrimaryTMsIsMaster = 5;

        /// <summary>
        /// Used when the user is about to distribute a project that was already distributed. 
        /// </summary>
        public const int LaunchProject_ProjectIsAlreadyDistributed = 6;

        /// <summary>
        /// Used when the project that the PutUpForFirstAccept automation action wants to put up does not have 
        /// at least two users for the first accept. 
        /// </summary>
        public const int PutUpForFirstAccept_LessThanTwoUsers = 7;

        /// <summary>
        /// This error is used when the automation fails because some project is not SL-connected. 
        /// </summary>
        public const int ReturnToSource_ProjectIsNotSourceConnected = 8;

        /// <summary>
        /// Shares the resource key prefix with the other business errors below; the values only
        /// need to be unique, not contiguous, as ConfirmAndUpdate_NoWorkingTM = 27 shows.
        /// </summary>
        public const int XTranslate_DocsWithoutPrevMajorVersion = 9;

        /// <summary>
        /// No settings are available for the actual language, but maybe this is used by an action, so
        /// so that some output can be produced for the respective issues. 
        /// </summary>
        public const int SendToAO_NoSettingsForLanguage = 10;

        /// <summary>
        /// In case of an automation where an account was to be selected automatically, 
        /// but there's no sufficient one. 
        /// 
        /// MEC-10373: We introduced a separate message for the 
        /// PutUpForFirstAccept_NoAppropriateAccounts case, so that issue is properly handled from now. 
        /// </summary>
        public const int AutoAssign_NoSuitableTranslator = 11;

        /// <summary>
        /// See AutoAssign_NoSuitableTranslator
        /// </summary>
        public const int AutoAssign_NoSuitableReviewer1 = 12;

        /// <summary>
        /// See AutoAssign_NoSuitableTranslator
        /// </summary>
        public const int AutoAssign_NoSuitableReviewer2 = 13;

        /// <summary>
        /// This error is used when a document that was to be put into a non-initial status (i.e., translated or reviewed status) results in a situation
        /// where the sub docs that are parts of this document after splitting and slicing do no longer have a consistent status. 
        /// </summary>
        public const int ChangeWorkflowStatus_DocsSliced = 14;

        /// <summary>
        /// <para>
        /// This error is raised in both directions of the status update: 
        ///    1. when the user wants to update the status of subvendor assignments on the original document, before the related assignment files are in a final status (committed
        ///    or completed)
        ///    2.when the user wants to update the status of the original document and the related subvendor assignments are not in the final status (committed or completed).
        /// </para>
        /// <para>
        /// Subvendor assignment status update can be done only on the Subvendor Assignments page ("Status" menu), once the assignment host file is committed or completed. 
        /// In both cases the original document is in review status or above, which is confusing, but intended.
        /// </para>
        /// </summary>
        public const int ChangeWorkflowStatus_DocsAssignedToSubvendor = 15;

        /// <summary>
        /// Used when a custom action was defined to regard a certain minor version of the custom major, but 
        /// the minor version was deleted. 
        /// </summary>
        public const int CustomMinorNotExisting = 16;

        /// <summary>
        /// Used when the user wants to update destinations for a project but the custom code 
        /// execution task was done from the Automation page. 
        /// </summary>
        public const int ExecuteCustomCode_NotExportedDocuments = 17;

        /// <summary>
        /// This error is used when an exception was encountered running custom code on a project after the latest export job. 
        /// </summary>
        public const int ExecuteCustomCode_ExecutionFailed = 18;

        /// <summary>
        /// <para>
        /// This error is used when a custom code executable ran on a document, 
        /// but the output file is missing.
        /// </para>
        /// <para>
        /// The problem can happen when some exception was thrown in the custom code executable, 
        /// or if the executable failed to create output bilingual documents.
        /// </para>
        /// </summary>
        public const int ExecuteCustomCode_MissingOutput = 19;

        /// <summary>
        /// This error is used when the custom code cannot be updated for a document. 
        /// </summary>
        public const int ExecuteCustomCode_NotUpdatedDocuments = 20;

        /// <summary>
        /// This error is used when the execution of the custom code is not allowed, for security reasons. 
        /// </summary>
        public const int ExecuteCustomCode_ExecutionNotAllowed = 21;

        /// <summary>
        /// This error is used when the ExportToLT action can't work with the given project. 
        /// </summary>
        [Obsolete("Language Terminal is not supported anymore, but keep it for compatibility.")]
        public const int ExportToLT_ProjectIsNotLTConnected = 22;

        /// <summary>
        /// This error is used when the tag clean-up process has some internal problem with the document. 
        /// </summary>
        public const int ExportTargetDocument_TagError = 23;

        /// <summary>
        /// This error is used when the automated export action is triggered for a Q-Term TB, which is not supported in this beta version of the feature. 
        /// </summary>
        public const int ExportTB_QTermTB = 24;

        /// <summary>
        /// This error is used when no translation documents were delivered for a project / term base, so 
        /// no Track Changes report was produced. 
        /// 
        /// MQ-4211
        /// </summary>
        public const int ExportChangeTrackedReport_DeliveryNotFound = 25;

        /// <summary>
        /// This error is used when the user wants to produce a translated document and the "Use translation memory" 
        /// MAT rule is disabled and the "track modifications" version comment option is set to "exact matches only" 
        /// (the other option being "always").
        /// 
        /// In this case each found exact match is going to be a track change, whether or not the user actually edited
        /// and confirmed the row.
        /// 
        /// MQ-2170
        /// </summary>
        public const int XTranslate_TrackChangesEncountered = 26;

        /// <summary>
        /// Values 28 to 32 each need a matching case in GetLocalizedErrorMessage, or they fall
        /// through to an empty message.
        /// </summary>
        public const int SendContentToCG_ProjectIsNotCGConnected = 28;

        public const int SendContentToCG_JobDoesNotExistAnymore = 29;

        public const int SendContentToCG_JobAlreadyCancelled = 30;

        public const int SendContentToCG_UnknownError = 31;

        public const int PreTranslateWithAI_NoAGTConfigured = 32;

        /// <summary>
        /// Returns the message that should be shown on the UI for a given problem ID. 
        /// </summary>
        /// <param name="eventId"></param>
        /// <returns></returns>
        public static String GetLocalizedErrorMessage(int eventId)
        {
            // Maps each problem ID to its resource string. IDs that are not listed give an empty
            // string, not null, so callers can show the result directly.
            switch (eventId)
            {
                case UnexpectedError:
                    return RentaZoResourceManager.Instance.GetString("Alerts.UnexpectedError");

                case CalculateReviewerEditDistance_DocNotVersioned:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.CalculateReviewerEditDistance_DocNotVersioned");

                case CalculateReviewerEditDistance_DocNotDelivered:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.CalculateReviewerEditDistance_DocNotDelivered");

                case ConfirmAndUpdate_NoMasterTM:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.ConfirmAndUpdate_NoMasterTM");

                case ConfirmAndUpdate_NoWorkingTM:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.ConfirmAndUpdate_NoWorkingTM");

                case CreateSnapshot_DocNotVersioned:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.CreateSnapshot_DocNotVersioned");

                case DeleteWorkingTMs_PrimaryTMsIsMaster:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.DeleteWorkingTMs_PrimaryTMsIsMaster");

                case LaunchProject_ProjectIsAlreadyDistributed:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.LaunchProject_ProjectIsAlreadyDistributed");

                case PutUpForFirstAccept_LessThanTwoUsers:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.PutUpForFirstAccept_LessThanTwoUsers");

                case ReturnToSource_ProjectIsNotSourceConnected:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.ReturnToSource_ProjectIsNotSourceConnected");

                case XTranslate_DocsWithoutPrevMajorVersion:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.XTranslate_DocsWithoutPrevMajorVersion");

                case SendToAO_NoSettingsForLanguage:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.SendToAO_NoSettingsForLanguage");

                case AutoAssign_NoSuitableTranslator:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.AutoAssign_NoSuitableTranslator");

                case AutoAssign_NoSuitableReviewer1:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.AutoAssign_NoSuitableReviewer1");

                case AutoAssign_NoSuitableReviewer2:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.AutoAssign_NoSuitableReviewer2");

                case ChangeWorkflowStatus_DocsSliced:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.ChangeWorkflowStatus_DocsSliced");

                case ChangeWorkflowStatus_DocsAssignedToSubvendor:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.ChangeWorkflowStatus_DocsAssignedToSubvendor");
                    
                // The resource key is spelled differently from the constant name, and it has to
                // match the resource entry exactly for the lookup to work.
                case CustomMinorNotExisting:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.CustomMinorNotExisiting");
                    
                case ExecuteCustomCode_NotExportedDocuments:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.ExecuteCustomCode_NotExportedDocuments");
                    
                case ExecuteCustomCode_ExecutionFailed:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.ExecuteCustomCode_ExecutionFailed");

                case ExecuteCustomCode_MissingOutput:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.ExecuteCustomCode_MissingOutput");
                    
                case ExecuteCustomCode_NotUpdatedDocuments:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.ExecuteCustomCode_NotUpdatedDocuments");

                case ExecuteCustomCode_ExecutionNotAllowed:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.ExecuteCustomCode_ExecutionNotAllowed");

                // The obsolete constant is still mapped, so stored alerts that carry this ID still
                // show a message.
                case ExportToLT_ProjectIsNotLTConnected:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.ExportToLT_ProjectIsNotLTConnected");

                case ExportTargetDocument_TagError:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.ExportTargetDocument_TagError");

                case ExportTB_QTermTB:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.ExportTB_QTermTB");

                case ExportChangeTrackedReport_DeliveryNotFound:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.ExportChangeTrackedReport_DeliveryNotFound");

                // This ID uses a resource key outside the AutomatedAction.BusinessError group.
                case XTranslate_TrackChangesEncountered:
                    return RentaZoResourceManager.Instance.GetString("Versioning.XTranslate.TrackChangesEncountered");

                case SendContentToCG_ProjectIsNotCGConnected:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.SendContentToCG_ProjectIsNotCGConnected");

                case SendContentToCG_JobDoesNotExistAnymore:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.SendContentToCG_JobDoesNotExistAnymore");

                case SendContentToCG_JobAlreadyCancelled:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.SendContentToCG_JobAlreadyCancelled");

                case SendContentToCG_UnknownError:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.SendContentToCG_UnknownError");

                case PreTranslateWithAI_NoAGTConfigured:
                    return RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.PreTranslateWithAI_NoAGTConfigured");

                default:
                    return String.Empty;
            }
        }
    }

    /// <summary>
    ///  This class contains details of the automation alerts that relate to term bases. 
    /// </summary>
    public class AutomationTBAlertDetails : AutomationAlertDetailsBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="triggerType">The type of the trigger, see AndmationTriggerTypes class. </param>
        /// <param name="actionType">The type fo the automated action that generated the alert instance. </param>
        /// <param name="problemId">The HS numeric ID of the detected problem. </param>
        /// <param name="tbs">The TBs that were reffered in the alert instance. </param>
        /// <param name="exception">The exception that was thrown server side. </param>
        public AutomationTBAlertDetails(int triggerType, int actionType, int problemId,
            List<TBAlertSourceInfo> tbs, string exception = null)
            : base(triggerType, actionType, problemId, exception)
        {
            this.tbs = tbs;
        }


        /// <summary>
        /// The TBs that were reffered in the alert instance. 
        /// </summary>
        public List<TBAlertSourceInfo> TBs => tbs;

        /// <summary>
        /// The TBs that were reffered in the alert instance. 
        /// </summary>
        readonly List<TBAlertSourceInfo> tbs;

        #region AlertDetailsBase Members

        public override byte AlertType
        {
            get
            {
                return AlertTypeByte;
            }
        }

        /// <summary>
        /// Must not collide with any other alert type byte used in GetDetails.
        /// </summary>
        public const byte AlertTypeByte = 8;       // should be unique inside project alerts. 


        /// <summary>
        /// See AlertDetailsBase
        /// </summary>
        /// <param name="buf"></param>
        public override void CompactSave(ByteBuffer buf)
        {
            // The layout is shared with the other automation alert details, with the term base
            // list at the end.
            CompactSerializationHelper hlp = new CompactSerializationHelper(buf, false, false);

            if (!String.IsNullOrEmpty(exception))
                hlp.SetFlag(1);

            hlp.SaveFlags();

            buf.WriteInt(triggerType);
            buf.WriteInt(actionType);
            buf.WriteInt(problemId);

            if (!String.IsNullOrEmpty(exception))
                buf.WriteString(exception);

            buf.CompactSaveArray(tbs, false);
        }

        #endregion

        /// <summary>
        /// See ICompactSerializable Members
        /// </summary>
        public AutomationTBAlertDetails(ByteBuffer buf)
        {
            CompactSerializationHelper hlp = new CompactSerializationHelper(buf);

            triggerType = buf.ReadInt();
            actionType = buf.ReadInt();
            problemId = buf.ReadInt();

            if (hlp.IsFlagSet(1))
                exception = buf.ReadString();

            tbs = buf.CreateAndCompactLoadArray(false,
                b => new TBAlertSourceInfo(b)).ToList();

            if (hlp.GetSkipBytes())
                hlp.SkipToEndOfSkipRegion();
        }
    }

    /// <summary>
    ///  This class contains details of the automation alerts that relate to
    ///  translation memory. 
    /// </summary>
    public class AutomationTMAlertDetails : AutomationAlertDetailsBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="triggerType">The type of the trigger, see AndmationTriggerTypes class. </param>
        /// <param name="actionType">The type fo the automated action that generated the alert instance. </param>
        /// <param name="problemId">The HS numeric ID of the detected problem. </param>
        /// <param name="tms">The TMs that were reffered in the alert instance. </param>
        /// <param name="exception">The exception that was thrown server side. </param>
        public AutomationTMAlertDetails(int triggerType, int actionType, int problemId,
            List<TMAlertSourceInfo> tms, string exception = null)
            : base(triggerType, actionType, problemId, exception)
        {
            this.tms = tms;
        }


        /// <summary>
        /// The TMs that were reffered in the alert instance. 
        /// </summary>
        public List<TMAlertSourceInfo> TMs => tms;

        /// <summary>
        /// The TMs that were reffered in the alert instance. 
        /// </summary>
        readonly List<TMAlertSourceInfo> tms;

        #region AlertDetailsBase Members

        public override byte AlertType
        {
            get
            {
                return AlertTypeByte;
            }
        }

        /// <summary>
        /// Must not collide with any other alert type byte used in GetDetails.
        /// </summary>
        public const byte AlertTypeByte = 1;       // should be unique inside project alerts. 

        
        /// <summary>
        /// See AlertDetailsBase
        /// </summary>
        /// <param name="buf"></param>
        public override void CompactSave(ByteBuffer buf)
        {
            // The layout is shared with the other automation alert details, with the TM list at
            // the end.
            CompactSerializationHelper hlp = new CompactSerializationHelper(buf, false, false);

            if (!String.IsNullOrEmpty(exception))
                hlp.SetFlag(1);

            hlp.SaveFlags();

            buf.WriteInt(triggerType);
            buf.WriteInt(actionType);
            buf.WriteInt(problemId);

            if (!String.IsNullOrEmpty(exception))
                buf.WriteString(exception);

            buf.CompactSaveArray(tms, false);
        }

        #endregion

        /// <summary>
        /// See ICompactSerializable Members
        /// </summary>
        public AutomationTMAlertDetails(ByteBuffer buf)
        {
            CompactSerializationHelper hlp = new CompactSerializationHelper(buf);

            triggerType = buf.ReadInt();
            actionType = buf.ReadInt();
            problemId = buf.ReadInt();

            if (hlp.IsFlagSet(1))
                exception = buf.ReadString();

            tms = buf.CreateAndCompactLoadArray(false,
                b => new TMAlertSourceInfo(b)).ToList();

            if (hlp.GetSkipBytes())
                hlp.SkipToEndOfSkipRegion();
        }
    }

    /// <summary>
    ///  This class contains details of the automation alerts that relate to
    ///  deliver to customer portal. 
    /// </summary>
    public class DeliverToCustomerPortalDetails : AutomationAlertDetailsBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="triggerType">The type of the trigger, see AndmationTriggerTypes class. </param>
        /// <param name="actionType">The type fo the automated action that generated the alert instance. </param>
        /// <param name="problemId">The HS numeric ID of the detected problem. </param>
        /// <param name="exception">The exception that was thrown server side. </param>
        public DeliverToCustomerPortalDetails(int triggerType, int actionType, int problemId, string exception = null)
            : base(triggerType, actionType, problemId, exception)
        {
        }


        #region AlertDetailsBase Members

        public override byte AlertType
        {
            get
            {
                return AlertTypeByte;
            }
        }

        /// <summary>
        /// Must not collide with any other alert type byte used in GetDetails.
        /// </summary>
        public const byte AlertTypeByte = 15;


        /// <summary>
        /// See AlertDetailsBase
        /// </summary>
        /// <param name="buf"></param>
        public override void CompactSave(ByteBuffer buf)
        {
            // No source list follows the exception, so the stream ends after the optional
            // exception text.
            CompactSerializationHelper hlp = new CompactSerializationHelper(buf, false, false);

            if (!String.IsNullOrEmpty(exception))
                hlp.SetFlag(1);

            hlp.SaveFlags();

            buf.WriteInt(triggerType);
            buf.WriteInt(actionType);
            buf.WriteInt(problemId);

            if (!String.IsNullOrEmpty(exception))
                buf.WriteString(exception);
        }

        #endregion

        /// <summary>
        /// See ICompactSerializable Members
        /// </summary>
        public DeliverToCustomerPortalDetails(ByteBuffer buf)
        {
            // Reads the same fields that CompactSave wrote, in the same order; a skip region
            // covers any fields that a newer writer added.
            CompactSerializationHelper hlp = new CompactSerializationHelper(buf);

            triggerType = buf.ReadInt();
            actionType = buf.ReadInt();
            problemId = buf.ReadInt();

            if (hlp.IsFlagSet(1))
                exception = buf.ReadString();

            if (hlp.GetSkipBytes())
                hlp.SkipToEndOfSkipRegion();
        }
    }
    /// <summary>
    /// Automation alert about exporting delivered customer portal files; it carries no source list,
    /// only the common automation fields.
    /// </summary>
    public class ExportDeliveredCustomerPortalFilesDetails : AutomationAlertDetailsBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="triggerType">The type of the trigger, see AndmationTriggerTypes class. </param>
        /// <param name="actionType">The type fo the automated action that generated the alert instance. </param>
        /// <param name="problemId">The HS numeric ID of the detected problem. </param>
        /// <param name="exception">The exception that was thrown server side. </param>
        public ExportDeliveredCustomerPortalFilesDetails(int triggerType, int actionType, int problemId, string exception = null)
            : base(triggerType, actionType, problemId, exception)
        {
        }


        #region AlertDetailsBase Members

        public override byte AlertType
        {
            get
            {
                return AlertTypeByte;
            }
        }

        /// <summary>
        /// Must not collide with any other alert type byte used in GetDetails.
        /// </summary>
        public const byte AlertTypeByte = 14;


        /// <summary>
        /// See AlertDetailsBase
        /// </summary>
        /// <param name="buf"></param>
        public override void CompactSave(ByteBuffer buf)
        {
            // Same layout as DeliverToCustomerPortalDetails: flags, three ints, then the optional
            // exception.
            CompactSerializationHelper hlp = new CompactSerializationHelper(buf, false, false);

            if (!String.IsNullOrEmpty(exception))
                hlp.SetFlag(1);

            hlp.SaveFlags();

            buf.WriteInt(triggerType);
            buf.WriteInt(actionType);
            buf.WriteInt(problemId);

            if (!String.IsNullOrEmpty(exception))
                buf.WriteString(exception);
        }

        #endregion

        /// <summary>
        /// See ICompactSerializable Members
        /// </summary>
        public ExportDeliveredCustomerPortalFilesDetails(ByteBuffer buf)
        {
            CompactSerializationHelper hlp = new CompactSerializationHelper(buf);

            triggerType = buf.ReadInt();
            actionType = buf.ReadInt();
            problemId = buf.ReadInt();

            if (hlp.IsFlagSet(1))
                exception = buf.ReadString();

            if (hlp.GetSkipBytes())
                hlp.SkipToEndOfSkipRegion();
        }
    }
}
