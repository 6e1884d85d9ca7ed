using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using RentaZo.Common.ResFx;
using RentaZo.Termbase.Common;

namespace RentaZo.Controls
{
    /// <summary>
    /// (In no part of the first commit in this form; 074 holds an older copy, RentaZo.TranslationEnvironment.Common.ProjectSettingInfos,
    /// whose members this keeps. Written from its callers: 120's ProjectDocument/ServerProjectDocument.GetProjectInfoBlock and
    /// CategoryPageHandler, 147's HeavyResourceControl, 136's TM resource control and import, 158's CorpusManipulatorControl.)
    /// A summary of the open project's settings that the resource screens work from.
    /// </summary>
    public class ProjectSettingInfos
    {
        private EventHandler OnProjectSettingsChangedDelegate = null;

        public event EventHandler OnProjectSettingsChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                OnProjectSettingsChangedDelegate += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                OnProjectSettingsChangedDelegate -= value;
            }
        }

        /// <summary>Invokes the handlers with null event args; does nothing when no handler is subscribed.</summary>
        public void FireProjectSettingsChanged(object sender)
        {
            if (OnProjectSettingsChangedDelegate != null)
            {
                OnProjectSettingsChangedDelegate(sender, null);
            }
        }

        public string ProjectName;
        public string DefDomain;
        public string DefSubject;
        public string DefClientID;
        public string DefProjectID;
        public string DefAuthor;
        public string SourceLangCode;
        public List<string> TargetLangCodes;
        public Guid ProjectId;
        public bool StrictSubLangMatchingLiveDocs;

        /// <summary>Null when no target language is selected (all languages shown).</summary>
        public string CurrentTargetLangCode;
        public string ServerURL;
        public bool IsSubvendorMode;

        [XmlIgnore]
        public ProjectResourceRegistry SegmentationRuleResources;

        public ProjectLevelTaasSettings TaasSettings;

        /// <summary>The online project's ranked resources; null for a local project.</summary>
        public ServerHeavyResourceInfoCollection ProjectTMList;
        public ServerHeavyResourceInfoCollection ProjectTBList;
        public ServerHeavyResourceInfoCollection ProjectRDList;
        public ServerHeavyResourceInfoCollection ProjectMuseList;

        public bool IsMultilingual
        {
            get
            {
                // A null list or a single target language both count as not multilingual.
                return TargetLangCodes != null && TargetLangCodes.Count >= 2;
            }
        }

        /// <summary>Only a null ServerURL means local; an empty string still counts as a server project.</summary>
        public bool IsLocal
        {
            get { return ServerURL == null; }
        }

        /// <summary>No single target language is selected, so the screens work on every target language.</summary>
        public bool AllLanguagesMode
        {
            get { return CurrentTargetLangCode == null; }
        }
    }
}
