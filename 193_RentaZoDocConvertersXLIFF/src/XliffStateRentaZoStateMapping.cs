/*
 * Pairs an XLIFF state string with an internal translation state, and saves or loads the pair as
 * one StateMapping element with two attributes. The state can be set either as an enum or as a
 * string, and TranslationStatusWrapper converts the string in both directions. Saving writes the
 * enum member name, and loading accepts only the nine names it lists. A saved mapping with one of
 * those states therefore reads back to the same value.
 */
using System;
using System.Xml;

namespace RentaZo.DocConverters.XLIFF
{
    [Serializable]
    public class XliffStateRentaZoStateMapping
    {
        public string XliffState { get; set; }

        /// <summary>
        /// A string view of the same field that RentaZoStateEnum uses.
        /// </summary>
        public string RentaZoState
        {
            get { return TranslationStatusWrapper.TranslationStateToString(rentaZoState); }
            set { rentaZoState = TranslationStatusWrapper.StringToTranslationState(value); }
        }

        public TranslationStatusWrapper.TranslationState RentaZoStateEnum
        {
            get { return rentaZoState; }
            set { rentaZoState = value; }
        }

        private TranslationStatusWrapper.TranslationState rentaZoState;

        public const string Tag_StateMapping = "StateMapping";
        private const string Att_XliffState = "XliffState";
        private const string Att_RentaZoState = "rentaZoState";

        public void SaveDataContent(XmlTextWriter writer)
        {
            writer.WriteStartElement(Tag_StateMapping);
            writer.WriteAttributeString(Att_XliffState, XliffState);
            // Writes the enum's ToString() name rather than going through the RentaZoState
            // property, and LoadDataContent expects exactly those names.
            writer.WriteAttributeString(Att_RentaZoState, rentaZoState.ToString());
            writer.WriteEndElement();
        }

        public static XliffStateRentaZoStateMapping LoadDataContent(XmlTextReader reader)
        {
            // The reader must be on a StateMapping start tag; anything else throws.
            if (reader.NodeType != XmlNodeType.Element || reader.Name != Tag_StateMapping)
                throw new ApplicationException("Unexpected element");

            XliffStateRentaZoStateMapping result = new XliffStateRentaZoStateMapping();
            reader.MoveToAttribute(Att_XliffState);
            result.XliffState = reader.Value;

            // Attribute names are case-sensitive and must match the constants used by
            // SaveDataContent. The reader is left on this attribute afterwards.
            reader.MoveToAttribute(Att_RentaZoState);
            // Matches exact, case-sensitive member names. Any other value, including the name of a
            // state not listed here, throws ArgumentOutOfRangeException.
            switch (reader.Value)
            {
                case "NotStarted":
                    result.rentaZoState = TranslationStatusWrapper.TranslationState.NotStarted;
                    break;
                case "PreTranslated":
                    result.rentaZoState = TranslationStatusWrapper.TranslationState.PreTranslated;
                    break;
                case "PartiallyEdited":
                    result.rentaZoState = TranslationStatusWrapper.TranslationState.PartiallyEdited;
                    break;
                case "AssembledFromFragments":
                    result.rentaZoState = TranslationStatusWrapper.TranslationState.AssembledFromFragments;
                    break;
                case "ManuallyConfirmed":
                    result.rentaZoState = TranslationStatusWrapper.TranslationState.ManuallyConfirmed;
                    break;
                case "Proofread":
                    result.rentaZoState = TranslationStatusWrapper.TranslationState.Proofread;
                    break;
                case "MachineTranslated":
                    result.rentaZoState = TranslationStatusWrapper.TranslationState.MachineTranslated;
                    break;
                case "Rejected":
                    result.rentaZoState = TranslationStatusWrapper.TranslationState.Rejected;
                    break;
                case "Reviewer1Confirmed":
                    result.rentaZoState = TranslationStatusWrapper.TranslationState.Reviewer1Confirmed;
                    break;
                default: 
                    throw new ArgumentOutOfRangeException();
            }

            return result;
        }
    }
}
