/*
 * Snapshot of one project exchanged through the data contract: identifiers, descriptive text,
 * languages, timestamps, progress and a ProjectAttributes flag set. Apart from deserialization,
 * only the constructor assigns the data properties, because their setters are private. The utility
 * properties are not DataMembers, so they are never serialized. Each side recomputes them on every
 * read: IsRecycled from whether ClosedTime has a value, and each of the others by testing one flag
 * of Attributes.
 */
using RentaZo.Networking.Common.MiroNex.Common.Enums;

using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Projects
{
    [DataContract]
    public class ProjectInfo
    {
        #region Data properties

        [DataMember]
        public Guid ProjectGuid { get; private set; }
        [DataMember]
        public Guid? LTProjectGuid { get; private set; }
        [DataMember]
        public int? CustomerPortalQuoteID { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public string Client { get; private set; }
        [DataMember]
        public string Domain { get; private set; }
        [DataMember]
        public string Subject { get; private set; }
        [DataMember]
        public string Project { get; private set; }

        [DataMember]
        public string BasePath { get; private set; }
        [DataMember]
        public string TemplateName { get; private set; }

        [DataMember]
        public string SourceLang { get; private set; }
        /// <summary>
        /// The array is stored by reference, so the caller's later changes to it show through this
        /// object.
        /// </summary>
        [DataMember]
        public string[] TargetLangs { get; private set; } //Supports multiple target language

        /// <summary>
        /// This and the other DateTime values are stored exactly as passed, with no time zone or
        /// Kind conversion.
        /// </summary>
        [DataMember]
        public DateTime Created { get; private set; }
        [DataMember]
        public string CreatedBy { get; private set; }
        [DataMember]
        public DateTime Modified { get; private set; }
        [DataMember]
        public string ModifiedBy { get; private set; }
        [DataMember]
        public DateTime Deadline { get; private set; }
        /// <summary>
        /// Having a value here is what makes IsRecycled true. Null means not recycled.
        /// </summary>
        [DataMember]
        public DateTime? ClosedTime { get; private set; }

        /// <summary>
        /// Stored by reference, so changes to the passed ProgressInfo are visible here. It can also
        /// be null if the caller passed null.
        /// </summary>
        [DataMember]
        public ProgressInfo Progress { get; private set; }

        /// <summary>
        /// Bit flags read by the utility properties below. A value that combines several flags
        /// makes several of those properties true at once.
        /// </summary>
        [DataMember]
        public ProjectAttributes Attributes { get; private set; }

        [DataMember]
        public bool IsEmpty { get; private set; }

        /// <summary>
        /// <c>true</c> if the PM and (at least) one other project participant
        /// <para>1. has set their e-mail address and enabled communication</para>
        /// <para>2. has not deleted their e-mail address</para>
        /// </summary>
        [DataMember]
        public bool IsCommunicationAllowed { get; private set; }

        #endregion

        #region Utility properties

        /// <summary>
        /// Derived on each read rather than stored, so it cannot fall out of step with ClosedTime.
        /// </summary>
        public bool IsRecycled
        {
            get { return ClosedTime.HasValue; }
        }

        public bool IsAutopilotOn
        {
            // Enum.HasFlag is true only when every bit of the tested flag is present in
            // Attributes. The same test applies to each flag property that follows.
            get { return Attributes.HasFlag(ProjectAttributes.Autopilot); }
        }

        public bool IsTemplateBased
        {
            get { return Attributes.HasFlag(ProjectAttributes.TemplateBased); }
        }

        public bool IsWrappedUp
        {
            get { return Attributes.HasFlag(ProjectAttributes.WrappedUp); }
        }

        public bool IsLaunched
        {
            get { return Attributes.HasFlag(ProjectAttributes.Launched); }
        }

        public bool IsContentConnected
        {
            get { return Attributes.HasFlag(ProjectAttributes.ContentConnected); }
        }

        public bool IsPackageCreationAllowed
        {
            get { return Attributes.HasFlag(ProjectAttributes.PackageCreationAllowed); }
        }

        public bool IsPackageBased
        {
            get { return Attributes.HasFlag(ProjectAttributes.PackageBased); }
        }

        public bool AutomationTurnedOn
        {
            get { return Attributes.HasFlag(ProjectAttributes.AutomationTurnedOn); }
        }

        public bool IsAnyAutomatedAction
        {
            // If AnyAutomatedAction combines several bits, HasFlag requires all of them, not just
            // one.
            get { return Attributes.HasFlag(ProjectAttributes.AnyAutomatedAction); }
        }

        public bool LTConnected
        {
            get { return Attributes.HasFlag(ProjectAttributes.LTConnected); }
        }
        #endregion

        /// <summary>
        /// Assigns every argument straight to its property with no validation. Null strings, a null
        /// TargetLangs and null progress all pass through unchanged.
        /// </summary>
        public ProjectInfo(Guid projectGuid, Guid? ltProjectGuid, int? customerPortalQuoteID, string name, string client, string domain, string subject, string project, string basePath,
                           string templateName, string sourceLang, string[] targetLangs, DateTime created,
                           string createdBy, DateTime modified, string modifiedBy, DateTime deadline, DateTime? closedTime, ProgressInfo progress,
                           ProjectAttributes attributes, bool isEmpty, bool isCommunicationAllowed)
        {
            ProjectGuid = projectGuid;
            LTProjectGuid = ltProjectGuid;
            CustomerPortalQuoteID = customerPortalQuoteID;
            Name = name;
            // Subject is assigned before Client and Domain, unlike the parameter order. This has
            // no effect, since each assignment is independent.
            Subject = subject;
            Client = client;
            Domain = domain;
            Project = project;
            BasePath = basePath;
            TemplateName = templateName;
            SourceLang = sourceLang;
            TargetLangs = targetLangs;
            Created = created;
            CreatedBy = createdBy;
            Modified = modified;
            ModifiedBy = modifiedBy;
            Deadline = deadline;
            ClosedTime = closedTime;
            Progress = progress;
            Attributes = attributes;
            IsEmpty = isEmpty;
            IsCommunicationAllowed = isCommunicationAllowed;
        }
    }
}
