/*
 * Turns a parsed plain-text email thread into a skeleton document, doc.mrd, that holds label
 * markers, plus one email.txt file per sub-email, where each line is a translatable unit.
 * CreateFilesForSubFilter fixes the order of the steps. If indentation is handled, indents are
 * measured first. Then the main header units are built, the tree nodes are turned into units and
 * markers, labels are renumbered, and the per-email files, the mrd file and the skeleton info are
 * written. The steps share labelId, actualLineIndexInSource, MrdStringBuilder, EmailUnits and
 * NodeIndents. Text that cannot be imported is copied into the mrd as it is, without labels.
 */
namespace RentaZo.DocConverters.MSG
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using RentaZo.DocConverterFramework.Sdk;
  using RentaZo.DocConverters.HTML;

  /// <summary>
  /// This class makes the main folder (doc.mrd and skeleton info) and the plain text ones (email0, email1 etc.), each containing email.txt, for each sub email.
  /// </summary>
  internal class PlainTextFileMaker : FileMakerBase
  {
    #region Constants and properties

    /// <summary>
    /// Rootname of email parts.
    /// </summary>
    public const string EmailPieceFolderName = "email";

    /// <summary>
    /// Rootname of plain text files.
    /// </summary>
    public const string EmailPieceFileName = "email";

    /// <summary>
    /// Extension of an email part file.
    /// </summary>
    public const string ExtensionName = "txt";

    #endregion

    /// <summary>
    /// Label number
    /// </summary>
    protected int labelId;

    /// <summary>
    /// Actual line index in the source text.
    /// </summary>
    protected int actualLineIndexInSource;

    /// <summary>
    /// Number of labels made for the main header values and subject.
    /// </summary>
    protected int mainHeaderLabelCount;

    /// <summary>
    /// Filled by countIndents only when IgnoreIndentationSeparators is set, and read by createUnit
    /// only on that same branch. Keys are node references, and Dictionary.Add throws if the same
    /// node appears twice.
    /// </summary>
    protected Dictionary<IEmailDomNode, string> NodeIndents = new Dictionary<IEmailDomNode, string>();

    /// <summary>
    /// Holds one handler per thread index, created in countMedians and saved with the skeleton
    /// info.
    /// </summary>
    protected List<EmailThreadIndentationHandler> IndentationHandlers = new List<EmailThreadIndentationHandler>();

    #region method for creating the folders and files, that an email part is being broken into

    /// <summary>
    /// The order matters. NodeIndents must be filled before makeUnitsFromNodes reads it. Header
    /// units come first so they take the lowest label ids. correctLabels needs every marker to be
    /// written already. makeSubFoldersAndFiles may renumber again, so the mrd is written only after
    /// it.
    /// </summary>
    protected override List<FileMakingResult> CreateFilesForSubFilter(PlainTextDomTree plainTextTree)
    {
      if (Confiuguration.IgnoreIndentationSeparators)
      {
        // Makes sure an indentation handler exists for every thread index before the skeleton info
        // is saved.
        countMedians(plainTextTree);
        countIndents(plainTextTree);
      }

      // Adds units and increments labelId but writes no markers into MrdStringBuilder.
      createMainHeaderUnits();

      makeUnitsFromNodes(plainTextTree);

      correctLabels(plainTextTree);

      List<FileMakingResult> fileMakingResult = makeSubFoldersAndFiles(plainTextTree);

      writeOutMrd();

      makeSkeletonInfo(this.EmailUnits, this.IndentationHandlers);

      return fileMakingResult;

    }

    /// <summary>
    /// Makes the email units.
    /// </summary>
    protected void makeUnitsFromNodes(PlainTextDomTree plainTextTree)
    {
      // Splits the descendant nodes into runs of consecutive nodes that share a SubMailNumber and
      // are either all header values or all not. For example, nodes h0,h0,b0,b0,h1 give the runs
      // 0..1, 2..3 and 4..4.
      int i = 0;
      int emailUnitID = 0;
      while (i < plainTextTree.RootNode.DescendantNodes.Count)
      {
        var node = plainTextTree.RootNode.DescendantNodes[i];
        bool isHeader = node.ContentType.IsSubMailHeaderValue();
        bool step = true;
        int j = i;
        IEmailDomNode nextNode = null;
        while (step && plainTextTree.RootNode.DescendantNodes.Count > j + 1)
        {
          nextNode = plainTextTree.RootNode.DescendantNodes[j + 1];
          bool nextNodeIsHeader = nextNode.ContentType.IsSubMailHeaderValue();
          if (nextNode.SubMailNumber == node.SubMailNumber && isHeader == nextNodeIsHeader)
          {
            j++;
          }
          else
          {
            step = false;
          }
        }

        // The span runs from the first node's BeginningIndex to the last node's EndingIndex, both
        // inclusive. For example, 10 and 24 give a length of 15. Each descendant must be a
        // TextNode, or the as cast yields null and the member access throws.
        int length = (plainTextTree.RootNode.DescendantNodes[j] as TextNode).EndingIndex - (plainTextTree.RootNode.DescendantNodes[i] as TextNode).BeginningIndex + 1;
        string messagePart = plainTextTree.SourceText.Substring((plainTextTree.RootNode.DescendantNodes[i] as TextNode).BeginningIndex, length);

        // emailUnitID changes only after this call, so each call receives the previous run's
        // SubMailNumber, which is 0 for the first run.
        createUnit(emailUnitID, messagePart, isHeader, plainTextTree, i, j);

        emailUnitID = node.SubMailNumber;
        // Continues right after the run, so every node belongs to exactly one run.
        i = j + 1;
      }
    }

    /// <summary>
    /// Creates one trans unit.
    /// </summary>
    protected void createUnit(int messageNumber, string messagePart, bool isHeader, PlainTextDomTree plainTextTree, int firstDescendantIndex, int lastDescendantIndex)
    {
      TextNode firstNode = plainTextTree.RootNode.DescendantNodes[firstDescendantIndex] as TextNode;
      TextNode lastNode = plainTextTree.RootNode.DescendantNodes[lastDescendantIndex] as TextNode;

      if (!this.IsEmailThreadImportable(firstNode.SubMailNumber))
      {
        this.writeTextToMrd(plainTextTree, firstNode, firstDescendantIndex, lastNode, lastDescendantIndex);
        return;
      }

      if (!Confiuguration.IgnoreIndentationSeparators)
      {
        for (int i = firstDescendantIndex; i <= lastDescendantIndex; i++)
        {
          TextNode node = plainTextTree.RootNode.DescendantNodes[i] as TextNode;
          if (!this.IsEmailPartImportable(node.ContentType, node.SubMailNumber))
          {
            this.writeTextToMrd(plainTextTree, node, i, node, i);
          }
          else
          {
            // actualLineIndexInSource is the source line last written. A newline goes out only
            // when the node sits on a later line, so nodes that share a line stay on one mrd line.
            if (actualLineIndexInSource < node.LineIndexInSource)
            {
              this.MrdStringBuilder.AppendLine();
            }

            // An empty node gets no label, but the line index still moves forward below.
            if (node.Value != string.Empty)
            {
              this.writeLabelToMrd();
              bool addBreak = actualLineIndexInSource < node.LineIndexInSource;
              EmailUnits.Add(new TransEmailUnit(node.SubMailNumber, labelId, node.Value, node.ContentType, string.Empty));
              labelId++;
            }

            this.actualLineIndexInSource = node.LineIndexInSource;
          }
        }
      }
      else
      {
        if (isHeader)
        {
          for (int i = firstDescendantIndex; i <= lastDescendantIndex; i++)
          {
            TextNode node = plainTextTree.RootNode.DescendantNodes[i] as TextNode;
            if (!this.IsEmailPartImportable(node.ContentType, node.SubMailNumber))
            {
              this.writeTextToMrd(plainTextTree, node, i, node, i);
            }
            else
            {
              if (actualLineIndexInSource < node.LineIndexInSource)
              {
                this.MrdStringBuilder.AppendLine();
              }

              string line = string.Empty;
              // Strips this node's own measured indent and joins the resulting lines back into one
              // string.
              line = EmailThreadIndentationHandler.RemoveIndentValue(node.Value, NodeIndents[node]).ConvertToString();

              // When only the indent was there, the indent is copied into the mrd without a label
              // so the layout survives.
              if (line == string.Empty)
              {
                MrdStringBuilder.Append(NodeIndents[node]);
              }
              else
              {
                this.writeLabelToMrd();
                // The indent is only kept when the node starts on a new line.
                bool addBreak = actualLineIndexInSource < node.LineIndexInSource;
                string indentAdded = addBreak ? NodeIndents[node] : string.Empty;
                EmailUnits.Add(new TransEmailUnit(firstNode.SubMailNumber, labelId, line, node.ContentType, indentAdded));
                labelId++;
              }

              this.actualLineIndexInSource = node.LineIndexInSource;
            }
          }
        }
        else
        {
          // Importability of the whole body run is decided by its first node's content type and
          // thread number.
          if (!this.IsEmailPartImportable(firstNode.ContentType, firstNode.SubMailNumber))
          {
            this.writeTextToMrd(plainTextTree, firstNode, firstDescendantIndex, lastNode, lastDescendantIndex);
          }
          else
          {
            // Inside the run, neighbouring nodes are grouped when their indents match apart from
            // trailing spaces. For example, indents "> ", "> ", ">> " group the first two nodes.
            for (int i = firstDescendantIndex; i <= lastDescendantIndex; i++)
            {
              var thisNode = plainTextTree.RootNode.DescendantNodes[i] as TextNode;
              string thisIndent = NodeIndents[thisNode];
              bool nextStep = true;
              int j = i;
              // j can step one past lastDescendantIndex before the indent test fails. The clamp
              // below pulls it back into the run.
              while (j <= lastDescendantIndex & nextStep && plainTextTree.RootNode.DescendantNodes.Count > j + 1)
              {
                TextNode nextNode = plainTextTree.RootNode.DescendantNodes[j + 1] as TextNode;
                string nextIndent = NodeIndents[nextNode];
                bool nextNodeIsHeader = nextNode.ContentType.IsSubMailHeaderValue();
                if (nextIndent.EqualsWithoutEndingSpace(thisIndent))
                {
                  j++;
                }
                else
                {
                  nextStep = false;
                }
              }

              if (j > lastDescendantIndex)
              {
                j = lastDescendantIndex;
              }
              int length = (plainTextTree.RootNode.DescendantNodes[j] as TextNode).EndingIndex - (plainTextTree.RootNode.DescendantNodes[i] as TextNode).BeginningIndex + 1;
              string groupPart = plainTextTree.SourceText.Substring((plainTextTree.RootNode.DescendantNodes[i] as TextNode).BeginningIndex, length);

              // Removes the group's indent from every line, then merges line breaks judged
              // unimportant using the configured bullet sequences and the paragraph-merge setting.
              // The result is split back into lines, one unit each.
              string[] arrayOfLines = EmailThreadIndentationHandler.RemoveIndentValue(groupPart, NodeIndents[thisNode]);
              string[] list = EmailThreadIndentationHandler.ReplaceUnimportantNewLines(arrayOfLines, Confiuguration.ListBulletSequences(), Confiuguration.MergeLinesToParagraph).SplitToArrayOfLines();

              for (int k = 0; k < list.Length; k++)
              {
                // Line k of the group is taken to sit on source line thisNode.LineIndexInSource +
                // k, and a newline is emitted only when that line is past the last one written.
                if ((thisNode.LineIndexInSource + k) > actualLineIndexInSource)
                {
                  this.MrdStringBuilder.AppendLine();
                }

                string line = list[k];

                if (line == string.Empty)
                {
                  // A line that is empty after stripping keeps only its indent in the mrd and gets
                  // no unit.
                  this.MrdStringBuilder.Append(NodeIndents[thisNode]);
                }
                else
                {
                  this.writeLabelToMrd();
                  // The indent is stored with the unit, together with the stripped text.
                  EmailUnits.Add(new TransEmailUnit(thisNode.SubMailNumber, labelId, line, thisNode.ContentType, NodeIndents[thisNode]));
                  labelId++;
                }

                this.actualLineIndexInSource = thisNode.LineIndexInSource + k;
              }
              // The group's nodes are done: the next group starts after its last node.
              i = j;
            }
          }
        }
      }
    }

    /// <summary>
    /// Makes the units for the important header values and subject.
    /// </summary>
    protected void createMainHeaderUnits()
    {
      // Every main header unit is filed under email id 0, so renumbering puts them with the first
      // sub-email.
      int emailUnitID = 0;
      if (Confiuguration.ImportAddressFields)
      {
        // A message without a sender adds no From unit. The To, CC and Bcc collections count as
        // empty when they are null.
        if (this.OriginalMessage.From != null)
        {
          EmailUnits.Add(new TransEmailUnit(emailUnitID, labelId, this.OriginalMessage.From.DisplayName, ContentType.MainFrom));
          labelId++;
          mainHeaderLabelCount++;
        }

        int toMailCount = this.OriginalMessage.To?.Count ?? 0;
        for (int i = 0; i < toMailCount; i++)
        {
          Aspose.Email.MailAddress mail = this.OriginalMessage.To[i];
          // The loop index is passed along so each address unit records its position in its list.
          EmailUnits.Add(new TransEmailUnit(emailUnitID, labelId, mail.DisplayName, ContentType.MainTo, i));
          labelId++;
          mainHeaderLabelCount++;
        }

        int ccCountInEmail = this.OriginalMessage.CC?.Count ?? 0;
        for (int i = 0; i < ccCountInEmail; i++)
        {
          Aspose.Email.MailAddress cc = this.OriginalMessage.CC[i];

          EmailUnits.Add(new TransEmailUnit(emailUnitID, labelId, cc.DisplayName, ContentType.MainCc, i));
          labelId++;
          mainHeaderLabelCount++;
        }

        int bccCountInEmail = this.OriginalMessage.Bcc?.Count ?? 0;
        for (int i = 0; i < bccCountInEmail; i++)
        {
          Aspose.Email.MailAddress bcc = this.OriginalMessage.Bcc[i];

          EmailUnits.Add(new TransEmailUnit(emailUnitID, labelId, bcc.DisplayName, ContentType.MainBcc, i));
          labelId++;
          mainHeaderLabelCount++;
        }
      }

      if (Confiuguration.ImportSubject)
      {
        if (Confiuguration.LockSubjectAbbreviations)
        {
          // Looks for a configured subject prefix. When one is found, only the text after it
          // becomes translatable, and the matched prefix is stored in the unit separately.
          PhraseSearchResult searchResult = this.OriginalMessage.Subject.SearchPhrasesInText(Confiuguration.SubjectPrefixes, false);
          if (searchResult.FoundPhrase)
          {
            EmailUnits.Add(new TransEmailUnit(emailUnitID, labelId, searchResult.AfterPhrase, ContentType.MainSubject, searchResult.PhraseInSubject, string.Empty));
            labelId++;
            mainHeaderLabelCount++;
          }
          else
          {
            EmailUnits.Add(new TransEmailUnit(emailUnitID, labelId, this.OriginalMessage.Subject, ContentType.MainSubject));
            labelId++;
            mainHeaderLabelCount++;
          }
        }
        else
        {
          EmailUnits.Add(new TransEmailUnit(emailUnitID, labelId, this.OriginalMessage.Subject, ContentType.MainSubject));
          labelId++;
          mainHeaderLabelCount++;
        }
      }
    }

    /// <summary>
    /// Measures each node's indent from its own value with FindIndents.
    /// </summary>
    protected void countIndents(PlainTextDomTree plainTextTree)
    {
      foreach (TextNode node in plainTextTree.RootNode.DescendantNodes.Select(n => n as TextNode))
      {
        string indent = EmailThreadIndentationHandler.FindIndents(node.Value);

        NodeIndents.Add(node, indent);
      }
    }

    protected void countMedians(PlainTextDomTree plainTextTree)
    {
      for (int i = 0; i < plainTextTree.ThreadCount; i++)
      {
        List<string> sourceLineList = plainTextTree.SourceTextLines.ToList();

        List<TextNode> actualEmailHeaderNodes = plainTextTree.RootNode.DescendantNodes
          .Where(n => n.SubMailNumber == i && n.ContentType.IsSubMailHeaderValue())
          .Select(n => n as TextNode)
          .ToList();

        string[] arrayOfHeaderLines = sourceLineList
            .Where(l => actualEmailHeaderNodes.Select(n => n.LineIndexInSource).Contains(sourceLineList.IndexOf(l))).ToArray();

        // SingleOrDefault throws if two handlers share an EmailId. A new handler is added only
        // when none exists for this index, so each index ends up with one.
        EmailThreadIndentationHandler indentationHandler = IndentationHandlers.SingleOrDefault(ih => ih.EmailId == i);
        if (indentationHandler == null)
        {
          indentationHandler = new EmailThreadIndentationHandler(i);
          IndentationHandlers.Add(indentationHandler);
        }

        List<TextNode> actualEmailBodyNodes = plainTextTree.RootNode.DescendantNodes
          .Where(n => n.SubMailNumber == i && (n.ContentType == ContentType.SubMailBody || n.ContentType == ContentType.MainBody))
          .Select(n => n as TextNode)
          .ToList();

        string[] arrayOfBodyLines = sourceLineList
            .Where(l => actualEmailBodyNodes.Select(n => n.LineIndexInSource).Contains(sourceLineList.IndexOf(l))).ToArray();

      }
    }

    /// <summary>
    /// Renumbers labels from 0 in email-index order: every unit of email 0 first, in list order,
    /// then email 1, and so on. Each marker is first renamed to an mmq-label-tmp marker. Without
    /// that step, a new id could equal an old id that has not been processed yet. For example, old
    /// 5 becoming 0 would later be caught again by the replace for old 0.
    /// </summary>
    protected void correctLabels(PlainTextDomTree plainTextTree)
    {
      int tempId = plainTextTree.ThreadCount;
      int newId = 0;

      for (int i = 0; i < plainTextTree.ThreadCount; i++)
      {
        List<TransEmailUnit> unitsWithID = EmailUnits.Where(u => u.TransEmailUnitId == i).ToList();
        for (int j = 0; j < unitsWithID.Count; j++)
        {
          TransEmailUnit unit = unitsWithID[j];
          MrdStringBuilder.Replace(String.Format("mmq-label id=L{0:0000000}", unit.LabelId), String.Format("mmq-label-tmp id=L{0:0000000}", newId));
          unit.LabelId = newId;
          newId++;
        }
      }

      // Second pass. It turns the temporary markers back into mmq-label markers for ids 0 up to
      // the number of distinct label ids minus one.
      for (int i = 0; i < EmailUnits.GroupBy(u => u.LabelId).Count(); i++)
      {
        MrdStringBuilder.Replace(String.Format("mmq-label-tmp id=L{0:0000000}", i), String.Format("mmq-label id=L{0:0000000}", i));
      }
    }

    /// <summary>
    /// Write a text node, that hasn't been broken down into units and labels, to mrd.
    /// </summary>
    protected void writeTextToMrd(PlainTextDomTree plainTextTree, TextNode firstNode, TextNode lastNode)
    {
      // Copies the exact source span, so text between the nodes on the same line is kept too.
      if (this.actualLineIndexInSource < firstNode.LineIndexInSource)
      {
        this.MrdStringBuilder.AppendLine();
      }

      int index = firstNode.BeginningIndex;
      int lastIndex = lastNode.EndingIndex;
      int length = lastIndex - index + 1;

      this.MrdStringBuilder.Append(plainTextTree.SourceText.Substring(index, length));

      // Sets the line index to one past the last node's line, so a write that starts on the very
      // next source line gets no newline of its own.
      this.actualLineIndexInSource = lastNode.LineIndexInSource + 1;
    }

    /// <summary>
    /// Write a text node, that hasn't been broken down into units and labels, to mrd.
    /// </summary>
    protected void writeTextToMrd(PlainTextDomTree plainTextTree, TextNode firstNode, int firstNodeIndex, TextNode lastNode, int lastNodeIndex)
    {
      // Unlike the overload above, this one copies node values one by one. Source text lying
      // between nodes on the same line is not copied, and a newline separates nodes on different
      // lines.
      for (int i = firstNodeIndex; i <= lastNodeIndex; i++)
      {
        TextNode node = plainTextTree.RootNode.DescendantNodes[i] as TextNode;
        if (actualLineIndexInSource < node.LineIndexInSource)
        {
          this.MrdStringBuilder.AppendLine();
        }

        this.MrdStringBuilder.Append(node.Value);
        this.actualLineIndexInSource = node.LineIndexInSource;
      }

      this.actualLineIndexInSource = lastNode.LineIndexInSource;
    }

    /// <summary>
    /// Writes the label in mrd.
    /// </summary>
    protected void writeLabelToMrd()
    {
      // Pads the label number to seven digits; for example, 42 gives mmq-label id=L0000042.
      // Callers write the marker first, add the unit with the same labelId, and only then
      // increment it.
      this.MrdStringBuilder.Append(String.Format("mmq-label id=L{0:0000000}", this.labelId));
    }

    /// <summary>
    /// Saves the indentation handlers and the translation units to the aggregate skeleton info file.
    /// </summary>
    protected void makeSkeletonInfo(List<TransEmailUnit> emailUnits, List<EmailThreadIndentationHandler> IndentationHandlers)
    {
      // The handlers and this.EmailUnits are saved into FolderPath as UTF-8.
      AggregateSkeletonInfo aggregateSkeletonInfo = new AggregateSkeletonInfo(IndentationHandlers, this.EmailUnits);
      aggregateSkeletonInfo.SaveAggregateSkeletonInfo(this.FolderPath, System.Text.Encoding.UTF8);
    }

    protected List<FileMakingResult> makeSubFoldersAndFiles(PlainTextDomTree plainTextTree)
    {
      List<FileMakingResult> fileMakingResults = new List<FileMakingResult>();

      // For the Oldest order, the same two-phase renumbering as correctLabels runs again, but from
      // the highest thread index down. The highest-index email's units then get the lowest labels.
      if (Confiuguration.EmailImportOrder == MSGConfiguration.EmailImportOrderType.Oldest)
      {
        int tempId = plainTextTree.ThreadCount;
        int newId = 0;

        for (int i = plainTextTree.ThreadCount - 1; i >= 0; i--)
        {
          List<TransEmailUnit> unitsWithID = EmailUnits.Where(u => u.TransEmailUnitId == i).ToList();
          for (int j = 0; j < unitsWithID.Count; j++)
          {
            TransEmailUnit unit = unitsWithID[j];
            MrdStringBuilder.Replace(String.Format("mmq-label id=L{0:0000000}", unit.LabelId), String.Format("mmq-label-tmp id=L{0:0000000}", newId));
            unit.LabelId = newId;
            newId++;
          }
        }

        for (int i = 0; i < EmailUnits.GroupBy(u => u.LabelId).Count(); i++)
        {
          MrdStringBuilder.Replace(String.Format("mmq-label-tmp id=L{0:0000000}", i), String.Format("mmq-label id=L{0:0000000}", i));
        }
      }

      // Writes each thread index that has at least one unit to folder email{i}, for example
      // email2, as email.txt. Each unit's TargetText goes on its own line. Indexes with no units
      // are skipped and produce no result.
      for (int i = 0; i < plainTextTree.ThreadCount; i++)
      {
        List<TransEmailUnit> unitsWithID = EmailUnits.Where(u => u.TransEmailUnitId == i).ToList();

        if (unitsWithID.Count == 0)
        {
          continue;
        }

        FileMakingResult mailFileMakingResult = new FileMakingResult(Path.Combine(this.FolderPath, PlainTextFileMaker.EmailPieceFolderName + i.ToString()), EmailPieceFileName + "." + ExtensionName);
        // Each mapping records the unit's email id as a string and its final label id. These are
        // read after any renumbering.
        mailFileMakingResult.EmailUnits = unitsWithID.Select(u => new TransUnitMapping(u.TransEmailUnitId.ToString(), u.LabelId)).ToList();

        using (Stream emailFileStream = fileSystem.File.Create(mailFileMakingResult.FilePath))
        {
          using (StreamWriter emailmOut = new StreamWriter(emailFileStream, System.Text.Encoding.UTF8))
          {
            foreach (TransEmailUnit unit in unitsWithID)
            {
              emailmOut.WriteLine(unit.TargetText);
            }
          }
        }
        fileMakingResults.Add(mailFileMakingResult);
      }

      if (Confiuguration.EmailImportOrder == MSGConfiguration.EmailImportOrderType.Oldest)
      {
        // Reverses only the results actually produced, so that for the Oldest order they run from
        // the highest thread index down.
        fileMakingResults.Reverse();
      }

      return fileMakingResults;
    }

    /// <summary>
    /// Writes out the string builder's (MrdStringBuilder) string into a .mrd file.
    /// </summary>
    protected void writeOutMrd()
    {
      // Writes the whole skeleton with its final label markers to doc.mrd in FolderPath.
      fileSystem.File.WriteAllText(Path.Combine(this.FolderPath, "doc.mrd"), this.MrdStringBuilder.ToString());
    }

    #endregion
  }
}
