/*
 * Wraps a MIF paragraph format, exposing its tag as the identifier, its PgfNumFormat value as the
 * definition and a default font taken from its number font. ReadElement copies the parsed node
 * into a new MifPgf and names it from the PgfTag child, or from generatedName plus the given id.
 * It then restores Guid, UsedInFile and AlreadyImported from helper children that
 * addExtraChildElements writes, and removes those children so they are not written twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.DocConverterFramework.Sdk;
using System.Xml;

namespace RentaZo.DocConverters.MIF2
{
    public class MifPgf : MifElement, IReferencedMifElement, ICanContainBuildingAndFontBlocks, IReferencedMifElementLight, IHaveGuid
    {
        private bool alreadyImported = false;
        public Guid Guid
        {
            get;
            private set;
        }

        public string PgfTag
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
            get { return PgfTag; }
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
                // Returns the val of the first PgfNumFormat child, or an empty string when that
                // child or its val attribute is missing.
                IMifNode elemWithDefinition = Children.Find(x => x.Name == "PgfNumFormat");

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
            get { return "PgfNumFormat"; }
        }

        public string DisplayedName
        {
            get { return "paragraph format"; }
        }

        public FontFormat DefaultFormat(Dictionary<int, MifFont> fontCatalog)
        {
            // Starts from an empty format and applies the catalog font whose FTag equals the
            // PgfNumberFont value. With no such child or no matching font the empty format is
            // returned, and if several fonts share the tag the first one found is used.
            FontFormat result = new FontFormat();
            MifElement numberFont = (MifElement)Children.Find(x => x.Name == "PgfNumberFont");
            if (numberFont != null)
            {
                string fontName = numberFont.GetAttributeValue("val");
                MifFont applicableFont = fontCatalog.Values.FirstOrDefault(x => x.FTag == fontName);
                if (applicableFont != null)
                {
                    applicableFont.UpdateFormat(result);
                }
            }

            return result;
        }

        public override TextSourceType TextSourceType
        {
            get { return TextSourceType.ParagraphFormat; }
        }

        new public static MifPgf ReadElement(System.Xml.XmlReader orig, int optionalId)
        {
            // The base reader is called with only the XmlReader, so no element store or font
            // callback takes part here.
            MifElement mifElem = MifElement.ReadElement(orig);
            MifPgf toReturn = new MifPgf()
            {
                Name = mifElem.Name,
                IsEmpty = mifElem.IsEmpty,
                Attributes = mifElem.Attributes,
                Children = mifElem.Children,
                Guid = Guid.NewGuid()
            };

            // Without a PgfTag child the name falls back to generatedName followed by optionalId,
            // so id 3 gives generatedName3.
            toReturn.PgfTag = toReturn.GetChildsValueWhenExists("PgfTag", "val", "generatedName" + optionalId.ToString()).First();

            // The dummy default tells a missing helper child from a present one; a present
            // mmqGeneratedGuid value must parse as a Guid or the constructor throws.
            if (toReturn.GetChildsValueWhenExists("mmqGeneratedGuid", "val", "mmqDummyValue").First() != "mmqDummyValue")
            {
                toReturn.Guid = new Guid(toReturn.GetChildsValueWhenExists("mmqGeneratedGuid", "val", "").First());
            }

            // bool.Parse reads the True or False text that addExtraChildElements writes with
            // ToString and throws on anything else.
            if (toReturn.GetChildsValueWhenExists("mmqSerializationUsedInFile", "val", "mmqDummyValue").First() != "mmqDummyValue")
            {
                toReturn.UsedInFile = bool.Parse(toReturn.GetChildsValueWhenExists("mmqSerializationUsedInFile", "val", "").First());
            }
            if (toReturn.GetChildsValueWhenExists("mmqSerializationAlreadyImported", "val", "mmqDummyValue").First() != "mmqDummyValue")
            {
                toReturn.AlreadyImported = bool.Parse(toReturn.GetChildsValueWhenExists("mmqSerializationAlreadyImported", "val", "").First());
            }

            // Helper children are removed after their values are read so addExtraChildElements
            // does not add them a second time.
            toReturn.Children.RemoveAll(x => x.Name == "mmqGeneratedGuid"
                                                || x.Name == "mmqSerializationUsedInFile"
                                                || x.Name == "mmqSerializationAlreadyImported");

            return toReturn;
        }

        /// <summary>
        /// Writes the Guid and both flags as helper children, the exact values ReadElement
        /// restores.
        /// </summary>
        protected override void addExtraChildElements(XmlTextWriter dest)
        {
            mifImportHelper.WriteElementWithAttribute(dest, "mmqGeneratedGuid", "val", Guid.ToString());
            mifImportHelper.WriteElementWithAttribute(dest, "mmqSerializationUsedInFile", "val", UsedInFile.ToString());
            mifImportHelper.WriteElementWithAttribute(dest, "mmqSerializationAlreadyImported", "val", AlreadyImported.ToString());
        }
    }
}
