/*
 * Builds an in-memory table of displayable Unicode characters from a blocks file and a UnicodeData
 * file, for picking symbols by range and group. LoadInventoryFromUCBFiles walks both files in
 * step. Each block line becomes a UnicodeRange; four block starts are filled with every code point
 * and get generated names, and other blocks keep only the printable characters whose data lines
 * fall within them. Each kept character takes the next table index, so every range maps to a
 * contiguous span of UnicodeCharsByTableIndex. Hangul syllable names rely on the static jamo
 * table, which LoadJamoShortNamesFromUCBFile must fill before Name is read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Bridarix.Utils;

namespace RentaZo.Controls
{
  #region UnicodeChar class

  /// <summary>
  /// One entry of the inventory table: its code point, its position in the table, and either a
  /// stored name or a kind from which Name builds one.
  /// </summary>
  public class UnicodeChar
  {
    #region Members

    private UnicodeCharType charType;
    private int tableIndex;
    private int codePoint;
    private string name; // this is null so long as it is a special range that only has a generic name - too many entries in UnicodeData

    #endregion

    #region Ctors

    public UnicodeChar(UnicodeCharType charType, int tableIndex, int codePoint, string name)
    {
      this.charType = charType;
      this.tableIndex = tableIndex;
      this.codePoint = codePoint;
      this.name = name;
    }

    #endregion

    #region Public functions

    /// <summary>
    /// Splits a syllable into leading, vowel and trailing parts by the arithmetic below. For S =
    /// 0xAC01: SIndex is 1, LIndex is 0x1100, VIndex is 0x1161 and TIndex is 0x11A8, so three short
    /// names are joined. For 0xAC00, TIndex equals TBase and no trailing name is added. Each
    /// looked-up code point must be in JamoShortNames, or the indexer throws KeyNotFoundException.
    /// </summary>
    private string GetHangulSyllableName(int S)
    {
      const int SBase = 0xAC00;
      const int LBase = 0x1100;
      const int VBase = 0x1161;
      const int TBase = 0x11A7;
      const int VCount = 21;
      const int TCount = 28;
      const int NCount = VCount * TCount; // 588

      int SIndex = S - SBase;
      int LIndex = LBase + SIndex / NCount;
      int VIndex = VBase + (SIndex % NCount) / TCount;
      int TIndex = TBase + SIndex % TCount;
      string retVal = "Hangul Syllable " + UnicodeInventory.JamoShortNames[LIndex] + UnicodeInventory.JamoShortNames[VIndex];
      if (TIndex != TBase)
        retVal += UnicodeInventory.JamoShortNames[TIndex];
      return retVal;
    }

    #endregion

    #region Public properties

    public int CodePoint
    {
      get { return codePoint; }
    }

    public int TableIndex
    {
      get { return tableIndex; }
    }

    public string Name
    {
      get {
        switch (charType)
        {
          case UnicodeCharType.Normal:
            return name;
          case UnicodeCharType.CJKIdeographExtensionA:
            // The code point is printed in decimal, so 0x4E00 gives the suffix 19968.
            return "CJK Unified Ideograph - " + codePoint.ToString();
          case UnicodeCharType.CJKIdeograph:
            return "CJK Unified Ideograph - " + codePoint.ToString();
          case UnicodeCharType.HangulSyllable:
            return GetHangulSyllableName(this.codePoint);
          case UnicodeCharType.PrivateUseArea:
            return "Private Use Area - " + codePoint.ToString();
          default:
            return null;
        }
      }
    }

    public Char Char
    {
      get { return Convert.ToChar(codePoint); }
    }

    #endregion
  }

  #endregion

  #region UnicodeCharWithProperties class

  public class UnicodeCharWithProperties
  {
    #region Members

    private int codePoint;
    private string name; // this is null so long as it is a special range that only has a generic name - too many entries in UnicodeData
    private string generalCategory;
    string[] allowedGeneralCategories = new string[] { "Lu", "Ll", "Lt", "Nd", "Nl", "No", "Zs", "Lo", "Pc", "Pd", "Ps", "Pe", "Pi", "Pf", "Po", "Sm", "Sc", "Sk", "So" };
    int[] allowedNonPrintableSpecialCharacter = new int[] { 8203, 8204, 8205, 8206, 8207, 8288, 702, 703, 173 };

    #endregion

    #region Ctors

    public UnicodeCharWithProperties(int codePoint, string name, string generalCategory)
    {
      this.codePoint = codePoint;
      this.name = name;
      this.generalCategory = generalCategory;
    }

    #endregion

    #region Public properties

    /// <summary>
    /// True when the general category is in the allowed list, or failing that when the code point
    /// is in the separate list. A category missing from the first list, such as Cc or Mn, excludes
    /// a character that is not in the second list.
    /// </summary>
    public bool Printable
    {
      get {

        //All symbols are OK
        for (int i = 0; i < allowedGeneralCategories.Length; i++)
        {
          if (allowedGeneralCategories[i] == this.generalCategory)
          {
            return true;
          }
        }

        //Zero width special characters are OK
        foreach (int value in allowedNonPrintableSpecialCharacter)
        {
          if (this.codePoint == value)
          {
            return true;
          }
        }

        return false;
      }
    }

    public int CodePoint
    {
      get { return codePoint; }
    }

    public string Name
    {
      get { return name; }
    }

    #endregion
  }

  #endregion

  #region UnicodeRange class

  /// <summary>
  /// A block from the blocks file with its inclusive code point limits and group index. The loader
  /// fills in its table index span once its characters are placed.
  /// </summary>
  public class UnicodeRange
  {
    #region Members

    private string name;
    private int firstTableIndex;
    private int lastTableIndex;
    private int firstCodePoint;
    private int lastCodePoint;
    private int groupIndex;
    private string localisedName;

    #endregion

    #region Ctors

    public UnicodeRange(string name, int firstCodePoint, int lastCodePoint, int groupIndex)
    {
      this.name = name;
      // Spaces are removed to form the resource key, so "Basic Latin" looks up
      // InsertSymbol.UnicodeRanges.BasicLatin.
      this.localisedName = Common.RentaZoResourceManager.Instance.GetString("InsertSymbol.UnicodeRanges."+name.Replace(" ",""));
      this.firstCodePoint = firstCodePoint;
      this.lastCodePoint = lastCodePoint;
      this.groupIndex = groupIndex;
    }

    public override string ToString()
    {
      return localisedName;
    }

    #endregion

    #region Public properties

    public string Name
    {
      get { return this.name; }
    }

    public int FirstTableIndex
    {
      get { return firstTableIndex; }
      set { this.firstTableIndex = value; }
    }

    public int LastTableIndex
    {
      get { return lastTableIndex; }
      set { this.lastTableIndex = value; }
    }

    public int FirstCodePoint
    {
      get { return firstCodePoint; }
    }

    public int LastCodePoint
    {
      get { return lastCodePoint; }
    }

    public int GroupIndex
    {
      get { return groupIndex; }
    }

    #endregion
  }

  #endregion

  public class UnicodeInventory
  {
    #region Members

    private UnicodeChar[] unicodeChars;
    private List<UnicodeRange> unicodeRanges;
    private Dictionary<int, UnicodeChar> unicodeCharsByCodePoint;
    private static Dictionary<int, string> jamoShortNames;
    private string[] unicodeGroups = new string[] { "GeneralScripts", "Symbols", "Miscellaneous", "ChineseJapaneseKorean" };
    private int tableSize;

    #endregion

    #region Ctors

    public UnicodeInventory()
    {
      this.unicodeChars = new UnicodeChar[65535];
      this.unicodeRanges = new List<UnicodeRange>();
      this.unicodeCharsByCodePoint = new Dictionary<int, UnicodeChar>();
      // jamoShortNames is static, so constructing any inventory clears the jamo names that every
      // UnicodeChar reads, and they must be loaded again.
      jamoShortNames = new Dictionary<int, string>();
      for(int i = 0; i < unicodeGroups.Length; i++)
      {
        // Each group key is replaced in place by its localized name, which Groups then returns.
        unicodeGroups[i] = Common.RentaZoResourceManager.Instance.GetString("InsertSymbol.UnicodeGroups."+unicodeGroups[i]);
      }
    }

    #endregion

    #region Public functions

    /// <summary>
    /// Reads block lines until ReadRangeLine returns null. currentChar holds one data line of
    /// lookahead: the first line past a block's end stays in it and is examined for the next block.
    /// A range is added only if it is one of the four generated blocks or kept at least one
    /// character, and its table span runs from firstRangeChar to the last index written.
    /// </summary>
    public void LoadInventoryFromUCBFiles(string blocksPath, string unicodeDataPath)
    {
      using (StreamReader sr = new StreamReader(File.OpenRead(blocksPath)))
        using (StreamReader sr2 = new StreamReader(File.OpenRead(unicodeDataPath)))
        {
          int currentIndex = 0;
          UnicodeRange range;
          UnicodeCharWithProperties currentChar = null;
          while ((range = ReadRangeLine(sr)) != null)
          {
            int charsInRange = 0;
            bool realCharsInRange;
            int firstRangeChar = 0;
            UnicodeCharType charType;
            // These four block starts select generated entries: every code point from first to
            // last is stored and named from its kind, not from the data file.
            if (range.FirstCodePoint == 0x3400)
            {
              realCharsInRange = true;
              charType = UnicodeCharType.CJKIdeographExtensionA;
            }
            else if (range.FirstCodePoint == 0x4e00)
            {
              realCharsInRange = true;
              charType = UnicodeCharType.CJKIdeograph;
            }
            else if (range.FirstCodePoint == 0xAC00)
            {
              realCharsInRange = true;
              charType = UnicodeCharType.HangulSyllable;
            }
            else if (range.FirstCodePoint == 0xE000)
            {
              realCharsInRange = true;
              charType = UnicodeCharType.PrivateUseArea;
            }
            else
            {
              realCharsInRange = false;
              charType = UnicodeCharType.Normal;
            }
            if (realCharsInRange)
            {
              firstRangeChar = currentIndex;
              int currentCodePoint = range.FirstCodePoint;
              while (currentCodePoint <= range.LastCodePoint)
              {
                UnicodeChar uc = new UnicodeChar(charType, currentIndex, currentCodePoint, null);
                this.unicodeChars[currentIndex] = uc;
                // Dictionary.Add throws ArgumentException if a code point is stored twice.
                this.unicodeCharsByCodePoint.Add(uc.CodePoint, uc);
                currentCodePoint++;
                currentIndex++;
              }
            }
            else // contains printable characters
            {
              // The first data line is fetched only once; after that, the lookahead carried over
              // from the previous block is used.
              if (currentChar == null)
              {
                currentChar = ReadCharLine(sr2);
              }
              while (currentChar != null && currentChar.CodePoint <= range.LastCodePoint)
              {
                if (currentChar.Printable)
                {
                  if (charsInRange == 0)
                  {
                    firstRangeChar = currentIndex;
                  }
                  UnicodeChar thisChar = new UnicodeChar(UnicodeCharType.Normal, currentIndex, currentChar.CodePoint, currentChar.Name);
                  this.unicodeChars[currentIndex] = thisChar;
                  this.unicodeCharsByCodePoint.Add(thisChar.CodePoint, thisChar);
                  currentIndex++;
                  charsInRange++;
                }
                // Every line is consumed whether or not it was kept, so non-printable characters
                // still advance the lookahead.
                currentChar = ReadCharLine(sr2);
              }
            }
            if (realCharsInRange || charsInRange > 0)
            {
              range.FirstTableIndex = firstRangeChar;
              range.LastTableIndex = currentIndex - 1;
              this.unicodeRanges.Add(range);
            }
          }
          // TableSize is the count of filled entries; slots at or beyond it stay null.
          this.tableSize = currentIndex;
        }
    }

    /// <summary>
    /// Parses one line of the form first..last; name; group, with hex limits and a decimal group,
    /// so "0000..007F; Basic Latin; 0" gives 0, 127 and group 0. An empty or whitespace-only line
    /// returns null, which ends loading, so nothing after a blank line is read.
    /// </summary>
    private UnicodeRange ReadRangeLine(StreamReader sr)
    {
      string line = sr.ReadLine();
      if (string.IsNullOrEmpty(line) || string.IsNullOrEmpty(line.Trim()))
      {
        return null;
      }
      try
      {
        string[] rangeColumns = line.Split(new string[] { ";" }, StringSplitOptions.None);
        string name = rangeColumns[1].Trim();
        string[] codePointLimits = rangeColumns[0].Split(new string[] { ".." }, StringSplitOptions.None);
        int firstCodePoint = Convert.ToInt32(codePointLimits[0], 16);
        int lastCodePoint = Convert.ToInt32(codePointLimits[1], 16);
        int groupIndex = int.Parse(rangeColumns[2].Trim());
        return new UnicodeRange(name, firstCodePoint, lastCodePoint, groupIndex);
      }
      catch (Exception ex)
      {
        // The reported position belongs to the underlying stream, which the reader's buffering may
        // have moved past the failing line. The exception is rethrown after logging.
        Log.WriteError(string.Format( "Failed to read UnicodeBlocks.dat. StreamReader position: {0}, line:{1}", sr.BaseStream.Position, line), ex);
        throw;
      }
    }

    /// <summary>
    /// Takes column 0 as a hex code point, column 1 as the name and column 2 as the general
    /// category. Only end of stream returns null; a malformed line throws to the caller.
    /// </summary>
    private UnicodeCharWithProperties ReadCharLine(StreamReader sr)
    {
      string line = sr.ReadLine();
      if (line == null)
      {
        return null;
      }
      string[] charColumns = line.Split(new char[] { ';' }, StringSplitOptions.None);
      int codePoint = Convert.ToInt32(charColumns[0], 16);
      string name = charColumns[1];
      string generalCategory = charColumns[2];
      UnicodeCharWithProperties uc = new UnicodeCharWithProperties(codePoint, name, generalCategory);
      return uc;
    }

    public void LoadJamoShortNamesFromUCBFile(string jamoPath)
    {
      using (StreamReader sr = new StreamReader(File.OpenRead(jamoPath)))
      {
        string line;
        while ((line = sr.ReadLine()) != null)
        {
          // Splitting on both ';' and '#' drops a trailing comment, so "1100; X # note" stores
          // 0x1100 with the name "X". Each line must parse, and a repeated code point throws on
          // Add.
          string[] tableCols = line.Split(new char[] { ';', '#' }, StringSplitOptions.None);
          int codePoint = Convert.ToInt32(tableCols[0].Trim(), 16);
          string name = tableCols[1].Trim();
          jamoShortNames.Add(codePoint, name);
        }
      }
    }

    /// <summary>
    /// A linear scan in load order that returns the first range containing the code point, or null.
    /// Only ranges kept by the loader are searched.
    /// </summary>
    public UnicodeRange GetRangeForCodePoint(int codePoint)
    {
      for (int i = 0; i < this.unicodeRanges.Count; i++)
      {
        if (this.unicodeRanges[i].FirstCodePoint <= codePoint && this.unicodeRanges[i].LastCodePoint >= codePoint)
        {
          return this.unicodeRanges[i];
        }
      }
      return null;
    }

    /// <summary>
    /// True only for code points the loader stored, meaning printable characters and those in the
    /// four generated blocks.
    /// </summary>
    public bool IsValidCodePoint(int codePoint)
    {
      return this.unicodeCharsByCodePoint.ContainsKey(codePoint);
    }

    /// <summary>
    /// Returns a new list, in load order, of the ranges with this group index; the list is empty if
    /// none match.
    /// </summary>
    public List<UnicodeRange> GetRangesForGroupIndex(int groupIndex)
    {
      List<UnicodeRange> retVal = new List<UnicodeRange>();
      for (int i = 0; i < this.unicodeRanges.Count; i++)
      {
        if (this.unicodeRanges[i].GroupIndex == groupIndex)
        {
          retVal.Add(this.unicodeRanges[i]);
        }
      }
      return retVal;
    }

    #endregion

    #region Public properties

    public static Dictionary<int,string> JamoShortNames
    {
      get { return UnicodeInventory.jamoShortNames; }
    }

    public int TableSize
    {
      get { return tableSize; }
    }

    public UnicodeChar[] UnicodeCharsByTableIndex
    {
      get { return unicodeChars; }
    }

    public Dictionary<int, UnicodeChar> UnicodeCharsByCodePoint
    {
      get { return unicodeCharsByCodePoint; }
    }

    public string[] Groups
    {
      get { return unicodeGroups; }
    }

    #endregion
  }
}
