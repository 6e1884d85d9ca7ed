/*
 * Holds a translation project's settings and is persisted with the XML serializer, which writes
 * its public properties and public fields, while the private fields only back the properties. The
 * three constructors start a project in different ways. The parameterless one makes a project of
 * type Master whose ID and MasterProjectGuid are one new GUID, the long one fills in a Remote
 * project from given values, and the array one adds a language list. The nested DisabledPlugins
 * object keeps the plugin-disable flags and notes whether any of them changed. The four flag
 * properties on the outer class pass straight through to that object, so the flags still reach the
 * XML although the object itself is ignored.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using RentaZo.Activator.Common;
using RentaZo.Networking.Common.ServerProject;
using Bridarix.Utils;
using Language = RentaZo.Languages.Language;

namespace RentaZo.TranslationEnvironment
{
    [Serializable]
    public class ProjectInfoCore
    {
        /// <summary>
        /// Passes through to disabledPluginFlags, as do the three flag properties below it; because
        /// DisabledPluginFlags is XML-ignored, these four properties are how the flags are
        /// serialized. On load, setting a flag to true moves it off the false default and so sets
        /// HasChanges, which stays set until ResetChanges is called.
        /// </summary>
        public bool MTPluginsDisabled
        {
            get { return disabledPluginFlags.MTPluginsDisabled; }
            set { disabledPluginFlags.MTPluginsDisabled = value; }
        }

        public bool DisableLocalCopyMTChange
        {
            get { return disabledPluginFlags.DisableLocalCopyMTChange; }
            set { disabledPluginFlags.DisableLocalCopyMTChange = value; }
        }

        public bool TBPluginsDisabled
        {
            get { return disabledPluginFlags.TBPluginsDisabled; }
            set { disabledPluginFlags.TBPluginsDisabled = value; }
        }

        public bool TMPluginsDisabled
        {
            get { return disabledPluginFlags.TMPluginsDisabled; }
            set { disabledPluginFlags.TMPluginsDisabled = value; }
        }


        /// <summary>
        /// Keeps four plugin-disable flags and a change marker. Each setter raises hasChanges only
        /// when the new value differs from the stored one, so assigning true twice counts as one
        /// change, and assigning false to a flag that is already false counts as none.
        /// </summary>
        public class DisabledPlugins
        {
            private bool hasChanges = false;

            private bool mtPluginsDisabled = false;
            private bool disableLocalCopyMTChange = false;
            private bool tbPluginsDisabled = false;
            private bool tmPluginsDisabled = false;

            public bool HasChanges { get { return hasChanges; } }

            public bool MTPluginsDisabled
            {
                get { return mtPluginsDisabled; }
                set
                {
                    if (mtPluginsDisabled != value)
                    {
                        mtPluginsDisabled = value;
                        hasChanges = true;
                    }
                }
            }

            public bool DisableLocalCopyMTChange
            {
                get { return disableLocalCopyMTChange; }
                set
                {
                    if (disableLocalCopyMTChange != value)
                    {
                        disableLocalCopyMTChange = value;
                        hasChanges = true;
                    }
                }
            }

            public bool TBPluginsDisabled
            {
                get { return tbPluginsDisabled; }
                set
                {
                    if (tbPluginsDisabled != value)
                    {
                        tbPluginsDisabled = value;
                        hasChanges = true;
                    }
                }
            }

            public bool TMPluginsDisabled
            {
                get { return tmPluginsDisabled; }
                set
                {
                    if (tmPluginsDisabled != value)
                    {
                        tmPluginsDisabled = value;
                        hasChanges = true;
                    }
                }
            }

            /// <summary>
            /// Clears only the marker and leaves the flag values as they are, so later changes are
            /// judged against the current values.
            /// </summary>
            public void ResetChanges()
            {
                hasChanges = false;
            }
        }

        private string sourceLangCode;
        private List<string> targetLangCodes;

        /// <summary>
        /// SourceLanguage builds a new Language from the stored code on every read, and
        /// TargetLanguages is derived from the stored codes; change SourceLangCode or
        /// TargetLangCodes to change the project. Both are XML-ignored, so only the codes are
        /// persisted.
        /// </summary>
        [XmlIgnore] public Language SourceLanguage { get { return new Language(sourceLangCode); } }
        [XmlIgnore] public List<Language> TargetLanguages { get { return Language.GetLanguages(targetLangCodes); } }

        private string createdBy = "";

        private DateTime creationDate;
        private string name;
        private string description;
        private string subject;
        private string domain;
        private string clientID;
        private string projectID;
        private DateTime? deadline;
        private RentaZoVersion version;
        private Guid id;
        private string serverURL;
        private Guid masterProjectGuid;
        private string masterProjectName = "";
        private ProjectType masterType;

        private ushort handoffRole = 3000;
        private int handoffVersion;

        private bool recordDocumentVersionHistory = false;

        private bool strictSubLangMatching = false;

        private bool mtSendConfirmedRowToPreferredPlugin = false;

        private bool omitHitsWithNoTargetTerm = false;

        /// <summary>
        /// A public field, so it is serialized directly; HasSourceSynchErrors reads it.
        /// </summary>
        public string SourceConnectorSynchErrors;

        private bool sdlStudioPackageProject = false;

        /// <summary>
        /// Filled only by the array constructor and XML-ignored, so it is null after a project is
        /// loaded from XML.
        /// </summary>
        [XmlIgnore] public string[] Languages;

        private DisabledPlugins disabledPluginFlags = new DisabledPlugins();

        private ProjectState projectState;

        private string parentTemplateName;
        private string parentTemplateUrl;

        private bool disableCrossFileRepetition;

        /// <summary>
        /// On load, the XML serializer puts elements that match no member of this class here and
        /// writes them back on save, so such elements survive a round trip through this class.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;

        /// <summary>
        /// The XML serializer uses this constructor too, so a loaded project first gets a new GUID,
        /// which the stored ID and MasterProjectGuid then overwrite when those elements are
        /// present.
        /// </summary>
        public ProjectInfoCore()
        {
            id = masterProjectGuid = Guid.NewGuid();
            masterType = ProjectType.Master;
        }

        /// <summary>
        /// Builds a project of type Remote. The creation date is converted to local time, ID and
        /// MasterProjectGuid both get pID, and the target codes are copied into a new list, so
        /// later changes to the caller's sequence do not show here; a null sequence throws
        /// ArgumentNullException. The deadline goes straight into the field and skips the UTC
        /// conversion in the Deadline setter, and the getter's ToLocalTime treats an Unspecified
        /// value as UTC.
        /// </summary>
        public ProjectInfoCore(string pClientID,
                               string pCreatedBy,
                               DateTime pCreationDate,
                               string pDescription,
                               string pDomain,
                               Guid pID,
                               string pName,
                               string pProjectID,
                               string pServerURL,
                               string pSourceLangCode,
                               string pSubject,
                               IEnumerable<string> pTargetLangCodes,
                               string sourceConnectorSynchErrors,
                               DateTime? deadline)
        {
            clientID = pClientID;
            createdBy = pCreatedBy;
            creationDate = pCreationDate.ToLocalTime();
            description = pDescription;
            domain = pDomain;
            id = masterProjectGuid = pID;
            masterType = ProjectType.Remote;
            name = pName;
            projectID = pProjectID;
            serverURL = pServerURL;
            sourceLangCode = pSourceLangCode;
            subject = pSubject;
            targetLangCodes = new List<string>(pTargetLangCodes);
            this.SourceConnectorSynchErrors = sourceConnectorSynchErrors;
            this.deadline = deadline;
        }

        /// <summary>
        /// Languages is set after the parameterless constructor has run, so this project also gets
        /// a new GUID and type Master.
        /// </summary>
        public ProjectInfoCore(string[] allLanguages) : this()
        {
            Languages = allLanguages;
        }

        public DateTime CreationDate { get { return creationDate; } set { creationDate = value; } }
        public string CreatedBy { get { return createdBy; } set { createdBy = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string Description { get { return description; } set { description = value; } }
        public string Subject { get { return subject; } set { subject = value; } }
        public string Domain { get { return domain; } set { domain = value; } }
        public string ClientID { get { return clientID; } set { clientID = value; } }
        public string ProjectID { get { return projectID; } set { projectID = value; } }
        /// <summary>
        /// Stored in UTC and returned in local time, and an Unspecified value is taken as local.
        /// For example, in a UTC+2 zone, 10:00 Unspecified is stored as 08:00 UTC and read back as
        /// 10:00 Local. Null clears the deadline.
        /// </summary>
        public DateTime? Deadline
        {
            get => this.deadline?.ToLocalTime();
            set
            {
                if (value != null)
                {
                    if (value.Value.Kind == DateTimeKind.Unspecified)
                    {
                        this.deadline = DateTime.SpecifyKind(value.Value, DateTimeKind.Local).ToUniversalTime();
                    }
                    else
                        this.deadline = value.Value.ToUniversalTime();
                }
                else
                {
                    this.deadline = value;
                }
            }
        }

        public RentaZoVersion Version { get { return version; } set { version = value; } }
        public Guid ID { get { return id; } set { id = value; } }
        public string ServerURL { get { return serverURL; } set { serverURL = value; } }
        public Guid MasterProjectGuid { get { return masterProjectGuid; } set { masterProjectGuid = value; } }
        public string MasterProjectName { get { return masterProjectName; } set { masterProjectName = value; } }
        public ProjectType Type { get { return masterType; } set { masterType = value; } }
        /// <summary>
        /// Written under the element name HandoffRoleEx rather than the property name, so stored
        /// XML must use that element name to be read back.
        /// </summary>
        [XmlElement("HandoffRoleEx")] public ushort HandoffRole { get { return handoffRole; } set { handoffRole = value; } }
        public int HandoffVersion { get { return handoffVersion; } set { handoffVersion = value; } }
        public bool RecordDocumentVersionHistory { get { return recordDocumentVersionHistory; } set { recordDocumentVersionHistory = value; } }
        public bool StrictSubLangMatching { get { return strictSubLangMatching; } set { strictSubLangMatching = value; } }
        // The same choice for the project's corpora (LiveDocs) and translation memories (120's ProjectDocument passes them on).
        public bool StrictSubLangMatchingLiveDocs { get; set; }
        public bool StrictSubLangMatchingTM { get; set; }
        public string SourceLangCode { get { return sourceLangCode; } set { sourceLangCode = value; } }
        /// <summary>
        /// Serialized as one array element with a LangCode child for each code. The setter keeps
        /// the list it is given rather than a copy, unlike the long constructor.
        /// </summary>
        [XmlArray, XmlArrayItem(typeof(string), ElementName = "LangCode")]
        public List<string> TargetLangCodes { get { return this.targetLangCodes; } set { this.targetLangCodes = value; } }
        public bool MTSendConfirmedRowToPreferredPlugin { get { return this.mtSendConfirmedRowToPreferredPlugin; } set { this.mtSendConfirmedRowToPreferredPlugin = value; } }
        public bool OmitHitsWithNoTargetTerm { get { return omitHitsWithNoTargetTerm; } set { omitHitsWithNoTargetTerm = value; } }
        /// <summary>
        /// Null and empty both count as no errors. The property is read-only, so it is not written
        /// to XML.
        /// </summary>
        public bool HasSourceSynchErrors { get { return !string.IsNullOrEmpty(this.SourceConnectorSynchErrors); } }
        /// <summary>
        /// Returns the flags object itself, the same instance that backs the four flag properties,
        /// so callers can check HasChanges and call ResetChanges.
        /// </summary>
        [XmlIgnore] public DisabledPlugins DisabledPluginFlags { get { return disabledPluginFlags; } }

        public bool SDLStudioPackageProject { get { return sdlStudioPackageProject; } set { sdlStudioPackageProject = value; } }

        public ProjectState ProjectState { get { return projectState; } set { projectState = value; } }

        public string ParentTemplateName { get { return parentTemplateName; } set { parentTemplateName = value; } }
        public string ParentTemplateUrl { get { return parentTemplateUrl; } set { parentTemplateUrl = value; } }
        public bool DisableCrossFileRepetition { get { return disableCrossFileRepetition; } set { disableCrossFileRepetition = value; } }
    }
}
