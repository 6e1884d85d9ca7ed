/*
 * Represents one translation memory entry: its source and target segments, optional neighbouring
 * segments and context id, who created and modified it and when, descriptive fields, a key and
 * metadata. The public constructors end in either the main constructor, which checks required
 * arguments and the role range, or the one taking a creation date, which checks only the segments.
 * Date setters accept only UTC times or DateTime.MinValue. Entries persist through CompactSave and
 * the ByteBuffer constructor, which must read flags and values in exactly the order they are
 * written. Binary .NET serialization wraps those same compact bytes.
 */
using RentaZo.CoreStructures;
using RentaZo.Common;
using Bridarix.Utils.Serialization;
using System;
using System.Runtime.Serialization;
using System.Text;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using RentaZo.Common.Application;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationMemory.Common
{
    /// <summary>
    /// Binary .NET serialization goes through ISerializable here, storing the compact byte form
    /// under one key instead of the individual fields.
    /// </summary>
    [Serializable]
    public class TMEntry : ITMOrCorpusEntry, ICompactSerializable, ISerializable
    {
        /// <summary>
        /// Each segment setter stores the result of GetFinalSegmentMarkupOrNull on the value, which
        /// need not be the object passed in. All four segment properties work this way.
        /// </summary>
        private Segment sourceSegment;
        public Segment SourceSegment
        {
            get { return sourceSegment; }
            set
            {
                sourceSegment = value.GetFinalSegmentMarkupOrNull();
            }
        }

        private Segment targetSegment;
        public Segment TargetSegment
        {
            get { return targetSegment; }
            set
            {
                targetSegment = value.GetFinalSegmentMarkupOrNull();
            }
        }

        private Segment precedingSegment;
        public Segment PrecedingSegment
        {
            get { return precedingSegment; }
            set
            {
                precedingSegment = value.GetFinalSegmentMarkupOrNull();
            }
        }

        private Segment followingSegment;
        public Segment FollowingSegment
        {
            get { return followingSegment; }
            set
            {
                followingSegment = value.GetFinalSegmentMarkupOrNull();
            }
        }

        /// <summary>
        /// Written to the compact form whenever it is not null, so an empty string survives a round
        /// trip, unlike ClientID, ProjectID, Subject, Domain and Document.
        /// </summary>
        public string ContextID;

        public bool FromAlignment;
        public bool IsCorrected;
        public Roles Role;

        private DateTime modified;
        public DateTime Modified
        {
            get { return modified; }
            set
            {
                // DateTime.MinValue of any kind means unset and is accepted. Any other value must
                // have Kind Utc, so passing DateTime.Now throws ArgumentException.
                if (value != DateTime.MinValue && value.Kind != DateTimeKind.Utc) throw new ArgumentException("Specified DateTime must be UTC time.");
                modified = value;
            }
        }

        /// <summary>
        /// ITMOrCorpusEntry exposes the modification time under the name LastModified.
        /// </summary>
        DateTime ITMOrCorpusEntry.LastModified { get { return modified; } }

        public string UserName;

        public string Subject;
        public string Domain;
        public string ClientID;
        public string ProjectID;        

        public DateTime CreationDate
        {
            get { return creationDate; }
            set
            {
                if (value != DateTime.MinValue && value.Kind != DateTimeKind.Utc) throw new ArgumentException("Specified DateTime must be UTC time.");
                creationDate = value;
            }
        }

        public string CreatingUser;
        public string Document;
        /// <summary>
        /// -1 equals NONE and marks an entry without a stored key. CompactSave writes the key only
        /// when it differs from -1.
        /// </summary>
        public int Key = -1;
        /// <summary>The Key of an entry not (yet) stored in a TM (169's TMImporterFromZip clears the archive's keys with it).</summary>
        public const int NONE = -1;
        /// <summary>
        /// Stays at MinValue unless set. CompactSave then omits it, and the ByteBuffer constructor
        /// leaves it at this value when flag 13 is absent.
        /// </summary>
        private DateTime creationDate = DateTime.MinValue;

        /// <summary>
        /// Starts as an empty instance, so Metadata is not null even when no custom fields are
        /// given.
        /// </summary>
        public TMEntryMetadata Metadata = new TMEntryMetadata();

        public TMEntry(Segment sourceSeg, Segment targetSeg, bool fromAlignment, bool isCorrected, Roles role, DateTime modified,
            string username, string subject, string domain, string clientID, string projectID)
        {
            // Source, target and user name are required. The role must be at least
            // Roles.Translator and below 4, and both conditions are passed to Veri.Fy.
            if (sourceSeg == null) throw new ArgumentNullException("sourceSeg");
            if (targetSeg == null) throw new ArgumentNullException("targetSeg");
            if (username == null) throw new ArgumentNullException("username");
            Veri.Fy((int)role >= (int)Roles.Translator, string.Format("Invalid role:{0}", (int)role));
            Veri.Fy((int)role < 4, string.Format("Invalid role:{0}", (int)role));
            SourceSegment = sourceSeg;
            TargetSegment = targetSeg;
            FromAlignment = fromAlignment;
            IsCorrected = isCorrected;
            Role = role;
            // Goes through the Modified setter, so any non-UTC time other than MinValue throws
            // here.
            Modified = modified;
            UserName = username;
            Subject = subject;
            Domain = domain;
            ClientID = clientID;
            ProjectID = projectID;
            // Neighbouring segments start unset, and the longer constructor assigns them
            // afterwards.
            FollowingSegment = PrecedingSegment = null;
        }

        /// <summary>
        /// An entry taken from another tool's memory (169's TMSdltmParser): its users and dates, no metadata or context.
        /// Such an entry may carry no role of this program (Roles.Nobody), so the role is not checked against the roles.
        /// </summary>
        public TMEntry(Segment sourceSeg, Segment targetSeg, bool fromAlignment, bool isCorrected, Roles role, DateTime modified,
            string username, DateTime creationDate, string creatingUser)
        {
            // Only the segments are checked here. username and creatingUser may be null, and
            // Subject, Domain, ClientID, ProjectID, Document and ContextID stay null.
            if (sourceSeg == null) throw new ArgumentNullException("sourceSeg");
            if (targetSeg == null) throw new ArgumentNullException("targetSeg");
            SourceSegment = sourceSeg;
            TargetSegment = targetSeg;
            FromAlignment = fromAlignment;
            IsCorrected = isCorrected;
            Role = role;
            Modified = modified;
            UserName = username;
            CreatingUser = creatingUser;
            CreationDate = creationDate;
            FollowingSegment = PrecedingSegment = null;
        }

        public TMEntry(Segment sourceSeg, Segment targetSeg,
            bool fromAlignment, bool isCorrected, Roles role, DateTime modified, string username,
            DateTime creationDate, string creatingUser, string subject, string domain, string clientID, string projectID, string documentName,
            Segment precedingSegment, Segment followingSegment, string contextID, TMEntryMetadata customFields)
            : this(sourceSeg, targetSeg, fromAlignment, isCorrected, role, modified, username, subject, domain, clientID, projectID)
        {
            // Runs after the main constructor, so its checks have already passed. CreationDate
            // also goes through the UTC check.
            Document = documentName;
            ContextID = contextID;
            FollowingSegment = followingSegment;
            PrecedingSegment = precedingSegment;
            CreatingUser = creatingUser;
            CreationDate = creationDate;
            // With null custom fields, the empty Metadata from the field initializer stays.
            // Otherwise Metadata is filled from customFields via SetFrom.
            if (customFields != null)
            {
                this.Metadata.SetFrom(customFields);
            }
        }

        /// <summary>
        /// The alignment export's form (225's AlignmentExportController): a translator's entry with no
        /// context id; the local modification time is kept as UTC.
        /// </summary>
        public TMEntry(Segment sourceSeg, Segment targetSeg, bool fromAlignment, bool isCorrected, DateTime modified,
            string documentName, TMEntryInfo tmEntryInfo, Segment precedingSegment, Segment followingSegment)
            : this(sourceSeg, targetSeg, fromAlignment, isCorrected, Roles.Translator, modified.ToUniversalTime(), documentName,
                tmEntryInfo, precedingSegment, followingSegment, null)
        {
        }

        /// <summary>
        /// Takes subject, domain, client id, project id, user name and custom fields from
        /// tmEntryInfo. The modification time and user name also serve as creation date and
        /// creating user.
        /// </summary>
        public TMEntry(Segment sourceSeg, Segment targetSeg,
            bool fromAlignment, bool isCorrected, Roles role, DateTime modified,
            string documentName,
            TMEntryInfo tmEntryInfo, Segment precedingSegment, Segment followingSegment, string contextID)
            : this(sourceSeg, targetSeg, fromAlignment, isCorrected, role, modified, tmEntryInfo.UserName, modified, tmEntryInfo.UserName,
                tmEntryInfo.Subject, tmEntryInfo.Domain, tmEntryInfo.ClientID, tmEntryInfo.ProjectID, documentName,
                precedingSegment, followingSegment, contextID, tmEntryInfo.CustomFieldValues)
        {
        }

        /// <summary>
        /// Passes every field to the full constructor, so all checks run again and the metadata is
        /// cloned. Key has no constructor parameter and is copied afterwards.
        /// </summary>
        public TMEntry Clone()
        {
            var result = new TMEntry(
                this.SourceSegment, this.TargetSegment, this.FromAlignment, this.IsCorrected, this.Role, this.Modified, this.UserName,
                this.CreationDate, this.CreatingUser, this.Subject, this.Domain, this.ClientID, this.ProjectID, this.Document, this.PrecedingSegment, this.FollowingSegment,
                this.ContextID, this.Metadata.Clone());
            result.Key = this.Key;
            return result;
        }

        /// <summary>
        /// Same text as ToString with a CRLF separator, giving one field per line.
        /// </summary>
        public string Description
        {
            get
            {
                return this.ToString("\r\n");
            }
        }

        /// <summary>
        /// Short form for logs. The source text comes from SourceSegment.ShortTextForLog, so
        /// SourceSegment must be set.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("CreatingUser: "); sb.Append(this.CreatingUser ?? ""); sb.Append(", ");
            sb.Append("Document: "); sb.Append(this.Document ?? ""); sb.Append(", ");
            sb.Append("Source: "); sb.Append(this.SourceSegment.ShortTextForLog);
            return sb.ToString();
        }

        /// <summary>
        /// The separator follows every field, including the last one.
        /// </summary>
        public string ToString(String separator)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("From Alignment: "); sb.Append(this.FromAlignment); sb.Append(separator);
            sb.Append("Is Corrected: "); sb.Append(this.IsCorrected); sb.Append(separator);
            sb.Append(" Role: "); sb.Append(this.Role); sb.Append(separator);
            sb.Append(" User Name: "); sb.Append(this.UserName); sb.Append(separator);
            sb.Append("Modifed: "); sb.Append(this.Modified); sb.Append(separator);
            sb.Append("Subject: "); sb.Append(this.Subject); sb.Append(separator);
            sb.Append("Domain: "); sb.Append(this.Domain); sb.Append(separator);
            sb.Append("ClientID: "); sb.Append(this.ClientID); sb.Append(separator);
            sb.Append("ProjectID: "); sb.Append(this.ProjectID); sb.Append(separator);
            sb.Append("CreationDate: "); sb.Append(this.CreationDate); sb.Append(separator);
            sb.Append("CreatingUser: "); sb.Append(this.CreatingUser ?? ""); sb.Append(separator);
            sb.Append("Document: "); sb.Append(this.Document ?? ""); sb.Append(separator);
            return sb.ToString();
        }

        #region ISerializable Members

        /// <summary>
        /// Stores the whole entry as compact bytes under "compactbytes", and the serialization
        /// constructor below reads that same key back.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("compactbytes", ByteBuffer.CompactSaveAndGetBytes(this));
        }

        public TMEntry(SerializationInfo info, StreamingContext context)
            : this(new Bridarix.Utils.Serialization.ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[]))))
        {
        }
        #endregion

        #region Custom Serialization

        /// <summary>
        /// The layout is flag bits, then source and target segments, user name and modification
        /// time. Each optional value follows in flag order 3 to 13, written only when its flag is
        /// set, then the metadata, then the role inside a skip-bytes region. The ByteBuffer
        /// constructor reads in exactly this order, so a new field needs a flag plus a write and a
        /// read at matching positions.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            var c = new CompactSerializationHelper(buf, true, false);

            if (this.FromAlignment) c.SetFlag(1);
            if (this.IsCorrected) c.SetFlag(2);
            if (this.PrecedingSegment != null) c.SetFlag(3);
            if (this.FollowingSegment != null) c.SetFlag(4);
            if (this.ContextID != null) c.SetFlag(5);
            // These string flags test IsNullOrEmpty, so both empty and null values are left out.
            // For example, ClientID "" and ProjectID null are both skipped and both read back as
            // "".
            if (!string.IsNullOrEmpty(this.ClientID)) c.SetFlag(6);
            if (!string.IsNullOrEmpty(this.ProjectID)) c.SetFlag(7);
            if (!string.IsNullOrEmpty(this.Subject)) c.SetFlag(8);
            if (!string.IsNullOrEmpty(this.Domain)) c.SetFlag(9);
            // CreatingUser is tested only for null, so an empty creating user is written and read
            // back as empty, while null stays null.
            if (this.CreatingUser != null) c.SetFlag(10);
            if (!string.IsNullOrEmpty(this.Document)) c.SetFlag(11);
            if (this.Key != -1) c.SetFlag(12);
            if (this.CreationDate != DateTime.MinValue) c.SetFlag(13);
            /////////////////////////Done with flags.

            c.SaveFlags();
            SourceSegment.CompactSave(buf);
            TargetSegment.CompactSave(buf);
            buf.WriteString(UserName);
            buf.WriteDateTime(Modified);

            if (PrecedingSegment != null) PrecedingSegment.CompactSave(buf);
            if (FollowingSegment != null) FollowingSegment.CompactSave(buf);
            if (ContextID != null) buf.WriteString(ContextID);
            if (!string.IsNullOrEmpty(ClientID)) buf.WriteString(ClientID);
            if (!string.IsNullOrEmpty(ProjectID)) buf.WriteString(ProjectID);
            if (!string.IsNullOrEmpty(Subject)) buf.WriteString(Subject);
            if (!string.IsNullOrEmpty(Domain)) buf.WriteString(Domain);
            if (CreatingUser != null) buf.WriteString(CreatingUser);
            if (!string.IsNullOrEmpty(Document)) buf.WriteString(Document);
            if (Key != -1) buf.WriteCompactNumber(Key);
            if (CreationDate != DateTime.MinValue) buf.WriteDateTime(CreationDate);

            Metadata.CompactSave(buf);

            ////Start client skipbytes region
            c.StartSkipBytesRegion();
            // The role is the only value in the skip-bytes region. The reader reads it only when
            // GetSkipBytes reports that region.
            buf.WriteCompactNumber((Int32)Role);
            c.EndSkipBytesRegion();
            /////Done with Skipbytes
        }

        /// <summary>
        /// Reverses CompactSave step for step, and reading in any other order would misread every
        /// later value.
        /// </summary>
        public TMEntry(ByteBuffer buf)
        {
            var c = new CompactSerializationHelper(buf);

            FromAlignment = c.IsFlagSet(1);
            IsCorrected = c.IsFlagSet(2);

            // Segments go through their setters, so the stored values pass through
            // GetFinalSegmentMarkupOrNull again.
            SourceSegment = new Segment(buf);
            TargetSegment = new Segment(buf);

            UserName = buf.ReadString();
            // Uses the UTC-checking setter, so a read time that is neither UTC nor MinValue
            // throws.
            Modified = buf.ReadDateTime();

            if (c.IsFlagSet(3)) PrecedingSegment = new Segment(buf);
            if (c.IsFlagSet(4)) FollowingSegment = new Segment(buf);
            if (c.IsFlagSet(5)) ContextID = buf.ReadString();

            // Missing optional strings become empty rather than null, while CreatingUser and
            // ContextID stay null when absent.
            ClientID = ProjectID = Subject = Domain = Document = "";
            if (c.IsFlagSet(6)) ClientID = buf.ReadString();
            if (c.IsFlagSet(7)) ProjectID = buf.ReadString();
            if (c.IsFlagSet(8)) Subject = buf.ReadString();
            if (c.IsFlagSet(9)) Domain = buf.ReadString();
            if (c.IsFlagSet(10)) CreatingUser = buf.ReadString();
            if (c.IsFlagSet(11))
                Document = buf.ReadString();
            if (c.IsFlagSet(12))
                Key = buf.ReadCompactNumber();
            else
                Key = -1;
            if (c.IsFlagSet(13))
                CreationDate = buf.ReadDateTime();

            // Metadata is always present in the stream and has no flag.
            this.Metadata = new TMEntryMetadata(buf);

            // Translator is used when the skip region is absent or holds a role outside the
            // accepted range. For example, a stored 7 reads back as Translator.
            Role = Roles.Translator; // default
            ////Start client skipbytes region
            if (c.GetSkipBytes())
            {
                var role = buf.ReadCompactNumber();
                if (role < (int)Roles.Translator || role >= 4)
                    role = (int)Roles.Translator;
                Role = (Roles)role;

                // Moves to the end of the region, past any bytes that follow the role inside it.
                c.SkipToEndOfSkipRegion();
            }
            /////Done with Skipbytes
        }
        #endregion    
    }
}
