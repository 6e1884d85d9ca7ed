using System.Collections.Generic;
using System.IO;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class MSGConverterTests
    {
        // An Outlook message with a subject and an HTML body of two paragraphs (its head a base tag, which has no closing
        // tag and ends where it stands): the MSG filter picked by the factory makes the
        // subject and each paragraph a row; the export writes a message with the translations, its plain-text body the text
        // of the translated HTML body.
        [Fact]
        public void ImportsMessageAndExportsTranslation() => ProgramStart.InNewProgram(() =>
        {
            string src = H3Filters.Write("mail.msg", "");
            File.Delete(src);
            using (var email = new MsgKit.Email(new MsgKit.Sender("ann@localhost", "Ann"), "Greetings"))
            {
                email.Recipients.AddTo("bob@localhost", "Bob");
                email.BodyText = "Hello world.\r\n\r\nGoodbye.\r\n";
                email.BodyHtml = "<html><head><base href=\"http://localhost/\"></head><body><p>Hello world.</p><p>Goodbye.</p></body></html>";
                email.Save(src);
            }
            // The framework's helpers as the program's start (RentaZoApp) sets them; the MSG filter imports its body through them.
            RentaZo.DocConverterFramework.DocConverterFrameworkSDKInitializer.Initialize();
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
            {
                Assert.Equal("RentaZo.DocConverters.MSG.MSGConverter", task.ImportOptions.ImportConfig.ConverterName);
                Assert.Equal(new[] { "Greetings", "Hello world.", "Goodbye." }, H3Filters.Sources(rows));
                string outPath = Path.Combine(Path.GetDirectoryName(src), "out.msg");
                ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Grüße"), ImportJob.Translated(rows[1], "Hallo Welt."),
                    ImportJob.Translated(rows[2], "Tschüss.") }, outPath, "mail.msg");
                using (var back = new MsgReader.Outlook.Storage.Message(outPath))
                {
                    Assert.Equal("Grüße", back.Subject);
                    Assert.Contains("Hallo Welt.", back.BodyHtml);
                    Assert.Contains("Tschüss.", back.BodyHtml);
                    Assert.Equal("Hallo Welt.\r\n\r\nTschüss.", back.BodyText.TrimEnd(), ignoreLineEndingDifferences: true);
                }
            }
        });

        // A message with only a plain-text body: a row for the subject and each paragraph, the translations exported into
        // the plain-text body.
        [Fact]
        public void ImportsAndExportsPlainTextMessage() => ProgramStart.InNewProgram(() =>
        {
            string src = H3Filters.Write("mail.msg", "");
            File.Delete(src);
            using (var email = new MsgKit.Email(new MsgKit.Sender("ann@localhost", "Ann"), "Greetings"))
            {
                email.Recipients.AddTo("bob@localhost", "Bob");
                email.BodyText = "Hello world.\r\n\r\nGoodbye.";
                email.Save(src);
            }
            RentaZo.DocConverterFramework.DocConverterFrameworkSDKInitializer.Initialize();
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
            {
                Assert.Equal(new[] { "Greetings", "Hello world.", "Goodbye." }, H3Filters.Sources(rows));
                string outPath = Path.Combine(Path.GetDirectoryName(src), "out.msg");
                ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Grüße"), ImportJob.Translated(rows[1], "Hallo Welt."),
                    ImportJob.Translated(rows[2], "Tschüss.") }, outPath, "mail.msg");
                using (var back = new MsgReader.Outlook.Storage.Message(outPath))
                    Assert.Equal("Hallo Welt.\r\n\r\nTschüss.", back.BodyText.TrimEnd(), ignoreLineEndingDifferences: true);
            }
        });

        // Settings saved without the nested HTML and plain-text settings load with those settings at their defaults, and
        // the inline tag definitions that come from the HTML settings can be read.
        [Fact]
        public void ConfigurationWithoutNestedSettingsLoadsDefaults()
        {
            var saved = new MemoryStream();
            new RentaZo.DocConverters.MSG.MSGConfiguration().SaveDataContent(saved);
            var xml = System.Xml.Linq.XDocument.Parse(new StreamReader(new MemoryStream(saved.ToArray())).ReadToEnd());
            foreach (var element in xml.Descendants())
            {
                element.SetAttributeValue("htmlConfiguration", null);
                element.SetAttributeValue("plainTextConfiguration", null);
            }
            var loaded = new RentaZo.DocConverters.MSG.MSGConfiguration();
            loaded.LoadDataContent(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml.ToString())));
            Assert.NotNull(loaded.TagList);
            Assert.NotEmpty(loaded.GetInlineTagsInfo());
            Assert.NotNull(loaded.PlainTextConfiguration);
        }

        // A plain-text reply quoting a header whose line holds two fields, the one scanned later standing first: the line
        // is cut at the fields in the order they stand in it, and the message imports with its subject and own text.
        [Fact]
        public void ImportsReplyQuotingTwoHeaderFieldsOnOneLine() => ProgramStart.InNewProgram(() =>
        {
            string src = H3Filters.Write("mail.msg", "");
            File.Delete(src);
            using (var email = new MsgKit.Email(new MsgKit.Sender("ann@localhost", "Ann"), "Greetings"))
            {
                email.Recipients.AddTo("bob@localhost", "Bob");
                email.BodyText = "Hello world.\r\n\r\nSent: Monday From: Bob Smith\r\nTo: Ann\r\nSubject: Plans\r\n\r\nSee you.";
                email.Save(src);
            }
            RentaZo.DocConverterFramework.DocConverterFrameworkSDKInitializer.Initialize();
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
                Assert.Equal(new[] { "Greetings", "Hello world." }, H3Filters.Sources(rows));
        });
    }
}
