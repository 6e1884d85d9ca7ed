// Stand-in for Aspose.Diagram (not used: its package needs a paid licence key): only the members the program's files call.
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

namespace Aspose.Diagram
{
    /// <summary>
    /// A row of a Character section. Unset cells hold double.MinValue, int.MinValue, "" or Undef and
    /// are not written. Font cells hold an index into the document's font names.
    /// </summary>
    public class Char
    {
        public Char()
        {
        }

        internal Char(XElement row, List<string> fonts)
        {
            IX = (int?)row.Attribute("IX") ?? 0;
            Del = Vsdx.Flag((string)row.Attribute("Del"));
            foreach (var cell in row.Elements(Vsdx.V + "Cell"))
            {
                string v = (string)cell.Attribute("V");
                switch ((string)cell.Attribute("N"))
                {
                    case "Font": Font.Value = FontId(v, fonts); break;
                    case "AsianFont": AsianFont.Value = FontId(v, fonts); break;
                    case "ComplexScriptFont": ComplexScriptFont.Value = FontId(v, fonts); break;
                    case "Color": Color.Value = v ?? ""; break;
                    case "Perpendicular": Perpendicular.Value = v ?? ""; break;
                    case "Locale": Locale.Value = v ?? ""; break;
                    case "Size": Size.Value = Number(v); break;
                    case "FontScale": FontScale.Value = Number(v); break;
                    case "Letterspace": Letterspace.Value = Number(v); break;
                    case "ColorTrans": ColorTrans.Value = Number(v); break;
                    case "ComplexScriptSize": ComplexScriptSize.Value = Number(v); break;
                    case "Style": Style.Value = (StyleValue)Integer(v); break;
                    case "Pos": Pos.Value = (PosValue)Integer(v); break;
                    case "Case": Case.Value = (CaseValue)Integer(v); break;
                    case "LocalizeFont": LocalizeFont.Value = (LocalizeFontValue)Integer(v); break;
                    case "DblUnderline": DblUnderline.Value = Vsdx.Flag(v); break;
                    case "Overline": Overline.Value = Vsdx.Flag(v); break;
                    case "Strikethru": Strikethru.Value = Vsdx.Flag(v); break;
                    case "Highlight": Highlight.Value = Vsdx.Flag(v); break;
                    case "DoubleStrikethrough": DoubleStrikethrough.Value = Vsdx.Flag(v); break;
                    case "RTLText": RTLText.Value = Vsdx.Flag(v); break;
                    case "UseVertical": UseVertical.Value = Vsdx.Flag(v); break;
                    case "LangID": LangID.Value = Language(v); break;
                }
            }
        }

        public int IX { get; set; }

        public BOOL Del { get; set; } = BOOL.Undef;

        public CellValue<int> Font { get; } = new CellValue<int>(int.MinValue);
        public CellValue<int> AsianFont { get; } = new CellValue<int>(int.MinValue);
        public CellValue<int> ComplexScriptFont { get; } = new CellValue<int>(int.MinValue);
        public CellValue<string> Color { get; } = new CellValue<string>("");
        public CellValue<string> Perpendicular { get; } = new CellValue<string>("");
        public CellValue<string> Locale { get; } = new CellValue<string>("");
        public CellValue<double> Size { get; } = new CellValue<double>(double.MinValue);
        public CellValue<double> FontScale { get; } = new CellValue<double>(double.MinValue);
        public CellValue<double> Letterspace { get; } = new CellValue<double>(double.MinValue);
        public CellValue<double> ColorTrans { get; } = new CellValue<double>(double.MinValue);
        public CellValue<double> ComplexScriptSize { get; } = new CellValue<double>(double.MinValue);
        public CellValue<StyleValue> Style { get; } = new CellValue<StyleValue>(StyleValue.Undef);
        public CellValue<PosValue> Pos { get; } = new CellValue<PosValue>(PosValue.Undef);
        public CellValue<CaseValue> Case { get; } = new CellValue<CaseValue>(CaseValue.Undef);
        public CellValue<LocalizeFontValue> LocalizeFont { get; } = new CellValue<LocalizeFontValue>(LocalizeFontValue.Undef);
        public CellValue<BOOL> DblUnderline { get; } = new CellValue<BOOL>(BOOL.Undef);
        public CellValue<BOOL> Overline { get; } = new CellValue<BOOL>(BOOL.Undef);
        public CellValue<BOOL> Strikethru { get; } = new CellValue<BOOL>(BOOL.Undef);
        public CellValue<BOOL> Highlight { get; } = new CellValue<BOOL>(BOOL.Undef);
        public CellValue<BOOL> DoubleStrikethrough { get; } = new CellValue<BOOL>(BOOL.Undef);
        public CellValue<BOOL> RTLText { get; } = new CellValue<BOOL>(BOOL.Undef);
        public CellValue<BOOL> UseVertical { get; } = new CellValue<BOOL>(BOOL.Undef);
        public CellValue<int> LangID { get; } = new CellValue<int>(int.MinValue);

