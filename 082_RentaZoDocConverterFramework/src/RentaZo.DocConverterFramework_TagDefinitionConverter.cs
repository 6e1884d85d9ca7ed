/*
 * Builds one TagDefinition from a converter configuration by collecting tag definition elements in
 * a dictionary keyed by tag name. The constructor feeds the configured tag list and the inline tag
 * info through ConvertList, and elements that share a name are merged through CloneAndMerge
 * instead of being replaced. Callers may add further lists afterwards. GetTagDefinition then
 * combines the collected elements with the configuration's formatting, encoding and preview flags
 * and its entity list.
 */
namespace RentaZo.DocConverterFramework.Legacy
{
  using System;
  using System.Collections.Generic;
  using System.Reflection;
  using System.Text;

  using CoreStructures = RentaZo.CoreStructures;
  using DocConvertersXML = RentaZo.DocConverters.XML;

  /// <summary>
  /// Prepare a complete XML tag definition.
  /// </summary>
  public class TagDefinitionConverter
  {
    private DocumentConverterConfigurationBase docConfig;
    /// <summary>
    /// Keyed by element name; this key drives the merge in MergeOrAddElement.
    /// </summary>
    private Dictionary<string, CoreStructures.TagDefinitionElement> workingTagList;
    private Dictionary<int, CoreStructures.TagDefinitionEntityInformation> workingEntityList;

    public TagDefinitionConverter(DocumentConverterConfigurationBase config)
    {
      if (config == null)
      {
        // A null configuration is rejected at once, because the constructor and GetTagDefinition
        // both read from it.
        throw new ArgumentNullException("Config to convert cannot be null.");
      }

      this.workingTagList = new Dictionary<string, CoreStructures.TagDefinitionElement>();
      this.workingEntityList = new Dictionary<int, CoreStructures.TagDefinitionEntityInformation>();
      this.docConfig = config;

      // TagList is passed through the object overload, which dispatches on its runtime type.
      ConvertList(this.docConfig.TagList);
      // The inline tag info is cast directly, so it must implement IList of TagDefinitionElement
      // or be null.
      ConvertList((IList<CoreStructures.TagDefinitionElement>)this.docConfig.GetInlineTagsInfo());
      // With "as", an entity list of any other type becomes null, and that null is what
      // GetTagDefinition passes on.
      this.workingEntityList = docConfig.EntityList as Dictionary<int, CoreStructures.TagDefinitionEntityInformation>;
    }

    public void Reset()
    {
      // Only the collected tags are cleared; the entity list and the configuration stay.
      this.workingTagList.Clear();
    }

    public void ConvertList(IList<DocConvertersXML.XmlTag_v2> list)
    {
      if (list == null)
      {
        return;
      }

      foreach (DocConvertersXML.XmlTag_v2 item in list)
      {
        ConvertXmlTagV2(item);
      }
    }

    public void ConvertList(IList<CoreStructures.TagDefinitionElement> list)
    {
      if (list == null)
      {
        return;
      }

      foreach (CoreStructures.TagDefinitionElement item in list)
      {
        ConvertXmlITag(item);
      }
    }

    public void ConvertList(CoreStructures.TagDefinition list)
    {
      if (list == null)
      {
        return;
      }

      foreach (CoreStructures.TagDefinitionElement item in list.TagList)
      {
        MergeOrAddElement(item);
      }
    }

    public void ConvertList(object list)
    {
      if (list == null)
      {
        return;
      }

      // Types are tested in this order; anything that is not one of the three supported shapes
      // throws.
      if (typeof(IList<DocConvertersXML.XmlTag_v2>).IsAssignableFrom(list.GetType()))
      {
        ConvertList((IList<DocConvertersXML.XmlTag_v2>)list);
      }
      else if (typeof(IList<CoreStructures.TagDefinitionElement>).IsAssignableFrom(list.GetType()))
      {
        ConvertList((IList<CoreStructures.TagDefinitionElement>)list);
      }
      else if (typeof(CoreStructures.TagDefinition).IsAssignableFrom(list.GetType()))
      {
        ConvertList((CoreStructures.TagDefinition)list);
      }
      else
      {
        throw new ArgumentException("The given type of object is not supported for tag definition conversion!");
      }
    }

    private void ConvertXmlTagV2(DocConvertersXML.XmlTag_v2 tag)
    {
      if (tag.Inline == false)
      {
        // Only inline tags contribute; block-level tags are skipped silently.
        return;
      }

      List<CoreStructures.TagDefinitionAttribute> attList = new List<CoreStructures.TagDefinitionAttribute>();

      List<string> attNameList = tag.GetAttributeNames();
      foreach (string attName in attNameList)
      {
        DocConvertersXML.XmlAttribute_v2 att = tag.GetAttribute(attName);
        // An attribute counts as translatable for every translatability value except "no".
        attList.Add(new CoreStructures.TagDefinitionAttribute(att.Name,
          att.Filtered,
          att.Required,
          att.Translatable != DocConvertersXML.AttributeTranslatabilityType.no,
          att.ContentSpecific));
      }

      MergeOrAddElement(new CoreStructures.TagDefinitionElement(tag.Name, tag.Required, attList));
    }

    private void ConvertXmlITag(CoreStructures.TagDefinitionElement tag)
    {
      // The element is rebuilt from its name, required flag and attributes before it is merged.
      MergeOrAddElement(new CoreStructures.TagDefinitionElement(tag.Name, tag.TagRequired, tag.Attributes));
    }

    private void MergeOrAddElement(CoreStructures.TagDefinitionElement element)
    {
      if (this.workingTagList.ContainsKey(element.Name))
      {
        // On a repeated name the result of CloneAndMerge replaces the stored entry; on the first
        // occurrence the element itself is stored.
        CoreStructures.TagDefinitionElement mergedElement = this.workingTagList[element.Name].CloneAndMerge(element);
        this.workingTagList[mergedElement.Name] = mergedElement;
      }
      else
      {
        this.workingTagList[element.Name] = element;
      }
    }

    public CoreStructures.TagDefinition GetTagDefinition()
    {
      List<CoreStructures.TagDefinitionElement> elements = new List<CoreStructures.TagDefinitionElement>();

      foreach (KeyValuePair<string, CoreStructures.TagDefinitionElement> tagElement in this.workingTagList)
      {
        elements.Add(tagElement.Value);
      }
      
      // An encoding key of -1 yields a null encoding name; any other key is resolved through
      // Encoding.GetEncoding, e.g. 65001 gives "utf-8". Preview compression is the negation of
      // SupportsXmlCommands.
      return new CoreStructures.TagDefinition(elements, 
        docConfig.SupportsBasicFormating, 
        docConfig.SupportsSuperSubScript, 
        docConfig.SupportsXmlCommands, 
        docConfig.ShowITagsInPreview,
        /*compressPreview - the HTML compression only works well with no xml commands, the FB-2537 indicated the bugs with the
        combination of XML commands and Locked contents.*/
        !docConfig.SupportsXmlCommands,
        docConfig.OutputEncodingKey == -1 ? null : Encoding.GetEncoding(docConfig.OutputEncodingKey).WebName, 
        docConfig.OutputEncodingKey,
        docConfig.UseRawHTMLModeInPreview,
        docConfig.UseRawHTMLModeInPreview, /*TermbaseSearchMode*/
        this.workingEntityList);
    }
  }
}
