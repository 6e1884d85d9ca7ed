/*
 * Holds the state of one open element on the parser's structural stack. This covers its name and
 * start position, the context, comment and preview id the caller assigns, its structural
 * whitespace handling and translatability, and two inner stacks for inline and track-change tags
 * opened inside it. WSHandling and InNontranslatableEnvironment answer from the top inline entry
 * when there is one, and otherwise from the structural values. The Pop methods unwind the inner
 * stacks by name. AddChildElement must count a child before GetChildNumber is asked for it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Languages;

namespace RentaZo.DocConverters.XML
{
    /// <summary>
    /// An entry of the XML tree stack. Every tree node that had a start
    /// tag has a stack item. The one big difference is that not only the
    /// used-on-that-node start tags are pushed, but also the unknown
    /// start tags.
    /// Stack contents for a typical docx:
    /// document[body/p (bookmarkStart bookmarkEnd) (rPr)  (t)]
    /// 
    /// Inline tag structure:
    /// when you have the the start tag in the stack<this>, any other inner end tag could be <inner>, you have 
    /// to be able to distinguish between these kind of tags:
    /// <this> ... text ... < inner > ... </ inner> ... text ... </ this >
    /// </summary>
    internal class StackEntry
    {
        private readonly string name;
        private readonly int line;
        private readonly int column;
        private int contextDepth;
        private string context;
        private string structcontext;
        private string comment;
        private string previewId;
        /// <summary>
        /// The element's own whitespace handling. It is used when no inline entry is open, and it
        /// is the value that Inherit and Normalize inline tags take.
        /// </summary>
        private WSHandlingType structuralWSHandling;
        private bool breakSegmentAtNewLineIfTagIsWsPreserve;
        /// <summary>
        /// The element's structural translatability. It is used when no inline entry is open, and
        /// it is inherited by weakly translatable inline tags pushed onto an empty inline stack.
        /// </summary>
        private bool translatable;

        public string Name => name;

        public int Line => line;

        public int Column => column;

        public int ContextDepth
        {
            get => contextDepth;
            set => contextDepth = value;
        }

        public string Context
        {
            get => context;
            set => context = value;
        }

        public string StructContext
        {
            get => structcontext;
            set => structcontext = value;
        }

        public string Comment
        {
            get => comment;
            set => comment = value;
        }

        public string PreviewId
        {
            get => previewId;
            set => previewId = value;
        }

        public WSHandlingType StructuralWSHandling
        {
            get => structuralWSHandling;
            set => structuralWSHandling = value;
        }

        public bool BreakSegmentAtNewLineIfTagIsWsPreserve
        {
            [DebuggerStepThrough]
            get => breakSegmentAtNewLineIfTagIsWsPreserve;
            [DebuggerStepThrough]
            set => breakSegmentAtNewLineIfTagIsWsPreserve = value;
        }

        internal bool Translatable
        {
            [DebuggerStepThrough]
            get => translatable;
            [DebuggerStepThrough]
            set => translatable = value;
        }

        public bool InNontranslatableEnvironment
        {
            get
            {
                // Only the top inline entry is read, because each entry already holds the
                // translatability it inherited when it was pushed.
                if (inlineStack.Count == 0)
                    return !translatable;
                return !inlineStack[inlineStack.Count - 1].translatable;
            }
        }

        public WSHandlingType WSHandling
        {
            get
            {
                if (inlineStack.Count == 0)
                    return structuralWSHandling;
                return inlineStack[inlineStack.Count - 1].type;
            }
        }

        public enum TranslatabilityLevel
        {
            Nontranslatable, // Equivalent to PlanningTranslatability != Translatable, but has benefits
            WeeklyTranslatable, // Can switch to mixed
            StronglyTranslatable // No use in setting this
        }

        /// <summary>
        /// Resolves the new entry's whitespace handling and translatability at push time and copies
        /// them into the entry, so later changes to the element's own values do not affect inline
        /// entries that are already open.
        /// </summary>
        internal void PushInlineStackEntry(string name, WSHandlingType type, TranslatabilityLevel translatabilityLevel)
        {
            InlineStackEntry entry = new InlineStackEntry();
            switch(type)
            {
                case WSHandlingType.Preserve:
                    entry.type = type;
                    break;
                // Inherit and Normalize take the element's structural handling, not the enclosing
                // inline entry's; with an empty inline stack, WSHandling returns that same value.
                case WSHandlingType.Inherit:
                case WSHandlingType.Normalize:
                    if (inlineStack.Count == 0)
                    {
                        entry.type = WSHandling;
                    }
                    else
                    {
                        entry.type = structuralWSHandling;
                    }
                    break;
                // Any other value leaves the entry's type at the enum's default value.
                default:
                    break;
            }

            switch(translatabilityLevel)
            {
                case TranslatabilityLevel.Nontranslatable:
                    entry.translatable = false;
                    break;
                case TranslatabilityLevel.StronglyTranslatable:
                    entry.translatable = true;
                    break;
                // A weakly translatable tag inherits from the enclosing inline entry, or from the
                // element when no inline entry is open.
                case TranslatabilityLevel.WeeklyTranslatable:
                    if (inlineStack.Count == 0)
                        entry.translatable = translatable;
                    else
                        entry.translatable = inlineStack[inlineStack.Count - 1].translatable;
                    break;
                default:
                    throw new ArgumentException();
            }

            entry.name = name;
            inlineStack.Add(entry);
        }

        internal void PushTrackChangesStackEntry(XmlTag_v2 changeTrackInfo)
        {
            trackChangesStack.Add(changeTrackInfo);
        }

        /// <summary>
        /// Removes entries down to and including the nearest one with this name, and empties the
        /// stack if none has it. Example: with [b, i, u], popping i leaves [b] and returns false,
        /// while popping x leaves [] and returns true. The result tells whether the content is back
        /// at the element's structural level.
        /// </summary>
        internal bool PopInlineWSHandling(string name)
        {
            while (inlineStack.Count>0 && inlineStack[inlineStack.Count - 1].name != name)
            {
                inlineStack.RemoveAt(inlineStack.Count - 1);
            }
            if (inlineStack.Count > 0 && inlineStack[inlineStack.Count - 1].name == name)
            {
                inlineStack.RemoveAt(inlineStack.Count - 1);
            }
            return inlineStack.Count == 0;
        }

        internal bool PopTrackChangesStackEntry(string name)
        {
            // Unwinds the track-change stack the same way PopInlineWSHandling unwinds the inline
            // stack, matching on tag names.
            while (trackChangesStack.Count > 0 && trackChangesStack[trackChangesStack.Count - 1].Name != name)
            {
                trackChangesStack.RemoveAt(trackChangesStack.Count - 1);
            }
            if (trackChangesStack.Count > 0 && trackChangesStack[trackChangesStack.Count - 1].Name == name)
            {
                trackChangesStack.RemoveAt(trackChangesStack.Count - 1);
            }
            return trackChangesStack.Count == 0;
        }

        public bool IsStructuralContent => inlineStack.Count == 0 && trackChangesStack.Count == 0;

        public StackEntry(string name, int line, int column)
        {
            this.name = name;
            this.line = line;
            this.column = column;
        }

        public override string ToString()
        {
            return name + " Ln: " + line + " Col: " + column;
        }
        
        internal void AddChildElement(string name)
        {
            // The count for a name starts at 1 on its first add. After adding p twice,
            // GetChildNumber("p") returns 2, the position of the latest p child.
            if (!decoratedXpathChildCounter.ContainsKey(name))
            {
                decoratedXpathChildCounter.Add(name, 0);
            }
            decoratedXpathChildCounter[name]++;
        }

        internal int GetChildNumber(string childname)
        {
            // Asking for a name that was never added throws ApplicationException.
            if (!decoratedXpathChildCounter.ContainsKey(childname))
            {
                throw new ApplicationException("The child should be added");
            }
            return decoratedXpathChildCounter[childname];
        }

        internal Stack.TranslatabilityState DetermineTranslatabilityStateAfterPop(string tagName)
        {
            int start;
            // Finds the nearest entry named tagName above the bottom entry. A match only at index
            // 0, or no match at all, makes start negative, and the element's own flag then
            // decides.
            for (start = inlineStack.Count - 1; start >= 0; start--)
            {
                if (inlineStack[start].name == tagName && start > 0)
                {
                    break;
                }
            }
            // Example: with [a, b, c], popping b gives start 0, so b and c are removed while [a]
            // is checked; popping a or an unknown name goes to the structural flag.
            start--;
            if (start < 0)
            {
                if (translatable)
                {
                    return Stack.TranslatabilityState.Translatable;
                }
                else
                {
                    return Stack.TranslatabilityState.StructuralNonTranslatable;
                }
            }
            List<InlineStackEntry> backup = new List<InlineStackEntry>();
            backup.AddRange(inlineStack.GetRange(start + 1, inlineStack.Count - (start + 1)));
            inlineStack.RemoveRange(start + 1, inlineStack.Count - (start + 1));
            try
            {
                if (InNontranslatableEnvironment)
                {
                    if (IsStructuralContent)
                    {
                        return Stack.TranslatabilityState.StructuralNonTranslatable;
                    }
                    else
                    {
                        return Stack.TranslatabilityState.InlineNonTranslatable;
                    }
                }
                else
                {
                    return Stack.TranslatabilityState.Translatable;
                }
            }
            finally
            {
                // The removed entries are put back in finally, so the stack is unchanged whatever
                // result is returned.
                inlineStack.AddRange(backup);
            }
        }

        /// <summary>
        /// Holds one open inline tag's name together with its resolved whitespace handling and
        /// translatability.
        /// </summary>
        private class InlineStackEntry
        {
            public string name;
            public WSHandlingType type;
            public bool translatable;
        }
        private readonly List<InlineStackEntry> inlineStack = new List<InlineStackEntry>();
        private readonly List<XmlTag_v2> trackChangesStack = new List<XmlTag_v2>();
        /// <summary>
        /// Maps each child name to the number of children with that name that AddChildElement has
        /// counted.
        /// </summary>
        private readonly Dictionary<string, int> decoratedXpathChildCounter = new Dictionary<string, int>();
    }
}
