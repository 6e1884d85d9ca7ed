/*
 * Holds the conversion settings for one XML element name, together with the per-attribute settings
 * it owns, and uses them while documents are converted. Load reads one Tag element from a
 * configuration reader and Save writes the same layout back, with an explicit Attributes child
 * that holds each attribute's own record. During conversion, IsNonTranslatable combines the
 * attribute rules with the tag's own flag, and BreakSegmentAfterTag, the context, comment and
 * preview checks and isNeededForExport answer questions about a tag from the document. A small
 * table records up to 16 begin/end line pairs where the element was seen. getPrunedVersion and the
 * copy constructor derive further instances from an existing one.
 */
namespace RentaZo.DocConverters.XML
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Xml;

  using RentaZo.Common;
  using RentaZo.CoreStructures;
  using RentaZo.DocConverterFramework.Sdk;

  /// <summary>
  /// Settings for one element name: flags written by Save and read by Load, a list of
  /// XmlAttribute_v2 entries, and a fixed table of where the element occurred.
  /// </summary>
  [Serializable]
  [global::System.Xml.Serialization.XmlInclude(typeof(XmlAttribute_v2))]
  public class XmlTag_v2
  {
    #region constants for serialization
    /// <summary>
    /// Element names, attribute names and yes/no values of the saved configuration; Save and Load
    /// both use them, so changing any text here stops existing files from loading as before.
    /// </summary>
    const string Tag_Tag = "Tag";
    const string Att_Name = "name";
    const string Att_Placeholder = "placeholder";
    const string Att_TagRequired = "tagrequired";
    const string Att_Inline = "inline";
    const string Att_IsContext = "iscontxt";
    const string Att_CommentSiblingsAs = "commentsiblingsas";
    const string Att_ContextSiblingsAs = "contextsiblingsas";
    const string Att_PreviewIdSiblingsAs = "previewidsiblingsas";
    const string Att_NonTranslated = "nontranslated";
    const string Att_TransTypeSeverity = "translationtypeseverity";
    const string Att_WSHandling = "wshandling";
    const string Att_Highlight = "highlight";
    const string Att_TrackChangeSource = "trackchangesource";
    /// <summary>
    /// Load treats any value other than Val_Yes as false, so a boolean attribute with unexpected
    /// text reads as "no".
    /// </summary>
    const string Val_Yes = "yes";
    const string Val_No = "no";
    const string Tag_Attributes = "Attributes";
    const string Att_IsComment = "iscomment";
    const string Att_IsStructContext = "isstructcontext";
    const string Att_IsPreviewUrl = "ispreviewurl";
    const string Att_IsPreviewId = "ispreviewid";

    const string Att_BreakSegmentAfterTag = "breaksegmentaftertag";
    const string Att_TreatAsSegmentPartBreak = "treatassegmentpartbreak";
    const string Att_HideTranslatableAttsInDynamicNontransCase = "hidetranslatableattsindynamicnontranscase";
    const string Att_BreakSegmentAtNewLineIfTagIsWsPreserve = "breaksegmentatnewlineiftagiswspreserve";
    #endregion

    /// <summary>
    /// Saved and loaded under Att_TreatAsSegmentPartBreak.
    /// </summary>
    public bool TreatAsSegmentPart
    {
      get { return this.treatAsSegmentPart; }
      set { this.treatAsSegmentPart = value; }
    }

    public bool BreakSegmentAtNewLineIfTagIsWsPreserve
    {
      [DebuggerStepThrough]
      get { return this.breakSegmentAtNewLineIfTagIsWsPreserve; }
      [DebuggerStepThrough]
      set { this.breakSegmentAtNewLineIfTagIsWsPreserve = value; }
    }

    /// <summary>
    /// Write-only; the stored mode is read back through BreakSegmentAfterTag(ExITag).
    /// </summary>
    public SegmentBreakType BreakSegmentAfterTagType
    {
      set
      {
        this.breakSegmentAfterTag = value;
      }
    }

    /// <summary>
    /// Maps TagRequired onto the core RequiredType; values outside the three handled cases throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public RentaZo.CoreStructures.TagDefinitionElement.RequiredType Required
    {
      get
      {
        switch (this.TagRequired)
        {
          case TagRequiredType.None://This is considered obsolete, just treat it as one of the other universal values.
          case TagRequiredType.Normal:
            return TagDefinitionElement.RequiredType.Normal;
          case TagRequiredType.Optional:
            return TagDefinitionElement.RequiredType.Optional;
          case TagRequiredType.Required:
            return TagDefinitionElement.RequiredType.Required;
        }
        throw new ArgumentOutOfRangeException();
      }
    }

    /// <summary>
    /// Which tag kinds end a segment; BreakSegmentAfterTag interprets it, and Load accepts exactly
    /// these member names.
    /// </summary>
    public enum SegmentBreakType
    {
      none,
      BreakAfterOpenTag,
      BreakAfterCloseTag,
      BreakAfterAnyTag
    }

    /// <summary>
    /// Result of IsNonTranslatable: whether the tag is non-translatable and how strong that
    /// decision is.
    /// </summary>
    public struct TranslatabilityDecision
    {
      public bool NonTranslatable;
      public TranslationTypeSeverityType SeverityType;
    }

    private string name = "";
    /// <summary>
    /// Holds XmlAttribute_v2 items only; the add methods keep names unique by exact, case-sensitive
    /// comparison.
    /// </summary>
    private ArrayList attributes = new ArrayList();
    /// <summary>
    /// Sixteen rows of (begin line, end line); a row whose begin is 0 counts as empty, and an end
    /// of -1 marks an occurrence still waiting for its end line.
    /// </summary>
    private int[,] occurences = new int[16, 2];

    private bool inline = false;
    private bool nontrans = false;
    private TranslationTypeSeverityType transTypeSeverity;
    private bool placeholder = false;
    /// <summary>
    /// OptionalField lets binary deserialization of older streams without this field succeed,
    /// leaving the default None, which the TagRequired getter resolves from placeholder.
    /// </summary>
    [global::System.Runtime.Serialization.OptionalField]
    private TagRequiredType tagRequired;
    private WSHandlingType wshandling;
    private HighlightType highlight;
    [global::System.Runtime.Serialization.OptionalField]
    private TrackChangeSource trackChangeSource = TrackChangeSource.None;
    private bool isContextID = false;
    private bool isComment = false;
    [global::System.Runtime.Serialization.OptionalField]
    private bool isPreviewUrl;
    [global::System.Runtime.Serialization.OptionalField]
    private bool isPreviewId;
    [global::System.Runtime.Serialization.OptionalField]
    private SiblingsAsType commentSiblingsAs;
    [global::System.Runtime.Serialization.OptionalField]
    private SiblingsAsType contextSiblingsAs;
    [global::System.Runtime.Serialization.OptionalField]
    private SiblingsAsType previewIdSiblingsAs;
    private bool isStructContext = false;
    private bool treatAsSegmentPart = false;
    private bool hideTranslatableAttsInDynamicNontransCase = true;
    private bool breakSegmentAtNewLineIfTagIsWsPreserve = false;

    private SegmentBreakType breakSegmentAfterTag = SegmentBreakType.none;

    /// <summary>
    /// Trims the name; a null name throws from Trim.
    /// </summary>
    public XmlTag_v2( string name )
    {
      this.name = name.Trim();
    }

    /// <summary>
    /// Copies every setting and builds a new XmlAttribute_v2 from each attribute; the occurrence
    /// table is not copied, so the copy starts with all 16 rows empty.
    /// </summary>
    public XmlTag_v2( XmlTag_v2 t )
    {
      this.attributes.Clear();
      foreach ( XmlAttribute_v2 att in t.attributes )
        this.attributes.Add( new XmlAttribute_v2( att ) );

      this.inline = t.inline;
      this.isContextID = t.isContextID;
      this.isComment = t.isComment;
      this.isPreviewUrl = t.isPreviewUrl;
      this.isPreviewId = t.isPreviewId;
      this.commentSiblingsAs = t.commentSiblingsAs;
      this.contextSiblingsAs = t.contextSiblingsAs;
      this.previewIdSiblingsAs = t.previewIdSiblingsAs;
      this.isStructContext = t.isStructContext;
      this.name = t.name;
      this.nontrans = t.nontrans;
      this.transTypeSeverity = t.transTypeSeverity;
      this.wshandling = t.wshandling;
      this.highlight = t.highlight;
      this.trackChangeSource = t.trackChangeSource;
      this.breakSegmentAfterTag = t.breakSegmentAfterTag;
      this.placeholder = t.placeholder;
      // Goes through the property, so placeholder is rewritten here: a source with stored None and
      // placeholder true yields Required through the getter, the setter stores Required, and
      // placeholder stays true.
      this.TagRequired = t.TagRequired;
      this.treatAsSegmentPart = t.treatAsSegmentPart;
      this.hideTranslatableAttsInDynamicNontransCase = t.hideTranslatableAttsInDynamicNontransCase;
      this.breakSegmentAtNewLineIfTagIsWsPreserve = t.breakSegmentAtNewLineIfTagIsWsPreserve;
    }

    /// <summary>
    /// The name is already trimmed by both constructors and by Load; trimming again costs only a
    /// new string.
    /// </summary>
    public string Name
    {
      get { return name.Trim(); }
    }

    public bool Inline
    {
      get { return inline; }
      set { inline = value; }
    }

    public bool HideTranslatableAttsInDynamicNontransCase
    {
      get { return hideTranslatableAttsInDynamicNontransCase; }
      set { hideTranslatableAttsInDynamicNontransCase = value; }
    }

    public bool Placeholder
    {
      get { return placeholder; }
      set { placeholder = value; }
    }

    /// <summary>
    /// Getter resolves a stored None from placeholder (true gives Required, false gives Normal), so
    /// it never returns None. Setter keeps placeholder in step: it becomes true only for Required,
    /// so setting Optional clears a placeholder flag set earlier.
    /// </summary>
    public TagRequiredType TagRequired
    {
      get 
      {
        if (tagRequired == TagRequiredType.None)//to handle older files, when the column was not written.
        {
          if (placeholder)
            return TagRequiredType.Required;
          return TagRequiredType.Normal;
        }
        return tagRequired;
      }

      set
      {
        this.tagRequired = value;
        this.placeholder = tagRequired == TagRequiredType.Required;
      } 
    }

    /// <summary>
    /// Setting this always resets the severity to Week; use SetNonTranslated to set both values
    /// together.
    /// </summary>
    public bool NonTranslated
    {
      get { return nontrans; }
      set
      {
        nontrans = value;
        transTypeSeverity = TranslationTypeSeverityType.Week;
      } 
    }

    /// <summary>
    /// Sets the flag and its severity without the reset the NonTranslated setter performs.
    /// </summary>
    public void SetNonTranslated(bool nonTranslatedToSet, TranslationTypeSeverityType severityToSet)
    {
      this.nontrans = nonTranslatedToSet;
      this.transTypeSeverity = severityToSet;
    }

    public WSHandlingType WSHandling
    {
      get { return wshandling; }
      set { wshandling = value; }
    }

    public HighlightType Highlight
    {
      get
      {
        return highlight;
      }
      set
      {
        highlight = value;
      }
    }

    public TrackChangeSource TrackChangeSource
    {
      get
      {
        return trackChangeSource;
      }
      set
      {
        trackChangeSource = value;
      }
    }

    public bool IsComment
    {
      get { return isComment; }
      set { isComment = value; }
    }

    public bool IsContextID
    {
      get { return isContextID; }
      set { isContextID = value; }
    }

    public bool IsPreviewUrl
    {
      get { return isPreviewUrl; }
      set { isPreviewUrl = value; }
    }

    public bool IsPreviewId
    {
      get { return isPreviewId; }
      set { isPreviewId = value; }
    }

    public SiblingsAsType CommentSiblingsAs
    {
      get { return commentSiblingsAs; }
      set { commentSiblingsAs = value; }
    }

    public SiblingsAsType ContextSiblingsAs
    {
      get { return contextSiblingsAs; }
      set { contextSiblingsAs = value; }
    }

    public SiblingsAsType PreviewIdSiblingsAs
    {
      get { return previewIdSiblingsAs; }
      set { previewIdSiblingsAs = value; }
    }

    public bool IsStructContext
    {
      get { return isStructContext; }
      set { isStructContext = value; }
    }

    /// <summary>
    /// Adds a new attribute for each name not yet present; a name repeated inside the array is
    /// added once, because the second pass finds the entry the first one added.
    /// </summary>
    public void AddAttributes( string[] attributenames )
    {
      for ( int i = 0; i < attributenames.Length; i++ )
      {
        bool have = false;
        foreach ( XmlAttribute_v2 a in attributes )
          if ( a.Name == attributenames[i] )
            have = true;
        if ( !have )
          attributes.Add( new XmlAttribute_v2( attributenames[i] ) );
      }
    }

    /// <summary>
    /// Fills the first empty row; when all 16 rows are used the call is ignored. Passing -1 as
    /// endline leaves the row open for AddEndOccurence, and a beginline of 0 would make the row
    /// look empty again.
    /// </summary>
    public void AddOccurence( int beginline, int endline )
    {
      for ( int i = 0; i < 16; i++ )
      {
        if ( occurences[i, 0] == 0 )
        {
          occurences[i, 0] = beginline;
          occurences[i, 1] = endline;
          return;
        }
      }
    }

    /// <summary>
    /// Scans from the last row back, so the most recently opened occurrence is closed first; with
    /// rows (3,-1) and (7,-1), calling with 9 gives (7,9) and leaves (3,-1) open. Without an open
    /// row nothing changes.
    /// </summary>
    public void AddEndOccurence( int line )
    {
      for ( int i = 15; i >= 0; i-- )
      {
        if ( occurences[i, 0] != 0 && occurences[i, 1] == -1 )
        {
          occurences[i, 1] = line;
          return;
        }
      }
    }

    /// <summary>
    /// Returns a new list holding the same items, so adding to or removing from it leaves the tag's
    /// own collection unchanged.
    /// </summary>
    public List<XmlAttribute_v2> GetAllAttributes()
    {
      if ( attributes == null )
        return null;
      List<XmlAttribute_v2> alist = new List<XmlAttribute_v2>();
      foreach ( XmlAttribute_v2 a in attributes )
        alist.Add( a );
      return alist;
    }

    /// <summary>
    /// Names in stored order; duplicates are skipped even though the add methods already prevent
    /// them.
    /// </summary>
    public List<string> GetAttributeNames()
    {
      List<string> alist = new List<string>();
      foreach ( XmlAttribute_v2 a in attributes )
        if ( !alist.Contains( a.Name ) )
          alist.Add( a.Name );
      return alist;
    }

    /// <summary>
    /// Returns the first match or null. The case-insensitive form lowercases both names with the
    /// invariant culture, so "Lang" and "LANG" match; the other form needs an exact match.
    /// </summary>
    public XmlAttribute_v2 GetAttribute( string name, bool handleNameCaseInsensitive )
    {
      foreach ( XmlAttribute_v2 a in attributes )
      {
        if ( handleNameCaseInsensitive )
        {
          if ( a.Name.ToLower( System.Globalization.CultureInfo.InvariantCulture ) == name.ToLower(System.Globalization.CultureInfo.InvariantCulture) )
            return a;
          continue;
        }

        if ( a.Name == name )
          return a;
      }
      return null;
    }

    public XmlAttribute_v2 GetAttribute( string name )
    {
      return GetAttribute( name, false );
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not shift unvisited items, and removes every entry with
    /// that exact name.
    /// </summary>
    public void RemoveAttribute( string attname )
    {
      for ( int i = attributes.Count - 1; i >= 0; i-- )
        if ( ( attributes[i] as XmlAttribute_v2 ).Name == attname )
          attributes.RemoveAt( i );
    }

    /// <summary>
    /// occurences.Length is 32, so the loop covers the 16 rows; the first empty row's index is the
    /// count, and 16 is returned when every row is used.
    /// </summary>
    public int GetOccurenceCount()
    {
      for ( int i = 0; i < occurences.Length / 2; i++ )
      {
        if ( occurences[i, 0] == 0 )
          return i;
      }
      return 16;
    }

    /// <summary>
    /// No range check: idx must be 0 to 15, or the array access throws.
    /// </summary>
    public int GetOccurenceStart( int idx )
    {
      return occurences[idx, 0];
    }

    public int GetOccurenceEnd( int idx )
    {
      return occurences[idx, 1];
    }

    public int GetSameOccurenceCount( int idx )
    {
      int c = 0;
      for ( int i = idx - 1; i >= 0; i-- )
        if ( occurences[i, 0] == occurences[idx, 0] )
          c++;
      return c;
    }

    /// <summary>
    /// Builds a semicolon-separated summary from resource strings in a fixed order: inline or
    /// structural, non-translated, placeholder, whitespace mode, context, comment. An inline,
    /// non-translated tag with Preserve gives the inline, non-translated and preserve abbreviations
    /// joined by ";".
    /// </summary>
    public string GetInfo()
    {
      string s = "";
      if ( inline )
        s += RentaZoResourceManager.Instance.GetTrickyString( "XmlFormatConfiguratorForm.AbrevInline" );
      else s += RentaZoResourceManager.Instance.GetTrickyString( "XmlFormatConfiguratorForm.AbrevStruct" );


      if ( nontrans )
        s += ";" + RentaZoResourceManager.Instance.GetTrickyString( "XmlFormatConfiguratorForm.AbrevNonTrans" );

      if ( placeholder )
        s += ";" + RentaZoResourceManager.Instance.GetTrickyString( "XmlFormatConfiguratorForm.AbrevPlaceholder" );

      // The separator is written before the switch, so a whitespace value outside the three cases
      // leaves a trailing ";" with no abbreviation.
      s += ";";
      switch ( wshandling )
      {
        case WSHandlingType.Inherit:
          s += RentaZoResourceManager.Instance.GetTrickyString( "XmlFormatConfiguratorForm.AbrevInherit" );
          break;
        case WSHandlingType.Normalize:
          s += RentaZoResourceManager.Instance.GetTrickyString( "XmlFormatConfiguratorForm.AbrevNormalize" );
          break;
        case WSHandlingType.Preserve:
          s += RentaZoResourceManager.Instance.GetTrickyString( "XmlFormatConfiguratorForm.AbrevPreserve" );
          break;
      }

      if ( isContextID )
        s += ";" + RentaZoResourceManager.Instance.GetTrickyString( "XmlFormatConfiguratorForm.AbrevContext" );

      if ( isComment )
        s += ";" + RentaZoResourceManager.Instance.GetTrickyString( "XmlFormatConfiguratorForm.AbrevComment" );

      return s;
    }

    /// <summary>
    /// Delegates to the first attribute with that exact name; an unknown name yields an empty
    /// string.
    /// </summary>
    public string GetInfo( string attname )
    {
      foreach ( XmlAttribute_v2 a in attributes )
        if ( a.Name == attname )
          return a.GetInfo();
      return "";
    }

    /// <summary>
    /// Copies all tag settings but keeps only attributes that are translatable, named xml:lang, or
    /// carry track change data. Kept attributes are added as they are, not rebuilt as in the copy
    /// constructor.
    /// </summary>
    public XmlTag_v2 getPrunedVersion()
    {
      XmlTag_v2 tag = new XmlTag_v2( this.name );
      tag.inline = this.inline;
      tag.isContextID = this.isContextID;
      tag.isComment = this.isComment;
      tag.isPreviewId = this.isPreviewId;
      tag.isPreviewUrl = this.isPreviewUrl;

      tag.commentSiblingsAs = this.commentSiblingsAs;
      tag.contextSiblingsAs = this.contextSiblingsAs;
      tag.previewIdSiblingsAs = this.previewIdSiblingsAs;

      tag.isStructContext = this.isStructContext;
      tag.name = this.name;
      tag.nontrans = this.nontrans;
      tag.transTypeSeverity = this.transTypeSeverity;
      tag.wshandling = wshandling;
      tag.highlight = highlight;
      tag.trackChangeSource = trackChangeSource;
      tag.breakSegmentAfterTag = breakSegmentAfterTag;
      tag.placeholder = placeholder;
      // Goes through the TagRequired setter, which rewrites placeholder after the plain copy
      // above, as in the copy constructor.
      tag.TagRequired = this.TagRequired;

      tag.treatAsSegmentPart = this.treatAsSegmentPart;
      tag.hideTranslatableAttsInDynamicNontransCase = hideTranslatableAttsInDynamicNontransCase;
      tag.breakSegmentAtNewLineIfTagIsWsPreserve = breakSegmentAtNewLineIfTagIsWsPreserve;

      // Assigns the same array, so later AddOccurence or AddEndOccurence calls on either tag
      // change both.
      tag.occurences = occurences;
      foreach ( XmlAttribute_v2 att in this.attributes )
      {
        if ( att.Translatable != AttributeTranslatabilityType.no || att.Name == "xml:lang" || att.TrackChangeDataType != TrackChangeDataType.None )
        {
          tag.attributes.Add(att);
        }
      }
      return tag;
    }

    /// <summary>
    /// Writes one Tag element whose attributes mirror the fields, with booleans as yes/no and enums
    /// by member name, then an Attributes child holding each attribute's record.
    /// </summary>
    public void Save(XmlTextWriter config)
    {
      config.WriteStartElement(XmlTag_v2.Tag_Tag);
      config.WriteAttributeString(XmlTag_v2.Att_Name, this.name.Trim());
      config.WriteAttributeString(XmlTag_v2.Att_Inline, this.inline ? XmlTag_v2.Val_Yes : XmlTag_v2.Val_No);
      config.WriteAttributeString(XmlTag_v2.Att_Placeholder, this.placeholder ? XmlTag_v2.Val_Yes : XmlTag_v2.Val_No);
      // Written through the getter, so a stored None is saved as Required or Normal.
      config.WriteAttributeString(XmlTag_v2.Att_TagRequired, this.TagRequired.ToString());
      config.WriteAttributeString(XmlTag_v2.Att_IsContext, this.isContextID ? XmlTag_v2.Val_Yes : XmlTag_v2.Val_No);
      config.WriteAttributeString(XmlTag_v2.Att_IsComment, this.isComment ? XmlTag_v2.Val_Yes : XmlTag_v2.Val_No);
      config.WriteAttributeString(XmlTag_v2.Att_IsPreviewUrl, this.isPreviewUrl ? XmlTag_v2.Val_Yes : XmlTag_v2.Val_No);
      config.WriteAttributeString(XmlTag_v2.Att_IsPreviewId, this.isPreviewId ? XmlTag_v2.Val_Yes : XmlTag_v2.Val_No);
      config.WriteAttributeString(XmlTag_v2.Att_CommentSiblingsAs, this.commentSiblingsAs.ToString());
      config.WriteAttributeString( XmlTag_v2.Att_ContextSiblingsAs, this.contextSiblingsAs.ToString() );
      config.WriteAttributeString( XmlTag_v2.Att_PreviewIdSiblingsAs, this.previewIdSiblingsAs.ToString() );

      config.WriteAttributeString(XmlTag_v2.Att_IsStructContext, this.isStructContext ? XmlTag_v2.Val_Yes : XmlTag_v2.Val_No);

      config.WriteAttributeString(XmlTag_v2.Att_NonTranslated, this.nontrans ? XmlTag_v2.Val_Yes : XmlTag_v2.Val_No);
      config.WriteAttributeString(XmlTag_v2.Att_TransTypeSeverity, this.transTypeSeverity.ToString());
      config.WriteAttributeString(XmlTag_v2.Att_WSHandling, this.wshandling.ToString());
      config.WriteAttributeString(XmlTag_v2.Att_Highlight, this.highlight.ToString());
      // Omitted when None; Load then falls back to None.
      if (this.trackChangeSource != TrackChangeSource.None)
      {
        config.WriteAttributeString(XmlTag_v2.Att_TrackChangeSource, this.trackChangeSource.ToString());
      }
      config.WriteAttributeString(XmlTag_v2.Att_BreakSegmentAfterTag, this.breakSegmentAfterTag.ToString());
      config.WriteAttributeString(XmlTag_v2.Att_TreatAsSegmentPartBreak, this.treatAsSegmentPart ? XmlTag_v2.Val_Yes : XmlTag_v2.Val_No);
      config.WriteAttributeString(XmlTag_v2.Att_HideTranslatableAttsInDynamicNontransCase, hideTranslatableAttsInDynamicNontransCase ? Val_Yes : Val_No);
      config.WriteAttributeString(XmlTag_v2.Att_BreakSegmentAtNewLineIfTagIsWsPreserve, breakSegmentAtNewLineIfTagIsWsPreserve ? Val_Yes : Val_No);
      config.WriteStartElement(XmlTag_v2.Tag_Attributes);
      foreach (XmlAttribute_v2 att in this.attributes)
        att.Save(config, this.trackChangeSource != TrackChangeSource.None);
      // Full end elements keep an explicit closing tag even when the list is empty; Load relies on
      // meeting the Attributes end element inside its loop and then reads two end elements.
      config.WriteFullEndElement();
      config.WriteFullEndElement();
    }

    public enum XmlConfigVersion
    {
      V2
    };

    /// <summary>
    /// Expects the reader on a Tag start element. Returns null when the element is not a Tag, when
    /// name, inline, placeholder, nontranslated or wshandling is missing, when no Attributes
    /// element follows, or when any attribute fails to load; every other setting falls back to a
    /// default when absent.
    /// </summary>
    public static XmlTag_v2 Load( XmlTextReader config, XmlConfigVersion detectedversion )
    {
      if ( config.NodeType != XmlNodeType.Element || config.Name != Tag_Tag )
        return null;
      if ( !config.MoveToAttribute( Att_Name ) )
        return null;
      XmlTag_v2 tag = new XmlTag_v2( config.Value.Trim() );

      if ( !config.MoveToAttribute( Att_Inline ) )
        return null;
      tag.inline = config.Value == Val_Yes;

      if ( !config.MoveToAttribute( Att_Placeholder ) )
        return null;
      tag.placeholder = config.Value == Val_Yes;

      // A missing tagrequired is derived from placeholder. A present one is parsed strictly:
      // unknown text makes Enum.Parse throw. The setter then overwrites placeholder, so
      // placeholder="yes" with tagrequired="Optional" loads with placeholder false.
      if (!config.MoveToAttribute(Att_TagRequired))
        tag.TagRequired = tag.placeholder ? TagRequiredType.Required : TagRequiredType.Normal;
      else tag.TagRequired = (TagRequiredType)Enum.Parse(typeof(TagRequiredType), config.Value);

      if ( !config.MoveToAttribute( Att_IsContext ) )
        tag.isContextID = false;
      else
        tag.isContextID = config.Value == Val_Yes;

      if ( !config.MoveToAttribute( Att_IsComment ) )
        tag.isComment = false;
      else tag.isComment = config.Value == Val_Yes;

      if ( !config.MoveToAttribute( Att_IsPreviewUrl ) )
        tag.isPreviewUrl = false;
      else tag.isPreviewUrl = config.Value == Val_Yes;

      if ( !config.MoveToAttribute( Att_IsPreviewId ) )
        tag.isPreviewId = false;
      else tag.isPreviewId = config.Value == Val_Yes;

      // Only the two known names are accepted; missing or unknown text gives OnlyFollowing.
      if ( config.MoveToAttribute( Att_CommentSiblingsAs ) )
      {
        switch ( config.Value )
        {
          case "OnlyFollowing":
            tag.commentSiblingsAs = SiblingsAsType.OnlyFollowing;
            break;
          case "PrecedingAndFollowing":
            tag.commentSiblingsAs = SiblingsAsType.PrecedingAndFollowing;
            break;
          default:
            tag.commentSiblingsAs = SiblingsAsType.OnlyFollowing;
            break;
        }
      }
      else tag.commentSiblingsAs = SiblingsAsType.OnlyFollowing;

      if ( config.MoveToAttribute( Att_ContextSiblingsAs ) )
      {
        switch ( config.Value )
        {
          case "OnlyFollowing":
            tag.contextSiblingsAs = SiblingsAsType.OnlyFollowing;
            break;
          case "PrecedingAndFollowing":
            tag.contextSiblingsAs = SiblingsAsType.PrecedingAndFollowing;
            break;
          default:
            tag.contextSiblingsAs = SiblingsAsType.OnlyFollowing;
            break;
        }
      }
      else tag.contextSiblingsAs = SiblingsAsType.OnlyFollowing;

      SiblingsAsType idSiblingsResult;
      // Uses Enum.TryParse instead of fixed names, so any member name of SiblingsAsType, or a
      // numeric string, is accepted; text that does not parse gives OnlyFollowing.
      if (config.MoveToAttribute(Att_PreviewIdSiblingsAs))
      {
        if (Enum.TryParse(config.Value, out idSiblingsResult))
          tag.previewIdSiblingsAs = idSiblingsResult;
        else tag.previewIdSiblingsAs = SiblingsAsType.OnlyFollowing;
      }
      else tag.previewIdSiblingsAs = SiblingsAsType.OnlyFollowing;

      if ( !config.MoveToAttribute( Att_IsStructContext ) )
        tag.isStructContext = false;
      else tag.isStructContext = config.Value == Val_Yes;

      if ( !config.MoveToAttribute( Att_NonTranslated ) )
        return null;
      tag.nontrans = config.Value == Val_Yes;

      // Missing or unparsable severity falls back to Week.
      TranslationTypeSeverityType nonTransSeverity;
      if (config.MoveToAttribute(Att_TransTypeSeverity))
      {
        if (Enum.TryParse(config.Value, out nonTransSeverity))
          tag.transTypeSeverity = nonTransSeverity;
        else tag.transTypeSeverity = TranslationTypeSeverityType.Week;
      }
      else
        tag.transTypeSeverity = TranslationTypeSeverityType.Week;

      if ( !config.MoveToAttribute( Att_WSHandling ) )
        return null;
      // Unknown text leaves the field at the default value of WSHandlingType, since no case
      // matches.
      switch ( config.Value )
      {
        case "Inherit":
          tag.wshandling = WSHandlingType.Inherit;
          break;
        case "Preserve":
          tag.wshandling = WSHandlingType.Preserve;
          break;
        case "Normalize":
          tag.wshandling = WSHandlingType.Normalize;
          break;
      }

      // A missing attribute gives NoHighlight, but unknown text leaves the field at the default
      // value of HighlightType.
      if ( config.MoveToAttribute( Att_Highlight ) )
      {
        switch (config.Value)
        {
          case "NoHighlight":
            tag.highlight = HighlightType.NoHighlight;
            break;
          case "Information":
            tag.highlight = HighlightType.Information;
            break;
          case "Warning":
            tag.highlight = HighlightType.Warning;
            break;
          case "Error":
            tag.highlight = HighlightType.Error;
            break;
          case "Other":
            tag.highlight = HighlightType.Other;
            break;
          default:
            break;
        }
      }
      else tag.highlight = HighlightType.NoHighlight;

      // Unknown text leaves the None set by the field initializer.
      if (config.MoveToAttribute(Att_TrackChangeSource))
      {
        switch (config.Value)
        {
          case "None":
            tag.trackChangeSource = TrackChangeSource.None;
            break;
          case "Insert":
            tag.trackChangeSource = TrackChangeSource.Insert;
            break;
          case "Delete":
            tag.trackChangeSource = TrackChangeSource.Delete;
            break;
          default:
            break;
        }
      }
      else tag.trackChangeSource = TrackChangeSource.None;
      if ( !config.MoveToAttribute( Att_BreakSegmentAfterTag ) )
        tag.breakSegmentAfterTag = SegmentBreakType.none;
      else
      {
        switch ( config.Value )
        {
          case "none":
            tag.breakSegmentAfterTag = SegmentBreakType.none;
            break;
          case "BreakAfterOpenTag":
            tag.breakSegmentAfterTag = SegmentBreakType.BreakAfterOpenTag;
            break;
          case "BreakAfterCloseTag":
            tag.breakSegmentAfterTag = SegmentBreakType.BreakAfterCloseTag;
            break;
          case "BreakAfterAnyTag":
            tag.breakSegmentAfterTag = SegmentBreakType.BreakAfterAnyTag;
            break;
          default:
            tag.breakSegmentAfterTag = SegmentBreakType.none;
            break;
        }
      }
      if ( !config.MoveToAttribute( Att_TreatAsSegmentPartBreak ) )
        tag.treatAsSegmentPart = false;
      else
        tag.treatAsSegmentPart = config.Value == Val_Yes;

      // A missing value keeps the true set by the field initializer.
      if (config.MoveToAttribute(Att_HideTranslatableAttsInDynamicNontransCase))
        tag.hideTranslatableAttsInDynamicNontransCase = config.Value == Val_Yes;

      if (!config.MoveToAttribute(Att_BreakSegmentAtNewLineIfTagIsWsPreserve))
        tag.breakSegmentAtNewLineIfTagIsWsPreserve = false;
      else
        tag.breakSegmentAtNewLineIfTagIsWsPreserve = config.Value == Val_Yes;
      // Moves forward to the Attributes element; if none follows, loading fails and the reader is
      // left where the search stopped.
      if (!config.ReadToFollowing(Tag_Attributes))
        return null; //we don't end the Att record here!!!

      // Steps past the Attributes start tag; each XmlAttribute_v2.Load call must advance the
      // reader, and the loop ends on the Attributes end element or at end of input.
      config.Read();
      while ( config.Name != Tag_Attributes && !config.EOF )
      {
        XmlAttribute_v2 a = XmlAttribute_v2.Load( config, detectedversion );
        if ( a == null )
          return null;
        tag.attributes.Add( a );
      }
      // A track-changed tag needs exactly two attributes of type Author or Timestamp together; one
      // Author plus two Timestamp counts 3 and throws, and so does a tag with none.
      if (tag.trackChangeSource != TrackChangeSource.None)
      {
        int trackChangeAttCount = 0;
        foreach (XmlAttribute_v2 trackChangeAtt in tag.attributes)
        {
          if (trackChangeAtt.TrackChangeDataType == TrackChangeDataType.Author || 
            trackChangeAtt.TrackChangeDataType == TrackChangeDataType.Timestamp)
            trackChangeAttCount++;
        }
        if (trackChangeAttCount != 2)
          throw new Exception("If a tag is track changed, it must have 2 attributes that hold the track change related data.");
      }
      // Consumes the end tags of Attributes and then Tag, leaving the reader after this tag's
      // record.
      config.ReadEndElement();
      config.ReadEndElement();
      return tag;
    }

    /// <summary>
    /// Keeps the existing entry when the name is already present, so the passed attribute is
    /// dropped silently.
    /// </summary>
    public void AddAttribute( XmlAttribute_v2 aa )
    {
      foreach ( XmlAttribute_v2 a in attributes )
        if ( a.Name == aa.Name )
          return;
      attributes.Add( aa );
    }

    /// <summary>
    /// Combines the per-attribute rules into one decision. Each configured attribute with a
    /// non-translatability rule is matched by exact name against the document tag's attributes,
    /// using the first hit. When at least one attribute takes part, its combined result is returned
    /// even if false; the tag's own flag and severity are used only when none does.
    /// </summary>
    public TranslatabilityDecision IsNonTranslatable( ExITag tag )
    {
      TranslatabilityDecision tagTranslatability;
      tagTranslatability.NonTranslatable = false;
      tagTranslatability.SeverityType = TranslationTypeSeverityType.Week;
      bool attributeIsSpecified = false;
      List<string> specialValueCollectionCopy = new List<string>();
      foreach (XmlAttribute_v2 att in this.attributes)
      {
        // Stays null when the document tag lacks the attribute, so a missing value is tested
        // against the value list as null.
        string actualAttributeValue = null;
        bool attributeIsPresentInTag = false;

        foreach (var exAttr in tag.Attributes)
        {
          if (exAttr.Name == att.Name)
          {
            attributeIsPresentInTag = true;
            actualAttributeValue = exAttr.Value;
            break;
          }
        }

        if (att.NonTransType != AttributeNontranslatebleTypeForTag.None)
        {
          // An attribute missing from the tag still takes part unless its handling treats the
          // missing value as not part of the list, except for the inverted list, where it always takes part.
          if (attributeIsPresentInTag || att.AttributeMissingTranslatabilityHandling != AttributeMissingTranslatabilityHandling.TreatMissingValueAsNotPartOfList
            || att.NonTransType == AttributeNontranslatebleTypeForTag.NonTransIfNotSpecified)
          {
            attributeIsSpecified = true;

            TranslatabilityDecision attributeTranslatability
              = new TranslatabilityDecision { NonTranslatable = false, SeverityType = att.TranslationTypeSeverity };
            switch (att.NonTransType)
            {
              case AttributeNontranslatebleTypeForTag.NonTransIfSpecified:
                // NonTransIfSpecified: listed value means non-translatable; a missing value counts
                // as listed under TreatMissingValueAsPartOfList, and under TreatAsSpecialValue a
                // value not found falls back to the tag's own NonTranslated flag.
                specialValueCollectionCopy.Clear();
                specialValueCollectionCopy.AddRange(att.NonTransValues);
                if (attributeIsPresentInTag || att.AttributeMissingTranslatabilityHandling == AttributeMissingTranslatabilityHandling.TreatAsSpecialValue)
                {
                  if (specialValueCollectionCopy.Contains(actualAttributeValue))
                    attributeTranslatability.NonTranslatable = true;
                }

                if (!attributeIsPresentInTag && att.AttributeMissingTranslatabilityHandling == AttributeMissingTranslatabilityHandling.TreatMissingValueAsPartOfList)
                {
                  attributeTranslatability.NonTranslatable = true;
                }

                if (att.AttributeMissingTranslatabilityHandling == AttributeMissingTranslatabilityHandling.TreatAsSpecialValue && !attributeTranslatability.NonTranslatable)
                {
                  attributeTranslatability.NonTranslatable = this.NonTranslated;
                }
                break;
              // NonTransIfNotSpecified is the inverse: a value not in the list means
              // non-translatable, and a missing value counts under
              // TreatMissingValueAsNotPartOfList.
              case AttributeNontranslatebleTypeForTag.NonTransIfNotSpecified:
                specialValueCollectionCopy.Clear();
                specialValueCollectionCopy.AddRange(att.NonTransValues);
                if (attributeIsPresentInTag || att.AttributeMissingTranslatabilityHandling == AttributeMissingTranslatabilityHandling.TreatAsSpecialValue)
                {
                  if (!specialValueCollectionCopy.Contains(actualAttributeValue))
                    attributeTranslatability.NonTranslatable = true;
                }
                if (!attributeIsPresentInTag && att.AttributeMissingTranslatabilityHandling == AttributeMissingTranslatabilityHandling.TreatMissingValueAsNotPartOfList)
                {
                  attributeTranslatability.NonTranslatable = true;
                }
                if (att.AttributeMissingTranslatabilityHandling == AttributeMissingTranslatabilityHandling.TreatAsSpecialValue && !attributeTranslatability.NonTranslatable)
                {
                  attributeTranslatability.NonTranslatable = this.NonTranslated;
                }
                break;
              default:
                break;
            }
            // The first Strong attribute met while the result is still Week replaces it outright,
            // even with false. With a Week attribute deciding true, then a Strong one deciding
            // false, the result is Strong and false.
            if (attributeTranslatability.SeverityType == TranslationTypeSeverityType.Strong && tagTranslatability.SeverityType == TranslationTypeSeverityType.Week)
            {
              tagTranslatability.SeverityType = attributeTranslatability.SeverityType;
              tagTranslatability.NonTranslatable = attributeTranslatability.NonTranslatable;
            }
            // Attributes of the same severity can only turn the result to true, so among equals
            // any true wins; Week attributes seen after a Strong result changes nothing.
            if ((attributeTranslatability.SeverityType == tagTranslatability.SeverityType))
            {
              if (attributeTranslatability.NonTranslatable != false)
                tagTranslatability.NonTranslatable = attributeTranslatability.NonTranslatable;
            }
          }
        }
      } 
                                                                                
      if (attributeIsSpecified)
        return tagTranslatability;
      
      //If no attribute decides, the tag's own setting is used.
      return new TranslatabilityDecision { NonTranslatable = this.NonTranslated, SeverityType = this.transTypeSeverity };
    }


    /// <summary>
    /// Inline tags never count, even with context or comment flags set; otherwise the tag's own
    /// flags or any attribute's settings decide.
    /// </summary>
    public bool HasContextOrCommentSettings
    {
      get
      {
        if ( this.inline )
          return false;
        if ( this.isContextID || this.isComment )
          return true;
        foreach ( XmlAttribute_v2 a in this.attributes )
          if ( a.HasContextOrCommentSettings )
            return true;
        return false;
      }
    }

    /// <summary>
    /// Unlike the context check, inline tags are not excluded here.
    /// </summary>
    public bool HasExternalPreviewSettings
    {
      get
      {
        if ( this.isPreviewId || this.isPreviewUrl )
          return true;
        foreach ( XmlAttribute_v2 att in this.attributes )
          if ( att.HasExternalPreviewSettings )
            return true;
        return false;
      }
    }

    /// <summary>
    /// Close-tag mode matches every tag type except Open, and open-tag mode every type except
    /// Close, so a tag that is neither matches both modes.
    /// </summary>
    public bool BreakSegmentAfterTag(ExITag tag)
    {
      if (this.breakSegmentAfterTag == SegmentBreakType.none)
        return false;
      if (this.breakSegmentAfterTag == SegmentBreakType.BreakAfterAnyTag)
        return true;
      if (this.breakSegmentAfterTag == SegmentBreakType.BreakAfterCloseTag && tag.Type != ExITagType.Open)
        return true;
      if (this.breakSegmentAfterTag == SegmentBreakType.BreakAfterOpenTag && tag.Type != ExITagType.Close)
        return true;
      return false;
    }

    public int AttributeCount
    {
      get 
      {
        return attributes.Count;
      }
    }

    /// <summary>
    /// True for inline or track-changed tags, or when any attribute is translatable or named
    /// xml:lang.
    /// </summary>
    public bool isNeededForExport()
    {
      if (this.Inline)
        return true;
      if (this.trackChangeSource != TrackChangeSource.None)
        return true;

      foreach (XmlAttribute_v2 att in this.GetAllAttributes())
      {
        if (att.Translatable != AttributeTranslatabilityType.no)
          return true;
        if (att.Name == "xml:lang")
          return true;
      }
      return false;
    }
  }
}
