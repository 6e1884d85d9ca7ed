/*
 * Holds the shared state and import rules for file makers that split a parsed email into
 * translatable pieces. A caller sets OriginalMessage, FolderPath and Confiuguration, then calls
 * the public CreateFilesForSubFilter, which checks that state and dispatches on the tree's runtime
 * type to an overload a subclass overrides. Subclasses fill EmailUnits and MrdStringBuilder while
 * walking the tree. They ask the importable checks which parts to keep; those checks read only the
 * configuration, a content type and a sub-mail number, where 0 is the main mail.
 */
using Aspose.Email;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Text;

namespace RentaZo.DocConverters.MSG
{
  internal abstract class FileMakerBase : IFileMaker
  {
    public MailMessage OriginalMessage { get; set; } = null;

    public MSGConfiguration Confiuguration { get; set; } = null;

    public string FolderPath { get; set; } = null;

    /// <summary>
    /// Collects the MRD text a subclass builds while walking the tree; only subclasses can replace
    /// the builder.
    /// </summary>
    public StringBuilder MrdStringBuilder { get; protected set; } = new StringBuilder();

    /// <summary>
    /// File operations go through this IFileSystem abstraction, set from
    /// DocConverterFileSystem.Default in the constructor, rather than through System.IO directly.
    /// </summary>
    protected readonly IFileSystem fileSystem;
    /// <summary>
    /// Units gathered for the current message; it starts empty and subclasses append to it as they
    /// walk the tree.
    /// </summary>
    protected List<TransEmailUnit> EmailUnits;

    /// <summary>
    /// Initializes a new instance of the <see cref="FileMakerBase" /> class.
    /// </summary>
    public FileMakerBase()
    {
      this.fileSystem = DocConverterFileSystem.Default;
      this.EmailUnits = new List<TransEmailUnit>();
    }

    /// <summary>
    /// Checks the required state in this order: message, folder path (null, then empty),
    /// configuration. Only then does it dispatch by runtime type; a tree that is neither HTML nor
    /// plain text throws NotImplementedException.
    /// </summary>
    public List<FileMakingResult> CreateFilesForSubFilter(IEmailDomTree tree)
    {
      if (this.OriginalMessage == null)
      {
        throw new InvalidOperationException("The Original Message is null!");
      }
      if (this.FolderPath == null)
      {
        throw new InvalidOperationException("The Folder Path is null!");
      }
      if (this.FolderPath == string.Empty)
      {
        throw new InvalidOperationException("The Folder Path is not specified!");
      }
      if (this.Confiuguration == null)
      {
        throw new InvalidOperationException("The Configuration is null!");
      }
      if (tree is HtmlDomTree)
      {
        return this.CreateFilesForSubFilter(tree as HtmlDomTree);
      }
      else if (tree is PlainTextDomTree)
      {
        return this.CreateFilesForSubFilter(tree as PlainTextDomTree);
      }
      else
      {
        throw new NotImplementedException("Unknown tree type!");
      }
    }

    /// <summary>
    /// The base overloads throw, so a subclass must override the overload for each tree type it
    /// handles.
    /// </summary>
    protected virtual List<FileMakingResult> CreateFilesForSubFilter(HtmlDomTree htmlTree)
    {
      throw new NotImplementedException();
    }

