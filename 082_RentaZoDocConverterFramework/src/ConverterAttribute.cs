/*
 * Assembly-level attributes that describe a converter to the framework. One ConverterAttribute per
 * assembly carries its display text, supported files, class name and capability flags, and any
 * number of EmbeddedObjectProviderAttribute entries each name a converter class. ConverterBase
 * reads the capability flags by scanning its own assembly's attributes.
 */
using System;


namespace RentaZo.DocConverterFramework.Legacy
{
    /// <summary>
    /// AllowMultiple is false, which keeps it to one per assembly; ConverterBase relies on this
    /// when it returns the first one found.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
    public class ConverterAttribute : Attribute
    {
        protected string extensionDescriptionLocalizable;
        protected string extensionDescriptionFix;

        protected string supportedFiles;
        protected string className;
        protected bool noListing;
        protected Type filterConfigType;
        protected bool embeddedObjectExtractor;
        protected bool isBilingual;
        protected bool hasSpetialConfigForEmbeddedDocs;
        protected bool isMultilingual;
        protected bool isImage;
        protected bool isTrackChangesCapable;

        /// <summary>
        /// Splits the description before its last '('. firstParenIdx is stepped back one char, so
        /// the space before the parenthesis moves into the fixed part. Example: "Text files
        /// (*.txt)" gives "Text files" and " (*.txt)". Without '(' the whole text is localizable
        /// and the fixed part is empty. A '(' at index 0 steps the index to -1, and Substring
        /// throws.
        /// </summary>
        public ConverterAttribute(string extDesc_in)
        {
            int firstParenIdx = extDesc_in.LastIndexOf('(');
            if (firstParenIdx == -1)
            {
                extensionDescriptionLocalizable = extDesc_in;
                extensionDescriptionFix = "";
            }
            else
            {
                firstParenIdx--;
                extensionDescriptionLocalizable = extDesc_in.Substring(0, firstParenIdx);
                extensionDescriptionFix = extDesc_in.Substring(firstParenIdx);
            }
        }

        public string ExtensionDescriptionLocalizable
        {
            get { return extensionDescriptionLocalizable; }
        }

        public string ExtensionDescriptionFix
        {
            get { return extensionDescriptionFix; }
        }


        public string SupportedFiles
        {
            get { return supportedFiles; }
            set { supportedFiles = value; }
        }

        public string ClassName
        {
            get { return className; }
            set { className = value; }
        }

        public bool NoListing
        {
            get { return noListing; }
            set { noListing = value; }
        }

        public bool IsBilingual
        {
            get { return isBilingual; }
            set { isBilingual = value; }
        }

        public bool HasSpetialConfigForEmbeddedDocs
        {
            get { return hasSpetialConfigForEmbeddedDocs; }
            set { hasSpetialConfigForEmbeddedDocs = value; }
        }

        public bool IsMultilingual
        {
            get { return isMultilingual; }
            set { isMultilingual = value; }
        }

        public bool IsImage
        {
            get { return isImage; }
            set { isImage = value; }
        }

        public bool IsTrackChangesCapable { get => isTrackChangesCapable; set => isTrackChangesCapable = value; }

        public Type FilterConfigType
        {
            get { return filterConfigType; }
            set { filterConfigType = value; }
        }

        public bool EmbeddedObjectExtractor
        {
            get { return embeddedObjectExtractor; }
            set { embeddedObjectExtractor = value; }
        }
    }

    /// <summary>
    /// AllowMultiple is true, so one assembly can declare several providers, each with its own
    /// ConverterClassName set through the property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple =true, Inherited = false)]
    public class EmbeddedObjectProviderAttribute : Attribute
    {
        string converterClassName;

        public string ConverterClassName
        {
            get { return converterClassName; }
            set { converterClassName = value; }
        }

        public EmbeddedObjectProviderAttribute()
        { }
    }

}
