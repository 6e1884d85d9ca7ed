using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.HTML
{
    /// <summary>
    /// The HTML filter's first import step (in no part; written from HTMLConverter's calls): the page, read in the
    /// configuration's input encoding (the converter sets it from the page's charset or the user's choice), is written as
    /// the XML filter's input in UTF-16, as the converter reads it next. The XML filter reads it as HTML (XmlType.html,
    /// the configuration's empty open tags such as &lt;br&gt; and &lt;img&gt; needing no end tag), so the page goes over
    /// unchanged but for PHP code when the configuration imports it (ImportPhp): each &lt;?php ... ?&gt; block (or the
    /// &lt;?php_repl ... php_repl?&gt; block PHPConverter.ReplacePhpTags made of a PHP script element) becomes an
    /// &lt;mmqphp&gt; element holding PHPConverter's split of the code (code parts as tags, strings offered for translation);
    /// HTMLPostprocessor turns it back. What the converter asks of the page is noted: a body tag, PHP code, a RoboHelp
    /// generator. RoboHelp instructions stay in the page as processing instructions (the catalog stays empty).
    /// </summary>
    internal class HTMLPreprocessor
    {
        private static readonly Regex robohelpGenerator = new Regex(@"<meta\s[^>]*name\s*=\s*[""']?generator[^>]*RoboHelp", RegexOptions.IgnoreCase);
        private static readonly Regex phpBlock = new Regex(@"<\?php(?<repl>_repl)?(?<code>.*?)(?(repl) php_repl\?>|\?>)", RegexOptions.Singleline);
        private static readonly Regex bodyTag = new Regex(@"<body[\s>/]", RegexOptions.IgnoreCase);

        private readonly string inputPath;
        private readonly string xmlPath;
        private readonly HTMLFilterConfiguration config;

        internal HTMLPreprocessor(string inputPath, string xmlPath, HTMLFilterConfiguration config)
        {
            this.inputPath = inputPath;
            this.xmlPath = xmlPath;
            this.config = config;
            RoboHelpContentCatalog = new RoboHelpContentCatalog();
        }

        internal RoboHelpContentCatalog RoboHelpContentCatalog { get; private set; }

        internal bool FileGeneratedByRobohelp { get; private set; }

        internal bool BodyTagFound { get; private set; }

        internal bool PhpFound { get; private set; }

        private static readonly Regex phpPart = new Regex(@"<(mmqphpcode|mmqphptext)>(?:<!\[CDATA\[(.*?)\]\]>|(.*?))</\1>", RegexOptions.Singleline);

        // PHPConverter's split as the XML filter takes it: each code part an empty inline tag holding the code in its val
        // attribute (kept out of the text), each text part the element's text (a CDATA part escaped).
        private static string toInlineXml(string split)
        {
            return phpPart.Replace(split, m =>
            {
                bool cdata = m.Groups[2].Success;
                string content = cdata ? m.Groups[2].Value : m.Groups[3].Value;
                if (m.Groups[1].Value == "mmqphpcode")
                {
                    return "<mmqphpcode val=\"" + System.Security.SecurityElement.Escape(content) + "\"/>";
                }
                return "<mmqphptext>" + (cdata ? System.Security.SecurityElement.Escape(content) : content) + "</mmqphptext>";
            });
        }

        internal void ProcessFile()
        {
            var fs = DocConverterFileSystem.Default;
            string page;
            using (Stream input = fs.File.OpenRead(inputPath))
            using (var reader = new StreamReader(input, Encoding.GetEncoding(config.InputEncodingKey), true))
            {
                page = reader.ReadToEnd();
            }
            BodyTagFound = bodyTag.IsMatch(page);
            config.BodyTagFound = BodyTagFound;
            PhpFound = page.Contains("<?php") || page.Contains("<?php_repl");
            FileGeneratedByRobohelp = robohelpGenerator.IsMatch(page);

            if (config.ImportPhp && PhpFound)
            {
                page = phpBlock.Replace(page, m => "<mmqphp" + (m.Groups["repl"].Success ? " repl=\"yes\"" : "") + ">"
                    + toInlineXml(new PHPConverter(m.Groups["code"].Value, config.PhpFunctions, config.ImportFunctionStrings, config.InterpretPhpTextAsHtml).ConvertPhpScript())
                    + "</mmqphp>");
            }

            Directory.CreateDirectory(Path.GetDirectoryName(xmlPath));
            using (Stream output = fs.File.Create(xmlPath))
            using (var writer = new StreamWriter(output, Encoding.Unicode))
            {
                writer.Write(page);
            }
        }
    }
}
