using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Bridarix.Utils.Serialization;
using Bridarix.Utils;
using RentaZo.Common;

namespace RentaZo.ReferenceDocuments.Common
{
  /// <summary>
  /// Use this filter to list documents in a corpus.
  /// </summary>
  [Serializable]
  public class RefDocFilter
  {
    public RefDocType? DocumentType;
    public string[] SourceLangCodes;
    public string[] TargetLangCodes;
    public string[] Keywords;
    public string NamePart;
  }
  

  /// <summary>
  /// Describes a document stored in a corpus. It's not the identifier of a full document!
  /// You need both the corpus ID, and the RefDocInfo.ID information to identify
  /// a specific (monolingual or bilingual) document.
  /// 
  /// That is, you can have a monolingual and a bilingual document with the same
  /// ID, because monolingual documents have no target language, so the two document
  /// spaces are different for both document type, and target language.
	/// </summary>
	[Serializable]
	public class RefDocInfo : ICompactSerializable, ISerializable
	{
    /// <summary>
    /// Flag numbers are part of the stored format and must stay stable.
    /// </summary>
    private const int Flag_ReadOnly = 1;
    private const int Flag_FinishedAlignment = 2;
    private const int Flag_StructuralAlignment = 3;
    private const int Flag_TargetLangCode = 4;
    private const int Flag_OriginalExtension = 5;
    private const int Flag_Description = 6;

    /// <summary>
    /// Corpus ID this reference document belongs to.
    /// </summary>
    public uint CorpusId;
    /// <summary>
    /// Internal ID assigned to this document. Shared between monolingual and bilingual document types (but not target languages -- bilingual documents with
    /// different target languages can still have the same document ID).
    /// </summary>
    public Guid ID = Guid.NewGuid();
    /// <summary>
    /// Name assigned to the document by the author.
    /// </summary>
    public string Name;
    /// <summary>
    /// Source language code.
    /// </summary>
    public string SourceLangCode;
    /// <summary>
    /// Target language code. Not used for monolingual documents.
    /// </summary>
    public string TargetLangCode;
    /// <summary>
    /// Document type: monolingual corpus document or bilingual corpus document.
    /// </summary>
    public RefDocType DocType;
    /// <summary>
    /// A new LanguagePair is built on every access; for monolingual documents its target is null.
    /// </summary>
    public LanguagePair LanguagePair => new LanguagePair(SourceLangCode, TargetLangCode);
    /// <summary>
    /// True if the document is usable only for read-only operations. If set, any operation modifying the document will be disabled.
    /// Such contents may cause exceptions to be thrown.
    /// </summary>
    public bool ReadOnly;
    /// <summary>
    /// List of keywords describing the document contents and subject.
    /// </summary>
    public List<string> KeyWords;
    /// <summary>
    /// Tells if a bilingual document has been completely aligned.
    /// </summary>
    public bool FinishedAlignment;
    /// <summary>
    /// Original document extension for corpus \ document export.
    /// </summary>
    public string OriginalExtension;
    /// <summary>
    /// Creation and modified time of the document.
    /// </summary>
    public DateTime CreatedAt, ModifiedAt;
    /// <summary>
    /// Specifies whether the document has structural alignment and unaligned sentences.
    /// </summary>
    public bool StructuralAlignment;
		/// <summary>
		/// User-visible description of the document.
		/// </summary>
		[OptionalField]
		public string Description;

    /// <summary>
    /// Information about corpus database.
    /// </summary>
    [NonSerialized]
    [XmlIgnore]
    public CorpusInfo MyCorpusInfo;

    /// <summary>
    /// Reference to the real document in Document mode.
    /// </summary>
    [NonSerialized]
    [XmlIgnore]
    public object Document;

    public RefDocInfo() { }

    #region ICompactSerializable members
    /// <summary>
    /// This form writes no skip region, so Description is left out and a loaded document comes back
    /// with a null description.
    /// </summary>
    public void CompactSaveWithoutSkipByteRegion(ByteBuffer buff)
    {
      var b = new CompactSerializationHelper(buff,false,false);
      SetFlags(b, false);
      SaveCoreData(buff);
    }

