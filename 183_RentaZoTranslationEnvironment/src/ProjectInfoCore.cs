/*
 * Holds a project's descriptive settings in a form XmlSerializer can write: languages are stored
 * as codes, and the Language objects and the list of all languages stay out of the XML. The
 * parameterless constructor starts a new master project whose ID and master GUID are one fresh
 * GUID, the long constructor describes a remote project under a given ID, and the StringCollection
 * constructor adds the language list to a new master project.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml.Serialization;
using RentaZo.Common;
using RentaZo.Common.Utils;
using RentaZo.TranslationEnvironment;
using RentaZo.Activator.Common;
using Language = RentaZo.Languages.Language;

namespace RentaZo.TranslationEnvironment.Legacy
{
    [Serializable]
    public class ProjectInfoCore // : IProjectInfo2 (in no part; the built ProjectInfoCore implements no interface)
    {
        [XmlIgnore]
        public StringCollection Languages;

        private bool alwaysConfirmMultipleSegmentLock = true;
        public bool AlwaysConfirmMultipleSegmentLock { get => alwaysConfirmMultipleSegmentLock; set => alwaysConfirmMultipleSegmentLock = value; }

        private string sourceLangCode;
        /// <summary>
        /// Builds a new Language from the stored code on every read.
        /// </summary>
        [XmlIgnore]
        public Language SourceLanguage => new Language(sourceLangCode);

        private List<string> targetLangCodes;
        /// <summary>
        /// Rebuilt from targetLangCodes on every read, so the codes remain the stored state.
        /// </summary>
        [XmlIgnore]
        public List<Language> TargetLanguages => Language.GetLanguages(targetLangCodes);

        public string SourceLangCode { get => sourceLangCode; set => sourceLangCode = value; }

        /// <summary>
        /// Each target code is written as its own LangCode element inside the array element.
        /// </summary>
        [XmlArray, XmlArrayItem(typeof(string), ElementName = "LangCode")]
        public List<string> TargetLangCodes { get => targetLangCodes; set => targetLangCodes = value; }

        private DateTime creationDate;
        public DateTime CreationDate { get => creationDate; set => creationDate = value; }

        private string createdBy = "";
        public string CreatedBy { get => createdBy; set => createdBy = value; }

        private string name;
        public string Name { get => name; set => name = value; }
		
        private string description;
        public string Description { get => description; set => description = value; }

        private string subject;
        public string Subject { get => subject; set => subject = value; }

        private string domain;
        public string Domain { get => domain; set => domain = value; }

        private string clientID;
        public string ClientID { get => clientID; set => clientID = value; }

        private string projectID;
        public string ProjectID { get => projectID; set => projectID = value; }

        private RentaZo.Activator.Common.RentaZoVersion version;
        public RentaZo.Activator.Common.RentaZoVersion Version { get => version; set => version = value; }

        private Guid id;
        public Guid ID { get => id; set => id = value; }

        private string serverURL;
        public string ServerURL { get => serverURL; set => serverURL = value; }

        private Guid masterProjectGuid;
        public Guid MasterProjectGuid { get => masterProjectGuid; set => masterProjectGuid = value; }

        private string masterProjectName="";
        public string MasterProjectName { get => masterProjectName; set => masterProjectName = value; }

        private RentaZo.TranslationEnvironment.ProjectType masterType;
        public RentaZo.TranslationEnvironment.ProjectType Type { get => masterType; set => masterType = value; }

        /// <summary>
        /// Field initialisers run for every constructor, including the long one that doesn't chain
        /// to this(), so each instance starts with HandoffRole 2, empty CreatedBy and
        /// MasterProjectName, and confirmation on.
        /// </summary>
        private byte handoffRole = 2;
        public byte HandoffRole { get => handoffRole; set => handoffRole = value; }

        private int handoffVersion;
        public int HandoffVersion { get => handoffVersion; set => handoffVersion = value; }

        public ProjectInfoCore()
        {
            // Sharing one GUID makes a new project its own master.
            this.id = this.masterProjectGuid = Guid.NewGuid();
            this.masterType = RentaZo.TranslationEnvironment.ProjectType.Master;
        }

        public ProjectInfoCore(string pClientID, string pCreatedBy, DateTime pCreationDate, string pDescription, string pDomain, Guid pID, string pName, string pProjectID, string pServerURL, string pSourceLangCode, string pSubject, List<string> pTargetLangCodes)
        {
            clientID = pClientID;
            createdBy = pCreatedBy;
            creationDate = pCreationDate;
            description = pDescription;
            domain = pDomain;
            // The given ID doubles as the master GUID, and the type is Remote rather than Master.
            id = masterProjectGuid = pID;
            masterType = ProjectType.Remote;
            name = pName;
            projectID = pProjectID;
            serverURL = pServerURL;
            sourceLangCode = pSourceLangCode;
            subject = pSubject;
            targetLangCodes = pTargetLangCodes;
        }

        /// <summary>
        /// Chaining to this() sets the fresh GUIDs and the Master type first.
        /// </summary>
        public ProjectInfoCore(StringCollection allLanguages) : this()
        {
            this.Languages = allLanguages;
        }
    }
}
