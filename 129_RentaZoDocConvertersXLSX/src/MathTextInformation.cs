/*
 * Carries a piece of math text with its own identifier and a presentation part GUID, exposing the
 * text as a single translatable unit. One constructor draws a fresh random GUID; the other takes
 * the identifier exactly as given.
 */
using RentaZo.DocConverters.OpenXML.Common;
using System;
using System.Collections.Generic;

namespace RentaZo.DocConverters.XLSX
{
    internal class MathTextInformation
    {
        internal readonly string Guid;
        internal readonly string Text;
        internal readonly string PresentationPartGuid;

        internal MathTextInformation(string value, string presPartGuid)
        {
            Guid = System.Guid.NewGuid().ToString();
            Text = value;
            PresentationPartGuid = presPartGuid;
        }

        internal MathTextInformation(string guid, string value, string presPartGuid)
        {
            Guid = guid;
            Text = value;
            PresentationPartGuid = presPartGuid;
        }

        internal IEnumerable<ITransUnitObject> GetImportableContent()
        {
            List<ITransUnitObject> importableContent = new List<ITransUnitObject>
            {
                new TransUnitText(Text)
            };

            return importableContent;
        }
    }
}
