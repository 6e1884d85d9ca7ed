using System.Collections.Generic;
using System.IO;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class MSGConverterTests
    {
        // An Outlook message with a subject and an HTML body of two paragraphs: the MSG filter picked by the factory makes the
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
                email.BodyHtml = "<html><body><p>Hello world.</p><p>Goodbye.</p></body></html>";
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
    }
}
