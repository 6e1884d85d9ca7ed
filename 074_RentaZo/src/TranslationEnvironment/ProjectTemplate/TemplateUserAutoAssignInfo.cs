/*
 * Holds a project template's user setup so it can be serialized, deep-copied and compared for
 * edits. TemplateUsers is the root: it owns lists of TemplateUserInfo users, automatic-assignment
 * entries per role and language, and TemplateSubvendorGroupInfo groups. Users and groups each keep
 * their own TemplateUserLanguageAndRole pairs. Each type has a Clone that copies its nested lists
 * element by element, and an IsTheSame that compares field by field. TemplateUsers.HasChanges
 * builds on IsTheSame to tell whether an edited copy differs from the original it was cloned from.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    #region Template Classes for the distribute evenly and the first accept autoassign modes.

    /// <summary>
    /// The XmlInclude and KnownType attributes register the three concrete subclasses, so
    /// XmlSerializer and DataContractSerializer can write and read a list typed as this abstract
    /// base and keep each item's real type.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(TemplateUserDistributeEvenlyAutoAssignInfo))]
    [XmlInclude(typeof(TemplateUserFirstAcceptAutoAssignInfo))]
    [XmlInclude(typeof(TemplateUserGroupSourcingAutoAssignInfo))]
    [System.Runtime.Serialization.KnownType(typeof(TemplateUserDistributeEvenlyAutoAssignInfo))]
    [System.Runtime.Serialization.KnownType(typeof(TemplateUserFirstAcceptAutoAssignInfo))]
    [System.Runtime.Serialization.KnownType(typeof(TemplateUserGroupSourcingAutoAssignInfo))]
    public abstract class TemplateUserAutoAssignInfoForRoleAndLang
    {
        /// <summary>
        /// OptionalField lets binary streams that lack this field still deserialize without error.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        public System.Xml.XmlElement[] __forwardCompatibleElements;
        /// <summary>
        /// XmlAnyElement gathers XML elements the serializer does not recognize, so they are kept
        /// through a read and rewrite. NonSerialized keeps this field out of binary serialization.
        /// </summary>
        [NonSerialized, XmlAnyElement, System.Runtime.Serialization.OptionalField]
        public System.Xml.XmlElement[] forwardCompatibleElements;

        /// <summary>
        /// languageCode and roleId are protected so that each subclass's Clone can copy them
        /// straight into the new instance.
        /// </summary>
        protected string languageCode;
        protected UInt16 roleId;
        /// <summary>
        /// Override in descendants
        /// </summary>
        [XmlIgnore]
        public abstract ProjectMemberAutoAssignModes AutoAssignMode { get; }

        /// <summary>
        /// Each subclass returns a new instance of its own concrete type, so a cloned list keeps
        /// the same mix of assignment modes.
        /// </summary>
        public abstract TemplateUserAutoAssignInfoForRoleAndLang Clone();

        public string LanguageCode { get => languageCode; set => languageCode = value; }
        public ushort RoleId { get => roleId; set => roleId = value; }
        /// <summary>
        /// AutoAssignMode is compared first, so entries of two different subclasses are never
        /// equal, even when they have the same language and role. Subclasses with extra state
        /// override this method and add their own fields after the base check.
        /// </summary>
        public virtual bool IsTheSame(TemplateUserAutoAssignInfoForRoleAndLang originalData)
        {
            return AutoAssignMode == originalData.AutoAssignMode &&
                    languageCode == originalData.languageCode &&
                    roleId == originalData.roleId;
        }
    }

    [Serializable]
    public class TemplateUserDistributeEvenlyAutoAssignInfo : TemplateUserAutoAssignInfoForRoleAndLang
    {
        /// <summary>
        /// The mode comes from the type and is not stored, so the only data this entry carries is
        /// the language and role from the base.
        /// </summary>
        public override ProjectMemberAutoAssignModes AutoAssignMode => ProjectMemberAutoAssignModes.DistributeEvenly;
        public override TemplateUserAutoAssignInfoForRoleAndLang Clone()
        {
            TemplateUserDistributeEvenlyAutoAssignInfo retval = new TemplateUserDistributeEvenlyAutoAssignInfo();
            retval.languageCode = this.languageCode;
            retval.roleId = this.roleId;
            return retval;
        }
    }

    [Serializable]
    public class TemplateUserFirstAcceptAutoAssignInfo : TemplateUserAutoAssignInfoForRoleAndLang
    {
        /// <summary>
        /// This deadline is the extra state of the first-accept mode. As a UInt16 it ranges from 0
        /// to 65535 hours.
        /// </summary>
        private UInt16 deadlineInHours;
        public UInt16 DeadlineInHours { get => deadlineInHours; set => deadlineInHours = value; }
        [XmlIgnore]
        public override ProjectMemberAutoAssignModes AutoAssignMode => ProjectMemberAutoAssignModes.FirstAccept;
        public override TemplateUserAutoAssignInfoForRoleAndLang Clone()
        {
            TemplateUserFirstAcceptAutoAssignInfo retval = new TemplateUserFirstAcceptAutoAssignInfo();
            retval.languageCode = this.languageCode;
            retval.roleId = this.roleId;
            retval.deadlineInHours = this.deadlineInHours;
            return retval;
        }

        /// <summary>
        /// The base check already requires originalData to report FirstAccept, so the as-cast is
        /// reached only after the modes match. The deadline is then compared as well.
        /// </summary>
        public override bool IsTheSame(TemplateUserAutoAssignInfoForRoleAndLang originalData)
        {
            return base.IsTheSame(originalData) &&
                    deadlineInHours == (originalData as TemplateUserFirstAcceptAutoAssignInfo).deadlineInHours;
        }
    }

    [Serializable]
    public class TemplateUserGroupSourcingAutoAssignInfo : TemplateUserAutoAssignInfoForRoleAndLang
    {
        /// <summary>
        /// Like the distribute-evenly entry, this carries only the base language and role. Its mode
        /// is fixed by the type.
        /// </summary>
        public override ProjectMemberAutoAssignModes AutoAssignMode => ProjectMemberAutoAssignModes.GroupSourcing;
        public override TemplateUserAutoAssignInfoForRoleAndLang Clone()
        {
            TemplateUserGroupSourcingAutoAssignInfo retval = new TemplateUserGroupSourcingAutoAssignInfo();
            retval.languageCode = this.languageCode;
            retval.roleId = this.roleId;
            return retval;
        }
    }

    #endregion

    /// <summary>
    /// Describes one user in the template: identity, role flags, origin, language pairs and a list
    /// of language and role assignments.
    /// </summary>
    [Serializable]
    public class TemplateUserInfo
    {
        [System.Runtime.Serialization.OptionalField]
        public System.Xml.XmlElement[] __forwardCompatibleElements;
        [NonSerialized, XmlAnyElement, System.Runtime.Serialization.OptionalField]
        public System.Xml.XmlElement[] forwardCompatibleElements;

        private Guid userGuid;
        public Guid UserGuid { get => userGuid; set => userGuid = value; }
        private String userName;
        public string UserName { get => userName; set => userName = value; }
        private string fullName;
        public string FullName { get => fullName; set => fullName = value; }
        private bool isProjectManager;
        public bool IsProjectManager { get => isProjectManager; set => isProjectManager = value; }
        private bool isTerminologist;
        public bool IsTerminologist { get => isTerminologist; set => isTerminologist = value; }
        private bool permissionForLicense;
        public bool PermissionForLicense { get => permissionForLicense; set => permissionForLicense = value; }
        private byte packageWorkflowType;
        public byte PackageWorkflowType { get => packageWorkflowType; set => packageWorkflowType = value; }
        private byte userOriginType;
        public byte UserOriginType { get => userOriginType; set => userOriginType = value; }
        private string userOriginDescription;
        public string UserOriginDescription { get => userOriginDescription; set => userOriginDescription = value; }
        private string languagePairs;
        public string LanguagePairs { get => languagePairs; set => languagePairs = value; }
        /// <summary>
        /// The list starts empty rather than null, because Clone and IsTheSame call methods on it.
        /// </summary>
        private List<TemplateUserLanguageAndRole> languagesAndRoles = new List<TemplateUserLanguageAndRole>();
        public List<TemplateUserLanguageAndRole> LanguagesAndRoles { get => languagesAndRoles; set => languagesAndRoles = value; }
        /// <summary>
        /// This flag exists only at runtime. NonSerialized and XmlIgnore keep it out of both
        /// serializers. Clone and IsTheSame still include it, so marking a user deleted makes
        /// TemplateUsers.HasChanges report a change.
        /// </summary>
        [NonSerialized]
        private bool isDeleted;
        [XmlIgnore]
        public bool IsDeleted { get => isDeleted; set => isDeleted = value; }
        /// <summary>
        /// Builds a new list from each language and role entry's Clone, so edits to the copy's
        /// entries do not reach the original. The strings are shared, which is harmless because
        /// strings are immutable.
        /// </summary>
        public TemplateUserInfo Clone()
        {
            TemplateUserInfo retval = new TemplateUserInfo();
            retval.userGuid = this.userGuid;
            retval.userName = this.userName;
            retval.fullName = this.fullName;
            retval.isProjectManager = this.isProjectManager;
            retval.isTerminologist = this.isTerminologist;
            retval.permissionForLicense = this.permissionForLicense;
            retval.packageWorkflowType = this.packageWorkflowType;
            retval.languagePairs = this.languagePairs;
            // languages and roles
            retval.languagesAndRoles = languagesAndRoles.Select(l => l.Clone()).ToList();
            retval.isDeleted = this.isDeleted;
            return retval;
        }

        /// <summary>
        /// The language and role pairs are compared regardless of order. The counts must be equal,
        /// and each entry must have an IsTheSame match in the other list. For example,
        /// [(eng,1),(hun,2)] matches [(hun,2),(eng,1)], while [(eng,1)] does not match [(eng,2)].
        /// </summary>
        public bool IsTheSame(TemplateUserInfo originalData)
        {

            return userGuid.Equals(originalData.userGuid) &&
                    userName == originalData.userName &&
                    fullName == originalData.fullName &&
                    isProjectManager == originalData.isProjectManager &&
                    isTerminologist == originalData.isTerminologist &&
                    permissionForLicense == originalData.permissionForLicense &&
                    packageWorkflowType == originalData.packageWorkflowType &&
                    languagePairs == originalData.languagePairs &&
                    //languages and roles
                    languagesAndRoles.Count == originalData.languagesAndRoles.Count &&
                    languagesAndRoles.All(l => originalData.languagesAndRoles.Any(ol => l.IsTheSame(ol))) &&
                    isDeleted == originalData.isDeleted;
        }

    }

    /// <summary>
    /// A single pairing of a language code with a role id.
    /// </summary>
    [Serializable]
    public class TemplateUserLanguageAndRole
    {
        [System.Runtime.Serialization.OptionalField]
        public System.Xml.XmlElement[] __forwardCompatibleElements;
        [NonSerialized, XmlAnyElement, System.Runtime.Serialization.OptionalField]
        public System.Xml.XmlElement[] forwardCompatibleElements;

        private string languageCode;
        public string LanguageCode { get => languageCode; set => languageCode = value; }
        private ushort roleId;
        public ushort RoleId { get => roleId; set => roleId = value; }

        public TemplateUserLanguageAndRole Clone()
        {
            TemplateUserLanguageAndRole retval = new TemplateUserLanguageAndRole();
            retval.languageCode = this.languageCode;
            retval.roleId = this.roleId;
            return retval;
        }

        /// <summary>
        /// String == compares ordinally and treats two nulls as equal, so two entries without a
        /// language code match when their role ids are the same.
        /// </summary>
        public bool IsTheSame(TemplateUserLanguageAndRole originalData)
        {
            return languageCode == originalData.languageCode &&
                    roleId == originalData.roleId;
        }
    }

    /// <summary>
    /// The root object for a template's users, automatic-assignment entries and subvendor groups,
    /// and the level at which edits are detected.
    /// </summary>
    [Serializable]
    public class TemplateUsers
    {
        [System.Runtime.Serialization.OptionalField]
        public System.Xml.XmlElement[] __forwardCompatibleElements;
        [NonSerialized, XmlAnyElement, System.Runtime.Serialization.OptionalField]
        public System.Xml.XmlElement[] forwardCompatibleElements;
        private List<TemplateUserInfo> projectUsers = new List<TemplateUserInfo>();
        public List<TemplateUserInfo> ProjectUsers { get => projectUsers; set => projectUsers = value; }
        /// <summary>
        /// Items are stored under the abstract base type. Each one is a concrete subclass
        /// registered on that base through XmlInclude and KnownType.
        /// </summary>
        private List<TemplateUserAutoAssignInfoForRoleAndLang> autoAssignInfo = new List<TemplateUserAutoAssignInfoForRoleAndLang>();
        public List<TemplateUserAutoAssignInfoForRoleAndLang> AutoAssignInfo { get => autoAssignInfo; set => autoAssignInfo = value; }

        // This property is added after the first version
        [System.Runtime.Serialization.OptionalField]
        public List<TemplateSubvendorGroupInfo> Subvendors = new List<TemplateSubvendorGroupInfo>();

        /// <summary>
        /// Binary deserialization does not run field initializers, so an older stream without
        /// Subvendors leaves the field null. Resetting it to an empty list lets Clone and
        /// HasChanges call Select and Count on it safely.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserializedSubvendors(System.Runtime.Serialization.StreamingContext context)
        {
            if (Subvendors == null)
                Subvendors = new List<TemplateSubvendorGroupInfo>();
        }

        #region clone and compare
        /// <summary>
        /// Each of the three lists is rebuilt from element Clones, so the result shares no mutable
        /// list or element with this instance.
        /// </summary>
        public TemplateUsers Clone()
        {
            TemplateUsers retval = new TemplateUsers();
            // Project users
            retval.projectUsers = projectUsers.Select(u => u.Clone()).ToList();
            // autoassign info
            retval.autoAssignInfo = autoAssignInfo.Select(ai => ai.Clone()).ToList();
            // subvendors
            retval.Subvendors = Subvendors.Select(sv => sv.Clone()).ToList();
            return retval;
        }

        /// <summary>
        /// Returns true at the first difference found. For each collection the counts are compared
        /// first, which is cheap and short-circuits, and then every current element must have an
        /// IsTheSame counterpart somewhere in the original. For example, original users [A,B]
        /// against current [B,A] gives false, while current [A,B'] with B' having a different
        /// FullName gives true.
        /// </summary>
        public bool HasChanges(TemplateUsers originalData)
        {
            return
            // project users
            projectUsers.Count != originalData.projectUsers.Count ||
            projectUsers.Any(u => !originalData.projectUsers.Any(ou => u.IsTheSame(ou))) ||
            // autoassign info
            autoAssignInfo.Count != originalData.autoAssignInfo.Count ||
            autoAssignInfo.Any(i => !originalData.autoAssignInfo.Any(oi => i.IsTheSame(oi))) ||
            // subvendors
            Subvendors.Count != originalData.Subvendors.Count ||
            Subvendors.Any(i => !originalData.Subvendors.Any(os => i.IsTheSame(os)));

        }

        #endregion
    }

    /// <summary>
    /// A subvendor group in the template. It carries language pairs and language and role entries
    /// that are compared the same way as a user's. It has only the XmlAnyElement holder for unknown
    /// elements.
    /// </summary>
    [Serializable]
    public class TemplateSubvendorGroupInfo
    {

        [NonSerialized, XmlAnyElement, System.Runtime.Serialization.OptionalField]
        public System.Xml.XmlElement[] forwardCompatibleElements;

        private Guid groupGuid;
        public Guid GroupGuid { get => groupGuid; set => groupGuid = value; }

        private string groupName;
        public string GroupName { get => groupName; set => groupName = value; }

        private string description;
        public string Description { get => description; set => description = value; }

        private string languagePairs;
        public string LanguagePairs { get => languagePairs; set => languagePairs = value; }

        private List<TemplateUserLanguageAndRole> languagesAndRoles = new List<TemplateUserLanguageAndRole>();
        public List<TemplateUserLanguageAndRole> LanguagesAndRoles { get => languagesAndRoles; set => languagesAndRoles = value; }


        public TemplateSubvendorGroupInfo Clone()
        {
            TemplateSubvendorGroupInfo retval = new TemplateSubvendorGroupInfo();
            retval.groupGuid = this.groupGuid;
            retval.groupName = this.groupName;
            retval.description = this.description;
            retval.languagePairs = this.languagePairs;
            // languages and roles
            retval.languagesAndRoles = languagesAndRoles.Select(l => l.Clone()).ToList();
            return retval;
        }

        /// <summary>
        /// The group's identity, its text fields and its language and role pairs must all match.
        /// The pairs are compared by equal count plus a matching entry found anywhere in the other
        /// list, so their order does not matter.
        /// </summary>
        public bool IsTheSame(TemplateSubvendorGroupInfo originalData)
        {

            return groupGuid.Equals(originalData.groupGuid) &&
                    groupName == originalData.groupName &&
                    description == originalData.description &&
                    languagePairs == originalData.languagePairs &&
                    //languages and roles
                    languagesAndRoles.Count == originalData.languagesAndRoles.Count &&
                    languagesAndRoles.All(l => originalData.languagesAndRoles.Any(ol => l.IsTheSame(ol)));
        }

    }
}