    protected virtual List<FileMakingResult> CreateFilesForSubFilter(PlainTextDomTree planTextTree)
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Determines whether [is email thread importable] [the specified mail sequential number].
    /// </summary>
    /// <param name="subMailNumber">The mail sequential number.</param>
    /// <returns>
    ///   <c>true</c> if [is email thread importable] [the specified mail sequential number]; otherwise, <c>false</c>.
    /// </returns>
    /// <exception cref="System.InvalidOperationException">The Configuration is null!</exception>
    protected bool IsEmailThreadImportable(int subMailNumber)
    {
      // Decides whether a whole sub-mail is kept. Without thread splitting every mail is kept.
      // Otherwise All keeps everything, and Latest keeps only sub-mail 0. Any other variation
      // keeps the first ImportEmailCount mails, e.g. a count of 2 keeps 0 and 1 and drops 2.
      if (this.Confiuguration == null)
      {
        throw new InvalidOperationException("The Configuration is null!");
      }

      var configuration = this.Confiuguration;

      if (!configuration.SplitEmailThread)
      {
        return true;
      }

      switch (configuration.ImportVariationType)
      {
        case MSGConfiguration.EmailImportVariationType.All:
          return true;
        // The two when guards cover every Latest value, so only other variation types reach the
        // count check below.
        case MSGConfiguration.EmailImportVariationType.Latest when subMailNumber == 0: 
          return true;
        case MSGConfiguration.EmailImportVariationType.Latest when subMailNumber != 0:
          return false;
      }

      if (subMailNumber < configuration.ImportEmailCount)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Determines whether [is email part importable] [the specified type].
    /// </summary>
    /// <param name="type">The type.</param>
    /// <param name="subMailNumber">The mail sequential number.</param>
    /// <returns>
    ///   <c>true</c> if [is email part importable] [the specified type]; otherwise, <c>false</c>.
    /// </returns>
    /// <exception cref="System.InvalidOperationException">The Configuration is null!</exception>
    protected bool IsEmailPartImportable(ContentType type, int subMailNumber) 
    {
      if (this.Confiuguration == null)
      {
        throw new InvalidOperationException("The Configuration is null!");
      }

      // The content-type rule runs first, so a part whose type is switched off is dropped even
      // when splitting is off or the variation is All. The thread rules that follow match
      // IsEmailThreadImportable.
      if (!this.IsContentTypeImportable(type))
      {
        return false;
      }

      var configuration = this.Confiuguration;

      if (!configuration.SplitEmailThread)
      {
        return true;
      }

      switch (configuration.ImportVariationType)
      {
        case MSGConfiguration.EmailImportVariationType.All:
          return true;
        case MSGConfiguration.EmailImportVariationType.Latest when subMailNumber == 0:
          return true;
        case MSGConfiguration.EmailImportVariationType.Latest when subMailNumber != 0:
          return false;
      }

      if (subMailNumber < configuration.ImportEmailCount)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Determines whether [is content type importable] [the specified type].
    /// </summary>
    /// <param name="type">The type.</param>
    /// <returns>
    ///   <c>true</c> if [is content type importable] [the specified type]; otherwise, <c>false</c>.
    /// </returns>
    /// <exception cref="System.InvalidOperationException">The configuration is null!</exception>
    /// <exception cref="System.NotImplementedException">This case is not implemented!</exception>
    protected bool IsContentTypeImportable(ContentType type)
    {
      if (this.Confiuguration == null)
      {
        throw new InvalidOperationException("The configuration is null!");
      }

      // Maps each content type to the configuration flag that governs it. Any enum value not
      // listed throws NotImplementedException, so a new ContentType member needs a case here.
      switch (type)
      {
        case ContentType.MainFrom:
        case ContentType.MainTo:
        case ContentType.MainCc:
        case ContentType.MainBcc:
        case ContentType.SubMailFrom:
        case ContentType.SubMailTo:
        case ContentType.SubMailCc:
        case ContentType.SubMailBcc:
          return this.Confiuguration.ImportAddressFields;
        case ContentType.MainSent:
        case ContentType.SubMailSent:
          return this.Confiuguration.ImportDateField;
        case ContentType.MainSubject:
        case ContentType.SubMailSubject:
          return this.Confiuguration.ImportSubject;
        case ContentType.MainSubjectAbbreviation:
        case ContentType.SubMailSubjectAbbreviation:
          // Prefixes become separate parts only when subjects are imported and abbreviations are
          // not locked.
          return this.Confiuguration.ImportSubject && this.Confiuguration.LockSubjectAbbreviations == false;
        case ContentType.MainOtherHeader:
        case ContentType.MainBody:
        case ContentType.SubmailOtherHeader:
        case ContentType.SubMailBody:
        // Other headers, bodies and UnKnown nodes are always kept.
        case ContentType.UnKnown:
          return true;
        // Field-name labels of sub-mail headers are never imported, and neither is OtherLeaf.
        case ContentType.SubMailFromFieldName:
        case ContentType.SubMailSentFieldName:
        case ContentType.SubMailToFieldName:
        case ContentType.SubMailCcFieldName:
        case ContentType.SubMailBccFieldName:
        case ContentType.SubMailSubjectFieldName:
          return false;
        case ContentType.OtherLeaf:
          return false;
        default:
          throw new NotImplementedException("This case is not implemented!");
      }
    }
  }
}
