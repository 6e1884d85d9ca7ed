/*
 * Keeps the parser's state and whitespace mode as stacks that follow element nesting. States sit
 * on one stack, with Finished at the bottom under the root Base. Whitespace modes sit on a stack
 * of stacks: each non-inline, non-empty element opens a new inner stack and pushes one state,
 * while inline elements only push a mode onto the innermost stack. On an end tag popTrackers pops
 * one mode and drops the inner stack and its state only when that stack empties. NodeParser calls
 * a Determine method before handling each node.
 */
using System.Collections.Generic;
using System.Xml;
using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.MuLiXML
{
    internal class ParsingStateTracker
    {
        #region Private fields

        readonly MuLiXMLConfig filterConfiguration;
        Stack<ParserState> stateTracker;
        Stack<Stack<WSHandlingType>> wsStackTracker;
        readonly WSHandlingType rootWhiteSpaceHandling;

        #endregion

        #region Internal properties

        internal ParserState State
        {
            get { return stateTracker.Peek(); }
        }

        internal Stack<WSHandlingType> WsTracker
        {
            get { return wsStackTracker.Peek(); }
        }

        internal WSHandlingType WhiteSpaceHandling
        {
            // Once the root entries are popped the outer stack is empty, and the root mode is
            // returned.
            get { return wsStackTracker.Count == 0 ? rootWhiteSpaceHandling : WsTracker.Peek(); }
        }

        #endregion

        #region Constructors

        internal ParsingStateTracker(MuLiXMLConfig filterConfiguration, WSHandlingType rootWhiteSpaceHandling)
        {
            this.filterConfiguration = filterConfiguration;
            this.rootWhiteSpaceHandling = rootWhiteSpaceHandling;
            stateTracker = new Stack<ParserState>();
            // Finished stays under Base so that popping the root Base ends the parse loop.
            stateTracker.Push(ParserState.Finished);
            stateTracker.Push(ParserState.Base);
            wsStackTracker = new Stack<Stack<WSHandlingType>>();
            var wsStack = new Stack<WSHandlingType>();
            wsStack.Push(rootWhiteSpaceHandling);
            wsStackTracker.Push(wsStack);
        }

        #endregion

        #region Public methods

        internal void DetermineNextStateInBaseState(XmlReader reader)
        {
            if (reader.NodeType != XmlNodeType.Element && reader.NodeType != XmlNodeType.EndElement)
                return;
            // Empty elements produce no end tag, so nothing is pushed for them.
            if (reader.IsEmptyElement)
                return;

            if (reader.NodeType == XmlNodeType.Element)
                determineNextStateInBaseStateInElement(reader);
            else if (reader.NodeType == XmlNodeType.EndElement)
                popTrackers();
        }

        void determineNextStateInBaseStateInElement(XmlReader reader)
        {
            var tagHandlingMode = getTagHandlingMode(reader);
            var whitespaceHandling = determineAppliedWhitespaceHandling(reader);

            // Push the whitespace handling regardless of the handling mode
            if (tagHandlingMode == TagHandlingMode.Inline)
            {
                // Example: for <p>a<b>x</b></p> with p structural and b inline, p opens the stack
                // [p], b makes it [p, b], </b> pops back to [p] and keeps Base, and </p> empties
                // it and pops Base.
                WsTracker.Push(whitespaceHandling);
                return;
            }

            // Push a new stack to the whitespace handling tracker in case of non-inline elements
            pushNewStackToTracker(whitespaceHandling);

            if (tagHandlingMode == TagHandlingMode.InlineNonTrans)
                stateTracker.Push(ParserState.InlineNonTrans);
            else if (tagHandlingMode == TagHandlingMode.StructuralNonTrans)
                stateTracker.Push(ParserState.StructuralNonTrans);
            else
                stateTracker.Push(ParserState.Base);
        }

        /// <summary>
        /// An unknown tag is Structural. Inline plus non-translatable gives InlineNonTrans, inline
        /// alone gives Inline, and non-translatable alone gives StructuralNonTrans.
        /// </summary>
        TagHandlingMode getTagHandlingMode(XmlReader reader)
        {
            // Determine according to if the tag is inline or non-translatable
            bool currentTagIsInline = false;
            bool currentTagIsNonTranslatable = false;
            var currentTag = filterConfiguration.GetTag(reader);
            if (currentTag != null)
            {
                currentTagIsInline = currentTag.Inline;
                currentTagIsNonTranslatable = currentTag.IsNonTranslatable(StaticMethods.TagToExITag(reader)).NonTranslatable;
            }
            if (currentTagIsInline && currentTagIsNonTranslatable)
                return TagHandlingMode.InlineNonTrans;
            if (currentTagIsInline)
                return TagHandlingMode.Inline;
            return currentTagIsNonTranslatable ? TagHandlingMode.StructuralNonTrans : TagHandlingMode.Structural;
        }

        /// <summary>
        /// Only the end tag that empties the inline non-translatable element's own stack pushes
        /// InlineNonTransEnded; end tags of nested inline elements just pop a mode.
        /// </summary>
        internal void DetermineNextStateInInlineNonTransState(XmlReader reader)
        {
            if (reader.NodeType == XmlNodeType.Element)
                determineNextStateInInlineNonTransStateInElement(reader);
            else if (reader.NodeType == XmlNodeType.EndElement)
                if (popTrackers())
                    stateTracker.Push(ParserState.InlineNonTransEnded);
        }

        void determineNextStateInInlineNonTransStateInElement(XmlReader reader)
        {
            var tag = filterConfiguration.GetTag(reader);
            var tagHandlingMode = getTagHandlingMode(reader);
            var whitespaceHandling = determineAppliedWhitespaceHandling(reader);

            // Push the whitespace handling regardless of the handling mode
            if (tagHandlingMode == TagHandlingMode.Inline || tagHandlingMode == TagHandlingMode.InlineNonTrans)
            {
                // Nested inline elements, even non-translatable ones, stay part of the collected
                // value.
                if (!reader.IsEmptyElement)
                    WsTracker.Push(whitespaceHandling);
                return;
            }

            // Push a new stack to the whitespace handling tracker in case of non-inline elements
            if (!reader.IsEmptyElement)
            {
                pushNewStackToTracker(whitespaceHandling);
                if (tagHandlingMode == TagHandlingMode.StructuralNonTrans)
                    stateTracker.Push(ParserState.StructuralNonTrans);
                else
                    stateTracker.Push(ParserState.Base);
            }

            // Closed goes on top of any new state, so NodeParser first closes the mq:nt value and
            // the section. Popping it next pass reveals Base, StructuralNonTrans or, for an empty
            // element, InlineNonTrans again.
            stateTracker.Push(ParserState.InlineNonTransClosed);
        }

        /// <summary>
        /// Called while the reader is still on the start tag, before ReadOuterXml copies the
        /// element. That element's end tag is never seen, so its mode stack and state are popped
        /// here.
        /// </summary>
        internal void DetermineNextStateInStructuralNonTransState(XmlReader reader)
        {
            popTrackers();
        }

        internal void DetermineNextStateInInlineNonTransEndedState(XmlReader reader)
        {
            stateTracker.Pop();
        }

        internal void DetermineNextStateInInlineNonTransClosedState(XmlReader reader)
        {
            stateTracker.Pop();
        }

        #endregion

        #region Private methods for tracking

        WSHandlingType determineAppliedWhitespaceHandling(XmlReader reader)
        {
            var tag = filterConfiguration.GetTag(reader);

            WSHandlingType appliedWhitespaceHandling;

            // When observed, xml:space wins: preserve always preserves, and default preserves
            // unless NormalizeWhiteSpaceByDef is set. Otherwise an unknown tag takes
            // DefaultWhitespaceHandling and a known tag its own setting, with Inherit taking the
            // enclosing mode.
            if (filterConfiguration.ObserveSpaceAttribute && reader.XmlSpace != XmlSpace.None)
            {
                appliedWhitespaceHandling = reader.XmlSpace == XmlSpace.Preserve || !filterConfiguration.NormalizeWhiteSpaceByDef
                                                ? WSHandlingType.Preserve
                                                : WSHandlingType.Normalize;
            }
            else if (tag == null)
            {
                appliedWhitespaceHandling = filterConfiguration.DefaultWhitespaceHandling;
            }
            else
            {
                appliedWhitespaceHandling = tag.WSHandling;
                if (appliedWhitespaceHandling == WSHandlingType.Inherit)
                {
                    appliedWhitespaceHandling = WhiteSpaceHandling;
                }
            }
            return appliedWhitespaceHandling;
        }

        void pushNewStackToTracker(WSHandlingType whitespaceHandling)
        {
            var newStack = new Stack<WSHandlingType>();
            newStack.Push(whitespaceHandling);
            wsStackTracker.Push(newStack);
        }

        /// <summary>
        /// Returns true when the popped mode was the last on its inner stack, meaning a non-inline
        /// element has ended and its state was popped too.
        /// </summary>
        bool popTrackers()
        {
            var wsStack = WsTracker;
            wsStack.Pop();
            if (wsStack.Count != 0)
                return false;
            wsStackTracker.Pop();
            stateTracker.Pop();
            return true;
        }

        #endregion
    }
}