        internal XElement ToRow(List<string> fonts)
        {
            var row = new XElement(Vsdx.V + "Row", new XAttribute("IX", IX));
            if (Del != BOOL.Undef)
                row.Add(new XAttribute("Del", Del == BOOL.True ? "1" : "0"));
            Add(row, "Font", FontName(Font.Value, fonts));
            Add(row, "Color", Color.Value);
            Add(row, "Style", Integer((int)Style.Value));
            Add(row, "Case", Integer((int)Case.Value));
            Add(row, "Pos", Integer((int)Pos.Value));
            Add(row, "FontScale", Number(FontScale.Value));
            Add(row, "Size", Number(Size.Value));
            Add(row, "DblUnderline", Vsdx.Flag(DblUnderline.Value));
            Add(row, "Overline", Vsdx.Flag(Overline.Value));
            Add(row, "Strikethru", Vsdx.Flag(Strikethru.Value));
            Add(row, "Highlight", Vsdx.Flag(Highlight.Value));
            Add(row, "DoubleStrikethrough", Vsdx.Flag(DoubleStrikethrough.Value));
            Add(row, "RTLText", Vsdx.Flag(RTLText.Value));
            Add(row, "UseVertical", Vsdx.Flag(UseVertical.Value));
            Add(row, "Letterspace", Number(Letterspace.Value));
            Add(row, "ColorTrans", Number(ColorTrans.Value));
            Add(row, "AsianFont", FontName(AsianFont.Value, fonts));
            Add(row, "ComplexScriptFont", FontName(ComplexScriptFont.Value, fonts));
            Add(row, "LocalizeFont", Integer((int)LocalizeFont.Value));
            Add(row, "ComplexScriptSize", Number(ComplexScriptSize.Value));
            Add(row, "LangID", LangID.Value == int.MinValue ? null : LanguageName(LangID.Value));
            Add(row, "Perpendicular", Perpendicular.Value);
            Add(row, "Locale", Locale.Value);
            return row;
        }

        private static void Add(XElement row, string name, string value)
        {
            if (string.IsNullOrEmpty(value))
                return;
            var cell = new XElement(Vsdx.V + "Cell", new XAttribute("N", name), new XAttribute("V", value));
            if (value == "Themed")
                cell.Add(new XAttribute("F", "THEMEVAL()"));
            row.Add(cell);
        }

        private static double Number(string v) => double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : double.MinValue;

        private static string Number(double d) => d == double.MinValue ? null : d.ToString("R", CultureInfo.InvariantCulture);

        private static int Integer(string v) => int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i
            : double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? (int)d : int.MinValue;

        private static string Integer(int i) => i == int.MinValue ? null : i.ToString(CultureInfo.InvariantCulture);

        /// <summary>A font cell holds a font name (or a number); names get their index in the list.</summary>
        private static int FontId(string v, List<string> fonts)
        {
            if (string.IsNullOrEmpty(v))
                return int.MinValue;
            if (int.TryParse(v, out int id))
                return id;
            if (!fonts.Contains(v))
                fonts.Add(v);
            return fonts.IndexOf(v);
        }

        private static string FontName(int id, List<string> fonts) => id == int.MinValue ? null : id >= 0 && id < fonts.Count ? fonts[id] : Integer(id);

        /// <summary>LangID holds a culture name (en-US) or a Windows language id (1033).</summary>
        private static int Language(string v)
        {
            if (int.TryParse(v, out int id))
                return id;
            try
            {
                return string.IsNullOrEmpty(v) ? int.MinValue : CultureInfo.GetCultureInfo(v).LCID;
            }
            catch (CultureNotFoundException)
            {
                return int.MinValue;
            }
        }

        private static string LanguageName(int id)
        {
            try
            {
                string name = CultureInfo.GetCultureInfo(id).Name;
                return string.IsNullOrEmpty(name) ? Integer(id) : name;
            }
            catch (CultureNotFoundException)
            {
                return Integer(id);
            }
        }
    }
}
