// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Aspose.Words.Saving;
using A = DocumentFormat.OpenXml.Drawing;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    /// <summary>
    /// Writes a document as plain HTML: paragraphs, tables, bold, italic, underline, superscript,
    /// subscript, line breaks and pictures (through the image saving callback). Deleted text and
    /// text boxes are left out; headers and footers are written as the options ask.
    /// </summary>
    internal class HtmlWriter
    {
        private readonly StringBuilder html = new StringBuilder();
        private readonly HtmlSaveOptions options;
        private int images;

        private HtmlWriter(HtmlSaveOptions options)
        {
            this.options = options ?? new HtmlSaveOptions(SaveFormat.Html);
        }

        internal static byte[] Write(Document doc, HtmlSaveOptions options)
        {
            var writer = new HtmlWriter(options);
            var main = doc.Main;
            var sections = main.Document.Body.Descendants<W.SectionProperties>().ToList();
            bool headersFooters = writer.options.ExportHeadersFootersMode == ExportHeadersFootersMode.FirstSectionHeaderLastSectionFooter;
            writer.html.Append("<!DOCTYPE html>\r\n<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" /></head><body>\r\n");
            if (headersFooters && sections.FirstOrDefault()?.Elements<W.HeaderReference>().FirstOrDefault(r => r.Type == null || r.Type.Value == W.HeaderFooterValues.Default) is W.HeaderReference header)
                writer.Blocks(main.GetPartById(header.Id), main.GetPartById(header.Id).RootElement);
            writer.Blocks(main, main.Document.Body);
            if (headersFooters && sections.LastOrDefault()?.Elements<W.FooterReference>().FirstOrDefault(r => r.Type == null || r.Type.Value == W.HeaderFooterValues.Default) is W.FooterReference footer)
                writer.Blocks(main.GetPartById(footer.Id), main.GetPartById(footer.Id).RootElement);
            writer.html.Append("</body></html>\r\n");
            var encoding = new UTF8Encoding(true);
            return encoding.GetPreamble().Concat(encoding.GetBytes(writer.html.ToString())).ToArray();
        }

        private void Blocks(OpenXmlPart part, OpenXmlElement container)
        {
            foreach (var element in container.ChildElements)
            {
                if (element is W.Paragraph paragraph)
                {
                    html.Append("<p>");
                    foreach (var run in paragraph.Descendants<W.Run>().Where(r => r.Ancestors<W.Paragraph>().First() == paragraph && !r.Ancestors<W.DeletedRun>().Any() && !r.Ancestors<W.MoveFromRun>().Any()))
                        Run(part, run);
                    html.Append("</p>\r\n");
                }
                else if (element is W.Table table)
                {
                    html.Append("<table border=\"1\" cellspacing=\"0\">\r\n");
                    foreach (var row in table.Elements<W.TableRow>())
                    {
                        html.Append("<tr>");
                        foreach (var cell in row.Elements<W.TableCell>())
                        {
                            html.Append("<td colspan=\"" + (cell.TableCellProperties?.GridSpan?.Val ?? 1) + "\">");
                            Blocks(part, cell);
                            html.Append("</td>");
                        }
                        html.Append("</tr>\r\n");
                    }
                    html.Append("</table>\r\n");
                }
                else if (!(element is W.SectionProperties))
                    Blocks(part, element);
            }
        }

        private void Run(OpenXmlPart part, W.Run run)
        {
            var font = new Font(run.RunProperties ?? new W.RunProperties(), null);
            string[] tags = new[] { font.Bold ? "b" : null, font.Italic ? "i" : null, font.Underline != Underline.None ? "u" : null, font.Superscript ? "sup" : font.Subscript ? "sub" : null }.Where(t => t != null).ToArray();
            foreach (var tag in tags)
                html.Append('<').Append(tag).Append('>');
            foreach (var child in run.ChildElements)
            {
                if (child is W.Text text)
                    html.Append(WebUtility.HtmlEncode(text.Text));
                else if (child is W.TabChar)
                    html.Append("&#9;");
                else if (child is W.Break || child is W.CarriageReturn)
                    html.Append("<br />");
                else if (child is W.Ruby ruby)
                    html.Append(WebUtility.HtmlEncode(Ox.Text(ruby.GetFirstChild<W.RubyBase>() ?? (OpenXmlElement)ruby)));
                foreach (var blip in child.Descendants<A.Blip>().Where(b => b.Embed != null))
                    if (part.GetPartById(blip.Embed) is ImagePart image)
                        Image(image);
            }
            foreach (var tag in tags.Reverse())
                html.Append("</").Append(tag).Append('>');
        }

        private void Image(ImagePart image)
        {
            var args = new ImageSavingArgs(string.Format("image.{0:000}{1}", ++images, Path.GetExtension(image.Uri.OriginalString)));
            options.ImageSavingCallback?.ImageSaving(args);
            if (args.ImageStream == null)
                return;
            using (var source = image.GetStream())
                source.CopyTo(args.ImageStream);
            if (!args.KeepImageStreamOpen)
                args.ImageStream.Dispose();
            string src = string.IsNullOrEmpty(options.ImagesFolderAlias) ? args.ImageFileName : options.ImagesFolderAlias + "/" + args.ImageFileName;
            html.Append("<img src=\"").Append(WebUtility.HtmlEncode(src)).Append("\" />");
        }
    }
}
