// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
using System;
using System.Globalization;
using CP = DocumentFormat.OpenXml.CustomProperties;
using VT = DocumentFormat.OpenXml.VariantTypes;

namespace Aspose.Words.Properties
{
    public class DocumentProperty
    {
        private readonly CP.CustomDocumentProperty element;

        internal DocumentProperty(CP.CustomDocumentProperty element)
        {
            this.element = element;
        }

        /// <summary>The value: a bool for a yes/no property, otherwise the text.</summary>
        public object Value
        {
            get
            {
                string text = element.FirstChild?.InnerText ?? string.Empty;
                return element.FirstChild is VT.VTBool ? text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase) : (object)text;
            }
        }

        public bool ToBool() => Convert.ToBoolean(Value, CultureInfo.InvariantCulture);
    }
}
