/*
 * Reads an element-definition element, turns the values of its prefix, suffix, comment and
 * paragraph-format descendants into content items, and writes translated text and bookkeeping
 * values back. ReadElement builds the generic element and sets EDTag. When the mmqGeneratedGuid
 * child that addExtraChildElements writes is present, it escapes tabs and carriage returns,
 * restores Guid, UsedInFile and AlreadyImported, and then removes those helper children.
 * TranslatableContentList joins the four item lists into a cache and returns a copy.
 * TranslateContent finds a descendant by its Guid attribute and replaces its val.
 */
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace RentaZo.DocConverters.MIF2
{
    public class MifElementDef : MifElement, IReferencedMifElementLight, IHaveGuid
    {
        /// <summary>
        /// Each of the four lists is filled only in ReadElement, one item per descendant with a
        /// non-blank val.
        /// </summary>
        private List<MifElementDefContent> PgfFormatList = new List<MifElementDefContent>();
        private List<MifElementDefContent> ElementPrefixList = new List<MifElementDefContent>();
        private List<MifElementDefContent> ElementSuffixList = new List<MifElementDefContent>();
        private List<MifElementDefContent> EDCommentsList = new List<MifElementDefContent>();
        private bool usedInFile;
        private bool alreadyImported;
        /// <summary>
        /// Starts true and is set true again at the end of ReadElement; since the lists change
        /// nowhere else, the cache is built once on first read.
        /// </summary>
        private bool invalidCacheValue = true;
        private List<MifElementDefContent> cachedTranslatableContentList = new List<MifElementDefContent>();
        /// <summary>
        /// Built on the first TranslateContent call and then kept, so descendants added afterwards
        /// are never found by later calls.
        /// </summary>
        private List<MifElement> aggregatedContentList;

        public Guid Guid { get; private set; }

        public string EDTag { get; private set; }

        /// <summary>
        /// The setter pushes the flag to every content item. The list returned is a copy, but the
        /// items in it are shared, so the change reaches the stored items.
        /// </summary>
        public bool UsedInFile
        {
            get { return this.usedInFile; }
            set { this.usedInFile = value;
                foreach (MifElementDefContent con in TranslatableContentList)
                {
                    con.UsedInFile = this.usedInFile;
                }
            }
        }

        public bool AlreadyImported
        {
            get { return this.alreadyImported; }
            set { this.alreadyImported = value; }
        }

        public string ElementId
        {
            get { return EDTag; }
        }

        public string AdditionalDisplayableInfo
        {
            get { return string.Empty; }
        }

        public override TextSourceType TextSourceType
        {
            get
            {
                return TextSourceType.ElementDef;
            }
        }

        public List<MifElementDefContent> TranslatableContentList
        {
            get
            {
                //caching former results
                if (invalidCacheValue)
                {
                    cachedTranslatableContentList.Clear();

                    // Cache order is paragraph formats, prefixes, suffixes, then comments.
                    cachedTranslatableContentList.AddRange(PgfFormatList);
                    cachedTranslatableContentList.AddRange(ElementPrefixList);
                    cachedTranslatableContentList.AddRange(ElementSuffixList);
                    cachedTranslatableContentList.AddRange(EDCommentsList);

                    invalidCacheValue = false;
                }

                // Callers get a new list, so adding to or removing from it leaves the cache
                // unchanged.
                return cachedTranslatableContentList.ToList();
            }
        }

        public static MifElementDef ReadElement(XmlReader orig, int optionalId)
        {
            MifElement result = MifElement.ReadElement(orig, null, null, null, null);
            var resultNode = new MifElementDef() { Name = result.Name, IsEmpty = result.IsEmpty, Attributes = result.Attributes, Children = result.Children, Guid = Guid.NewGuid() };

            // Without an EDTag value the name is built from optionalId, for example 7 gives
            // "generatedName7".
            resultNode.EDTag = resultNode.GetChildsValueWhenExists("EDTag", "val", "generatedName" + optionalId.ToString()).First();

            List<MifElement> elementPrefixList = resultNode.GetChildrenRecursively("ElementPrefix");
            List<MifElement> elementSuffixList = resultNode.GetChildrenRecursively("ElementSuffix");
            List<MifElement> edCommentsList = resultNode.GetChildrenRecursively("EDComments");
            List<MifElement> edPgfFormatList = resultNode.GetChildrenRecursively("EDPgfFormat");

            // Escaping runs before the content items are built, so their Definition values carry
            // the escaped form.
            if(resultNode.GetChildsValueWhenExists("mmqGeneratedGuid", "val", "mmqDummyValue").First() != "mmqDummyValue")
            {
                escapeTranslatableContent(elementPrefixList);
                escapeTranslatableContent(elementSuffixList);
                escapeTranslatableContent(edCommentsList);
                escapeTranslatableContent(edPgfFormatList);
            }

            foreach (MifElement pgfFormat in edPgfFormatList)
            {
                if (!string.IsNullOrWhiteSpace(pgfFormat.GetAttributeValue("val")))
                {
                    // Paragraph-format items use the fixed label "paragraph format" as their
                    // element id instead of EDTag.
                    resultNode.PgfFormatList.Add(new MifElementDefContent("paragraph format", pgfFormat.GetOrGenerateGuidAttribute(), pgfFormat.GetAttributeValue("val"), "element paragraph format"));
                }
            }

            foreach (MifElement elementPrefix in elementPrefixList)
            {
                if (!string.IsNullOrWhiteSpace(elementPrefix.GetAttributeValue("val")))
                {
                    resultNode.ElementPrefixList.Add(new MifElementDefContent(resultNode.EDTag, elementPrefix.GetOrGenerateGuidAttribute(), elementPrefix.GetAttributeValue("val"), "element prefix"));
                }
            }

            foreach (MifElement elementSuffix in elementSuffixList)
            {
                if (!string.IsNullOrWhiteSpace(elementSuffix.GetAttributeValue("val")))
                {
                    resultNode.ElementSuffixList.Add(new MifElementDefContent(resultNode.EDTag, elementSuffix.GetOrGenerateGuidAttribute(), elementSuffix.GetAttributeValue("val"), "element suffix"));
                }
            }

            foreach (MifElement edComment in edCommentsList)
            {
                if (!string.IsNullOrWhiteSpace(edComment.GetAttributeValue("val")))
                {
                    resultNode.EDCommentsList.Add(new MifElementDefContent(resultNode.EDTag, edComment.GetOrGenerateGuidAttribute(), edComment.GetAttributeValue("val"), "element comment"));
                }
            }

            if (resultNode.GetChildsValueWhenExists("mmqGeneratedGuid", "val", "mmqDummyValue").First() != "mmqDummyValue")
            {
                // The Guid constructor throws a FormatException if the stored value is not in a
                // GUID format.
                resultNode.Guid = new Guid(resultNode.GetChildsValueWhenExists("mmqGeneratedGuid", "val", "").First());
            }

            if (resultNode.GetChildsValueWhenExists("mmqSerializationUsedInFile", "val", "mmqDummyValue").First() != "mmqDummyValue")
            {
                // This runs after the item lists are filled, so the restored flag is passed on to
                // every item through the setter. Boolean.Parse accepts the "True" and "False" text
                // that bool.ToString writes in addExtraChildElements, and it throws on anything
                // else.
                resultNode.UsedInFile = Boolean.Parse(resultNode.GetChildsValueWhenExists("mmqSerializationUsedInFile", "val", "").First());
            }

            if (resultNode.GetChildsValueWhenExists("mmqSerializationAlreadyImported", "val", "mmqDummyValue").First() != "mmqDummyValue")
            {
                resultNode.AlreadyImported = Boolean.Parse(resultNode.GetChildsValueWhenExists("mmqSerializationAlreadyImported", "val", "").First());
            }

            // The helper children are dropped from Children; addExtraChildElements writes fresh
            // ones from the current property values.
            resultNode.Children.RemoveAll(x => (x.Name == "mmqGeneratedGuid" || x.Name == "mmqSerializationUsedInFile" || x.Name ==  "mmqSerializationAlreadyImported"));
             
            resultNode.invalidCacheValue = true;
            return resultNode;
        }

        /// <summary>
        /// Only attributes named "val" are changed; other attributes keep their raw text.
        /// </summary>
        private static void escapeTranslatableContent(List<MifElement> list)
        {
            foreach (var element in list)
            {
                foreach (MifAttribute attribute in element.Attributes)
                {
                    if (attribute.Name == "val")
                    {
                        attribute.Value = escapeTabAndForcedReturnCharacters(attribute.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces each real tab and carriage-return character with a backslash followed by t or
        /// r. Line feeds are not changed.
        /// </summary>
        private static string escapeTabAndForcedReturnCharacters(string attributeValue)
        {
            attributeValue = attributeValue.Replace("\t", @"\t");
            attributeValue = attributeValue.Replace("\r", @"\r");
            return attributeValue;
        }

        protected override void addExtraChildElements(XmlTextWriter dest)
        {
            mifImportHelper.WriteElementWithAttribute(dest, "mmqGeneratedGuid", "val", Guid.ToString());
            mifImportHelper.WriteElementWithAttribute(dest, "mmqSerializationUsedInFile", "val", UsedInFile.ToString());
            mifImportHelper.WriteElementWithAttribute(dest, "mmqSerializationAlreadyImported", "val", AlreadyImported.ToString());
        }

        /// <summary>
        /// Matches by comparing each element's "Guid" attribute with guid.ToString(); if nothing
        /// matches, or the match has no val, nothing changes. The content items' Definition values
        /// are not updated.
        /// </summary>
        public void TranslateContent(Guid guid, string translatedText)
        {
            if (aggregatedContentList == null)
            {
                aggregatedContentList = new List<MifElement>();
                aggregatedContentList.AddRange(GetChildrenRecursively("ElementPrefix"));
                aggregatedContentList.AddRange(GetChildrenRecursively("ElementSuffix"));
                aggregatedContentList.AddRange(GetChildrenRecursively("EDComments"));
                aggregatedContentList.AddRange(GetChildrenRecursively("EDPgfFormat"));
            }

            MifElement searchedChild = aggregatedContentList.Find(x => x.GetAttributeValue("Guid") == guid.ToString());
            if (searchedChild != null)
            {
                MifAttribute validValue = searchedChild.Attributes.Find(x => x.Name == "val");
                if (validValue != null)
                {
                    validValue.Value = translatedText;
                }
            }
        }
    }
}
