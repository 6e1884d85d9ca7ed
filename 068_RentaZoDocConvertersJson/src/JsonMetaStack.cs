using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.DocConverters.Json
{
    /// <summary>
    /// Data structure that keeps track of the current position in structure
    /// while reading a JSON file. It remembers translatibility conditions
    /// and strength.
    /// </summary>
    internal class JsonMetaStack
    {
        /// <summary>Inner data structure.</summary>
        private List<StackEntry> innerStack = new List<StackEntry>();

        /// <summary>
        /// Gets full path of the element represented by the last entry on the stack.
        /// </summary>
        /// <returns>full path of the element.</returns>
        internal List<string> Path
        {
            get
            {
                // A new list is built on each call, so callers may change the result without
                // affecting the stack.
                var paths = new List<string>();
                foreach (var s in innerStack)
                {
                    paths.Add(s.Key);
                }

                return paths;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current element represented by the last stack entry is translatable.
        /// </summary>
        public bool Translatable
        {
            get
            {
                // An empty stack means the reader is at the top level, which counts as
                // translatable.
                if (innerStack.Count == 0)
                {
                    return true;
                }

                return innerStack.Last().Translatable;
            }
        }

        /// <summary>
        /// Pushes an element descriptor pair onto the stack.
        /// </summary>
        /// <param name="key">Key of the element.</param>
        /// <param name="value">Value of the element.</param>
        /// <param name="options">Options of the element as described in filter configuration.</param>
        internal void Push(string key, JsonFileValue value, KeyOption options)
        {
            bool trans;
            KeyOption.TranslateStrengthEnum strength;

            // The node's own rule is computed first from its options and its value, then adjusted
            // by the parent's already merged state.
            setTranslatabilityBasedOnCurrentValue(out trans, out strength, value, options);

            if (innerStack.Count > 0)
            {
                // fetch parent
                StackEntry parent = innerStack.Last();
                mergeTranslatabilityConditions(parent.Translatable, parent.TranslateStrength, ref trans, ref strength);
            }
            else
            {
                // When we don't have any parents, we are not constrained
                mergeTranslatabilityConditions(true, KeyOption.TranslateStrengthEnum.Weak, ref trans, ref strength);
            }

            // Each entry stores the merged result, so a child only has to look at its direct
            // parent to inherit the effect of all its ancestors.
            innerStack.Add(new StackEntry() { Key = key, Translatable = trans, TranslateStrength = strength });
        }

        /// <summary>
        /// Combines the parent's merged state with the child's own state. A weak untranslatable
        /// parent turns a weak translatable child off, and it weakens a strong translatable child.
        /// A strong translatable parent passes its strength to a translatable weak child. A strong
        /// untranslatable parent makes a weak child strong and untranslatable. A strong parent
        /// turns a strong untranslatable child weak, and a strong untranslatable parent also turns
        /// a strong translatable child weak. Any enum value other than Weak or Strong throws.
        /// </summary>
        private void mergeTranslatabilityConditions(bool parentTrans, KeyOption.TranslateStrengthEnum parentSrength, ref bool trans, ref KeyOption.TranslateStrengthEnum strength)
        {
            switch (parentSrength)
            {
                case KeyOption.TranslateStrengthEnum.Weak:
                    if (!parentTrans)
                    {
                        switch (strength)
                        {
                            case KeyOption.TranslateStrengthEnum.Weak:
                                if (trans)
                                {
                                    trans = false;
                                }

                                break;
                            case KeyOption.TranslateStrengthEnum.Strong:
                                if (trans)
                                {
                                    strength = KeyOption.TranslateStrengthEnum.Weak;
                                }

                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    }

                    break;
                case KeyOption.TranslateStrengthEnum.Strong:
                    if (parentTrans)
                    {
                        switch (strength)
                        {
                            case KeyOption.TranslateStrengthEnum.Weak:
                                if (!trans)
                                {
                                    break;
                                }

                                // Example: a strong translatable parent with a weak translatable
                                // child gives a strong translatable child.
                                strength = KeyOption.TranslateStrengthEnum.Strong;

                                break;
                            case KeyOption.TranslateStrengthEnum.Strong:
                                if (trans)
                                {
                                    break;
                                }

                                // A strong untranslatable child under a strong translatable parent
                                // stays untranslatable but becomes weak, so its own children can
                                // turn translation back on.
                                strength = KeyOption.TranslateStrengthEnum.Weak;

                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    }
                    else
                    {
                        switch (strength)
                        {
                            case KeyOption.TranslateStrengthEnum.Weak:
                                if (trans)
                                {
                                    strength = KeyOption.TranslateStrengthEnum.Strong;
                                    trans = false;
                                    break;
                                }

                                strength = KeyOption.TranslateStrengthEnum.Strong;
                                break;
                            case KeyOption.TranslateStrengthEnum.Strong:
                                if (trans)
                                {
                                    strength = KeyOption.TranslateStrengthEnum.Weak;
                                    break;
                                }

                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    }

                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void setTranslatabilityBasedOnCurrentValue(out bool trans, out KeyOption.TranslateStrengthEnum strength, JsonFileValue value, KeyOption options)
        {
            strength = options.TranslateStrength;
            JsonFileObject valueObject = value as JsonFileObject;

            // Condition pairs are matched only against the direct members of this value. Both
            // string and non-string atomic values are compared by their text, and nested objects
            // or arrays never match.
            switch (options.TranslateCondition)
            {
                case KeyOption.TranslateConditionEnum.Without:
                    trans = options.Translatable;
                    break;

                // IfPresent is satisfied when at least one pair matches. With no pairs, or when
                // the value is not an object, the Translatable setting is inverted.
                case KeyOption.TranslateConditionEnum.IfPresent:
                    bool foundPairINFileToTranslateIfMatches = false;

                    if (valueObject == null)
                    {
                        // If we don't have an object as part of JSON file, conditions can't be satisfied.
                        foundPairINFileToTranslateIfMatches = false;
                    }
                    else
                    {
                        // Check all the condition pairs
                        foreach (var condition in options.JsonPairsForCondition)
                        {
                            // Check if the keys match
                            var matchingKeyMembers = valueObject.Members.Where(x => x.Key.Value == condition.Key);
                            if (matchingKeyMembers.Any(matchingKeyMember =>

                                // Check if the values match
                                matchingKeyMember.Value is JsonFileNonStringAtomicValue && (matchingKeyMember.Value as JsonFileNonStringAtomicValue).Value == condition.Value ||
                                matchingKeyMember.Value is JsonFileString && (matchingKeyMember.Value as JsonFileString).Value == condition.Value))
                            {
                                foundPairINFileToTranslateIfMatches = true;
                                break;
                            }
                        }
                    }

                    // When the condition is met the configured Translatable value is used, and
                    // otherwise its opposite.
                    trans = foundPairINFileToTranslateIfMatches ? options.Translatable : !options.Translatable;

                    break;
                // IfMissing is satisfied when at least one pair is missing or the value is not an
                // object. With an empty pair list every pair counts as present, so the
                // Translatable setting is inverted.
                case KeyOption.TranslateConditionEnum.IfMissing:
                    bool foundPairINFileToTranslateIfMismatches = false;

                    if (valueObject == null)
                    {
                        // If we don't have an object as part of the JSON file, the condition pairs are all missing.
                        foundPairINFileToTranslateIfMismatches = true;
                    }
                    else
                    {
                        bool allConditionPairsPresentInJsonFile = true;
                        // Check all the condition pairs
                        foreach (var condition in options.JsonPairsForCondition)
                        {
                            // Check if the keys match
                            var matchingKeyMembers = valueObject.Members.Where(x => x.Key.Value == condition.Key);
                            if (!matchingKeyMembers.Any(matchingKeyMember =>

                                // Check if the values match
                                matchingKeyMember.Value is JsonFileNonStringAtomicValue && (matchingKeyMember.Value as JsonFileNonStringAtomicValue).Value == condition.Value ||
                                matchingKeyMember.Value is JsonFileString && (matchingKeyMember.Value as JsonFileString).Value == condition.Value))
                            {
                                allConditionPairsPresentInJsonFile = false;
                            }
                        }

                        foundPairINFileToTranslateIfMismatches = !allConditionPairsPresentInJsonFile;
                    }

                    trans = foundPairINFileToTranslateIfMismatches ? options.Translatable : !options.Translatable;

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Removes the top entry from the data structure. Removes the element
        /// the translatability of which is described in the configuration.
        /// </summary>
        /// <param name="key">Key of the element.</param>
        internal void Pop(string key)
        {
            // Pops must mirror pushes by key. A mismatch throws instead of silently removing the
            // wrong entry, and popping an empty stack throws from Last.
            if (innerStack.Last().Key != key)
            {
                throw new ApplicationException("Unexpected pop.");
            }

            innerStack.RemoveAt(innerStack.Count - 1);
        }

        /// <summary>
        /// Data class containing data about to a given JSON element.
        /// </summary>
        private class StackEntry
        {
            /// <summary>Gets or sets a value indicating whether the element is translatable.</summary>
            public bool Translatable;

            /// <summary>Gets or sets the strength of the translatability condition.</summary>
            public KeyOption.TranslateStrengthEnum TranslateStrength;

            /// <summary>Gets or sets the key of the element.</summary>
            public string Key;
        }
    }
}
