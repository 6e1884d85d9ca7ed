/*
 * Wraps a MIF variable format, exposing its VariableName as the identifier and its VariableDef
 * value as the definition. ReadElement copies the parsed node into a new MifVariableFormat and
 * takes the name from the VariableName child, or from generatedName plus the given id. It then
 * restores Guid, UsedInFile and AlreadyImported from helper children that addExtraChildElements
 * writes, and removes those children so a later write does not repeat them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace RentaZo.DocConverters.MIF2
{
    public class MifVariableFormat : MifElement, IReferencedMifElement, ICanContainBuildingAndFontBlocks, IReferencedMifElementLight, IHaveGuid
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

        public string VariableName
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
            get { return VariableName; }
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
                // Returns the val of the first VariableDef child, or an empty string when that
                // child or its val attribute is missing.
                IMifNode elemWithDefinition = Children.Find(x => x.Name == "VariableDef");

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
            get { return "VariableDef"; }
        }

        public string DisplayedName
        {
            get { return "variable"; }
        }

        public FontFormat DefaultFormat(Dictionary<int, MifFont> fontCatalog)
        {
            // Returns a new empty format in every case; the font catalog is not consulted.
            FontFormat result = new FontFormat();

            return result;
        }

        public override TextSourceType TextSourceType
        {
            get { return TextSourceType.Variable; }
        }

        new public static MifVariableFormat ReadElement(XmlReader orig, int optionalId)
        {
            // The base reader is called with only the XmlReader, so no element store or font
            // callback takes part here.
            MifElement mifElem = MifElement.ReadElement(orig);
            MifVariableFormat toReturn = new MifVariableFormat()
            {
                Name = mifElem.Name,
                IsEmpty = mifElem.IsEmpty,
                Attributes = mifElem.Attributes,
                Children = mifElem.Children,
                Guid = Guid.NewGuid()
            };

            // Without a VariableName child the name falls back to generatedName followed by
            // optionalId, so id 7 gives generatedName7.
            toReturn.VariableName = toReturn.GetChildsValueWhenExists("VariableName", "val", "generatedName" + optionalId.ToString()).First();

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

            // Helper children are removed after their values are read so they are not written a
            // second time.
            toReturn.Children.RemoveAll(x => x.Name == "mmqGeneratedGuid"
                                                || x.Name == "mmqSerializationUsedInFile"
                                                || x.Name == "mmqSerializationAlreadyImported");

            return toReturn;
        }

        protected override void addExtraChildElements(XmlTextWriter dest)
        {
            // Writes the Guid and both flags as helper children, the values ReadElement restores
            // on the next read.
            mifImportHelper.WriteElementWithAttribute(dest, "mmqGeneratedGuid", "val", Guid.ToString());
            mifImportHelper.WriteElementWithAttribute(dest, "mmqSerializationUsedInFile", "val", UsedInFile.ToString());
            mifImportHelper.WriteElementWithAttribute(dest, "mmqSerializationAlreadyImported", "val", AlreadyImported.ToString());
        }

    }
}
