/*
 * Base type for a template's resource entries, holding a URL, a resource Guid and the resource's
 * name. Each subclass supplies Clone, and IsTheSame decides whether two entries count as the same.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Xml;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    [Serializable]
    public abstract class TemplateHeavyResourceInfo
    {
        public XmlElement[] __forwardCompatibleElements;
        [NonSerialized]
        [XmlAnyElement]
        public XmlElement[] forwardCompatibleElements;

        #region Fields
        protected string url;
        protected Guid resourceId;
        protected string resourceName;
        #endregion

        /// <summary>
        /// Each subclass returns a new instance of its own type, which TemplateHeavyResources.Clone
        /// casts back to T.
        /// </summary>
        public abstract TemplateHeavyResourceInfo Clone();

        #region Properties
        public string Url
        {
            get { return url; }
            set { url = value; }
        }

        public Guid ResourceId
        {
            get { return resourceId; }
            set { resourceId = value; }
        }

        /// <summary>
        /// Name of the resource in the project when it was created from the specific template.
        /// </summary>
        public string ResourceName
        {
            get { return resourceName; }
            set { resourceName = value; }
        }
        #endregion

        /// <summary>
        /// Compares only resourceId and url, so a renamed resource still counts as the same; a null
        /// argument throws NullReferenceException.
        /// </summary>
        public virtual bool IsTheSame(TemplateHeavyResourceInfo originalData)
        {
            return originalData.resourceId == resourceId && originalData.url == url;
        }
    }
}
