using System;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    /// <summary>
    /// SDK definition of the project flags in the Project Templates (.mqres files). This must be kept in sync with the manually written code of the RentaZo Core project.
    /// Must be serializable.
    /// </summary>
    /// <seealso cref="RentaZo.DesktopAPI.AutomatedActionInfo"/>
    [Serializable]
    public class TemplateGenericProjectFlags
    {
        public System.Xml.XmlElement[] __forwardCompatibleElements;
        [NonSerialized]
        [System.Xml.Serialization.XmlAnyElement()]
        public System.Xml.XmlElement[] forwardCompatibleElements;

        private bool recordVersionHistory;
        private bool publishToServer;

		/// <summary>
		/// Determines whether file versions have history registered or not. True by default.
		/// </summary>
		public bool RecordVersionHistory
		{
			get
			{
				return recordVersionHistory;
			}
			set
			{
				recordVersionHistory = value;
			}
		}

		/// <summary>
		/// Determines whether the project is published to the server. False by default.
		/// </summary>
		public bool PublishToServer
		{
			get
			{
				return publishToServer;
			}
			set
			{
				publishToServer = value;
			}
		}

        public TemplateGenericProjectFlags()
        {
            // Version history is on by default and publishing is off, as the property comments
            // state.
            this.recordVersionHistory = true;
            this.publishToServer = false;
        }

        /// <summary>
        /// Deeply clones this object.
        /// </summary>
        /// <returns>Deep clone of this project settings object.</returns>
        public TemplateGenericProjectFlags Clone()
        {
            // Both fields are value types, so copying them field by field gives a full,
            // independent copy.
            TemplateGenericProjectFlags clone = new TemplateGenericProjectFlags();
            clone.recordVersionHistory = this.recordVersionHistory;
            clone.publishToServer = this.publishToServer;
            return clone;
        }

        /// <summary>
        /// Determines whether this object has changes compared to another object.
        /// </summary>
        /// <param name="originalData">The other object to compare this object to.</param>
        /// <returns>True if this object has changes compared to another object.</returns>
        public bool HasChanges(TemplateGenericProjectFlags originalData)
        {
            // The check is true when either flag differs from the original.
            return this.recordVersionHistory != originalData.recordVersionHistory
                || this.publishToServer != originalData.publishToServer;
        }
    }
}
