/*
 * Pairs an XLIFF 2 state string with a TranslationState value and stores the pair as one
 * StateMapping XML element. SaveDataContent writes the element with both values as attributes. The
 * static LoadDataContent reads such an element back into a new instance, so mappings can
 * round-trip through XML.
 */
using System;
using System.Xml;

namespace RentaZo.DocConverters.XLIFF2
{
    [Serializable()]
    public class Xliff2RentazoStateMapping
    {
        public const string Tag_StateMapping = "StateMapping";
        private const string Att_Xliff2State = "Xliff2State";
        private const string Att_RentaZoState = "rentaZoState";
        public string XliffState { get; set; }
        public TranslationStatusWrapper.TranslationState RentaZoStateEnum { get; set; }

        /// <summary>
        /// String view of RentaZoStateEnum; in both directions the conversion goes through
        /// TranslationStatusWrapper's converters.
        /// </summary>
        public string RentaZoState
        {
            get { return TranslationStatusWrapper.TranslationStateToString(RentaZoStateEnum); }
            set { RentaZoStateEnum = TranslationStatusWrapper.StringToTranslationState(value); }
        }

        public void SaveDataContent(XmlTextWriter writer)
        {
            writer.WriteStartElement(Tag_StateMapping);
            writer.WriteAttributeString(Att_Xliff2State, XliffState);
            // Writes the enum member name through ToString, not through RentaZoState, because
            // LoadDataContent matches the attribute against member names; for example, Proofread
            // is written as "Proofread" and read back by the matching case.
            writer.WriteAttributeString(Att_RentaZoState, RentaZoStateEnum.ToString());
            writer.WriteEndElement();
        }

        public static Xliff2RentazoStateMapping LoadDataContent(XmlTextReader reader)
        {
            // The reader must already be on the StateMapping start element, because the method
            // doesn't advance to it itself; any other node throws.
            if (reader.NodeType != XmlNodeType.Element || reader.Name != Tag_StateMapping)
                throw new ApplicationException("Unexpected element");
            
            Xliff2RentazoStateMapping result = new Xliff2RentazoStateMapping();
            reader.MoveToAttribute(Att_Xliff2State);
            result.XliffState = reader.Value;
            reader.MoveToAttribute(Att_RentaZoState);
            // Matching is exact and case-sensitive; any value outside these nine names throws
            // ArgumentOutOfRangeException instead of falling back to a default state.
            switch (reader.Value)
            {
                case "NotStarted":
                    result.RentaZoStateEnum = TranslationStatusWrapper.TranslationState.NotStarted;
                    break;
                case "PreTranslated":
                    result.RentaZoStateEnum = TranslationStatusWrapper.TranslationState.PreTranslated;
                    break;
                case "PartiallyEdited":
                    result.RentaZoStateEnum = TranslationStatusWrapper.TranslationState.PartiallyEdited;
                    break;
                case "AssembledFromFragments":
                    result.RentaZoStateEnum = TranslationStatusWrapper.TranslationState.AssembledFromFragments;
                    break;
                case "ManuallyConfirmed":
                    result.RentaZoStateEnum = TranslationStatusWrapper.TranslationState.ManuallyConfirmed;
                    break;
                case "Proofread":
                    result.RentaZoStateEnum = TranslationStatusWrapper.TranslationState.Proofread;
                    break;
                case "MachineTranslated":
                    result.RentaZoStateEnum = TranslationStatusWrapper.TranslationState.MachineTranslated;
                    break;
                case "Rejected":
                    result.RentaZoStateEnum = TranslationStatusWrapper.TranslationState.Rejected;
                    break;
                case "Reviewer1Confirmed":
                    result.RentaZoStateEnum = TranslationStatusWrapper.TranslationState.Reviewer1Confirmed;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // The reader is left on the rentaZoState attribute rather than moved past the element,
            // so the caller must do any further navigation.
            return result;
        }
    }
}
