/*
 * Holds one project's settings as public fields that XmlSerializer can persist, except
 * TranslationEnvironments, which is excluded. Listeners can subscribe to a settings-changed event,
 * which fires only when a caller invokes FireProjectSettingsChanged. Two read-only properties
 * derive multilingual and local status from the target language list and server address.
 */
namespace RentaZo.TranslationEnvironment.Common.Legacy
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using RentaZo.Common.Data;

    public class ProjectSettingInfos
    {

        private EventHandler OnProjectSettingsChangedDelegate = null;

        public event EventHandler OnProjectSettingsChanged
        {
            // Synchronized locks the instance during add and remove, so concurrent subscriptions
            // cannot lose handlers.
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

        /// <summary>
        /// Passes null as the EventArgs. Editing fields raises nothing on its own, so callers must
        /// call this after changing settings.
        /// </summary>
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
        public System.Collections.Generic.List<string> TargetLangCodes;
        public System.Guid ProjectId;

        public string CurrentTargetLangCode;
        public string ServerURL;
        
        /// <summary>
        /// Skipped by XML serialization, so a deserialized instance leaves this null.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public object TranslationEnvironments;
        public HeavyResourceInfoCollection ProjectTMList;

        public HeavyResourceInfoCollection ProjectTBList;

        public HeavyResourceInfoCollection ProjectRDList;

        public bool IsMultilingual
        {
            get
            {
                // Requires two or more targets; a null list or a single target counts as not
                // multilingual.
                if (TargetLangCodes == null || TargetLangCodes.Count < 2)
                {
                    return false;
                }

                return true;
            }
        }

        public bool IsLocal
        {
            get
            {
                // Only a null ServerURL marks the project as local.
                return (ServerURL == null);
            }
        }

        public ProjectSettingInfos()
        {
        }

    }
}
