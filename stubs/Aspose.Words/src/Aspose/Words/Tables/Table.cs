// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words.Tables
{
    public class Table : Node
    {
        internal Table(OpenXmlElement element, Document doc) : base(element, doc)
        {
        }

        private W.TableProperties Props => Ox.Get<W.TableProperties>((W.Table)Element);

        public NodeCollection<Row> Rows => new NodeCollection<Row>(Element.Elements<W.TableRow>(), Doc);

        public Row FirstRow => Element.GetFirstChild<W.TableRow>() is W.TableRow row ? new Row(row, Doc) : null;

        /// <summary>The table's alternative-text title (w:tblCaption).</summary>
        public string Title
        {
            get => Props.GetFirstChild<W.TableCaption>()?.Val;
            set => Ox.Set(Props, value == null ? null : new W.TableCaption { Val = value });
        }

        /// <summary>The table's alternative-text description (w:tblDescription).</summary>
        public string Description
        {
            get => Props.GetFirstChild<W.TableDescription>()?.Val;
            set => Ox.Set(Props, value == null ? null : new W.TableDescription { Val = value });
        }

        /// <summary>False gives the table a fixed layout.</summary>
        public bool AllowAutoFit
        {
            set => Ox.Set(Props, value ? null : new W.TableLayout { Type = W.TableLayoutValues.Fixed });
        }
    }
}
