/*
 * Saves a built email as a Unicode Outlook MSG file. The original MAPI message's body type decides
 * whether the new body becomes the plain-text Body or the HtmlBody of a clone of the built
 * MailMessage, and RTF bodies are saved the HTML way. Original dates and the signature are
 * preserved, and File.Create creates or overwrites the target file.
 */
using System.IO;
using System.IO.Abstractions;
using Aspose.Email;
using Aspose.Email.Mapi;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MSG
{
    static class EmailSaver
    {
        internal static void SaveMessage(MapiMessage originalMapiMessage, EmailBuildingResult emailBuildResult, string targetPath)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;

            switch (originalMapiMessage.BodyType)
            {
                case BodyContentType.PlainText:
                    SavePlainTextMessage(emailBuildResult, targetPath, fileSystem);
                    break;
                case BodyContentType.Html:
                case BodyContentType.Rtf:
                    SaveHtmlMessage(emailBuildResult, targetPath, fileSystem);
                    break;
                default:
                    // Any other body type throws before a target file is created.
                    throw new System.NotImplementedException("Unknown tree type!");
            }
        }

        static void SavePlainTextMessage(EmailBuildingResult emailBuildResult, string targetPath, IFileSystem fileSystem)
        {
            // The new body goes on a clone, so the MailMessage held in the build result keeps its
            // state.
            MailMessage ms = emailBuildResult.MailMessage.Clone();
            ms.Body = emailBuildResult.NewBody;
            // The message is marked as non-HTML so the new body is saved as plain text.
            ms.IsBodyHtml = false;

            MsgSaveOptions saveOptions = new MsgSaveOptions(MailMessageSaveType.OutlookMessageFormatUnicode);
            saveOptions.PreserveOriginalDates = true;
            saveOptions.PreserveSignature = true;

            using (Stream stream = fileSystem.File.Create(targetPath))
            {
                ms.Save(stream, saveOptions);
            }
        }

        static void SaveHtmlMessage(EmailBuildingResult emailBuildResult, string targetPath, IFileSystem fileSystem)
        {
            MailMessage ms = emailBuildResult.MailMessage.Clone();
            ms.HtmlBody = emailBuildResult.NewBody;
            MsgSaveOptions saveOptions = new MsgSaveOptions(MailMessageSaveType.OutlookMessageFormatUnicode);
            saveOptions.PreserveOriginalDates = true;
            saveOptions.PreserveSignature = true;

            using (Stream stream = fileSystem.File.Create(targetPath))
            {
                ms.Save(stream, saveOptions);
            }
        }
    }
}
