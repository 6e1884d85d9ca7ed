/*
 * Describes how project members are auto-assigned for one language code and role. There is one
 * concrete subclass per assignment mode, and only the first-accept mode carries an extra deadline.
 * The types support XML and DataContract serialization and a compact binary form in a ByteBuffer.
 * Each class level writes its own flags header and then its fields. The load constructors read
 * back in the same order: base header, language, role and members, then the subclass header and
 * the subclass fields. Flag 1 in the base header selects the member layout on load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Bridarix.Utils.Serialization;

namespace RentaZo.Common
{
    /// <summary>
    /// These attributes let the XML and DataContract serializers handle the derived types through
    /// the abstract base.
    /// </summary>
    [XmlInclude(typeof(ProjectUserDistributeEvenlyAutoAssignInfo))]
    [XmlInclude(typeof(ProjectUserFirstAcceptAutoAssignInfo))]
    [XmlInclude(typeof(ProjectUserGroupSourcingAutoAssignInfo))]
    [System.Runtime.Serialization.KnownType(typeof(ProjectUserDistributeEvenlyAutoAssignInfo))]
    [System.Runtime.Serialization.KnownType(typeof(ProjectUserFirstAcceptAutoAssignInfo))]
    [System.Runtime.Serialization.KnownType(typeof(ProjectUserGroupSourcingAutoAssignInfo))]
    public abstract class ProjectMemberAutoAssignInfoForRoleAndLang
    {
        public readonly string LanguageCode;
        public readonly ushort RoleId;
        /// <summary>
        /// The field is readonly, but the list contents can change through SetMembers. The
        /// constructor stores the caller's list itself rather than a copy.
        /// </summary>
        public readonly List<ProjectMemberInfo> Members;

        public abstract ProjectMemberAutoAssignModes AutoAssignMode { get; }

        public ProjectMemberAutoAssignInfoForRoleAndLang(
            string languageCode, ushort assignmentRole,
            List<ProjectMemberInfo> members)
        {
            this.LanguageCode = languageCode;
            this.RoleId = assignmentRole;
            // A null argument becomes an empty list, so Members is never null.
            if (members == null)
                members = new List<ProjectMemberInfo>();
            this.Members = members;
        }

        /// <summary>
        /// Replaces the contents in place, which also changes the list a caller passed to the
        /// constructor. A null argument fails in AddRange after Clear has already emptied the list.
        /// </summary>
        public void SetMembers(IEnumerable<ProjectMemberInfo> members)
        {
            this.Members.Clear();
            this.Members.AddRange(members);
        }

        public virtual void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper header = new CompactSerializationHelper(buf, false, false);
            // skipBytes=false, saveHeader=false
            header.SetFlag(1);
            // The header goes out before any field, because the load constructor reads it first.
            header.SaveFlags();
            buf.WriteString(this.LanguageCode);
            buf.WriteCompactNumber(this.RoleId);
            // Version 1: Member has a compact save method now.
            // This version 1 stuff is completely incompatible with the previous version, though.
            buf.CompactSaveArray(this.Members, false);
        }

        /// <summary>
        /// Reads fields in exactly the order CompactSave writes them.
        /// </summary>
        protected ProjectMemberAutoAssignInfoForRoleAndLang(ByteBuffer buf)
        {
            CompactSerializationHelper header = new CompactSerializationHelper(buf);
            this.LanguageCode = buf.ReadString();
            this.RoleId = (UInt16)buf.ReadCompactNumber();
            // Version 1 is incompatible with older data, as ProjectMemberInfo changed.
            if (header.IsFlagSet(1))
            {
                // With flag 1 set, each member is loaded by ProjectMemberInfo's own compact
                // loader.
                this.Members = buf.CreateAndCompactLoadArray(false, bb => new ProjectMemberInfo(bb)).ToList();
            }
            else
            {
                // Without flag 1, each member is read from buf as a GUID followed by a string and
                // built with false as its third argument.
                this.Members = new List<ProjectMemberInfo>(
                        buf.CreateAndCompactLoadArray(
                            false,
                            b => new ProjectMemberInfo(buf.ReadGUID(), buf.ReadString(), false)
                        )
                    );
            }
            // If the header reports skip bytes, the reader moves to the end of that region before
            // any subclass header is read.
            if (header.GetSkipBytes())
            {
                header.SkipToEndOfSkipRegion();
            }
        }
    }

    public class ProjectUserDistributeEvenlyAutoAssignInfo : ProjectMemberAutoAssignInfoForRoleAndLang
    {
        public ProjectUserDistributeEvenlyAutoAssignInfo(string languageCode, ushort assignmentRole,
            List<ProjectMemberInfo> members)
            : base(languageCode, assignmentRole, members)
        {
        }

        [XmlIgnore]
        public override ProjectMemberAutoAssignModes AutoAssignMode { get { return ProjectMemberAutoAssignModes.DistributeEvenly; } }

        /// <summary>
        /// This mode has no fields of its own. It still writes its own header, because the matching
        /// load constructor reads one.
        /// </summary>
        public override void CompactSave(ByteBuffer buf)
        {
            base.CompactSave(buf);
            CompactSerializationHelper header = new CompactSerializationHelper(buf, false, false);
            header.SaveFlags();
        }

        public ProjectUserDistributeEvenlyAutoAssignInfo(ByteBuffer buf)
            : base(buf)
        {
            CompactSerializationHelper header = new CompactSerializationHelper(buf);
            if (header.GetSkipBytes())
            {
                header.SkipToEndOfSkipRegion();
            }
        }
    } //ProjectUserDistributeEvenlyAutoAssignInfo

    public class ProjectUserFirstAcceptAutoAssignInfo : ProjectMemberAutoAssignInfoForRoleAndLang
    {
        /// <summary>
        /// A ushort, so deadlines range from 0 to 65535 hours.
        /// </summary>
        public ushort DeadlineInHours { get; set; }

        public ProjectUserFirstAcceptAutoAssignInfo(string languageCode, ushort assignmentRole,
            List<ProjectMemberInfo> members, ushort deadlineInHours)

            : base(languageCode, assignmentRole, members)
        {
            this.DeadlineInHours = deadlineInHours;
        }

        [XmlIgnore]
        public override ProjectMemberAutoAssignModes AutoAssignMode { get { return ProjectMemberAutoAssignModes.FirstAccept; } }

        public override void CompactSave(ByteBuffer buf)
        {
            base.CompactSave(buf);
            CompactSerializationHelper header = new CompactSerializationHelper(buf, false, false);
            header.SaveFlags();
            // The deadline follows this class's header, matching the read order in the load
            // constructor below.
            buf.WriteCompactNumber(this.DeadlineInHours);
        }

        public ProjectUserFirstAcceptAutoAssignInfo(ByteBuffer buf)
            : base(buf)
        {
            CompactSerializationHelper header = new CompactSerializationHelper(buf);
            // Read after this class's header and cast back to ushort, mirroring CompactSave.
            this.DeadlineInHours = (UInt16)buf.ReadCompactNumber();
            if (header.GetSkipBytes())
            {
                header.SkipToEndOfSkipRegion();
            }
        }
    } //ProjectUserFirstAcceptAutoAssignInfo

    public class ProjectUserGroupSourcingAutoAssignInfo : ProjectMemberAutoAssignInfoForRoleAndLang
    {
        public ProjectUserGroupSourcingAutoAssignInfo(string languageCode, ushort assignmentRole,
            List<ProjectMemberInfo> members)
            : base(languageCode, assignmentRole, members)
        {
        }

        [XmlIgnore]
        public override ProjectMemberAutoAssignModes AutoAssignMode { get { return ProjectMemberAutoAssignModes.GroupSourcing; } }

        public override void CompactSave(ByteBuffer buf)
        {
            base.CompactSave(buf);
            CompactSerializationHelper header = new CompactSerializationHelper(buf, false, false);
            header.SaveFlags();
        }

        public ProjectUserGroupSourcingAutoAssignInfo(ByteBuffer buf)
            : base(buf)
        {
            CompactSerializationHelper header = new CompactSerializationHelper(buf);
            if (header.GetSkipBytes())
            {
                header.SkipToEndOfSkipRegion();
            }
        }
    } //ProjectUserGroupSourcingAutoAssignInfo
}
