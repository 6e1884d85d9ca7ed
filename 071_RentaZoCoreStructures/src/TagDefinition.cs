/*
 * Holds the inline-tag elements and attributes a document format allows, together with
 * output-encoding and display flags, and reads and writes itself in compact binary form through a
 * ByteBuffer. The main constructor merges the supplied elements by name, rejecting conflicting
 * duplicates, then appends the mq:ch, mq:rxt and mq:rxt-req elements when they are absent. Both
 * constructors resolve the output encoding so that the code page and the name describe the same
 * Encoding. A lazily created FilteredTagTranslator strips filtered attributes from inline tags,
 * caching the filtered names per tag name. CompactSave writes a flag set, then the encoding name
 * and tag list, then a skippable region holding the entity list and the code page, and the
 * ByteBuffer constructor reads them back in that order.
 */
namespace RentaZo.CoreStructures
{
    using System;
    using System.Linq;
    using System.Xml.Schema;
    using System.Xml.XPath;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Text;
    using Bridarix.Utils;

    using RentaZo.CoreStructures.DocElements;


    using RentaZo.Languages;
    using Bridarix.Utils.Serialization;


    public class TagDefinition : ICompactSerializable
    {
        /// <summary>
        /// Code page of the output encoding, or null when none was given. The constructors keep it
        /// consistent with OutputEncodingName.
        /// </summary>
        public readonly int? OutputEncodingId;

        public readonly string OutputEncodingName;

        public readonly bool RawHTMLMode;

        public readonly bool ShowITagsInPreview;

        public readonly bool AlignHighLightToTheTop;

        public readonly bool HandleAttributeNamesCaseInsensitive;

        readonly List<TagDefinitionElement> tagList;
        /// <summary>
        /// Entity information keyed by entity character, as the loader builds it from each entry's
        /// Character. It may be null.
        /// </summary>
        public readonly Dictionary<int, TagDefinitionEntityInformation> entityList;

        /// <summary>
        /// Created on the first read of TagTranslator and reused for the life of this definition.
        /// </summary>
        FilteredTagTranslator _tagTranslator;

        /// <summary>
        /// Wraps the live list on each read, so callers see the stored elements without being able
        /// to add or remove any.
        /// </summary>
        public ReadOnlyCollection<TagDefinitionElement> TagList
        { get { return this.tagList.AsReadOnly(); } }

        /// <summary>
        /// Returns 0 when there is no entity list or the id is not in it, and otherwise returns the
        /// stored Occurence.
        /// </summary>
        public int GetEntityCount(int id)
        {
            if (entityList != null && entityList.ContainsKey(id))
                return entityList[id].Occurence;
            return 0;
        }
        /// <summary>
        /// Both constructors overwrite these defaults, one from its arguments and the other from
        /// the saved flags.
        /// </summary>
        public readonly bool SupportsBasicFormatting = true;
        public readonly bool SupportsSuperSubScript = true;
        public readonly bool SupportsXmlCommands = true;
        
