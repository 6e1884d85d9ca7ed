/*
 * Pairs one XLIFF state string with one of the wrapper's TranslationState values and saves the
 * pair as a StateMapping element. RentaZoState shows the state through its localized display
 * label, and RentaZoStateEnum exposes the enum itself. SaveDataContent writes the enum name and
 * LoadDataContent parses that same name back, so the saved file does not depend on the UI
 * language.
 */
using RentaZo.DocConverters.XML;
using System;
using System.Xml;

namespace RentaZo.DocConverters.XLIFF
{
    [Serializable]
    public class WorldServerStateRentaZoStateMapping
    {
        public const string Tag_StateMapping = "StateMapping";
        const string Att_XliffState = "XliffState";
        const string Att_RentaZoState = "rentaZoState";

        public string XliffState { get; set; }
        WorldServerTranslationStatusWrapper.TranslationState rentaZoState;
        /// <summary>
        /// The setter goes through StringToTranslationState, which compares against the labels of
        /// the current UI language. Text in another language, or any other text, throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public string RentaZoState
        {
            get
            {
                return WorldServerTranslationStatusWrapper.TranslationStateToString(rentaZoState);
            }
            set
            {
                rentaZoState = WorldServerTranslationStatusWrapper.StringToTranslationState(value);
            }
        }

        public WorldServerTranslationStatusWrapper.TranslationState RentaZoStateEnum
        {
            get { return rentaZoState; }
            set { rentaZoState = value; }
        }

        public void SaveDataContent(XmlTextWriter writer)
        {
            writer.WriteStartElement(Tag_StateMapping);
            writer.WriteAttributeString(Att_XliffState, this.XliffState);
            // This writes the enum name, such as "Proofread", not the localized label that
            // RentaZoState returns.
            writer.WriteAttributeString(Att_RentaZoState, rentaZoState.ToString());
            writer.WriteEndElement();
        }


        /// <summary>
        /// The reader must be on a StateMapping start element, otherwise ApplicationException is
        /// thrown.
        /// </summary>
        public static WorldServerStateRentaZoStateMapping LoadDataContent(XmlTextReader reader)
        {
            if (reader.NodeType != XmlNodeType.Element || reader.Name != Tag_StateMapping)
                throw new ApplicationException("Unexpected element");

            var result = new WorldServerStateRentaZoStateMapping();

            reader.MoveToAttribute(Att_XliffState);
            result.XliffState = reader.Value;

            // Moving by name works even though the reader is on the XliffState attribute after the
            // previous step.
            reader.MoveToAttribute(Att_RentaZoState);
            // Only the exact, case-sensitive enum names written by SaveDataContent are accepted.
            switch (reader.Value)
            {
                case "NotStarted": result.rentaZoState = WorldServerTranslationStatusWrapper.TranslationState.NotStarted; break;
                case "PreTranslated": result.rentaZoState = WorldServerTranslationStatusWrapper.TranslationState.PreTranslated; break;
                case "PartiallyEdited": result.rentaZoState = WorldServerTranslationStatusWrapper.TranslationState.PartiallyEdited; break;
                case "AssembledFromFragments": result.rentaZoState = WorldServerTranslationStatusWrapper.TranslationState.AssembledFromFragments; break;
                case "ManuallyConfirmed": result.rentaZoState = WorldServerTranslationStatusWrapper.TranslationState.ManuallyConfirmed; break;
                case "Proofread": result.rentaZoState = WorldServerTranslationStatusWrapper.TranslationState.Proofread; break;
                case "MachineTranslated": result.rentaZoState = WorldServerTranslationStatusWrapper.TranslationState.MachineTranslated; break;
                case "Rejected": result.rentaZoState = WorldServerTranslationStatusWrapper.TranslationState.Rejected; break;
                case "Reviewer1Confirmed": result.rentaZoState = WorldServerTranslationStatusWrapper.TranslationState.Reviewer1Confirmed; break;
                case "NotSpecified": result.rentaZoState = WorldServerTranslationStatusWrapper.TranslationState.NotSpecified; break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            // On success the reader is left on the rentaZoState attribute rather than on the
            // element.
            return result;
        }
    }
}
