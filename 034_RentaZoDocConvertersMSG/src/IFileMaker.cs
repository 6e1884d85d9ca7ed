/*
 * Import-side contract: the converter sets the original message, the configuration and the temp
 * skeleton folder, then calls CreateFilesForSubFilter with the tagged tree.
 */
using System.Collections.Generic;
using Aspose.Email.Mapi;
using RentaZo.Common;
using Aspose.Email;
using System.Text;

namespace RentaZo.DocConverters.MSG
{
    internal interface IFileMaker
    {
        MailMessage OriginalMessage { get; set; }
        MSGConfiguration Confiuguration { get; set; }
        StringBuilder MrdStringBuilder { get; }
        string FolderPath { get; set; } 
        List<FileMakingResult> CreateFilesForSubFilter(IEmailDomTree tree);
    }
}
