/*
 * Declares the two tree kinds, the content role each node can carry and the contract for tagging a
 * tree. The converter sets Configuration and then calls VisitEmailTree once on the tree built from
 * the loaded message, before that same tree goes to the file maker.
 */
using Aspose.Email.Mapi;
using RentaZo.Common;
using Aspose.Email;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MSG
{
    internal enum DomTreeType
    {
        PlainText,
        Html,
    }

    public enum ContentType
    {
        MainFrom,
        MainSent,
        MainTo,
        MainCc,
        MainBcc,
        MainSubject,
        MainSubjectAbbreviation,
        MainOtherHeader,
        MainBody,
        SubMailFrom,
        SubMailFromFieldName,
        SubMailSent,
        SubMailSentFieldName,
        SubMailTo,
        SubMailToFieldName,
        SubMailCc,
        SubMailCcFieldName,
        SubMailBcc,
        SubMailBccFieldName,
        SubMailSubject,
        SubMailSubjectFieldName,
        SubMailSubjectAbbreviation,
        SubmailOtherHeader,
        SubMailBody,
        UnKnown,
        OtherLeaf,
    }

    internal interface IDomTreeAttributer
    {
        MSGConfiguration Configuration { get; set; }
        void VisitEmailTree(IEmailDomTree tree);
    }
}
