/*
 * Holds one translatable value taken from an element definition: the owning name, a Guid, the text
 * and a label for the content kind, all set through the constructor. The owner sets the UsedInFile
 * and AlreadyImported flags. DisplayedName is fixed, and DefaultFormat returns a new FontFormat
 * whatever catalog it is given.
 */
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;

namespace RentaZo.DocConverters.MIF2
{
    public class MifElementDefContent : MifElement, IReferencedMifElement, ICanContainBuildingAndFontBlocks, IHaveGuid
    {
        private Guid guid = Guid.Empty;
        private bool usedInFile;
        private string elementDefName = string.Empty;
        private string contentType = string.Empty;
        private string definition = string.Empty;
        private bool alreadyImported;

        /// <summary>
        /// Read-only; it can only be set through the constructor.
        /// </summary>
        public Guid Guid
        {
            get { return this.guid; }
        }

        public bool UsedInFile
        {
            get { return this.usedInFile; }
            set { this.usedInFile = value; }
        }

        public string ElementId
        {
            get { return this.elementDefName; }
        }

        public string AdditionalDisplayableInfo
        {
            get { return this.contentType; }
        }

        /// <summary>
        /// The true argument makes any use of this property a compile error.
        /// </summary>
        [Obsolete("This property is obsolete for class MifElementDefContent. DO NOT use it!", true)]
        public string DefinitionElementName
        {
            get { return string.Empty; }
        }

        public string DisplayedName
        {
            get { return "structured element"; }
        }

        public bool AlreadyImported
        {
            get { return this.alreadyImported; }
            set { this.alreadyImported = value; }
        }

        public string Definition
        {
            get { return this.definition; }
            set { this.definition = value; }
        }

        public FontFormat DefaultFormat(Dictionary<int, MifFont> fontCatalog)
        {
            return new FontFormat();
        }

        /// <summary>
        /// Only these four fields are set; the inherited name, attributes and children are left at
        /// their defaults.
        /// </summary>
        public MifElementDefContent(string elementDefName, Guid guid, string definition, string contentType)
        {
            this.elementDefName = elementDefName;
            this.guid = guid;
            this.definition = definition;
            this.contentType = contentType;
        }
    }
}
