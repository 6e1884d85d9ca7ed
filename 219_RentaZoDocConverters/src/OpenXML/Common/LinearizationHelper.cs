using System.Linq;
using System.Xml;
using System.Text;
using System;
using System.Collections.Generic;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.OpenXML.Common {
    /// <summary>
    /// Class for helping the linearization and delinearization of OpenXML document formats.
    /// Provides functions for handling embedded formulas "mmq-altcontent" and mathematic text "mmq-mathtext" tags
    /// </summary>
    public static class LinearizationHelper {
        public const string ReferencesIndicator = "mmq-references";

        /// <summary>
        /// <para>
        /// Writes a "mmq-altcontent" linearization tag to the output in place of the "mc:AlternateContent" tag
        /// and stores the entire "mc:AlternateContent" tag as a subtree in a collection.
        /// The content of the correpsponding tag in the collection replaces back the "mmq-altcontent" tag in the original document.
        /// </para>
        /// <para>
        /// Linearization tag will contain the identifier of the stored tag as an attribute.
        /// </para>
        /// </summary>
        /// <param name="framework">Linearization framework for writing the "mmq-altcontent" tag into the output resx document.</param>
        /// <param name="alternateContents">Collection object for storing alternate content subtrees.</param>
        /// <param name="alternateContent">ElementScope object which maintains the original subtree and XML namespaces.</param>
        public static void LinearizeAltContent(IOpenXMLFramework framework, LinearizedElementCollection alternateContents, LinearizedElementCollection.ElementScope alternateContent) {
            // The id is the counter value before it is incremented, so ids are "0", "1", "2" and
            // so on in write order, unique until Clear.
            string alternateContentId = alternateContents.ElementCounter.ToString();

            var linAlternateContentTag = new TransUnitElement("mmq-altcontent", null, true, false, false, null);
            linAlternateContentTag.AddAttribute(new TransUnitAttribute("id", null, alternateContentId));
            framework.WriteSubstitutionElement(linAlternateContentTag, null);

            // Only Elements is filled here, not ElementIDs. CreateAltContentReferences walks
            // ElementIDs, so entries that are not also listed there are not emitted.
            alternateContents.Elements.Add(alternateContentId, alternateContent);
            alternateContents.IncreaseCounter();
        }

        /// <summary>
        /// <para>
        /// Takes the text content from the child of "m:t" tag and writes a "mmq-mathtext" linearization tag to the output in its place.
        /// Stores the text content in a collection.
        /// The content of the correpsponding tag in the collection replaces back the "m:t" tag in the original document.
        /// </para>
        /// <para>
        /// Linearization tag will contain the identifier of the stored text as an attribute.
        /// </para>
        /// </summary>
        /// <param name="framework">Linearization framework for writing the "mmq-mathtext" tag into the output resx document.</param>
        /// <param name="mathTexts">Collection object for storing text contents.</param>
        public static void LinearizeMathText(IOpenXMLFramework framework, LinearizedTextCollection mathTexts) {
                // This reads the whole m:t node, so the reader moves past it before the
                // placeholder is written in its place.
                var root = framework.ReadXMLNodeIntoElement();
                var transUnitElementContainer = new TransUnitElement("mmq-mathtext", null, true, false, false, null);
                transUnitElementContainer.AddAttribute(new TransUnitAttribute("id", null, mathTexts.TextCounter.ToString()));

                framework.WriteSubstitutionElement(transUnitElementContainer, null);

                // The root must have exactly one child, and that child must be text.
                if (root.Childs.Count != 1 || !(root.Childs[0] is TransUnitText))
                {
                    throw new ApplicationException("Math text containing childs");
                }

                // The text is stored under the same counter value that was written as the
                // placeholder's id, and the ID is also listed to keep the output order.
                mathTexts.Texts.Add(mathTexts.TextCounter.ToString(), root.Childs[0] as TransUnitText);
                mathTexts.TextIDs.Add(mathTexts.TextCounter.ToString());
                // The counter must be incremented after both uses, so the placeholder id and the
                // stored key match.
                mathTexts.IncreaseCounter();
        }

        /// <summary>
        /// <para>
        /// Collects all stored subtrees of "mc:AlternateContent" tag to create a transUnitElement with
        /// "mmq-altcontents" tag as the root and adds subtrees from collection as child elements.
        /// Each child will be a "mmq-ac" container for an "mc:AlternateContent",
        /// containing its identifier as an attribute.
        /// The stored elements are marked with the "mmq-linearized" attribute.
        /// </para>
        /// </summary>
        /// <param name="alternateContents">Collection object for obtaining stored alternate content subtrees.</param>
        /// <returns>Returns tranUnitElement with "mmq-altcontents" tag as the root element.</returns>
        public static TransUnitElement CreateAltContentReferences(LinearizedElementCollection alternateContents) {
            var tueAltContentElements = new TransUnitElement("mmq-altcontents", null, false, null);

                foreach (string alternateContentId in alternateContents.ElementIDs)
                {
                    // IDs with no stored element are skipped silently, so the output may have
                    // fewer entries than ElementIDs.
                    if (!alternateContents.Elements.ContainsKey(alternateContentId))
                    {
                        continue;
                    }

                    var linAlternateContentsTag = new TransUnitElement("mmq-ac", null, false, false, false, null);
                    linAlternateContentsTag.AddAttribute(new TransUnitAttribute("id", null, alternateContentId));

                    // The mmq-linearized attribute marks the stored subtree; CollectAltContent
                    // strips it again when the subtree is read back.
                    alternateContents.Elements[alternateContentId].Element.AddAttribute(new TransUnitAttribute("mmq-linearized", null, "true"));
                    linAlternateContentsTag.Childs.Add(alternateContents.Elements[alternateContentId].Element);
                    tueAltContentElements.Childs.Add(linAlternateContentsTag);

                    // Each element is removed once it is emitted, so a second call does not emit
                    // it twice.
                    alternateContents.Elements.Remove(alternateContentId);
                }

            alternateContents.ElementIDs.Clear();

            return tueAltContentElements;
        }


    /// <summary>
    /// <para>
    /// Collects all stored texts of "m:t" tag to create a transUnitElement with
    /// "mmq-mathtexts" tag as the root and adds "mmq-mt" tags as child elements.
    /// Each child will be a container for an "m:t" text,
    /// containing its identifier as an attribute.
    /// </para>
    /// </summary>
    /// <param name="mathTexts">Collection object for obtaining stored text contents.</param>
    /// <returns>Returns tranUnitElement with "mmq-mathtexts" tag as the root element.</returns>
    public static TransUnitElement CreateMathTextReferences(LinearizedTextCollection mathTexts) {            
            var linMathTextElements = new TransUnitElement("mmq-mathtexts", null, false, null);

            foreach (string mathTextID in mathTexts.TextIDs) {
                var linMathText = new TransUnitElement("mmq-mt", null, false, false, false, null);
                linMathText.AddAttribute(new TransUnitAttribute("id", null, mathTextID));
                // Each listed ID must have a stored text, or the indexer throws; the Texts and
                // TextIDs lists must stay in step.
                linMathText.Childs.Add(mathTexts.Texts[mathTextID]);

                linMathTextElements.Childs.Add(linMathText);

                mathTexts.Texts.Remove(mathTextID);
            }

            // Texts stored without a matching entry in TextIDs would be lost, so any that remain
            // make this throw.
            if (mathTexts.Texts.Count != 0) {
                throw new Exception("Mathematic text linearization failed somehow.");
            }

            mathTexts.TextIDs.Clear();
            
            return linMathTextElements;
        }

    /// <summary>
    /// Reads the "mmq-altcontent" tag from orig.
    /// Collects its identifier as a key to store its original content, which is a tree,
    /// together with the original namespace scope.
    /// </summary>
    /// <param name="orig">XmlTextReader from the original document</param>
    /// <param name="alternateContents">Collection containing results of all subtrees of "mmq-altcontent"</param>
    public static void CollectAltContent(IOpenXMLFramework framework, XmlTextReader orig, LinearizedElementCollection alternateContents) {
            if (!orig.MoveToAttribute("id")) {
                throw new Exception("AlternateContentID missing.");
            }

            string key = orig.Value;
            
            // move back
            orig.MoveToElement();
        
            // read the alternate content node into the element scope
            LinearizedElementCollection.ElementScope incomingScope = framework.ReadXMLNodeIntoLinearizionScope();

            // This assumes the mmq-ac wrapper's first child is the stored alternate-content
            // element, as CreateAltContentReferences writes it.
            var tagContent = incomingScope.Element.Childs[0] as TransUnitElement;

            tagContent.RemoveAttribute("mmq-linearized", true);

            alternateContents.Elements.Add(key,
              new LinearizedElementCollection.ElementScope {
                  Element = tagContent,
                  OriginalNamespacesScope = incomingScope.OriginalNamespacesScope
              });
        }

    /// <summary>
    /// Reads the intermediate tag from orig.
    /// Collects its identifier as a key to store its text content.
    /// </summary>
    /// <param name="orig">XmlTextReader from the original document.</param>
    /// <param name="mathTexts">Collection containing results of all texts of "m:t".</param>
    /// <param name="rejectTrackChanges">Whether rejection of track changes is activated. Stores only the original text if tc elements are found.</param>
    public static void CollectMathText(IOpenXMLFramework framework, XmlTextReader orig, LinearizedTextCollection mathTexts, bool rejectTrackChanges) {            
            if (!orig.MoveToAttribute("id")) {
                throw new Exception("MathTextID missing.");
            }

            string key = orig.Value;

            orig.MoveToElement();

            var mathText = framework.ReadXMLNodeIntoElement();

            var value = GetMathText(mathText, rejectTrackChanges);
            // Each key may be collected only once; a repeated id makes Dictionary.Add throw.
            mathTexts.Texts.Add(key, new TransUnitText(value));
        }

        /// <summary>
        /// Recursive function for collecting text and extracting special content "tc" tags.
        /// </summary>
        /// <param name="tuo">TransUnitObject to collect text and handle track changes under.</param>
        /// <param name="rejectTrackChanges">Whether rejection of track changes is activated.</param>
        /// <returns>A string formed by collecting all texts.</returns>
        private static string GetMathText(ITransUnitObject tuo, bool rejectTrackChanges) {
            if (tuo is TransUnitText) {
                return tuo.GetMergedSimpleText();
            }
            var result = new StringBuilder();

            var tue = tuo as TransUnitElement;
            // Track-change wrappers keep only one side: inserted text when changes are accepted,
            // deleted text when they are rejected. The other side contributes an empty string.
            if (tue.LocalName == "mmq-ins" || tue.LocalName == "mmq-del") {
                if ((!rejectTrackChanges && tue.LocalName == "mmq-ins") || (rejectTrackChanges && tue.LocalName == "mmq-del")) {
                    return tuo.GetMergedSimpleText();
                }
            }
            else {
                // Any other element is transparent, and its children's text is concatenated in
                // document order.
                foreach (var child in tue.Childs) {
                    result.Append(GetMathText(child, rejectTrackChanges));
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Identifies skeleton mode of the original content and returns the buffered content
        /// accordingly with the original namespace declarations.
        /// </summary>
        /// <param name="orig">XmlTextReader from the original document.</param>
        /// <param name="alternateContents">Collection containing results of all subtrees of "mmq-altcontent".</param>
        /// <returns>Returns false if it is the list mode of original content.</returns>
        public static bool ReplaceBackAlternateContent(IOpenXMLFramework framework, XmlTextReader orig, LinearizedElementCollection alternateContents, OpenXMLStack stack) {
            if (!orig.MoveToAttribute("id")) {
                throw new Exception("AlternateContent id missing.");
            }

            string id = orig.Value;

            // An unknown id leaves the reader on the element and returns false, so the caller
            // handles the tag itself.
            if (!alternateContents.Elements.ContainsKey(id)) {
                orig.MoveToElement();
                return false;
            }

            LinearizedElementCollection.ElementScope scope = alternateContents.Elements[id];
            // Each stored subtree is written back at most once; a second placeholder with the same
            // id returns false.
            alternateContents.Elements.Remove(id);

            // remove namespace duplications from the AC element
            RemoveNamespaceDeclarationDuplications(stack, scope.Element, null);

            // write skeleton of element scope
            framework.WriteSubstitutionElement(scope.Element, scope.OriginalNamespacesScope);

            return true;
        }

        /// <summary>
        /// Identifies skeleton mode of the original content and returns the buffered text
        /// inside an "m:t" tag.
        /// </summary>
        /// <param name="orig">XmlTextReader from the original document.</param>
        /// <param name="mathTexts">Collection containing results of all texts of "m:t".</param>
        /// <returns>Returns false if it is the list mode of original content.</returns>
        public static bool ReplaceBackMathText(IOpenXMLFramework framework, XmlTextReader orig, LinearizedTextCollection mathTexts) {
            if (!orig.MoveToAttribute("id")) {
                throw new Exception("math id missing.");
            }

            string id = orig.Value;

            // Texts are not removed here, unlike alternate contents, so the same id can be written
            // back more than once.
            if (!mathTexts.Texts.ContainsKey(id)) {
                orig.MoveToElement();
                return false;
            }

            TransUnitText value = mathTexts.Texts[id];
            TransUnitElement tue = new TransUnitElement("m:t", null, false, false, false, null);
            tue.AddText(value);
            framework.WriteSubstitutionElement(tue, null);
            return true;
        }

        /// <summary>
        /// To avoid duplications in the namespace declaration of the transunit element, it removes the declaration specification if a declaration with the same alias and same value can look up on the parsing stack.
        /// </summary>
        /// <param name="stack"></param>
        /// <param name="tag"></param>
        /// <param name="namespaceHandler"></param>
        public static void RemoveNamespaceDeclarationDuplications(OpenXMLStack stack, TransUnitElement tag, LinearizedTagNamespaceHandler namespaceHandler = null) {
            if (namespaceHandler == null) {
                namespaceHandler = new LinearizedTagNamespaceHandler();
            }

            //store abbrevs of declarations, which should be removed from attributes
            var removalList = new List<string>();

            //store abbrevs of declarations, which should be removed from the LocalNamespace dictionary
            //when the end of this element is reached
            var referencesToRemove = new List<string>();

            // Only prefixed declarations are checked; a default xmlns declaration is left as it
            // is.
            foreach (TransUnitAttribute namespaceDeclaration in tag.Attributes.Where(a => a.Name.StartsWith("xmlns:"))) {

                // A prefix declared earlier in this subtree takes precedence over the outer parse
                // stack when deciding whether a declaration is redundant.
                if (IsNamespaceDeclarationDuplication(stack, namespaceHandler.LocalNamespaces, namespaceDeclaration.LocalName, namespaceDeclaration.Value)) {

                    //duplication, removal is necessary since declarations are stored in collection
                    //LocalNamespaces only when there is no duplication. In case of duplication,
                    //there is no need to remove it from the collection, since it was never written there.
                    removalList.Add(namespaceDeclaration.Name);
                }
                else {

                    //no duplication, local namespaces need to be modified when end of the element is reached

                    namespaceHandler.Push(namespaceDeclaration.LocalName, namespaceDeclaration.Value);

                    //cannot remove it from the collection right now, because
                    //RemoveNamespaceDeclarationDuplications is a recursive function, and the declaration
                    //need to be here for the child elements
                    referencesToRemove.Add(namespaceDeclaration.LocalName);
                }
            }

            //remove duplicated
            foreach (string abbrev in removalList) {
                // Attributes are removed after the loop because the enumeration over
                // tag.Attributes must not be changed while it runs.
                tag.RemoveAttribute(abbrev, false);
            }

            //traverse child elements and remove namespace duplications from that
            foreach (ITransUnitObject childNode in tag.Childs) {
                if (childNode is TransUnitElement) {

                    //recursive call
                    RemoveNamespaceDeclarationDuplications(stack, childNode as TransUnitElement, namespaceHandler);
                }
            }

            //current element is really exiting, modify dictionary
            foreach (string reference in referencesToRemove) {
                // Popping only what this element pushed restores the scope its parent saw, so
                // siblings are checked against the right declarations.
                namespaceHandler.Pop(reference);
            }
        }

        /// <summary>
        /// Identifies whether there is a duplicated namespace declaration in transUnitElementStack
        /// for a specified local name.
        /// </summary>
        /// <param name="localNamespaces">Local namespaces of the current element being resetting.</param>
        /// <param name="abbrev">Local name of the namespace.</param>
        /// <param name="value">Value of the namespase - URI reference.</param>
        /// <returns>Returns true if it is a duplication.</returns>
        private static bool IsNamespaceDeclarationDuplication(OpenXMLStack stack, Dictionary<string, LinearizedTagNamespaceStack> localNamespaces, string abbrev, string value)
        {
            if (localNamespaces.ContainsKey(abbrev))
            {
                // Stack enumeration starts at the top, so FirstOrDefault is the innermost
                // declaration still in scope.
                return (localNamespaces[abbrev].Values.FirstOrDefault() == value);
            }
            else
            {
                return stack.GetCurrentValueOfNamespaceAbbreviation(abbrev) == value;
            }
        }

        /// <summary>
        /// Handles the namespace reference count on the local dictionaries.
        /// Local dictionaries are pushing and poping in the scopes of LR elements.
        /// </summary>
        public class LinearizedTagNamespaceHandler {

            /// <summary>
            /// Local namespaces dictionary.
            /// </summary>
            /// <remarks>
            /// Each item is a stack of namespaces. The first element is local.
            /// Stack handling is necessary to follow up changes in the namespace value.
            /// </remarks>
            public Dictionary<string, LinearizedTagNamespaceStack> LocalNamespaces { get; set; }

            /// <summary>
            /// Constructor of the LinearizedTagNamespaceHandler class.
            /// </summary>
            public LinearizedTagNamespaceHandler() {
                LocalNamespaces = new Dictionary<string, LinearizedTagNamespaceStack>();
            }

            /// <summary>
            /// Push a value to the namespace stack.
            /// </summary>
            /// <param name="abbrev">Abbreviation of the namespace - Key.</param>
            /// <param name="value">Value of the namespace.</param>
            public void Push(string abbrev, string value) {
                if (!LocalNamespaces.ContainsKey(abbrev)) {
                    LocalNamespaces[abbrev] = new LinearizedTagNamespaceStack();
                }
                LocalNamespaces[abbrev].Push(value);
            }

            /// <summary>
            /// Pop a value from the namespace stack.
            /// </summary>
            /// <param name="abbrev">Abbreviation of the namespace - Key.</param>
            public void Pop(string abbrev) {
                // This assumes a matching Push for the prefix; otherwise the indexer throws. The
                // entry is removed once its stack is empty, so the lookup falls back to the parse
                // stack.
                LocalNamespaces[abbrev].Pop();
                if (!LocalNamespaces[abbrev].Values.Any()) {
                    LocalNamespaces.Remove(abbrev);
                }
            }
        }

        /// <summary>
        /// Stack for the LinearizedTagNamespaceHandler
        /// </summary>
        public class LinearizedTagNamespaceStack {            
            public Stack<string> Values { get; set; }

            public LinearizedTagNamespaceStack() {
                Values = new Stack<string>();
            }

            public void Push(string value) {
                Values.Push(value);
            }

            public void Pop() {
                Values.Pop();
            }
        }

        /// <summary>
        /// Describes whether the current parsing position is inside a paragraph referenced by an AC element.
        /// </summary>
        public enum ParagraphState
        {
            InsideParagraph,
            OutsideParagraph
        }
    }

    public class LinearizedElementCollection
    {
        public int ElementCounter { get; private set; }

        public readonly Dictionary<string, ElementScope> Elements;
        public readonly List<string> ElementIDs;

        public LinearizedElementCollection()
        {
            ElementCounter = 0;
            Elements = new Dictionary<string, ElementScope>();
            ElementIDs = new List<string>();
        }

        public void Clear()
        {
            ElementCounter = 0;
            Elements.Clear();
            ElementIDs.Clear();
        }

        public void IncreaseCounter()
        {
            ElementCounter++;
        }

        public class ElementScope
        {
            public TransUnitElement Element;
            public IDictionary<string, string> OriginalNamespacesScope;
        }

    }
}
