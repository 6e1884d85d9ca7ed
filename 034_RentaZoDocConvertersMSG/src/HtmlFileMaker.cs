/*
 * Turns an HTML email tree into translatable pieces. Header fields and runs of tree leaves become
 * units. The source text, with each kept tree unit replaced by a numbered mmq-label marker, goes
 * to doc.mrd, each unit gets its own emailPart folder, and skeleton info is saved.
 * CreateFilesForSubFilter fixes the order: header units first, then a depth-first walk that copies
 * source into MrdStringBuilder up to each unit, then the tail, then label renumbering before any
 * file is written. labelId and actualIndexInSource carry the walk's position between methods.
 */
using Aspose.Email;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace RentaZo.DocConverters.MSG
{
  internal class HtmlFileMaker : FileMakerBase
  {
    /// <summary>
    /// Next label number to hand out. Header units take the first ones, and each kept tree unit
    /// uses the current value for both its MRD marker and its TransEmailUnit before the value is
    /// incremented.
    /// </summary>
    private int labelId;

    public const string EmailPieceFolderName = "emailPart";

    public const string EmailPieceFileName = "emailPart";

    public const string ExtensionName = "html";

    /// <summary>
    /// Position in SourceText up to which text has already been copied or replaced by a label; each
    /// MRD write continues from here.
    /// </summary>
    int actualIndexInSource = 0;

    int mainHeaderLabelCount = 0;

    public HtmlFileMaker()
      : base()
    {
    }

    /// <summary>
    /// Creates the files for the sub filter from the HTML tree.
    /// </summary>
    /// <param name="htmlTree">HTML tree of the original message.</param>
    /// <returns></returns>
    protected override List<FileMakingResult> CreateFilesForSubFilter(HtmlDomTree htmlTree)
    {
      this.createMainHeaderUnits();

      createUnitsFromNodes(htmlTree, htmlTree.RootNode);                        // initial method for all units
      // Copies whatever source follows the last unit, up to the final character, so the MRD holds
      // the whole document.
      writeTextToMrd(htmlTree, actualIndexInSource, htmlTree.SourceText.Length - 1);
      correctLabels(htmlTree);

      var emailFiles = this.makeSubFoldersAndFiles(htmlTree);

      // The MRD is written only after both renumbering passes, so its markers match the final
      // LabelId values used by the files and the skeleton info.
      writeOutMrd();
      makeSkeletonInfo(EmailUnits);

      return emailFiles;
    }

    /// <summary>
    /// Creates the units from nodes.
    /// </summary>
    /// <param name="htmlTree">The HTML tree.</param>
    /// <param name="actualNode">The actual node.</param>
    private void createUnitsFromNodes(HtmlDomTree htmlTree, IEmailDomNode actualNode)
    {
      // OtherLeaf children are skipped, and UnKnown children are treated as containers and
      // descended into. Any other child starts a run of siblings that becomes one unit. The index
      // is advanced inside the loop because a run consumes several children.
      for (var descendantIndex = 0; descendantIndex < actualNode.DescendantNodes.Count;)           // iterate nodes into MainNode
      {
        var child = actualNode.DescendantNodes[descendantIndex];                        // actual descendant node
        if (child.ContentType == ContentType.OtherLeaf)                                 // skip usettable leaf item
        {
          descendantIndex++;
          continue;
        }

        if (child.ContentType != ContentType.UnKnown)                                   // leaves
        {
          var canContinue = true;
          var firstDescendantIndex = descendantIndex;                                 // original set previous

          // The run grows while the next sibling is an OtherLeaf or has the same content type and
          // sub-mail number. For [MainBody/0, OtherLeaf, MainBody/0, SubMailFrom/1], the run
          // covers 0..2 and SubMailFrom starts the next one. A run can end on an OtherLeaf, whose
          // text then falls inside the unit.
          while (canContinue && actualNode.DescendantNodes.Count > firstDescendantIndex + 1)      // search all leaves, with original property
          {
            var nextLeaf = actualNode.DescendantNodes[firstDescendantIndex + 1];       // next leaf
            if (nextLeaf.ContentType == ContentType.OtherLeaf ||
                nextLeaf.ContentType == child.ContentType && nextLeaf.SubMailNumber == child.SubMailNumber)
            {
              firstDescendantIndex++;                         // + 1
            }
            else
            {
              canContinue = false;                        // no more leaves
            }
          }                                                                             // last leaf founded
          
          this.createUnit(htmlTree, actualNode, descendantIndex, firstDescendantIndex);

          // Moving to the run's last index lets the shared increment below land on the first
          // sibling after the run.
          descendantIndex = firstDescendantIndex;                                   // move iterator
        }
        else
        {
          this.createUnitsFromNodes(htmlTree, child);                               // isn't leaf, more fancy children
        }

        descendantIndex++;
      }                                                                               // all units
    }

    /// <summary>
    /// Creates the HTML unit.
    /// </summary>
    /// <param name="htmlTree">The HTML tree.</param>
    /// <param name="parentNode">The parent node.</param>
    /// <param name="firstDescendantIndex">First index of the descendant.</param>
    /// <param name="lastDescendantIndex">Last index of the descendant.</param>
    protected void createUnit(HtmlDomTree htmlTree, IEmailDomNode parentNode, int firstDescendantIndex, int lastDescendantIndex)
    {
      var firstNode = parentNode.DescendantNodes[firstDescendantIndex];

      // A part that is not importable still has its source copied into the MRD through its last
      // node, so it stays as plain text and gets no label or unit.
      if (this.IsEmailPartImportable(firstNode.ContentType, firstNode.SubMailNumber) == false)
      {
        var lastNode = parentNode.DescendantNodes[lastDescendantIndex];
        this.writeTextToMrd(htmlTree, this.actualIndexInSource, lastNode.EndingIndex);
        return;
      }

      var htmlUnit = this.createHtmlUnit(htmlTree,
        parentNode, firstDescendantIndex, lastDescendantIndex);               // Html unit in MRD

      // The first node's sub-mail number and content type stand for the whole run; labelId is
      // incremented only after the marker was written with the same value.
      this.EmailUnits.Add(new TransEmailUnit(firstNode.SubMailNumber, labelId, htmlUnit, firstNode.ContentType));
      this.labelId++;
    }

    /// <summary>
    /// Creates the HTML unit.
    /// </summary>
    /// <param name="htmlTree">The HTML tree.</param>
    /// <param name="parentNode">The parent node.</param>
    /// <param name="firstDescendantIndex">First index of the descendant.</param>
    /// <param name="lastDescendantIndex">Last index of the descendant.</param>
    /// <returns></returns>
    private string createHtmlUnit(HtmlDomTree htmlTree, IEmailDomNode parentNode, int firstDescendantIndex, int lastDescendantIndex)
    {
      var firstNode = parentNode.DescendantNodes[firstDescendantIndex];
      var lastNode = parentNode.DescendantNodes[lastDescendantIndex];

      // The unit spans from the first node's start to the last node's end inclusive, so a run from
      // 3 to 11 has length 9.
      var htmlUnitLength = lastNode.EndingIndex - firstNode.BeginningIndex + 1;
      string htmlUnit = htmlTree.SourceText.Substring(firstNode.BeginningIndex, htmlUnitLength);                // HTML Unit in HTML source file

      // Copies the untouched source before the unit, then puts the label marker where the unit
      // text would be. Starting at 0 with a unit at 3..11, source 0..2 is copied, the marker
      // follows, and actualIndexInSource ends at 3 + 9 = 12.
      writeTextToMrd(htmlTree, actualIndexInSource, firstNode.BeginningIndex - 1);
      writeLabelToMrd();

      this.actualIndexInSource += htmlUnit.Length;

      return htmlUnit;
    }

    /// <summary>
    /// Creates the main header units.
    /// </summary>
    private void createMainHeaderUnits()
    {
      // All header units belong to thread 0, the main mail. Each From, To, CC and Bcc address
      // becomes a unit holding its display name, and recipient units also carry their list
      // position. A null recipient list counts as empty. These units get label numbers but no
      // marker in the MRD text.
      int threadIndex = 0;                                                      // at 0 index -> main mail

      if (Confiuguration.ImportAddressFields)
      {
        if (this.OriginalMessage.From != null)                                        // From unit
        {
          this.EmailUnits.Add(new TransEmailUnit(threadIndex, labelId,
            OriginalMessage.From.DisplayName, ContentType.MainFrom));
          this.labelId++;
          this.mainHeaderLabelCount++;
        }
        int destinaitonCount = OriginalMessage.To?.Count ?? 0;
        for (int i = 0; i < destinaitonCount; i++)                                  // To unit
        {
          MailAddress address = OriginalMessage.To[i];
          this.EmailUnits.Add(new TransEmailUnit(threadIndex, labelId,
            address.DisplayName, ContentType.MainTo, i));
          this.labelId++;
          this.mainHeaderLabelCount++;
        }
        int ccCount = OriginalMessage.CC?.Count ?? 0;
        for (int i = 0; i < ccCount; i++)                                           // Carbon copy unit
        {
          MailAddress address = OriginalMessage.CC[i];
          this.EmailUnits.Add(new TransEmailUnit(threadIndex, labelId,
            address.DisplayName, ContentType.MainCc, i));
          this.labelId++;
          this.mainHeaderLabelCount++;
        }
        int bccCount = OriginalMessage.Bcc?.Count ?? 0;
        for (int i = 0; i < bccCount; i++)                                          // Blind carbon copy unit
        {
          MailAddress address = OriginalMessage.Bcc[i];
          this.EmailUnits.Add(new TransEmailUnit(threadIndex, labelId,
            address.DisplayName, ContentType.MainBcc, i));
          this.labelId++;
          this.mainHeaderLabelCount++;
        }
      }
      if (this.Confiuguration.ImportSubject)                                          // Subject unit
      {
        if (Confiuguration.LockSubjectAbbreviations == true)
        {
          // With locked abbreviations, the subject is searched for the configured prefixes. When
          // one is found, the unit text is the part after it and the prefix is passed as its own
          // argument. Each subject branch adds one unit and returns.
          PhraseSearchResult subjectAbbreviations = OriginalMessage.Subject.SearchPhrasesInText(Confiuguration.SubjectPrefixes, false);
          if (subjectAbbreviations.FoundPhrase)
          {
            this.EmailUnits.Add(new TransEmailUnit(threadIndex, labelId,
            subjectAbbreviations.AfterPhrase, ContentType.MainSubject, subjectAbbreviations.PhraseInSubject, string.Empty));
            this.labelId++;
            this.mainHeaderLabelCount++;
            return;
          }
          this.EmailUnits.Add(new TransEmailUnit(threadIndex, labelId,
            OriginalMessage.Subject, ContentType.MainSubject));
          this.labelId++;
          this.mainHeaderLabelCount++;
          return;
        }

        this.EmailUnits.Add(new TransEmailUnit(threadIndex, labelId,
          OriginalMessage.Subject, ContentType.MainSubject));
        this.labelId++;
        this.mainHeaderLabelCount++;
      }
    }

    /// <summary>
    /// correct labels in mrd content
    /// </summary>
    protected void correctLabels(IEmailDomTree tree)
    {
      // Renumbers labels so they run consecutively thread by thread from thread 0, in list order
      // within a thread. Each rename rewrites the MRD marker and the unit's LabelId together. A
      // renamed marker takes the mmq-label-tmp form, which 'mmq-label id=' cannot match, so a new
      // number equal to an old one not yet renamed does not merge with it.
      int addedCount = tree.ThreadCount;
      int newLabelId = 0;
      // Example: header labels 0 and 1 and a body label 3 in thread 0, plus label 2 in thread 1,
      // become 0, 1, 2 and 3. Marker 3 turns into tmp 2 while the real 2 is still waiting for its
      // rename.
      for (int i = 0; i < tree.ThreadCount; i++)
      {
        var emailUnits = this.EmailUnits.Where(u => u.TransEmailUnitId == i).ToList();

        for (int j = 0; j < emailUnits.Count; j++)
        {
          var emailUnit = emailUnits[j];
          this.MrdStringBuilder.Replace($"mmq-label id=L{emailUnit.LabelId:0000000}",
            $"mmq-label-tmp id=L{newLabelId:0000000}");
          emailUnit.LabelId = newLabelId++;
        }
      }
      // Restores the normal marker for numbers 0 up to the count of distinct LabelId values, which
      // are exactly the numbers just handed out.
      for (int i = 0; i < this.EmailUnits.GroupBy(u => u.LabelId).Count(); i++)
      {
        this.MrdStringBuilder.Replace($"mmq-label-tmp id=L{i:0000000}",
            $"mmq-label id=L{i:0000000}");
      }
    }

    /// <summary>
    /// Adds a TransUnit to the mrd.
    /// </summary>
    private void writeLabelToMrd()
    {
      // Seven-digit zero padding gives every marker the same length; label 42 becomes 'mmq-label
      // id=L0000042', so the marker for L4 cannot match the start of the marker for L42 in
      // Replace.
      this.MrdStringBuilder.Append($"mmq-label id=L{this.labelId:0000000}");
    }

    /// <summary>
    /// Writes the text.
    /// </summary>
    /// <param name="htmlTree">The HTML tree.</param>
    /// <param name="startIndex">The start index.</param>
    /// <param name="endIndex">The end index.</param>
    private void writeTextToMrd(HtmlDomTree htmlTree, int startIndex, int endIndex)
    {
      // Copies SourceText from startIndex to endIndex inclusive and moves actualIndexInSource past
      // it. An end one below the start copies nothing; for example, 12 and 11 give length 0.
      var textLength = endIndex - startIndex + 1;
      this.MrdStringBuilder.Append(htmlTree.SourceText.Substring(startIndex, textLength));
      this.actualIndexInSource = startIndex + textLength;
    }

    /// <summary>
    /// Writes out the MRD.
    /// </summary>
    private void writeOutMrd()
    {
      var mrdContent = this.MrdStringBuilder.ToString();
      this.fileSystem.File.WriteAllText(Path.Combine(this.FolderPath, "doc.mrd"), mrdContent);
    }

    /// <summary>
    /// Make subfolders and files
    /// </summary>
    /// <returns></returns>
    private List<FileMakingResult> makeSubFoldersAndFiles(HtmlDomTree htmlTree)
    {
      List<FileMakingResult> files = new List<FileMakingResult>();
      // In Oldest order, labels are renumbered again from the last thread back to thread 0, so the
      // oldest mail's units get the lowest numbers. The temporary-marker scheme works as in
      // correctLabels.
      if (Confiuguration.EmailImportOrder == MSGConfiguration.EmailImportOrderType.Oldest)
      {
        int countForRename = htmlTree.ThreadCount;                                  // start from last thread -> oldest email
        int newLabelId = 0;
        for (int i = htmlTree.ThreadCount - 1; i >= 0; i--)
        {
          var emailUnits = this.EmailUnits.Where(u => u.TransEmailUnitId == i).ToList();

          for (int j = 0; j < emailUnits.Count; j++)
          {
            var emailUnit = emailUnits[j];
            this.MrdStringBuilder.Replace($"mmq-label id=L{emailUnit.LabelId:0000000}",
              $"mmq-label-tmp id=L{newLabelId:0000000}");
            emailUnit.LabelId = newLabelId++;
          }
        }
        for (int i = 0; i < this.EmailUnits.GroupBy(u => u.LabelId).Count(); i++)
        {
          this.MrdStringBuilder.Replace($"mmq-label-tmp id=L{i:0000000}",
              $"mmq-label id=L{i:0000000}");
        }
      }
      List<List<FileMakingResult>> emailsToReverse = new List<List<FileMakingResult>>();
      int labelId = 0;
      int emailUnitId = 0;
      // Each unit gets a folder emailPart{n}, with n counting units across all threads. The folder
      // holds emailPart.html, which wraps the unit text in a section whose id carries its final
      // label.
      for (int i = 0; i < htmlTree.ThreadCount; i++)
      {
        emailsToReverse.Add(new List<FileMakingResult>());
        var emailUnits = this.EmailUnits.Where(u => u.TransEmailUnitId == i).ToList();

        // The empty group was added first, so emailsToReverse[i] stays aligned with thread i even
        // when a thread has no units.
        if (emailUnits.Count == 0)
        {
          continue;
        }
        labelId = emailUnits.Select(u => u.LabelId).Min();

        for (int j = 0; j < emailUnits.Count; j++)
        {
          FileMakingResult file = new FileMakingResult($"{Path.Combine(this.FolderPath, $"{EmailPieceFolderName}{emailUnitId}")}",
            $"{EmailPieceFileName}.{ExtensionName}");

          var emailUnit = emailUnits[j];
          TransUnitMapping emailPart = new TransUnitMapping(emailUnit.TransEmailUnitId.ToString(), emailUnit.LabelId);

          file.EmailUnits.Add(emailPart);

          var path = this.fileSystem.Directory.CreateDirectory(Path.Combine(this.FolderPath, $"{EmailPieceFolderName}{emailUnitId}"));
          using (var stream = this.fileSystem.File.Create(file.FilePath))
          {
            using (StreamWriter sw = new StreamWriter(stream, Encoding.UTF8))
            {
              sw.Write("<html>");
              sw.Write($"<section id=\"mmqlabel-{emailUnit.LabelId}\">");
              sw.Write(emailUnit.TargetText);
              sw.Write("</section>");
              sw.Write("</html>");
            }
                      
            emailsToReverse[i].Add(file);
            labelId++;
            emailUnitId++;
          }
        }
      }

      // Reversing the thread groups makes the result order follow the Oldest labels. For example,
      // thread 0 with two units and thread 1 with one get emailPart0, 1 and 2 with labels 1, 2 and
      // 0, and are returned as emailPart2, emailPart0, emailPart1.
      if (Confiuguration.EmailImportOrder == MSGConfiguration.EmailImportOrderType.Oldest)
      {
        emailsToReverse.Reverse();
      }
      foreach (var email in emailsToReverse)
      {
        foreach (var emailPart in email)
        {
          files.Add(emailPart);
        }
      }


      return files;
    }

    /// <summary>
    /// Make MQS skeleton info
    /// </summary>
    /// <param name="emailUnits"></param>
    private void makeSkeletonInfo(List<TransEmailUnit> emailUnits)
    {
      // Skeleton info is built from the EmailUnits field with its final labels and saved as UTF-8
      // into FolderPath.
      AggregateSkeletonInfo skeletonInfo = new AggregateSkeletonInfo(EmailUnits);
      skeletonInfo.SaveAggregateSkeletonInfo(FolderPath, Encoding.UTF8);
    }
  }
}
