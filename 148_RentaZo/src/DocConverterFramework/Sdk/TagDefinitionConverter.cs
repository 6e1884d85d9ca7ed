/*
 * Builds one TagDefinition from a converter configuration by gathering inline tag definitions into
 * a map keyed by tag name. The constructor seeds the map from the configuration's tag list and its
 * inline tag info. Extra sources can be added through the ConvertList overloads. A name seen again
 * is merged with CloneAndMerge, and the result replaces the earlier entry. GetTagDefinition copies
 * out the map and adds the configuration's formatting, preview and encoding settings.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.DocConverters.XML;
using Newtonsoft.Json;

namespace RentaZo.DocConverterFramework.Sdk
{
    public class TagDefinitionConverter
    {
        private Dictionary<String, TagDefinitionElement>                workingTagList;
        private Dictionary<int, TagDefinitionEntityInformation>         workingEntityList;
        private DocumentConverterConfigurationBase                      docConfig;

        public TagDefinitionConverter(DocumentConverterConfigurationBase config)
        {
            if (config == null)
            {
                throw new ArgumentNullException("Config to convert cannot be null.");
            }

            this.workingTagList        = new Dictionary<String, TagDefinitionElement>();
            this.workingEntityList     = new Dictionary<int, TagDefinitionEntityInformation>();
            this.docConfig             = config;

            ConvertList(this.docConfig.TagList);
            // The explicit cast throws if the inline tag info is not an
            // IList<TagDefinitionElement>.
            ConvertList((IList<TagDefinitionElement>)this.docConfig.GetInlineTagsInfo());

            // The "as" cast yields null when EntityList is not this exact dictionary type,
            // replacing the empty dictionary created above. That value is what GetTagDefinition
            // passes on.
            workingEntityList = docConfig.EntityList as Dictionary<int,TagDefinitionEntityInformation>;
        }

        /// <summary>
        /// Clears only the tags. The entity list stays, so a later GetTagDefinition holds only tags
        /// converted after the reset.
        /// </summary>
        public void Reset()
        {
            this.workingTagList.Clear();
        }



        public void ConvertList(IList<XmlTag_v2> list)
        {
            if (list == null)
            {
                return;
            }

            foreach (XmlTag_v2 tag in list)
            {
                ConvertXmlTagV2(tag);
            }
        }

        public void ConvertList(IList<TagDefinitionElement> list)
        {
            if (list == null)
            {
                return;
            }

            foreach (TagDefinitionElement tag in list)
            {
                ConvertXmlITag(tag);
            }
        }

        public void ConvertList(TagDefinition list)
        {
            if (list == null)
            {
                return;
            }

            foreach (TagDefinitionElement tag in list.TagList)
            {
                MergeOrAddElement(tag);
            }
        }

        /// <summary>
        /// Dispatches on the runtime type in the order shown, so an object matching more than one
        /// list type takes the first branch. Null is ignored, and any other type throws.
        /// </summary>
        public void ConvertList(object list)
        {
            if (list == null)
            {
                return;
            }

            if (typeof(IList<XmlTag_v2>).IsAssignableFrom(list.GetType()))
            {
                ConvertList((IList<XmlTag_v2>)list);
            }
            else if (typeof(IList<TagDefinitionElement>).IsAssignableFrom(list.GetType()))
            {
                ConvertList((IList<TagDefinitionElement>)list);
            }
            else if (typeof(TagDefinition).IsAssignableFrom(list.GetType()))
            {
                ConvertList((TagDefinition)list);
            }
            else
            {
                throw new ArgumentException("The given type of object is not supported for tag definition conversion!");
            }
        }



        /// <summary>
        /// Non-inline tags are skipped. An attribute counts as translatable for any translatability
        /// value other than "no".
        /// </summary>
        private void ConvertXmlTagV2(XmlTag_v2 tag)
        {
            if (!tag.Inline)
            {
                return; //Only inline tags
            }

            List<TagDefinitionAttribute> tagDefAttrs = new List<TagDefinitionAttribute>();
            List<string>    tagAttrs = tag.GetAttributeNames();

            foreach (string attr in tagAttrs)
            {
                XmlAttribute_v2 xAttr   = tag.GetAttribute(attr);

                tagDefAttrs.Add(new TagDefinitionAttribute(
                    xAttr.Name,
                    xAttr.Filtered,
                    xAttr.Required,
                    xAttr.Translatable != AttributeTranslatabilityType.no,
                    xAttr.ContentSpecific
                ));
            }

            MergeOrAddElement(new TagDefinitionElement(tag.Name, tag.Required, tagDefAttrs));
        }

        /// <summary>
        /// Rebuilds the element from its name, required flag and attributes before merging.
        /// ConvertList(TagDefinition) instead passes its elements unchanged.
        /// </summary>
        private void ConvertXmlITag(TagDefinitionElement tag)
        {
            MergeOrAddElement(new TagDefinitionElement(tag.Name, tag.TagRequired, tag.Attributes));
        }

        /// <summary>
        /// The first element with a name is stored as given. Each later element with that name is
        /// merged into a clone of the stored one, which then takes its place.
        /// </summary>
        private void MergeOrAddElement(TagDefinitionElement element)
        {
            if (this.workingTagList.ContainsKey(element.Name))
            {
                var merged = this.workingTagList[element.Name].CloneAndMerge(element);
                this.workingTagList[merged.Name] = merged;
            }
            else
            {
                this.workingTagList[element.Name] = element;
            }
        }

        /// <summary>
        /// Element order follows the dictionary's enumeration. An OutputEncodingKey of -1 gives a
        /// null web name. Any other key is looked up as a code page, and Encoding.GetEncoding
        /// throws for an unknown one.
        /// </summary>
        public TagDefinition GetTagDefinition()
        {
            List<TagDefinitionElement> tDefElems = new List<TagDefinitionElement>();

            foreach (var t in this.workingTagList)
            {
                tDefElems.Add(t.Value);
            }

            return new TagDefinition(tDefElems,
                this.docConfig.SupportsBasicFormating,
                this.docConfig.SupportsSuperSubScript,
                this.docConfig.SupportsXmlCommands,
                this.docConfig.ShowITagsInPreview,
                !this.docConfig.SupportsXmlCommands,
                this.docConfig.OutputEncodingKey == -1 ? null : System.Text.Encoding.GetEncoding(this.docConfig.OutputEncodingKey).WebName,
                this.docConfig.OutputEncodingKey,
                this.docConfig.UseRawHTMLModeInPreview,
                this.docConfig.UseRawHTMLModeInPreview,
                this.workingEntityList
                );
        }
    }
}
