/*
 * Holds one slicer or timeline caption under a fresh random GUID and exposes its text as a single
 * translatable text unit. CaptionToType and TypeToCaption map between the lowercase strings
 * "slicer" and "timeline" and the enum in both directions. Anything else throws ArgumentException,
 * so a round trip through both returns the input unchanged.
 */
using RentaZo.DocConverters.OpenXML.Common;
using System;
using System.Collections.Generic;

namespace RentaZo.DocConverters.XLSX
{
    internal class CaptionInformation
    {
        internal readonly string Guid;
        internal readonly string Caption;
        internal readonly CaptionType CapType;

        internal CaptionInformation(string value, CaptionType type)
        {
            // A new GUID per instance, so two captions with identical text still get distinct
            // identifiers.
            Guid = System.Guid.NewGuid().ToString();
            Caption = value;
            CapType = type;
        }

        internal IEnumerable<ITransUnitObject> GetImportableContent()
        {
            List<ITransUnitObject> importableContent = new List<ITransUnitObject>
            {
                new TransUnitText(Caption)
            };

            return importableContent;
        }

        internal static CaptionType CaptionToType(string caption)
        {
            switch (caption)
            {
                case "slicer":
                    return CaptionType.Slicer;
                case "timeline":
                    return CaptionType.Timeline;
                default:
                    throw new ArgumentException("This type of caption is not recognized");
            }
        }

        internal static string TypeToCaption(CaptionType captionType)
        {
            switch (captionType)
            {
                case CaptionType.Slicer:
                    return "slicer";
                case CaptionType.Timeline:
                    return "timeline";
                default:
                    throw new ArgumentException("This type of caption is not recognized");
            }
        }

        internal enum CaptionType
        {
            Slicer = 0,
            Timeline = 1,
        }
    }
}
