/*
 * Rebuilds an email from exported sections. Each builder reads the skeleton text at mrdPath and
 * walks the inclusive label range of every email part. For each label it joins the texts of all
 * sections mapped to that label, then either writes the result into a main header of the
 * MailMessage or puts it in place of the label's placeholder in the skeleton. The HTML builder
 * substitutes the text unchanged. The plain-text builder can first put the stored indent back on
 * every line through the part's EmailThreadIndentationHandler. Configuration must be assigned
 * before building, and both builders return the modified message with the new body text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using Aspose.Email.Mapi;
using RentaZo.DocConverterFramework.Sdk;
using Aspose.Email;

namespace RentaZo.DocConverters.MSG
{
    /// <summary>
    /// Shared base for the builders: it holds the file system used to read the skeleton, the
    /// configuration guard, and helpers that look up a label's mapping and write a main-header
    /// value.
    /// </summary>
    abstract class EmailBuilderBase : IEmailBuilder
    {
        /// <summary>
        /// Assigned once in the constructor from DocConverterFileSystem.Default; the builders read
        /// the skeleton file only through this IFileSystem.
        /// </summary>
        protected readonly IFileSystem fileSystem;

        public abstract EmailBuildingResult BuildEmailFromSections(MailMessage originalMailMessage, SubFilterExportResult exportResult,
                                                                   List<FilterLabelMapping> labelMappings,
                                                                   AggregateSkeletonInfo aggregateSkeletonInfo,
                                                                   string mrdPath);

        /// <summary>
        /// Must be set by the caller before BuildEmailFromSections, because both overrides call
        /// CheckConfig first and it throws InvalidOperationException while this is null.
        /// </summary>
        public MSGConfiguration Configuration { get; set; }

        public EmailBuilderBase()
        {
            fileSystem = DocConverterFileSystem.Default;
        }

        protected void CheckConfig()
        {
            if (Configuration == null)
            {
                throw new InvalidOperationException("Configuration is null");
            }
        }

        /// <summary>
        /// Single throws InvalidOperationException when no mapping, or more than one, has this
        /// label id, so each label in a part's range must appear exactly once in transUnitMappings.
        /// </summary>
        protected ContentType getContentType(List<TransEmailUnit> transUnitMappings, int labelId)
        {
            var contentType = transUnitMappings.Single(emailUnit => emailUnit.LabelId == labelId).TargetType;
            return contentType;
        }

        /// <summary>
        /// For From, To, Cc and Bcc only the DisplayName of an address already on the message
        /// changes, so the address itself is kept; for To, Cc and Bcc, HeaderCollectionIndex must
        /// lie within that collection.
        /// </summary>
        protected void setMainHeaderValues(string value, TransEmailUnit emailUnit, MailMessage mailMessage)
        {
            switch (emailUnit.TargetType)
            {
                case ContentType.MainFrom:
                    mailMessage.From.DisplayName = value;
                    break;
                case ContentType.MainTo:
                    mailMessage.To[emailUnit.HeaderCollectionIndex].DisplayName = value;
                    break;
                case ContentType.MainCc:
                    mailMessage.CC[emailUnit.HeaderCollectionIndex].DisplayName = value;
                    break;
                case ContentType.MainBcc:
                    mailMessage.Bcc[emailUnit.HeaderCollectionIndex].DisplayName = value;
                    break;
                case ContentType.MainSubject:
                    // The stored abbreviations are put back in front of the value, e.g.
                    // abbreviations "RE: " and value "Hello" give the subject "RE: Hello".
                    mailMessage.Subject = emailUnit.SubjectAbbreviations + value;
                    break;
                // MainSent, MainSubjectAbbreviation and MainOtherHeader count as main headers in
                // IsMainHeaderValue but throw here, so labels of those types must not reach a
                // builder's header branch.
                case ContentType.MainOtherHeader:
                default:
                    throw new NotImplementedException("This case isn't implemented.");
            }
        }
    }

    class HtmlEmailBuilder : EmailBuilderBase 
    {
        public HtmlEmailBuilder() { }

        public override EmailBuildingResult BuildEmailFromSections(MailMessage originalMailMessage, SubFilterExportResult exportResult, 
            List<FilterLabelMapping> labelMappings, AggregateSkeletonInfo aggregateSkeletonInfo, string mrdPath)
        {
            CheckConfig();

            // The whole skeleton is held in one StringBuilder so every label's placeholder can be
            // replaced in place as the loop goes.
            StringBuilder sbMrd = new StringBuilder(fileSystem.File.ReadAllText(mrdPath));

            // Parts are visited from 0 to EmailPartCount - 1, so ThreadLabels must have at least
            // EmailPartCount entries.
            for (int i = 0; i < exportResult.EmailPartCount; i++)
            {
                EmailPartEnclosingLabels threadLabel = exportResult.ThreadLabels[i];

                // The range is inclusive at both ends, e.g. FirstLabel 5 and LastLabel 8 visit
                // labels 5, 6, 7 and 8.
                for (int labelId = threadLabel.FirstLabel; labelId <= threadLabel.LastLabel; labelId++)
                {
                    // Section texts are later joined in list order with no separator; a label with
                    // no sections yields an empty string, so its placeholder is replaced by
                    // nothing.
                    List<SectionExportResult> sectionsToOneLabel = exportResult.TargetTexts.Where(ser => ser.LabelMapping.MainFilterLabel == labelId).ToList();

                    ContentType contentType = getContentType(aggregateSkeletonInfo.TransUnitMappings, labelId);

                    if (ExtensionMethods.IsMainHeaderValue(contentType))
                    {
                        var sb = new StringBuilder();
                        foreach (SectionExportResult ser in sectionsToOneLabel)
                        {
                            sb.Append(ser.Text);
                        }

                        TransEmailUnit emailUnit = aggregateSkeletonInfo.TransUnitMappings.Single(unit => unit.LabelId == labelId);
                        // Header values change the MailMessage itself and leave the skeleton text
                        // untouched.
                        setMainHeaderValues(sb.ToString(), emailUnit, originalMailMessage);
                    }
                    else
                    {
                        var sb = new StringBuilder();
                        foreach (SectionExportResult ser in sectionsToOneLabel)
                        {
                            sb.Append(ser.Text);
                        }

                        // The placeholder pads the label id to seven digits, e.g. label 42 gives
                        // "mmq-label id=L0000042"; StringBuilder.Replace replaces every
                        // occurrence.
                        sbMrd.Replace(string.Format("mmq-label id=L{0:0000000}", labelId), sb.ToString());
                    }
                }
            }

            // UTF-8 is set for body, preferred text and subject, so the substituted text is not
            // limited to a narrower encoding.
            originalMailMessage.BodyEncoding = Encoding.UTF8;
            originalMailMessage.PreferredTextEncoding = Encoding.UTF8;
            originalMailMessage.SubjectEncoding = Encoding.UTF8;

            // The caller's message object is returned modified; the new body is carried
            // separately, and EmailSaver assigns it to a clone when saving.
            EmailBuildingResult ebr = new EmailBuildingResult { MailMessage = originalMailMessage, NewBody = sbMrd.ToString() };

            return ebr;
        }
    }

    /// <summary>
    /// Walks the labels the same way as the HTML builder, but it can re-indent body and sub-mail
    /// header text line by line before substituting it.
    /// </summary>
    class PlainTextEmailBuilder : EmailBuilderBase
    {
        public PlainTextEmailBuilder() { }

        public override EmailBuildingResult BuildEmailFromSections(MailMessage originalMailMessage, SubFilterExportResult exportResult, 
            List<FilterLabelMapping> labelMappings, AggregateSkeletonInfo aggregateSkeletonInfo, string mrdPath)
        {
            CheckConfig();

            // Assigned only inside the IgnoreIndentationSeparators branch, where it takes the
            // handler of the current part.
            EmailThreadIndentationHandler emailThreadIdentationHandler = null;

            StringBuilder sbMrd = new StringBuilder(fileSystem.File.ReadAllText(mrdPath));

            for (int i = 0; i < exportResult.EmailPartCount; i++)
            {
                EmailPartEnclosingLabels threadLabel = exportResult.ThreadLabels[i];

                for (int labelId = threadLabel.FirstLabel; labelId <= threadLabel.LastLabel; labelId++)
                {
                    List<SectionExportResult> sectionsToOneLabel = exportResult.TargetTexts.Where(ser => ser.LabelMapping.MainFilterLabel == labelId).ToList();

                    ContentType contentType = getContentType(aggregateSkeletonInfo.TransUnitMappings, labelId);

                    // This indent string is what the handler puts in front of each line of this
                    // label's text.
                    string indentVal = aggregateSkeletonInfo.TransUnitMappings.Single(emailUnit => emailUnit.LabelId == labelId).IndentValue;

                    if (ExtensionMethods.IsMainHeaderValue(contentType))
                    {
                        var sb = new StringBuilder();
                        foreach (SectionExportResult ser in sectionsToOneLabel)
                        {
                            sb.Append(ser.Text);
                        }

                        TransEmailUnit emailUnit = aggregateSkeletonInfo.TransUnitMappings.Single(unit => unit.LabelId == labelId);
                        setMainHeaderValues(sb.ToString(), emailUnit, originalMailMessage);
                    }
                    else
                    {
                        var sb = new StringBuilder();

                        foreach (SectionExportResult ser in sectionsToOneLabel)
                        {
                            sb.Append(ser.Text);
                        }

                        // When set, IndentValue is put in front of each line of the text of every
                        // non-main-header label before substitution; otherwise the joined text is
                        // substituted unchanged.
                        if (Configuration.IgnoreIndentationSeparators)
                        {
                            if (Configuration.IgnoreIndentationSeparators)
                            {
                                // IndentationHandlers is indexed by the part number i, so it needs
                                // one entry for each part.
                                emailThreadIdentationHandler = aggregateSkeletonInfo.IndentationHandlers[i];
                            }

                            string prepared = null;

                            // Sub-mail header labels go through PrepareHeaderForExport and all
                            // other labels through PrepareBodyForExport; both split the text into
                            // lines and prefix each line with indentVal.
                            if (ExtensionMethods.IsSubMailHeaderValue(contentType))
                            {
                                prepared = emailThreadIdentationHandler.PrepareHeaderForExport(sb.ToString(), indentVal);
                            }
                            else
                            {
                                prepared = emailThreadIdentationHandler.PrepareBodyForExport(sb.ToString(), indentVal);
                            }

                            sbMrd.Replace(string.Format("mmq-label id=L{0:0000000}", labelId), prepared);
                        }
                        else
                        {
                            sbMrd.Replace(string.Format("mmq-label id=L{0:0000000}", labelId), sb.ToString());
                        }

                    }
                }
            }

            originalMailMessage.BodyEncoding = Encoding.UTF8;
            originalMailMessage.PreferredTextEncoding = Encoding.UTF8;
            originalMailMessage.SubjectEncoding = Encoding.UTF8;

            EmailBuildingResult ebr = new EmailBuildingResult { MailMessage = originalMailMessage, NewBody = sbMrd.ToString() };

            return ebr;
        }
    }
}
