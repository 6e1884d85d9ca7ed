using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.HTML
{
    /// <summary>
    /// The HTML filter's last export step (in no part; written from HTMLConverter's calls): the page the XML filter wrote
    /// (in the configuration's output encoding) is saved to the target, the RoboHelp contents the import put aside (the
    /// catalog's &lt;mq:rh-udv id="n" /&gt; marks, as RoboHelpContentCatalog.AddContent writes them) put back, and the
    /// PHP blocks HTMLPreprocessor split (&lt;mmqphp&gt;) joined back into PHP code.
    /// </summary>
    internal class HTMLPostprocessor
    {
        private static readonly Regex phpBlock = new Regex(@"<mmqphp( repl=""yes"")?>(.*?)</mmqphp>", RegexOptions.Singleline);
        private static readonly Regex phpPart = new Regex(@"<mmqphpcode val=""([^""]*)""\s*/>|<mmqphptext>(.*?)</mmqphptext>", RegexOptions.Singleline);

        private readonly MemoryStream page;
        private readonly string targetPath;
        private readonly HTMLFilterConfiguration config;

        internal HTMLPostprocessor(MemoryStream page, string targetPath, HTMLFilterConfiguration config, DocumentExportInfo docExportInfo)
        {
            this.page = page;
            this.targetPath = targetPath;
            this.config = config;
        }

        internal void ProcessFile(RoboHelpContentCatalog catalog)
        {
            var fs = DocConverterFileSystem.Default;
            Encoding encoding = Encoding.GetEncoding(config.RealOutputEncodingKey);
            byte[] bytes = page.ToArray();
            byte[] preamble = encoding.GetPreamble();
            int start = preamble.Length > 0 && bytes.Length >= preamble.Length && bytes.Take(preamble.Length).SequenceEqual(preamble) ? preamble.Length : 0;
            string text = encoding.GetString(bytes, start, bytes.Length - start);
            if (text.Contains("<mmqphp"))
            {
                text = phpBlock.Replace(text, m => (m.Groups[1].Success ? "<script language=\"php\">" : "<?php")
                    + phpPart.Replace(m.Groups[2].Value, p => p.Groups[1].Success || !config.InterpretPhpTextAsHtml
                        ? WebUtility.HtmlDecode(p.Groups[1].Success ? p.Groups[1].Value : p.Groups[2].Value) : p.Groups[2].Value)
                    + (m.Groups[1].Success ? "</script>" : "?>"));
            }
            else if (catalog == null || catalog.Count == 0)
            {
                using (Stream output = fs.File.Create(targetPath))
                {
                    page.WriteTo(output);
                }
                return;
            }
            if (catalog != null && catalog.Count > 0)
                text = Regex.Replace(text, @"<mq:rh-udv\s[^>]*\bid=""(\d+)""[^>]*/>", m => catalog.GetContent(int.Parse(m.Groups[1].Value)));
            using (Stream output = fs.File.Create(targetPath))
            {
                output.Write(bytes, 0, start);
                byte[] written = encoding.GetBytes(text);
                output.Write(written, 0, written.Length);
            }
        }
    }
}