    public void CompactSave(ByteBuffer buff)
    {
      var b = new CompactSerializationHelper(buff, true, false);
      SetFlags(b, true);
      SaveCoreData(buff);
      b.StartSkipBytesRegion();
      if (!String.IsNullOrEmpty(Description))
      {
        buff.WriteString(Description);
      }
      b.EndSkipBytesRegion();
    }

    private void SetFlags(CompactSerializationHelper csHelper, bool setDescriptionFlag)
    {
      if (ReadOnly) csHelper.SetFlag(Flag_ReadOnly);
      if (FinishedAlignment) csHelper.SetFlag(Flag_FinishedAlignment);
      if (StructuralAlignment) csHelper.SetFlag(Flag_StructuralAlignment);



      // An empty target language or extension is not written, and loads back as null.
      if (!String.IsNullOrEmpty(TargetLangCode)) csHelper.SetFlag(Flag_TargetLangCode);
      if (!String.IsNullOrEmpty(OriginalExtension)) csHelper.SetFlag(Flag_OriginalExtension);
      if (setDescriptionFlag && !String.IsNullOrEmpty(Description)) csHelper.SetFlag(Flag_Description);


      csHelper.SaveFlags();
    }

    /// <summary>
    /// SaveCoreData must write fields in the same order the ByteBuffer constructor reads them.
    /// </summary>
    private void SaveCoreData(ByteBuffer buff)
    {
      buff.WriteGUID(ID);
      buff.WriteUint(CorpusId);
      buff.WriteString(Name);
      buff.WriteString(SourceLangCode); 

      if (!String.IsNullOrEmpty(TargetLangCode)) buff.WriteString(TargetLangCode); 
      buff.WriteByte((byte)DocType); //1 byte

      if (!String.IsNullOrEmpty(OriginalExtension)) buff.WriteString(OriginalExtension); //1+ byte

      buff.WriteDateTime(CreatedAt);
      buff.WriteDateTime(ModifiedAt);

      // Keywords are always loaded into a list, even when none were saved.
      buff.CompactSaveArray(KeyWords);
    }


    public RefDocInfo(ByteBuffer buff)
    {
      var b = new CompactSerializationHelper(buff);

      ReadOnly = b.IsFlagSet(Flag_ReadOnly);
      FinishedAlignment = b.IsFlagSet(Flag_FinishedAlignment);
      StructuralAlignment = b.IsFlagSet(Flag_StructuralAlignment);



      ID = buff.ReadGUID();
      CorpusId = buff.ReadUint();
      Name = buff.ReadString();
      SourceLangCode = buff.ReadString();
      
      if (b.IsFlagSet(Flag_TargetLangCode)) TargetLangCode = buff.ReadString(); else TargetLangCode = null;
      DocType = (RefDocType)buff.ReadByte();
      if (b.IsFlagSet(Flag_OriginalExtension)) OriginalExtension = buff.ReadString(); else OriginalExtension = null;

      CreatedAt = buff.ReadDateTime();
      ModifiedAt = buff.ReadDateTime();

      KeyWords = new List<string>(buff.CreateAndCompactLoadArrayString());
      // Description is the only field in the skip region, so later fields can be added there
      // without breaking older readers.
      if (b.GetSkipBytes())
      {
        if (b.IsFlagSet(Flag_Description))
        {
          Description = buff.ReadString();
        }
        b.SkipToEndOfSkipRegion();
      }
    }
    #endregion 

    #region ISerializable members
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // Binary serialization goes through the compact form, so only the fields CompactSave writes
      // survive the round trip; MyCorpusInfo and Document do not.
      info.AddValue("compactbytes", ByteBuffer.CompactSaveAndGetBytes(this)); 
    }

    public RefDocInfo(SerializationInfo info, StreamingContext context)
      : this(new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[]))))
    {
      
    }
    #endregion

  }
}
