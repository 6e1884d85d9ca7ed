/*
 * Tracks the inline tags of one segment as an XmlTextReader visits them. It pairs each ept with
 * its bpt by id and records structural problems. HandleBptTag stores the first bpt for each id and
 * logs later ones as duplicates or collisions. HandleEptTag looks up its partner's ctype, and
 * HandlePhTag can flag a specific placeholder content. Each Handle call replaces ActualTag,
 * consumes the tag's text and advances the reader. GetCompletedTagParseLog should be called once,
 * after parsing ends, to turn the raw errors into warnings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace RentaZo.CoreStructures {
    public class TagHandler 
    {
        public enum PossibleTagErrors
        {
            None,
            WasIdCollision,
            IsDuplicate,
            IdAttributeIsMissing
        }

        private bool collectSdlTabWarnings;

        public TagContent ActualTag { get; private set; }

        /// <summary>
        /// Keyed by the bpt id attribute. Only the first bpt seen for an id is stored, and later
        /// ones are logged but never replace it.
        /// </summary>
        private Dictionary<string, TagContent> bptTagCollection = new Dictionary<string, TagContent>();
        private SegmentWithLog.ErrorWarningLog tagParseLog = new SegmentWithLog.ErrorWarningLog();

        public TagHandler(bool collectSdlTabWarnings)
        {
            this.collectSdlTabWarnings = collectSdlTabWarnings;
        }
        
        /// <summary>
        /// Returns the ctype of the bpt whose id matches this ept, or null if the ept has no id or
        /// no bpt with that id has been seen. The matching bpt must carry a ctype attribute, or the
        /// dictionary indexer throws KeyNotFoundException.
        /// </summary>
        public string HandleEptTag(XmlTextReader reader) {
            ActualTag = new TagContent(reader);
            if (ActualTag.Attributes.ContainsKey("id") && bptTagCollection.ContainsKey(ActualTag.Attributes["id"])) {
                return bptTagCollection[ActualTag.Attributes["id"]].Attributes["ctype"];
            }
            return null;
        }

        public void HandlePhTag(XmlTextReader reader)
        {
            ActualTag = new TagContent(reader);

            // This is an exact, case-sensitive comparison of the tag's text content. It is done
            // only when the handler was built with collectSdlTabWarnings set, and any other
            // spacing or form is not flagged.
            if (collectSdlTabWarnings && ActualTag.Content.Equals("<mq:ch val=\" \" />"))
            {
                tagParseLog.SDLStudioRelatedWarnings.Add(new SegmentWithLog.ErrorWarningComponents(ActualTag.TagName, ActualTag.LineNumber, ActualTag.LinePosition));
            }
        }
        
        public void HandleBptTag(XmlTextReader reader)
        {
            TagContent newBptContent = new TagContent(reader);

            // A bpt without an id is logged but never stored, so a later ept cannot find it and
            // HandleEptTag returns null for it.
            if (!newBptContent.Attributes.ContainsKey("id"))
            {
                newBptContent.SetTagError(PossibleTagErrors.IdAttributeIsMissing);
                tagParseLog.IdAttributeMissingErrors.Add(newBptContent);
                return;
            }

            if (!bptTagCollection.ContainsKey(newBptContent.Attributes["id"]))
            {
                bptTagCollection.Add(newBptContent.Attributes["id"],newBptContent);
            }
            else
            {
                // The same id seen again is a duplicate when name, text and every attribute match
                // the stored tag, and a collision otherwise. For example, two bpt tags with id "1"
                // whose ctype values are "bold" and "italic" give a collision. Either way the
                // first tag stays in the dictionary.
                if (tagContentEquals(bptTagCollection[newBptContent.Attributes["id"]], newBptContent))
                {
                    newBptContent.SetTagError(PossibleTagErrors.IsDuplicate);
                    tagParseLog.DuplicateErrors.Add(newBptContent);
                }
                else
                {
                    newBptContent.SetTagError(PossibleTagErrors.WasIdCollision);
                    tagParseLog.CollisionErrors.Add(newBptContent);
                }
            }
        }

        private bool tagContentEquals(TagContent tc1, TagContent tc2)
        {
            if (tc1.TagName == tc2.TagName && tc1.Content == tc2.Content && tagContentAttributesEqual(tc1.Attributes, tc2.Attributes))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Equal counts plus every key of attr1 found in attr2 with the same value means the two
        /// sets are equal, whatever their order. Values are compared as exact strings.
        /// </summary>
        private bool tagContentAttributesEqual(Dictionary<string, string> attr1, Dictionary<string, string> attr2)
        {
            if (attr1.Count != attr2.Count)
            {
                return false;
            }

            foreach (KeyValuePair<string ,string> attribute in attr1)
            {
                if (!attr2.ContainsKey(attribute.Key))
                {
                    return false;
                }

                if (attr2[attribute.Key] != attribute.Value)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Enumerable.Last throws InvalidOperationException when no bpt with an id has been stored
        /// yet.
        /// </summary>
        public TagContent GetLastBptTag()
        {
            return bptTagCollection.Values.Last();
        }

        /// <summary>
        /// Appends one warning per raw error and returns the handler's own log object, not a copy.
        /// A second call appends every warning again, doubling the counts.
        /// </summary>
        public SegmentWithLog.ErrorWarningLog GetCompletedTagParseLog()
        {
            foreach (TagContent collisionError in tagParseLog.CollisionErrors)
            {
                tagParseLog.CollisionWarnings.Add(new SegmentWithLog.ErrorWarningComponents(collisionError.TagName, collisionError.LineNumber, collisionError.LinePosition));
            }

            foreach (TagContent duplicateError in tagParseLog.DuplicateErrors)
            {
                tagParseLog.DuplicationWarnings.Add(new SegmentWithLog.ErrorWarningComponents(duplicateError.TagName, duplicateError.LineNumber, duplicateError.LinePosition));
            }

            foreach (TagContent idAttributeMissingError in tagParseLog.IdAttributeMissingErrors)
            {
                tagParseLog.IdAttributeMissingErrorWarnings.Add(new SegmentWithLog.ErrorWarningComponents(idAttributeMissingError.TagName, idAttributeMissingError.LineNumber, idAttributeMissingError.LinePosition));
            }

            return tagParseLog;
        }

        public class TagContent 
        {
            public string TagName { get; }
            public Dictionary<string, string> Attributes { get; }
            public string Content { get; }

            public PossibleTagErrors TagErrors { get; private set; }

            public int LinePosition { get; }

            public int LineNumber { get; }

            public TagContent(XmlTextReader reader)
            {
                TagErrors = PossibleTagErrors.None;
                Attributes = new Dictionary<string, string>();
                // The reader may still be on an attribute node, so it is moved back to the element
                // first. Line, name and attributes then all refer to the element itself.
                reader.MoveToElement();

                // The position is captured before the reader walks the attributes, because
                // MoveToNextAttribute changes LineNumber and LinePosition.
                LineNumber = reader.LineNumber;
                LinePosition = reader.LinePosition;

                TagName = reader.Name;
                if (reader.HasAttributes)
                {
                    while (reader.MoveToNextAttribute())
                    {
                        Attributes.Add(reader.Name, reader.Value);
                    }
                }
                // Reading the text content moves the reader forward. After construction, the
                // caller's reader is no longer on the start tag.
                Content = reader.ReadString();
            }

            public void SetTagError(PossibleTagErrors error)
            {
                TagErrors = error;
            }
        }
    }
}