        public TagDefinition(List<TagDefinitionElement> tags, bool supportsBasicFormatting, bool supportsSuperSubScript, bool supportsXmlCommands, bool showITagsInPreview = false, bool alignHighLightToTheTop = false, string outputEncodingName = null, int? outputEncodingId=null, bool rawHTMLMode = false, bool handleAttributeNamesCaseInsensitive = false, Dictionary<int,TagDefinitionEntityInformation> entityList = null)
        {

            SupportsBasicFormatting = supportsBasicFormatting;
            SupportsSuperSubScript = supportsSuperSubScript;
            SupportsXmlCommands = supportsXmlCommands;
            ShowITagsInPreview = showITagsInPreview;
            AlignHighLightToTheTop = alignHighLightToTheTop;
            this.entityList = entityList;

            // A non-negative id wins, and its name comes from BodyName. Otherwise a non-empty name
            // is looked up to get its CodePage. Otherwise both stay null. A negative id falls
            // through to the name, and Encoding.GetEncoding throws for an id or name it does not
            // know.
            if (outputEncodingId != null && outputEncodingId >= 0)
            {
                OutputEncodingId = outputEncodingId.Value;
                OutputEncodingName = Encoding.GetEncoding(outputEncodingId.Value).BodyName;
            }
            else if (!string.IsNullOrEmpty(outputEncodingName))
            {
                OutputEncodingName = outputEncodingName;
                OutputEncodingId = Encoding.GetEncoding(outputEncodingName).CodePage;
            }
            else
            {
                OutputEncodingId = null;
                OutputEncodingName = null;
            }

            this.RawHTMLMode = rawHTMLMode;
            this.HandleAttributeNamesCaseInsensitive = handleAttributeNamesCaseInsensitive;
            // The list must exist before addTags and GetTag run, because both read it.
            this.tagList = new List<TagDefinitionElement>();
            this.addTags(tags);

            // The built-in element is added only when the caller did not supply one with exactly
            // this name. A supplied one is kept as it is, with its own attributes.
            if (this.GetTag("mq:ch") == null)
                tagList.Add(
                            new TagDefinitionElement(
                                "mq:ch",
                                TagDefinitionElement.RequiredType.Normal,
                                new List<TagDefinitionAttribute>
                                {
                                    new TagDefinitionAttribute(
                                        "val",
                                        true,
                                        true,
                                        false,
                                        true),
                                    new TagDefinitionAttribute(
                                        "invalidxmlchar",
                                        true,
                                        false,
                                        false,
                                        true)
                                }));
            // mq:rxt carries display text, a value and five formatting attributes, and it uses the
            // Normal required type.
            if (this.GetTag("mq:rxt") == null)
                tagList.Add(
                            new TagDefinitionElement(
                                "mq:rxt",
                                TagDefinitionElement.RequiredType.Normal,
                                 new List<TagDefinitionAttribute>
                                {
                                    new TagDefinitionAttribute(
                                        "displaytext",
                                        true,
                                        true,
                                        false,
                                        true),
                                    new TagDefinitionAttribute(
                                        "val",
                                        true,
                                        true,
                                        false,
                                        true),
                                    new TagDefinitionAttribute(
                                        "fmt_b",
                                        true,
                                        false,
                                        false,
                                        true),
                                    new TagDefinitionAttribute(
                                        "fmt_i",
                                        true,
                                        false,
                                        false,
                                        true),
                                    new TagDefinitionAttribute(
                                        "fmt_u",
                                        true,
                                        false,
                                        false,
                                        true),
                                    new TagDefinitionAttribute(
                                        "fmt_sup",
                                        true,
                                        false,
                                        false,
                                        true),
                                    new TagDefinitionAttribute(
                                        "fmt_sub",
                                        true,
                                        false,
                                        false,
                                        true)
                                    
                                }));
            // This element has the same attribute set as mq:rxt but the Required type.
            if (this.GetTag("mq:rxt-req") == null)
                tagList.Add(
                            new TagDefinitionElement(
                                "mq:rxt-req",
                                TagDefinitionElement.RequiredType.Required,
                                new List<TagDefinitionAttribute>
                                {
                                    new TagDefinitionAttribute(
                                        "displaytext",
                                        true,
                                        true,
                                        false,
                                        true),
                                    new TagDefinitionAttribute(
                                        "val",
                                        true,
                                        true,
                                        false,
                                        true),
                                    new TagDefinitionAttribute(
                                        "fmt_b",
                                        true,
                                        false,
                                        false,
                                        true),
                                    new TagDefinitionAttribute(
                                        "fmt_i",
                                        true,
                                        false,
                                        false,
                                        true),
                                    new TagDefinitionAttribute(
                                        "fmt_u",
                                        true,
                                        false,
                                        false,
                                        true),
                                    new TagDefinitionAttribute(
                                        "fmt_sup",
                                        true,
                                        false,
                                        false,
                                        true),
                                    new TagDefinitionAttribute(
                                        "fmt_sub",
                                        true,
                                        false,
                                        false,
                                        true)                                    
                                }));
            
        }


