/*
 * Holds one alt-text value, either a title or a description, with an identifier and the name of
 * the attribute that identifier belongs under. For import, the value is offered as a single plain
 * text object.
 */
using System;
using System.Collections.Generic;
using RentaZo.DocConverters.OpenXML.Common;

namespace RentaZo.DocConverters.XLSX.TUInformationTypes
{
    public enum AltTextAttribute
    {
        Title,
        Description
    }

    internal class AltTextInformation
    {
        public static readonly string AltTextTitleGuid = "altTitleGuid";
        public static readonly string AltTextDescrGuid = "altDescrGuid";
        internal readonly string Guid;
        internal readonly string Value;
        internal readonly AltTextAttribute AltTextAttributeIs;

        /// <summary>
        /// Set from the attribute kind: Title gives AltTextTitleGuid, and any other kind gives
        /// AltTextDescrGuid.
        /// </summary>
        internal readonly string GuidAttrName;

        /// <summary>
        /// Creates a new random GUID string, so two instances built from the same value still get
        /// different identifiers.
        /// </summary>
        internal AltTextInformation(string value, AltTextAttribute altTextAttributeIs)
        {
            Guid = System.Guid.NewGuid().ToString();
            AltTextAttributeIs = altTextAttributeIs;
            GuidAttrName = AltTextAttributeIs == AltTextAttribute.Title ? AltTextTitleGuid : AltTextDescrGuid;
            Value = value;
        }

        /// <summary>
        /// Uses the given identifier as it is, without generating one or checking its format.
        /// </summary>
        internal AltTextInformation(string guid, string value, AltTextAttribute altTextAttributeIs)
        {
            Guid = guid;
            AltTextAttributeIs = altTextAttributeIs;
            GuidAttrName = AltTextAttributeIs == AltTextAttribute.Title ? AltTextTitleGuid : AltTextDescrGuid;
            Value = value;
        }

        /// <summary>
        /// Each call builds a new list holding exactly one TransUnitText made from Value.
        /// </summary>
        internal IEnumerable<ITransUnitObject> GetImportableContent()
        {
            var transUnitObjects = new List<ITransUnitObject>();
            transUnitObjects.Add(new TransUnitText(Value));
            return transUnitObjects;
        }
    }
}
