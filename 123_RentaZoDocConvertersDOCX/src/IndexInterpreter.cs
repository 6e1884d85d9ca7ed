/*
 * Recognizes Word index-entry field instructions, which start with "xe" in any case, inside a list
 * of trans-unit objects. For such a field it joins the instruction text and parses it with small
 * character state machines. The results are the position of the "xe" heading, the switch flags b,
 * i, t, f, r and y with any arguments, and the first index text. These positions are handed to
 * IndexSlicer together with the list and two structure catalogs. Double quotes not preceded by a
 * backslash switch a quoted mode, inside which spaces and backslashes are ignored.
 */
using RentaZo.DocConverters.OpenXML.Common;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace RentaZo.DocConverters.DOCX
{
  internal class IndexInterpreter
  {
    private readonly List<ITransUnitObject> objectList;
    private readonly InstrTextHelper instrTextHelper = new InstrTextHelper();
    /// <summary>
    /// Keys are lowercase, and characters are lowered before lookup, so the flags are matched
    /// case-insensitively.
    /// </summary>
    private readonly Dictionary<string, FlagType> validFlags =
      new Dictionary<string, FlagType>() {
        {"b", FlagType.BFlag},
        {"i", FlagType.IFlag},
        {"t", FlagType.TFlag},
        {"f", FlagType.FFlag},
        {"r", FlagType.RFlag},
        {"y", FlagType.YFlag}
      };

    public IndexInterpreter(List<ITransUnitObject> objectList)
    {
      this.objectList = objectList;
    }

    //use to see whether a filed begins with XE
    public bool IsIndexEntry(List<ITransUnitObject> objectList, string[] uninterestingTagnames)
    {
      // Works on the list passed in, not on the field, so callers can test a sub-range.
      bool didFindFitInstrText = instrTextHelper.FindFirstFewInstrTextChars(objectList, uninterestingTagnames, out string fewChars);
      if (!didFindFitInstrText)
        return false;
      // The first two non-space characters must be "xe" in any case. For example, "  XE \"Term\""
      // qualifies, while text shorter than two characters after trimming does not.
      return fewChars.Trim().Length >= 2 && fewChars.Trim().ToLower(CultureInfo.InvariantCulture).Substring(0, 2) == "xe";
    }

    // Splits index entries into components(MS Word calls these instruction texts)
    public void SplitIndexEntryIntoComponents(string[] uninterestingTagnames, int fldBegIdx, int fldEndIdx,
      StructureCatalog scIndexHeadingAndTailCatalog, StructureCatalog scIndexMidCatalog)
    {
      // Tests from fldBegIdx to the end of the list. GetRange throws if fldBegIdx is past the end.
      if (!IsIndexEntry(objectList.GetRange(fldBegIdx, objectList.Count - fldBegIdx), uninterestingTagnames))
      {
        return;
      }
      if (fldBegIdx < fldEndIdx)
      {
        // Parsing happens only when the field range is non-empty. All positions found below are
        // offsets into this joined string.
        string joinedInstrText = instrTextHelper.JoinInstructionTexts(objectList, fldBegIdx, fldEndIdx);

        GetXEheading(joinedInstrText, out StringPart entryHeading);
        GetFlags(joinedInstrText, out List<FlagDetails> flagList);
        GetIdxText(joinedInstrText, out IndexTextDetails idxText);

        IndexSlicer indexSlicer = new IndexSlicer(objectList, entryHeading, flagList, idxText, scIndexHeadingAndTailCatalog, scIndexMidCatalog);

        indexSlicer.SplitIndexEntryIntoParts(fldBegIdx, fldEndIdx, out List<IndexEntryPart> indexEntryParts);
      }
    }

    /// <summary>
    /// Positions refer to the untrimmed text. For "  XE …", StartingIdx is 2 and EndingIdx is 3,
    /// both inclusive. On failure the out value is null and the method returns false.
    /// </summary>
    private bool GetXEheading(string joinedInstrText, out StringPart xeIdxes)
    {
      string trimmedText = joinedInstrText.TrimStart();
      int leadingWhiteSpaceCount = joinedInstrText.Length - trimmedText.Length;
      xeIdxes = new StringPart();
      if (trimmedText.StartsWith("xe", true, null))
      {
        xeIdxes.StartingIdx = leadingWhiteSpaceCount;
        xeIdxes.EndingIdx = xeIdxes.StartingIdx + "xe".Length - 1;
        return true;
      }
      xeIdxes = null;
      return false;
    }

    private enum FlagRecognizerStates
    {
      InitialState, SpaceFound, BackSlashFound, ArgumentReading
    }
    //We take lowercase {"b", i, t, f, r, y} because they are case insensitive.
    private void GetFlags(string joinedInstrText, out List<FlagDetails> flagList)
    {
      flagList = new List<FlagDetails>();
      var currentState = FlagRecognizerStates.InitialState;
      bool isInsideDoubleQuote = false;
      var textReader = new ArgumentOrIndexTextReaderHelper();
      var currentFlagDetails = new FlagDetails();

      for (int i = 0; i < joinedInstrText.Length; i++)
      {
        char c = joinedInstrText[i];
        // A quote right after a backslash is escaped and does not toggle the quoted mode.
        if (i == 0 || joinedInstrText[i - 1] != '\\')//check double quote
        {
          if (instrTextHelper.IsDoubleQuote(c))
            isInsideDoubleQuote = !isInsideDoubleQuote;
        }
        switch (currentState)
        {
          case FlagRecognizerStates.InitialState:
            // A flag is recognized only after an unquoted space followed by an unquoted backslash.
            // After a flag, the state falls back to initial, so in "\b\i" only b is found.
            if (isInsideDoubleQuote == false && c == ' ')
              currentState = FlagRecognizerStates.SpaceFound;
            break;

          case FlagRecognizerStates.SpaceFound:
            if (isInsideDoubleQuote == false && c == '\\')
            {
              currentState = FlagRecognizerStates.BackSlashFound;
            }
            else if (isInsideDoubleQuote == false && c == ' ')
            {
              currentState = FlagRecognizerStates.SpaceFound;
            }
            else
              currentState = FlagRecognizerStates.InitialState;
            break;

          case FlagRecognizerStates.BackSlashFound:
            if (isInsideDoubleQuote == false &&
                validFlags.Keys.Contains(c.ToString().ToLower()))
            {
              // The flag span covers the backslash and the letter. In `XE "a" \b`, the backslash
              // is at 7 and b at 8, so the span is 7 to 8.
              currentFlagDetails.FlagIndexes.StartingIdx = i - 1; //-1 because "\"
              currentFlagDetails.FlagIndexes.EndingIdx = i;
              validFlags.TryGetValue(c.ToString().ToLower(), out currentFlagDetails.FlagType);
              // The letter is compared in lowercase, so an uppercase T, F or R also reads an
              // argument.
              if ("tfr".IndexOf(char.ToLowerInvariant(c)) >= 0)
              {
                //these flags take arguments
                currentState = FlagRecognizerStates.ArgumentReading;
              }
              else
              {
                //No argument is needed for this flag
                flagList.Add(currentFlagDetails.Clone());
                currentFlagDetails = new FlagDetails();
                currentState = FlagRecognizerStates.InitialState;
              }
            }
            else
              currentState = FlagRecognizerStates.InitialState;
            break;

          case FlagRecognizerStates.ArgumentReading:
            // The reader decides where the argument ends and fills ArgumentIndexes. The flag is
            // flushed when the reader stops or the text ends.
            bool canReadMore = textReader.ReadChar(c, i, currentFlagDetails.ArgumentIndexes);
            if (!canReadMore || joinedInstrText.Length <= i + 1)
            {
              currentFlagDetails.ArgumentText = textReader.TextBuilder.ToString();
              textReader = new ArgumentOrIndexTextReaderHelper();
              flagList.Add(currentFlagDetails.Clone());
              currentFlagDetails = new FlagDetails();
              currentState = FlagRecognizerStates.InitialState;
            }
            break;
        }
      }
      // Catches a t, f or r letter that is the very last character: the flag is still added, with
      // an empty argument.
      if (currentFlagDetails.FlagType != FlagType.NotSet)
      {
        currentFlagDetails.ArgumentText = textReader.TextBuilder.ToString();
        flagList.Add(currentFlagDetails.Clone());
      }
    }

    private enum IndexTextRecognizerStates { InitialState, SpaceFound, BackSlashFound, FlagArgumentReading, IndexTextReading };
    private void GetIdxText(string joinedInstrText, out IndexTextDetails idxTextDetails)
    {
      // Stays null when there is no "xe" heading or no index text is found.
      idxTextDetails = null;

      // Index heading contains Xe characters and this method is supposed to work with index texts only, so it starts reading just juzt after those characters.
      // If there are no Xe characters, this method does not find any index text.
      bool didFindXeHeading = GetXEheading(joinedInstrText, out StringPart xeHeading);
      if (!didFindXeHeading || joinedInstrText.Length < xeHeading.EndingIdx + 1)
        return;

      var currentState = IndexTextRecognizerStates.InitialState;
      bool isInsideDoubleQuote = false;
      var currentIndexTextDetails = new IndexTextDetails();
      // Holds the characters already consumed while looking ahead in the SpaceFound and
      // BackSlashFound states. If they turn out to start the index text, they are replayed to the
      // reader.
      var reservedStr = string.Empty;

      var flagReader = new ArgumentOrIndexTextReaderHelper();
      var idxTextReader = new ArgumentOrIndexTextReaderHelper();

      for (int i = xeHeading.EndingIdx + 1; i < joinedInstrText.Length; i++)
      {
        char c = joinedInstrText[i];
        if (i == 0 || joinedInstrText[i - 1] != '\\')//check double quote
        {
          if (instrTextHelper.IsDoubleQuote(c))
            isInsideDoubleQuote = !isInsideDoubleQuote;
        }
        switch (currentState)
        {
          case IndexTextRecognizerStates.InitialState:
            reservedStr = string.Empty;
            if (isInsideDoubleQuote == false && c == ' ')
              currentState = IndexTextRecognizerStates.SpaceFound;
            else
            if (instrTextHelper.IsDoubleQuote(c))
            {
              reservedStr += c;
              currentState = IndexTextRecognizerStates.SpaceFound;
            }
            break;

          case IndexTextRecognizerStates.SpaceFound:
            if (isInsideDoubleQuote == false && c == '\\')
            {
              reservedStr += c;
              currentState = IndexTextRecognizerStates.BackSlashFound;
            }
            else if (isInsideDoubleQuote == false && c == ' ')
            {
              currentState = IndexTextRecognizerStates.SpaceFound;
            }
            else
            {
              reservedStr += c;
              currentState = IndexTextRecognizerStates.IndexTextReading;
            }
            break;

          case IndexTextRecognizerStates.BackSlashFound:
            // A backslash followed by a known flag letter is a switch, not index text, so the
            // held-back characters are dropped. Any other character after the backslash begins the
            // index text.
            if (isInsideDoubleQuote == false && validFlags.Keys.Contains(c.ToString().ToLower()))
            {
              reservedStr = string.Empty;
              if ("tfr".IndexOf(char.ToLowerInvariant(c)) >= 0)
                currentState = IndexTextRecognizerStates.FlagArgumentReading;
              else
                currentState = IndexTextRecognizerStates.InitialState;
            }
            else
            {
              reservedStr += c;
              currentState = IndexTextRecognizerStates.IndexTextReading;
            }
            break;

          case IndexTextRecognizerStates.FlagArgumentReading:
            // Flag arguments are read only so they can be skipped. Their positions go to a
            // throwaway StringPart.
            bool canReadMoreArgument = flagReader.ReadChar(c, i, new StringPart());
            if (!canReadMoreArgument || joinedInstrText.Length <= i + 1)
            {
              flagReader = new ArgumentOrIndexTextReaderHelper();
              // If the argument ended on a space, the next character can begin a flag or text
              // right away.
              if (c == ' ')
                currentState = IndexTextRecognizerStates.SpaceFound;
              else
                currentState = IndexTextRecognizerStates.InitialState;
            }
            break;

          case IndexTextRecognizerStates.IndexTextReading:
            bool canReadMoreIndexText;
            for (int j = 0; j < reservedStr.Length; j++)
            {
              char d = reservedStr[j];
              // Held-back characters are fed with their original positions. For "XE \"Term\"", the
              // quote at index 3 is replayed at 4 - 1 + 0 = 3 while the state handles 'T' at index
              // 4.
              canReadMoreIndexText = idxTextReader.ReadChar(d, i - reservedStr.Length + j, currentIndexTextDetails.Indexes);
              if (!canReadMoreIndexText)
              {
                currentIndexTextDetails.IndexText = idxTextReader.TextBuilder.ToString();
                idxTextDetails = currentIndexTextDetails.Clone();
                return;
              }
            }
            reservedStr = string.Empty;
            canReadMoreIndexText = idxTextReader.ReadChar(c, i, currentIndexTextDetails.Indexes);
            if (!canReadMoreIndexText || joinedInstrText.Length <= i + 1)
            {
              currentIndexTextDetails.IndexText = idxTextReader.TextBuilder.ToString();

              // A strange thing could happen in IndexTextReading state: It seems that index text may ends with "\ due to some exporting process.
              // So, we fix it.
              string cleanIndexText = currentIndexTextDetails.IndexText.Trim();
              // Strips a trailing backslash-quote pair and moves EndingIdx back past it and any
              // trailing whitespace. For the 6-character text Term\", the cleaned text is "Term"
              // and EndingIdx drops by 6 - 4 = 2.
              if (cleanIndexText.Length > 1 && instrTextHelper.IsDoubleQuote(cleanIndexText.ElementAt(cleanIndexText.Length - 1)) && cleanIndexText.ElementAt(cleanIndexText.Length - 2) == '\\')
              {
                currentIndexTextDetails.Indexes.EndingIdx -= currentIndexTextDetails.IndexText.Length - cleanIndexText.Substring(0, cleanIndexText.Length - 2).Length;
                currentIndexTextDetails.IndexText = cleanIndexText.Substring(0, cleanIndexText.Length - 2); // to strip \" part from the index text.
              }

              idxTextDetails = currentIndexTextDetails.Clone();
              return;
            }
            break;
        }
      }
    }
  }

  /// <summary>
  /// An inclusive range of string positions, where -1 means not set. IsItMe is true for both ends:
  /// with 2 to 3, positions 2 and 3 match.
  /// </summary>
  class StringPart
  {
    public int StartingIdx = -1;
    public int EndingIdx = -1;
    public bool IsItMe(int receivedIdx)
    {
      return StartingIdx <= receivedIdx && receivedIdx <= EndingIdx;
    }
  }

  class IndexTextDetails
  {
    public string IndexText = string.Empty;
    public StringPart Indexes = new StringPart();

    /// <summary>
    /// Copies the range into a new StringPart, so later changes to the working instance do not
    /// reach the clone.
    /// </summary>
    public IndexTextDetails Clone()
    {
      var indexTextDetails = new IndexTextDetails()
      {
        IndexText = this.IndexText
      };
      indexTextDetails.Indexes.StartingIdx = this.Indexes.StartingIdx;
      indexTextDetails.Indexes.EndingIdx = this.Indexes.EndingIdx;

      return indexTextDetails;
    }
  }

  class FlagDetails
  {
    /// <summary>
    /// NotSet marks a working instance with no flag recognized yet. GetFlags uses it to decide
    /// whether anything is pending at the end.
    /// </summary>
    public FlagType FlagType = FlagType.NotSet;
    public string ArgumentText = string.Empty;
    public StringPart FlagIndexes = new StringPart();
    public StringPart ArgumentIndexes = new StringPart();

    public FlagDetails()
    {
    }

    /// <summary>
    /// Stores the given StringPart instances as they are, without copying them, unlike Clone.
    /// </summary>
    public FlagDetails(FlagType flagType, string argumentText, StringPart flagIndexes, StringPart argumentIndexes)
    {
      FlagType = flagType;
      ArgumentText = argumentText;
      FlagIndexes = flagIndexes;
      ArgumentIndexes = argumentIndexes;
    }

    /// <summary>
    /// Copies both ranges field by field into fresh StringParts, so the clone owns its own
    /// positions.
    /// </summary>
    public FlagDetails Clone()
    {
      var newFlag = new FlagDetails()
      {
        FlagType = this.FlagType,
        ArgumentText = this.ArgumentText
      };
      newFlag.FlagIndexes.StartingIdx = this.FlagIndexes.StartingIdx;
      newFlag.FlagIndexes.EndingIdx = this.FlagIndexes.EndingIdx;
      newFlag.ArgumentIndexes.StartingIdx = this.ArgumentIndexes.StartingIdx;
      newFlag.ArgumentIndexes.EndingIdx = this.ArgumentIndexes.EndingIdx;

      return newFlag;
    }
  }
}