        /// <summary>
        /// Merges elements by exact name. The first occurrence is stored, and each later duplicate
        /// adds any attributes it has that the stored element lacks. A duplicate whose TagRequired
        /// differs throws. So does a shared attribute whose Filtered, Required or Translatable flag
        /// differs. Example: [A{x}, A{y}] yields a single A holding x and y. Added attributes go
        /// into the stored element object itself, not a copy.
        /// </summary>
        void addTags(List<TagDefinitionElement> tags)
        {
            foreach (var tag in tags)
            {
                var existingTag = tagList.FirstOrDefault(p => p.Name == tag.Name);
                if (existingTag == null)
                    tagList.Add(tag);
                else
                {
                    if (existingTag.TagRequired != tag.TagRequired)
                        throw new ApplicationException("Same tag with different Placeholder attribute in tagdefinition");
                    foreach (var attribute in tag.Attributes)
                    {
                        TagDefinitionAttribute existingAttribute = existingTag.GetAttribute(attribute.Name, false);
                        if (existingAttribute == null)
                            existingTag.Attributes.Add(attribute);
                        else
                        {
                            if (attribute.Filtered != existingAttribute.Filtered || attribute.Required != existingAttribute.Required || attribute.Translatable != existingAttribute.Translatable)
                                throw new ApplicationException("Inconsistent attribute definitions for an element in tagdefinition");
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Every support flag is true and no elements are supplied, so the result holds only the
        /// three built-in elements.
        /// </summary>
        public static TagDefinition CreateEmpty()
        {
            return new TagDefinition(new List<TagDefinitionElement>(),true, true, true);
        }



        #region Access
        public TagDefinitionElement GetTag(string name)
        {
            return GetTag(this.tagList, name);
        }

        /// <summary>
        /// Linear, case-sensitive search that returns a clone of the first match, or null when no
        /// element has the name.
        /// </summary>
        public static TagDefinitionElement GetTag(IEnumerable<TagDefinitionElement> elementList, string name)
        {
            foreach (var tagElement in elementList)
                if (tagElement.Name == name)
                    return tagElement.Clone();
            return null;
        }
        #endregion

        /// <summary>
        /// Built once, on first access. Its per-name cache is filled from this definition as tags
        /// are translated.
        /// </summary>
        public FilteredTagTranslator TagTranslator
        {
            get
            {
                if (this._tagTranslator == null)
                    this._tagTranslator = new FilteredTagTranslator(this);
                return this._tagTranslator;
            }
        }

        public class FilteredTagTranslator
        {
            private readonly TagDefinition TagDefinition;
            
            //Keys are case sensitive tag names, value is an array of filterable attributes 
            private readonly Dictionary<string, string[]> filteredAttributes = new Dictionary<string, string[]>();

            internal FilteredTagTranslator(TagDefinition tagDef)
            {
                if(tagDef == null)
                    throw new ArgumentNullException("tagDef");

                this.TagDefinition = tagDef;
            }

            /// <summary>
            /// On the first call for a tag name, the filtered attribute names of its definition are
            /// cached, lowercased when names are case-insensitive. A name with no definition caches
            /// an empty array, so all of its attributes are kept. Example: with "id" filtered and
            /// case-insensitive names, a tag with ID and class attributes comes back with only
            /// class.
            /// </summary>
            internal InlineTag Translate(InlineTag itag)
            {
                if (!filteredAttributes.ContainsKey(itag.Name))
                {
                    var tagdef = this.TagDefinition.GetTag(itag.Name);
                    if (tagdef == null)
                    {
                        filteredAttributes.Add(itag.Name, new string[0]);                    
                    }
                    else
                    {
                        filteredAttributes.Add(
                            itag.Name,
                            (from attr in tagdef.Attributes
                             where attr.Filtered
                             select this.TagDefinition.HandleAttributeNamesCaseInsensitive ? attr.Name.ToLower() : attr.Name).ToArray());
                    }
                }

                var filteredAttrs = filteredAttributes[itag.Name];
                // Returns a new tag with the same type and name, so the input tag is left
                // unchanged.
                return new InlineTag(
                    itag.TagType,
                    itag.Name,
                    (from attr in itag.Attributes
                     where
                     !filteredAttrs.Contains(this.TagDefinition.HandleAttributeNamesCaseInsensitive ? attr.Name.ToLower() : attr.Name)
                     select attr).ToArray());
            }
        }

        public string TagText(InlineTag tagdata, InlineTagShowState state, out bool bSpecial)
        {
            return TagText(this, tagdata, state, out bSpecial);
        }

        /// <summary>
        /// Passes a null definition, so the display-info provider has to produce text without any
        /// tag definition.
        /// </summary>
        public static string TagTextNoDef(InlineTag tagdata, InlineTagShowState state, out bool bSpecial)
        {
            return TagText(null, tagdata, state, out bSpecial);
        }

        static string TagText(TagDefinition tagDefinition, InlineTag tagdata, InlineTagShowState state, out bool bSpecial)
        {
            // The display text and the special marker both come from one display-info lookup.
            var originalDisplayInfo = TagDisplayInfoProvider.GetDisplayInfo(tagDefinition, tagdata, state);

            bSpecial = originalDisplayInfo.IsSpecial;

            return originalDisplayInfo.Text;
        }

        #region Serialization

        /// <summary>
        /// These numbers are the flag identifiers stored in saved data, so changing one breaks
        /// reading data saved earlier. CompactSave never sets LegacyOutputEncodingId, and the
        /// loader only reads it.
        /// </summary>
        enum SerializationFlags
        {
            HandleAttributeNamesCaseInsensitive = 1,
            ShowITagsInPreview = 2,
            OutputEncodingName = 3,
            SupportsBasicFormatting = 4,
            SupportsXmlCommands = 5,
            TagList = 6,
            RawHTMLMode = 7,
            AlignHighlightToTheTop = 8,
            SupportsSuperSubScript = 9,
            LegacyOutputEncodingId = 10,
            EntityList = 11,
            OutputEncodingId = 12
        }

        /// <summary>
        /// Writes the flags, then the encoding name and the tag list, then the skip region. This
        /// order must match the ByteBuffer constructor, which reads fields back purely by flag and
        /// position.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, true);


            if (HandleAttributeNamesCaseInsensitive)
                helper.SetFlag((int)SerializationFlags.HandleAttributeNamesCaseInsensitive);

            if (ShowITagsInPreview)
                helper.SetFlag((int)SerializationFlags.ShowITagsInPreview);

            if (OutputEncodingName != null)
                helper.SetFlag((int)SerializationFlags.OutputEncodingName);

            if (SupportsBasicFormatting)
                helper.SetFlag((int)SerializationFlags.SupportsBasicFormatting);

            if (SupportsXmlCommands)
                helper.SetFlag((int)SerializationFlags.SupportsXmlCommands);

            // An empty tag list sets no flag and writes nothing, and the loader then builds no
            // list.
            if (tagList != null && tagList.Count > 0)
                helper.SetFlag((int)SerializationFlags.TagList);

            if (RawHTMLMode)
                helper.SetFlag((int)SerializationFlags.RawHTMLMode);

            if (AlignHighLightToTheTop)
                helper.SetFlag((int)SerializationFlags.AlignHighlightToTheTop);

            if (SupportsSuperSubScript)
                helper.SetFlag((int)SerializationFlags.SupportsSuperSubScript);

            if (this.entityList != null)
                helper.SetFlag((int)SerializationFlags.EntityList);

            if (this.OutputEncodingId != null)
                helper.SetFlag((int)SerializationFlags.OutputEncodingId);

            helper.SaveFlags();

            // The name is written only when set, and its flag tells the loader whether to read a
            // string here.
            if (OutputEncodingName != null)
                buf.WriteString(OutputEncodingName);

            if (tagList != null && tagList.Count > 0)
                buf.CompactSaveArray<TagDefinitionElement>(tagList, false);

            // The loader reads the entity list and the code page only when GetSkipBytes is true,
            // then calls SkipToEndOfSkipRegion to move past any remaining bytes.
            helper.StartSkipBytesRegion();

            //Save only the actually populated list of entities
            if (this.entityList != null)
            {
                // Only the entries are written, not the dictionary keys. The loader rebuilds each
                // key from the entry's Character.
                List<TagDefinitionEntityInformation> list = new List<TagDefinitionEntityInformation>();
                foreach (var e in this.entityList)
                {
                    list.Add(e.Value);
                }
                buf.CompactSaveArray<TagDefinitionEntityInformation>(list, false);
            }

            // The code page is written inside the skip region, after the entity list. The loader
            // reads it in the same position.
            if (this.OutputEncodingId != null)
                buf.WriteInt(this.OutputEncodingId.Value);
            helper.EndSkipBytesRegion();
        }

        /// <summary>
        /// Rebuilds a definition from CompactSave output. It does not run addTags merging and does
        /// not add the built-in elements, so the tag list is exactly what was saved.
        /// </summary>
        public TagDefinition(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);

            HandleAttributeNamesCaseInsensitive = helper.IsFlagSet((int)SerializationFlags.HandleAttributeNamesCaseInsensitive);
            ShowITagsInPreview = helper.IsFlagSet((int)SerializationFlags.ShowITagsInPreview);
            SupportsBasicFormatting = helper.IsFlagSet((int)SerializationFlags.SupportsBasicFormatting);
            SupportsXmlCommands = helper.IsFlagSet((int)SerializationFlags.SupportsXmlCommands);
            RawHTMLMode = helper.IsFlagSet((int)SerializationFlags.RawHTMLMode);
            AlignHighLightToTheTop = helper.IsFlagSet((int)SerializationFlags.AlignHighlightToTheTop);
            SupportsSuperSubScript = helper.IsFlagSet((int)SerializationFlags.SupportsSuperSubScript);

            if (helper.IsFlagSet((int)SerializationFlags.OutputEncodingName))
                OutputEncodingName = buf.ReadString();

            if (helper.IsFlagSet((int)SerializationFlags.TagList))
                tagList = new List<TagDefinitionElement>(
                            buf.CreateAndCompactLoadArray<TagDefinitionElement>(
                                false,
                                b => new TagDefinitionElement(b)));

            // Reads a code page stored before the skip region. CompactSave never sets this flag,
            // so only data carrying it reaches this read.
            if (helper.IsFlagSet((int)SerializationFlags.LegacyOutputEncodingId))
                OutputEncodingId = buf.ReadInt();

            if (helper.GetSkipBytes())
            {
                if (helper.IsFlagSet((int)SerializationFlags.EntityList))
                {
                    //Load only the actually populated list of entities.
                    this.entityList = new Dictionary<int, TagDefinitionEntityInformation>();
                    // Entries are read in saved order and then keyed by Character. Dictionary.Add
                    // throws if two entries share a character.
                    List<TagDefinitionEntityInformation> list = new List<TagDefinitionEntityInformation>(buf.CreateAndCompactLoadArray<TagDefinitionEntityInformation>(false, b => new TagDefinitionEntityInformation(b)));
                    foreach (var e in list)
                    {
                        this.entityList.Add(e.Character, e);
                    }
                }

                // If this code page is present inside the skip region, it replaces any value read
                // through the legacy flag.
                if (helper.IsFlagSet((int)SerializationFlags.OutputEncodingId))
                    OutputEncodingId = buf.ReadInt();
                helper.SkipToEndOfSkipRegion();
            }


            // Applies the same resolution as the main constructor. A non-negative code page
            // overwrites the saved name with BodyName, and otherwise a saved name supplies the
            // code page.
            if (OutputEncodingId != null && OutputEncodingId >= 0)
                OutputEncodingName = Encoding.GetEncoding(OutputEncodingId.Value).BodyName;
            else if (!string.IsNullOrEmpty(OutputEncodingName))
                OutputEncodingId = Encoding.GetEncoding(OutputEncodingName).CodePage;

        }
        #endregion

    }

}
