/*
 * Wraps a MIF cross-reference format, exposing its XRefName as the identifier and its XRefDef
 * value as the definition. ReadElement copies the parsed node into a new MifXRefFormat and takes
 * the name from the XRefName child, or from generatedName plus the given id. It then restores
 * Guid, UsedInFile and AlreadyImported from helper children written by addExtraChildElements, and
 * removes those children so they do not appear twice on output.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;
using System.Xml;
using System;

namespace RentaZo.DocConverters.MIF2
{
    public class MifXRefFormat : MifElement, IReferencedMifElement, ICanContainBuildingAndFontBlocks, IReferencedMifElementLight, IHaveGuid
    {
        /// <summary>
        /// Backing store for AlreadyImported; false until set by a caller or restored in
        /// ReadElement.
        /// </summary>
        private bool alreadyImported = false;
        public Guid Guid
        {
            get;
            private set;
        }
        public string XRefName
        {
            get;
            private set;
        }

        public bool UsedInFile
        {
            get;
            set;
        }


        public bool AlreadyImported
        {
            get { return alreadyImported; }
            set { alreadyImported = value; }
        }

        #region IReferencedMifElementLight implementation
        public string ElementId
        {
            get { return XRefName; }
        }

        public string AdditionalDisplayableInfo
        {
            get { return string.Empty; }
        }
        #endregion

        public string Definition
        {
            get
            {
                // Returns the val of the first XRefDef child, or an empty string when that child
                // or its val attribute is missing.
                IMifNode elemWithDefinition = Children.Find(x => x.Name == "XRefDef");


                if (elemWithDefinition != null)
                {
                    MifAttribute attr = ((MifElement)elemWithDefinition).Attributes.Find(x => x.Name == "val");
                    if (attr != null)
                    {
                        return attr.Value;
                    }
                }

                return string.Empty;
            }
        }

        public string DefinitionElementName
        {
            get { return "XRefDef"; }
        }

        public string DisplayedName
        {
            get { return "cross reference"; }
        }

        public FontFormat DefaultFormat(Dictionary<int, MifFont> fontCatalog)
        {
            // Returns a new empty format in every case; the font catalog is not consulted.
            FontFormat result = new FontFormat();
            
            return result;
        }

        public override TextSourceType TextSourceType
        {
            get { return TextSourceType.XRef; }
        }

        public new static MifXRefFormat ReadElement(XmlReader orig, int optionalId)
        {
            // The base reader is called with only the XmlReader, so no element store or font
            // callback takes part here.
            MifElement mifElem = MifElement.ReadElement(orig);
            MifXRefFormat toReturn = new MifXRefFormat()
            {
                Name = mifElem.Name,
                IsEmpty = mifElem.IsEmpty,
                Attributes = mifElem.Attributes,
                Children = mifElem.Children,
                Guid = Guid.NewGuid()
            };

            // Without an XRefName child the name falls back to generatedName followed by
            // optionalId, so id 2 gives generatedName2.
            toReturn.XRefName = toReturn.GetChildsValueWhenExists("XRefName", "val", "generatedName" + optionalId.ToString()).First();

            // The dummy default tells a missing helper child from a present one; a present
            // mmqGeneratedGuid value must parse as a Guid or the constructor throws.
            if (toReturn.GetChildsValueWhenExists("mmqGeneratedGuid", "val", "mmqDummyValue").First() != "mmqDummyValue")
            {
                toReturn.Guid = new Guid(toReturn.GetChildsValueWhenExists("mmqGeneratedGuid", "val", "").First());
            }

            // bool.Parse reads the True or False text that addExtraChildElements writes and throws
            // on any other text.
            if (toReturn.GetChildsValueWhenExists("mmqSerializationUsedInFile", "val", "mmqDummyValue").First() != "mmqDummyValue")
            {
                toReturn.UsedInFile = bool.Parse(toReturn.GetChildsValueWhenExists("mmqSerializationUsedInFile", "val", "").First());
            }
            if (toReturn.GetChildsValueWhenExists("mmqSerializationAlreadyImported", "val", "mmqDummyValue").First() != "mmqDummyValue")
            {
                toReturn.AlreadyImported = bool.Parse(toReturn.GetChildsValueWhenExists("mmqSerializationAlreadyImported", "val", "").First());
            }

            // Helper children are removed once read so addExtraChildElements does not add
            // duplicates.
            toReturn.Children.RemoveAll(x => x.Name == "mmqGeneratedGuid"
                                                || x.Name == "mmqSerializationUsedInFile"
                                                || x.Name == "mmqSerializationAlreadyImported");

            return toReturn;
        }

        protected override void addExtraChildElements(XmlTextWriter dest)
        {
            // Writes the Guid and both flags as helper children, the values ReadElement restores
            // when the element is read back.
            mifImportHelper.WriteElementWithAttribute(dest, "mmqGeneratedGuid", "val", Guid.ToString());
            mifImportHelper.WriteElementWithAttribute(dest, "mmqSerializationUsedInFile", "val", UsedInFile.ToString());
            mifImportHelper.WriteElementWithAttribute(dest, "mmqSerializationAlreadyImported", "val", AlreadyImported.ToString());
        }
    }
}
