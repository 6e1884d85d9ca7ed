/*
 * Holds the configuration of one attribute of an XML tag: how it is translated, a set of flags,
 * the roles it plays for context, comments, preview and structure, a non-translatable mode with
 * its severity, and two lists (specified values and translatability conditions). Save writes all
 * of this as one Attribute element, and Load reads that element back. Both use the same constants
 * for element and attribute names, so the two methods must stay in step. Load expects the reader
 * to be on the Attribute element and, on success, leaves it past that element's end tag.
 * IsTranslatable checks the conditions list against a real tag's attributes, and GetInfo builds a
 * short localized summary for display.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common;

namespace RentaZo.DocConverters.XML
{
  /// <summary>
  /// Information about an attribute we know is present in a tag of the XML
  /// </summary>
  [Serializable]
  public class XmlAttribute_v2
  {
    /// <summary>
    /// These names make up the stored configuration format and are shared by Save and Load;
    /// renaming one makes existing configuration files stop matching on load.
    /// </summary>
    private const string Tag_Attribute = "Attribute";
    private const string Att_Name = "name";
    private const string Att_Translatable = "translatable";
    private const string Att_TransTypeSeverity = "translationtypeseverity";
    private const string Att_AttributeMissingTranslatabilityHandling = "attributemissingtranslatabilityhandling";
    private const string Att_Required = "required";
    private const string Att_Filtered = "filtered";
    private const string Att_ContentSpecific = "contentspecific";
    private const string Att_Context = "context";
    private const string Att_Comment = "comment";
    private const string Att_IsPreviewUrl = "ispreviewurl";
    private const string Att_PreviewId = "previewid";
    private const string Att_TrackChangeDataType = "trackchangedatatype";
    private const string Att_StructContext = "structcontext";
    private const string Att_NonTransType = "nontranstype";
    private const string Tag_NonTransSpecificValues = "NonTransSpecificValues";
    private const string Tag_NonTransSpecificValue = "NonTransSpecificValue";
    private const string Att_Value = "value";
    private const string Val_Yes = "yes";
    private const string Val_No = "no";
    private const string Tag_TranslatabilityConditions = "TranslatabilityConditions";
    private const string Tag_TranslatabilityCondition = "TranslatabilityCondition";

    private string name;
    private AttributeTranslatabilityType translatable;
    private bool required;
    private bool filtered;
    private bool contentSpecific;
    private AttributeContextCommentType context;
    private AttributeContextCommentType comment;
    /// <summary>
    /// OptionalField lets binary-serialized data that lacks this field still deserialize, leaving
    /// the field at its default (false here, None-like zero values for the enum fields below).
    /// </summary>
    [System.Runtime.Serialization.OptionalField]
    private bool isPreviewUrl;
    [System.Runtime.Serialization.OptionalField]
    private AttributeContextCommentType previewId;
    private AttributeContextCommentType structContext;
    private AttributeNontranslatebleTypeForTag nontranstype;
    /// <summary>
    /// Always set together with nontranstype, either through SetNonTransType or implicitly by the
    /// NonTransType setter, which resets it to Week.
    /// </summary>
    private TranslationTypeSeverityType transtypeSeverity;
    private AttributeMissingTranslatabilityHandling missingValueTranslatabilityHandling;
    [System.Runtime.Serialization.OptionalField]
    private TrackChangeDataType trackChangeDataType;

    /// <summary>
    /// Translation type severity of the tag where the attribute is
    /// </summary>
    internal TranslationTypeSeverityType TranslationTypeSeverity
    {
      get
      {
        return transtypeSeverity;
      }
    }

    /// <summary>
    /// Attribute values tied to the nontranstype mode; SetNonTransValues keeps them unique, while
    /// Load appends them as read.
    /// </summary>
    List<string> specifiedValues;

    /// <summary>
    /// Structure to store translatability conditions
    /// </summary>
    [Serializable]
    public struct TranslatabilityCondition
    {
      public string attname;
      public string attval;
    }

    /// <summary>
    /// Name/value pairs that IsTranslatable checks against a tag's attributes when translatable is
    /// one of the two conditional modes.
    /// </summary>
    List<TranslatabilityCondition> translatabilityConditions;

    /// <summary>
    /// A new attribute of a specified name
    /// </summary>
    /// <param name="name">The name of the attribute</param>
    public XmlAttribute_v2(string name)
    {
      // Defaults are: not translatable, content specific, and missing values treated as a special
      // value; fields not set here keep their zero enum values. Both lists start empty, so Save,
      // Load and IsTranslatable can iterate them without null checks.
      this.name = name;
      translatable = AttributeTranslatabilityType.no;
      contentSpecific = true;
      missingValueTranslatabilityHandling = AttributeMissingTranslatabilityHandling.TreatAsSpecialValue;
      specifiedValues = new List<string>();
      translatabilityConditions = new List<TranslatabilityCondition>();
    }

    /// <summary>
    /// Copy an existing XmlAttribute_v2 object
    /// </summary>
    /// <param name="a">Attribute to copy from</param>
    public XmlAttribute_v2(XmlAttribute_v2 a)
    {
      // Scalar and enum fields are copied directly, but both lists are rebuilt item by item, so
      // adding to or clearing a list on the copy never affects the source object.
      context = a.context;
      comment = a.comment;
      isPreviewUrl = a.isPreviewUrl;
      previewId = a.previewId;
      structContext = a.structContext;
      trackChangeDataType = a.trackChangeDataType;
      filtered = a.filtered;
      contentSpecific = a.contentSpecific;
      name = a.name;
      nontranstype = a.nontranstype;
      transtypeSeverity = a.transtypeSeverity;
      missingValueTranslatabilityHandling = a.missingValueTranslatabilityHandling;
      required = a.required;
      specifiedValues = new List<string>();
      foreach (string value in a.specifiedValues)
      {
        specifiedValues.Add(value);
      }
      translatable = a.translatable;
      translatabilityConditions = new List<TranslatabilityCondition>();
      foreach (TranslatabilityCondition ident in a.translatabilityConditions)
      {
        TranslatabilityCondition t = new TranslatabilityCondition();
        t.attval = ident.attval;
        t.attname = ident.attname;
        translatabilityConditions.Add(t);
      }
    }

    public string Name
    {
      // Trimmed on every read because the name constructor stores its argument unchanged; Load
      // already trims before construction.
      get { return name.Trim(); }
    }

    public AttributeTranslatabilityType Translatable
    {
      get { return translatable; }
      set { translatable = value; }
    }

    public bool Required
    {
      get { return required; }
      set { required = value; }
    }

    public bool Filtered
    {
      get { return filtered; }
      set { filtered = value; }
    }

    public bool ContentSpecific
    {
      get { return contentSpecific; }
      set { contentSpecific = value; }
    }

    public AttributeContextCommentType ContextType
    {
      get { return context; }
      set { context = value; }
    }

    public AttributeContextCommentType CommentType
    {
      get { return comment; }
      set { comment = value; }
    }

    public bool IsPreviewUrl
    {
      get { return isPreviewUrl; }
      set { isPreviewUrl = value; }
    }

    public AttributeContextCommentType PreviewIdType
    {
      get { return previewId; }
      set { previewId = value; }
    }

    public AttributeContextCommentType StructContextType
    {
      get { return structContext; }
      set { structContext = value; }
    }

    public TrackChangeDataType TrackChangeDataType
    {
      get { return trackChangeDataType; }
      set { trackChangeDataType = value; }
    }

    public AttributeNontranslatebleTypeForTag NonTransType
    {
      get { return nontranstype; }
      set
      {
        nontranstype = value;
        // Assigning through the property also resets severity to Week; use SetNonTransType when a
        // different severity must be kept.
        transtypeSeverity = TranslationTypeSeverityType.Week;
      }
    }

    public void SetNonTransType(AttributeNontranslatebleTypeForTag nonTransTypeToSet, TranslationTypeSeverityType severityToSet)
    {
      nontranstype = nonTransTypeToSet;
      transtypeSeverity = severityToSet;
    }

    public AttributeMissingTranslatabilityHandling AttributeMissingTranslatabilityHandling
    {
      get { return missingValueTranslatabilityHandling; }
      set { missingValueTranslatabilityHandling = value; }
    }

    public string[] NonTransValues
    {
      get
      {
        // Returns a new array each time, so callers can modify the result without touching the
        // internal list.
        string[] values = new string[specifiedValues.Count];
        for (int i = 0; i < specifiedValues.Count; i++)
        {
          values[i] = specifiedValues[i];
        }
        return values;
      }
    }

    public void SetNonTransValues(params string[] values)
    {
      // Replaces the whole list and drops repeats, keeping the first occurrence's order; for
      // example, ("a", "b", "a") stores ["a", "b"].
      specifiedValues.Clear();
      foreach (string value in values)
      {
        if (!specifiedValues.Contains(value))
        {
          specifiedValues.Add(value);
        }
      }
    }

    public string GetInfo()
    {
      // Each active setting appends a localized abbreviation, and a ";" goes before every part
      // except the first. For example, with required and filtered set and everything else off, the
      // result is "<required>;<filtered>". Conditional translatable modes and None values
      // contribute nothing, so an attribute with only defaults yields an empty string.
      string info = "";

      if (translatable == AttributeTranslatabilityType.yes)
      {
        info += RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("XmlFormatConfiguratorForm.AbrevTranslatedAtt");
      }
      if (required)
      {
        if (info.Length != 0)
        {
          info += ";";
        }
        info += RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("XmlFormatConfiguratorForm.AbrevRequired");
      }
      if (filtered)
      {
        if (info.Length != 0)
        {
          info += ";";
        }
        info += RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("XmlFormatConfiguratorForm.AbrevFiltered");
      }
      // Only the two listed modes add text; None falls through the switch without output.
      switch (nontranstype)
      {
        case AttributeNontranslatebleTypeForTag.NonTransIfSpecified:
          if (info.Length != 0)
          {
            info += ";";
          }
          info += RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("XmlFormatConfiguratorForm.AbrevListedNontranslateAtt");
          break;
        case AttributeNontranslatebleTypeForTag.NonTransIfNotSpecified:
          if (info.Length != 0)
          {
            info += ";";
          }
          info += RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("XmlFormatConfiguratorForm.AbrevListedTranslateAtt");
          break;
      }
      // Context and comment use parallel switches with different resource keys; None adds nothing.
      switch (context)
      {
        case AttributeContextCommentType.Content:
          if (info.Length != 0)
          {
            info += ";";
          }
          info += RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("XmlFormatConfiguratorForm.AbrevContextForChildren");
          break;
        case AttributeContextCommentType.ContentAndSibling:
          if (info.Length != 0)
          {
            info += ";";
          }
          info += RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("XmlFormatConfiguratorForm.AbrevContextForSibling");
          break;
        case AttributeContextCommentType.ContentAndPrecedingAndFollowingSiblings:
          if (info.Length != 0)
          {
            info += ";";
          }
          info += RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("XmlFormatConfiguratorForm.AbrevContextForPrecedingAndFollowingSibling");
          break;
      }
      switch (comment)
      {
        case AttributeContextCommentType.Content:
          if (info.Length != 0)
          {
            info += ";";
          }
          info += RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("XmlFormatConfiguratorForm.AbrevCommentForChildren");
          break;
        case AttributeContextCommentType.ContentAndSibling:
          if (info.Length != 0)
          {
            info += ";";
          }
          info += RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("XmlFormatConfiguratorForm.AbrevCommentForSibling");
          break;
        case AttributeContextCommentType.ContentAndPrecedingAndFollowingSiblings:
          if (info.Length != 0)
          {
            info += ";";
          }
          info += RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("XmlFormatConfiguratorForm.AbrevCommentForPrecedingAndFollowingSibling");
          break;
      }
      return info;
    }

    public void Save(XmlTextWriter config, bool isTrackChangeSource)
    {
      // Enums are written with ToString so Load can match their member names, and booleans are
      // written as the Val_Yes and Val_No strings.
      config.WriteStartElement(Tag_Attribute);
      config.WriteAttributeString(Att_Name, name.Trim());
      // The enum members are named yes and no, so ToString produces exactly the Val_Yes and Val_No
      // strings that Load's switch compares against.
      config.WriteAttributeString(Att_Translatable, translatable.ToString());
      config.WriteAttributeString(Att_Required, required ? Val_Yes : Val_No);
      config.WriteAttributeString(Att_Filtered, filtered ? Val_Yes : Val_No);
      config.WriteAttributeString(Att_ContentSpecific, contentSpecific ? Val_Yes : Val_No);
      config.WriteAttributeString(Att_Context, context.ToString());
      config.WriteAttributeString(Att_Comment, comment.ToString());
      config.WriteAttributeString(Att_IsPreviewUrl, isPreviewUrl ? Val_Yes : Val_No);
      config.WriteAttributeString(Att_PreviewId, previewId.ToString());
      config.WriteAttributeString(Att_StructContext, structContext.ToString());
      // Written only for track-change sources; Load treats its absence as
      // TrackChangeDataType.None.
      if (isTrackChangeSource)
      {
        config.WriteAttributeString(Att_TrackChangeDataType, trackChangeDataType.ToString());
      }
      config.WriteAttributeString(Att_NonTransType, nontranstype.ToString());
      config.WriteAttributeString(Att_TransTypeSeverity, transtypeSeverity.ToString());
      config.WriteAttributeString(Att_AttributeMissingTranslatabilityHandling, missingValueTranslatabilityHandling.ToString());
      // The container is written even when the list is empty. WriteFullEndElement forces an
      // explicit end tag, which Load's loop needs as its stop marker, since it runs until it
      // reaches a node with the container's name.
      config.WriteStartElement(Tag_NonTransSpecificValues);
      foreach (string nonTransSpecificVal in specifiedValues)
      {
        // Each value element has no content, so WriteEndElement closes it as a self-closing tag,
        // and Load moves past it with a single Read.
        config.WriteStartElement(Tag_NonTransSpecificValue);
        config.WriteAttributeString(Att_Value, nonTransSpecificVal);
        config.WriteEndElement();
      }
      config.WriteFullEndElement();
      config.WriteStartElement(Tag_TranslatabilityConditions);
      foreach (TranslatabilityCondition t in translatabilityConditions)
      {
        config.WriteStartElement(Tag_TranslatabilityCondition);
        config.WriteAttributeString(Att_Name, t.attname);
        config.WriteAttributeString(Att_Value, t.attval);
        config.WriteEndElement();
      }
      config.WriteFullEndElement();
      // Closes the Attribute element opened at the start, again with an explicit end tag, which
      // Load consumes with ReadEndElement.
      config.WriteFullEndElement();
    }

    public static XmlAttribute_v2 Load(XmlTextReader config, XmlTag_v2.XmlConfigVersion detectedversion)
    {
      // Load returns null if name, translatable, required, filtered or nontranstype is missing, if
      // translatable has an unknown value, or if the subelements are malformed. In that case the
      // reader stays wherever parsing stopped. All other attributes are optional and fall back to
      // defaults.
      if (config.NodeType != XmlNodeType.Element || config.Name != Tag_Attribute) return null;
      if (!config.MoveToAttribute(Att_Name)) return null;
      XmlAttribute_v2 a = new XmlAttribute_v2(config.Value.Trim());
      if (!config.MoveToAttribute(Att_Translatable)) return null;
      // Accepts yes and no as Save writes them, plus the two conditional member names; any other
      // text rejects the whole attribute.
      switch (config.Value)
      {
        case Val_Yes:
          a.translatable = AttributeTranslatabilityType.yes;
          break;
        case Val_No:
          a.translatable = AttributeTranslatabilityType.no;
          break;
        case "TranslatableIfAttNameValueNotPresent":
          a.translatable = AttributeTranslatabilityType.TranslatableIfAttNameValueNotPresent;
          break;
        case "TranslatableIfAttNameValuePresent":
          a.translatable = AttributeTranslatabilityType.TranslatableIfAttNameValuePresent;
          break;
        default:
          return null;
      }
      if (!config.MoveToAttribute(Att_Required)) return null;
      a.required = config.Value == Val_Yes;
      if (!config.MoveToAttribute(Att_Filtered)) return null;
      a.filtered = config.Value == Val_Yes;
      // A missing contentspecific counts as true, matching the constructor default.
      if (!config.MoveToAttribute(Att_ContentSpecific))
      {
        a.contentSpecific = true;
      }
      else
      {
        a.contentSpecific = config.Value == Val_Yes;
      }
      if (!config.MoveToAttribute(Att_Context))
      {
        a.context = AttributeContextCommentType.None;
      }
      else
      {
        // Unknown text falls back to None instead of failing the load.
        switch (config.Value)
        {
          case "None":
            a.context = AttributeContextCommentType.None;
            break;
          case "Content":
            a.context = AttributeContextCommentType.Content;
            break;
          case "ContentAndSibling":
            a.context = AttributeContextCommentType.ContentAndSibling;
            break;
          case "ContentAndPrecedingAndFollowingSiblings":
            a.context = AttributeContextCommentType.ContentAndPrecedingAndFollowingSiblings;
            break;
          default:
            a.context = AttributeContextCommentType.None;
            break;
        }
      }
      if (!config.MoveToAttribute(Att_Comment))
      {
        a.comment = AttributeContextCommentType.None;
      }
      else
      {
        switch (config.Value)
        {
          case "None":
            a.comment = AttributeContextCommentType.None;
            break;
          case "Content":
            a.comment = AttributeContextCommentType.Content;
            break;
          case "ContentAndSibling":
            a.comment = AttributeContextCommentType.ContentAndSibling;
            break;
          case "ContentAndPrecedingAndFollowingSiblings":
            a.comment = AttributeContextCommentType.ContentAndPrecedingAndFollowingSiblings;
            break;
          default:
            a.comment = AttributeContextCommentType.None;
            break;
        }
      }
      if (!config.MoveToAttribute(Att_IsPreviewUrl))
      {
        a.isPreviewUrl = false;
      }
      else
      {
        a.isPreviewUrl = config.Value == Val_Yes;
      }
      if (!config.MoveToAttribute(Att_PreviewId))
      {
        a.previewId = AttributeContextCommentType.None;
      }
      else if (Enum.TryParse(config.Value, out AttributeContextCommentType value))
      {
        a.previewId = value;
      }
      else
      {
        a.previewId = AttributeContextCommentType.None;
      }
      if (!config.MoveToAttribute(Att_StructContext))
      {
        a.structContext = AttributeContextCommentType.None;
      }
      else
      {
        // Only None, Content and ContentAndSibling are recognized here; any other text, including
        // other member names of the enum, loads as None.
        switch (config.Value)
        {
          case "None":
            a.structContext = AttributeContextCommentType.None;
            break;
          case "Content":
            a.structContext = AttributeContextCommentType.Content;
            break;
          case "ContentAndSibling":
            a.structContext = AttributeContextCommentType.ContentAndSibling;
            break;
          default:
            a.structContext = AttributeContextCommentType.None;
            break;
        }
      }
      if (!config.MoveToAttribute(Att_NonTransType)) return null;
      // This switch has no default, so unrecognized text leaves nontranstype at the zero value it
      // got at construction.
      switch (config.Value)
      {
        case "None":
          a.nontranstype = AttributeNontranslatebleTypeForTag.None;
          break;
        case "NonTransIfSpecified":
          a.nontranstype = AttributeNontranslatebleTypeForTag.NonTransIfSpecified;
          break;
        case "NonTransIfNotSpecified":
          a.nontranstype = AttributeNontranslatebleTypeForTag.NonTransIfNotSpecified;
          break;
      }
      // A severity that is absent or cannot be parsed becomes Week, the same value the
      // NonTransType setter applies.
      if (config.MoveToAttribute(Att_TransTypeSeverity))
      {
        if (Enum.TryParse(config.Value, out TranslationTypeSeverityType transtypeSeverityIFVal))
        {
          a.transtypeSeverity = transtypeSeverityIFVal;
        }
        else
        {
          a.transtypeSeverity = TranslationTypeSeverityType.Week;
        }
      }
      else
      {
        a.transtypeSeverity = TranslationTypeSeverityType.Week;
      }
      // An absent or unparseable value falls back to TreatAsSpecialValue, matching the
      // constructor.
      if (config.MoveToAttribute(Att_AttributeMissingTranslatabilityHandling))
      {
        if (Enum.TryParse(config.Value, out AttributeMissingTranslatabilityHandling missingValueTranslatabilityHandling))
        {
          a.missingValueTranslatabilityHandling = missingValueTranslatabilityHandling;
        }
        else
        {
          a.missingValueTranslatabilityHandling = AttributeMissingTranslatabilityHandling.TreatAsSpecialValue;
        }
      }
      else
      {
        a.missingValueTranslatabilityHandling = AttributeMissingTranslatabilityHandling.TreatAsSpecialValue;
      }
      // Optional because Save writes it only when isTrackChangeSource is true.
      if (!config.MoveToAttribute(Att_TrackChangeDataType))
      {
        a.trackChangeDataType = TrackChangeDataType.None;
      }
      else
      {
        switch (config.Value)
        {
          case "Author":
            a.trackChangeDataType = TrackChangeDataType.Author;
            break;
          case "Timestamp":
            a.trackChangeDataType = TrackChangeDataType.Timestamp;
            break;
          default:
            a.trackChangeDataType = TrackChangeDataType.None;
            break;
        }
      }
      // Load subtags: NonTransSpecificValue and TranslatabilityCondition
      if (!config.ReadToFollowing(Tag_NonTransSpecificValues)) return null;
      config.Read(); // Done with Tag_NonTransSpecificValues tag itself - now inside it
      // Each pass handles one self-closing value element and advances with a single Read. The loop
      // stops at the container's end tag, which has the same name, or at EOF, and any other node
      // name aborts the load. For example, a container holding value="x" adds "x", then stops on
      // the closing container tag.
      while (config.Name != Tag_NonTransSpecificValues && !config.EOF) // We are in NonTransSpecificValue tags
      {
        if (config.Name != Tag_NonTransSpecificValue) return null;
        if (!config.MoveToAttribute(Att_Value)) return null;
        a.specifiedValues.Add(config.Value);
        config.Read();
      }
      // Consumes the container's end tag, so the reader moves to the node after it, which may be
      // the optional conditions block.
      config.ReadEndElement();
      // The conditions block is optional; when it is absent, the conditions list stays empty, as
      // the constructor left it.
      if (config.Name == Tag_TranslatabilityConditions)
      {
        config.Read();
        a.translatabilityConditions.Clear();
        // Each condition needs both name and value attributes; the loop ends at the first node
        // with a different name, which is expected to be the block's end tag consumed below.
        while (config.Name == Tag_TranslatabilityCondition)
        {
          TranslatabilityCondition ident = new TranslatabilityCondition();
          if (!config.MoveToAttribute(Att_Name)) return null;
          ident.attname = config.Value;
          if (!config.MoveToAttribute(Att_Value)) return null;
          ident.attval = config.Value;
          a.translatabilityConditions.Add(ident);
          config.Read();
        }
        config.ReadEndElement();
      }
      // Load finish
      while (config.Name != Tag_Attribute && !config.EOF) config.Read();
      config.ReadEndElement(); // Done with Tag_Attribute tag itself - now outside it
      return a;
    }

    /// <summary>
    /// True when either context or comment is Content or ContentAndSibling;
    /// ContentAndPrecedingAndFollowingSiblings is not counted. For example, context None with
    /// comment ContentAndSibling returns true, while both set to
    /// ContentAndPrecedingAndFollowingSiblings returns false.
    /// </summary>
    public bool HasContextOrCommentSettings
    {
      get
      {
        switch (context)
        {
          case AttributeContextCommentType.Content:
          case AttributeContextCommentType.ContentAndSibling:
            return true;
          default:
            switch (comment)
            {
              case AttributeContextCommentType.Content:
              case AttributeContextCommentType.ContentAndSibling:
                return true;
              default:
                return false;
            }
        }
      }
    }

    /// <summary>
    /// True when previewId is Content or ContentAndSibling, or when the attribute is flagged as a
    /// preview URL; other previewId values count only through that flag.
    /// </summary>
    public bool HasExternalPreviewSettings
    {
      get
      {
        switch (previewId)
        {
          case AttributeContextCommentType.Content:
          case AttributeContextCommentType.ContentAndSibling:
            return true;
        }
        if (isPreviewUrl)
        {
          return true;
        }
        return false;
      }
    }

    /// <summary>
    /// The yes and no modes decide the result without looking at the tag. The conditional modes
    /// compare every attribute of the tag with every condition, lowercasing with the invariant
    /// culture when case-insensitive handling is on. In the Present mode that flag applies to both
    /// names and values; in the NotPresent mode it applies only to names, and values must match
    /// exactly. With an empty conditions list, Present yields false and NotPresent yields true.
    /// </summary>
    public bool IsTranslatable(ExITag tag, bool handleNamesCaseInsensitive)
    {
      if (translatable == AttributeTranslatabilityType.yes) return true;
      if (translatable == AttributeTranslatabilityType.no) return false;
      if (translatable == AttributeTranslatabilityType.TranslatableIfAttNameValuePresent)
      {
        foreach (ExAttr attr in tag.Attributes)
        {
          foreach (TranslatabilityCondition ident in translatabilityConditions)
          {
            if (ident.attname == attr.Name || (handleNamesCaseInsensitive && ident.attname.ToLower(System.Globalization.CultureInfo.InvariantCulture) == attr.Name.ToLower(System.Globalization.CultureInfo.InvariantCulture)))
            {
              // Example: with condition (type, Note), tag attribute type="note" and the
              // case-insensitive flag on, this matches and the method returns true.
              if (ident.attval == attr.Value || (handleNamesCaseInsensitive && ident.attval.ToLower(System.Globalization.CultureInfo.InvariantCulture) == attr.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture)))
              {
                return true;
              }
            }
          }
        }
        return false;
      }
      if (translatable == AttributeTranslatabilityType.TranslatableIfAttNameValueNotPresent)
      {
        foreach (ExAttr attr in tag.Attributes)
        {
          foreach (TranslatabilityCondition ident in translatabilityConditions)
          {
            if (ident.attname == attr.Name || (handleNamesCaseInsensitive && ident.attname.ToLower(System.Globalization.CultureInfo.InvariantCulture) == attr.Name.ToLower(System.Globalization.CultureInfo.InvariantCulture)))
            {
              // Values are compared exactly here, so for the same (type, Note) condition and
              // type="note", no match is found and the NotPresent mode returns true.
              if (ident.attval == attr.Value)
              {
                return false;
              }
            }
          }
        }
        return true;
      }
      // Reached only when translatable holds a value other than the four modes handled above.
      throw new System.Exception("This should be unreachable code!");
    }
  }
}
