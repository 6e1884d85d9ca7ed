// Written from its callers (no part holds it): the first step of the MIF import. It splits a MIF file into the statements
// that hold text (the paragraph and table catalogs, variable and cross-reference formats, frames, tables, pages and text
// flows), written as XML for the next steps (a statement with values is <Name val="values"/>, one with statements
// inside is <Name>...</Name>), and the skeleton (MED) of the other statements, each one's MIF text kept as it is.
// MIFCreator joins both back in the slots its export reads: body and skeleton parts alternate at PgfCatalog,
// ElementDefCatalog, TblCatalog, KumihanCatalog, VariableFormats, MarkerTypeCatalog, XRefFormats, Document and Tbls.
using System.Collections.Generic;
using System.IO;
using System.Text;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MIF
{
    internal class MEDCreator
    {
        // The slot of each statement: even slots are the body's (O0..O5), odd ones the skeleton's (M0..M4).
        static readonly Dictionary<string, int> Slots = new Dictionary<string, int>
        {
            { "MIFFile", 0 },
            { "Units", 1 }, { "CharUnits", 1 }, { "ColorCatalog", 1 }, { "ConditionCatalog", 1 }, { "BoolCondCatalog", 1 },
            { "DefAttrValuesCatalog", 1 }, { "AttrCondExprCatalog", 1 }, { "CombinedFontCatalog", 1 },
            { "PgfCatalog", 2 },
            { "ElementDefCatalog", 3 }, { "FmtChangeListCatalog", 3 }, { "FontCatalog", 3 }, { "RulingCatalog", 3 },
            { "TblCatalog", 4 },
            { "KumihanCatalog", 5 }, { "Views", 5 },
            { "VariableFormats", 6 },
            { "MarkerTypeCatalog", 7 },
            { "XRefFormats", 8 }, { "AFrames", 8 },
            { "Document", 9 }, { "BookComponent", 9 }, { "InitialAutoNums", 9 }, { "Dictionary", 9 },
            { "Tbls", 10 }, { "Page", 10 }, { "TextFlow", 10 },
        };

        // The statement each slot starts with, which MIFCreator reads up to.
        static readonly string[] Markers = { null, null, "PgfCatalog", "ElementDefCatalog", "TblCatalog", "KumihanCatalog",
            "VariableFormats", "MarkerTypeCatalog", "XRefFormats", "Document", "Tbls" };

        public MEDCreator(string origFileName, StreamWriter body, out StringBuilder medOut)
        {
            string text;
            using (var reader = new StreamReader(DocConverterFileSystem.Default.File.OpenRead(origFileName), Encoding.UTF8, true))
                text = reader.ReadToEnd();
            List<MifStatement> statements = MifStatement.ParseAll(text);
            if (statements.Count == 0 || statements[0].Name != "MIFFile"
                || !statements.Exists(s => s.Name == "Page") || !statements.Exists(s => s.Name == "TextFlow"))
                throw new CorruptedMifException();

            var slots = new List<MifStatement>[Markers.Length];
            for (int i = 0; i < slots.Length; i++)
                slots[i] = new List<MifStatement>();
            int slot = 1;
            foreach (MifStatement statement in statements)
            {
                int known;
                if (Slots.TryGetValue(statement.Name, out known))
                    slot = known;
                else if (slot == 0)
                    slot = 1;
                slots[slot].Add(statement);
            }
            for (int i = 2; i < slots.Length; i++)
            {
                MifStatement marker = slots[i].Find(s => s.Name == Markers[i]);
                if (marker != null)
                    slots[i].Remove(marker);
                else
                    marker = new MifStatement { Name = Markers[i], Raw = " >" };
                slots[i].Insert(0, marker);
            }
            // The pages, then the text flows, close the body, as the Paginator reads them.
            List<MifStatement> last = slots[10];
            slots[10] = new List<MifStatement> { last[0] };
            slots[10].AddRange(last.FindAll(s => s != last[0] && s.Name != "Page" && s.Name != "TextFlow"));
            slots[10].AddRange(last.FindAll(s => s.Name == "Page"));
            slots[10].AddRange(last.FindAll(s => s.Name == "TextFlow"));

            body.Write("<ConvertedMif>");
            medOut = new StringBuilder("<MED>");
            for (int i = 0; i < slots.Length; i++)
            {
                foreach (MifStatement statement in slots[i])
                {
                    if (i % 2 == 0)
                        WriteXml(statement, body);
                    else
                        medOut.Append("<" + statement.Name + ">" + Escape(statement.Raw, false) + "</" + statement.Name + ">");
                }
            }
            body.Write("</ConvertedMif>");
            medOut.Append("</MED>");
        }

        static void WriteXml(MifStatement statement, StreamWriter body)
        {
            body.Write("<" + statement.Name);
            if (statement.Args.Length > 0)
                body.Write(" val=\"" + Escape(statement.Args, true) + "\"");
            if (statement.Children.Count == 0)
            {
                body.Write("/>");
                return;
            }
            body.Write(">");
            foreach (MifStatement child in statement.Children)
                WriteXml(child, body);
            body.Write("</" + statement.Name + ">");
        }

        static string Escape(string value, bool attribute)
        {
            var sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '&': sb.Append("&amp;"); break;
                    case '<': sb.Append("&lt;"); break;
                    case '>': sb.Append("&gt;"); break;
                    case '"': sb.Append(attribute ? "&quot;" : "\""); break;
                    case '\t': sb.Append(attribute ? "&#9;" : "\t"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }
    }
}
