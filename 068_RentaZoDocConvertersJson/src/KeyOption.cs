using System;
using System.Collections.Generic;
using System.Xml;

namespace RentaZo.DocConverters.Json
{
    /// <summary>
    /// Store more data about a key stored in <see cref="KeyStructureNode"/>.
    /// </summary>
    [Serializable]
    public class KeyOption
    {
        /// <summary>
        /// Translate strength.
        /// </summary>
        private TranslateStrengthEnum translateStrength;

        /// <summary>
        /// Translate condition.
        /// </summary>
        private TranslateConditionEnum translateCondition;

        /// <summary>
        /// Comment.
        /// </summary>
        private bool comment;

        /// <summary>
        /// Context.
        /// </summary>
        private bool context;

        /// <summary>
        /// String constant for XML.
        /// </summary>
        private const string Tag_Conditions = "conditions";

        /// <summary>
        /// String constant for XML.
        /// </summary>
        private const string Tag_KeyValuePair = "keyvaluepair";

        /// <summary>
        /// String constant for XML.
        /// </summary>
        private const string Att_Name = "name";

        /// <summary>
        /// String constant for XML.
        /// </summary>
        private const string Att_Translatable = "translatable";

        /// <summary>
        /// String constant for XML.
        /// </summary>
        private const string Att_TranslateStrength = "translatestrength";

        /// <summary>
        /// String constant for XML.
        /// </summary>
        private const string Att_TranslateCondition = "translatecondition";

        /// <summary>
        /// String constant for XML.
        /// </summary>
        private const string Att_ConditionString = "conditionstring";

        /// <summary>
        /// String constant for XML.
        /// </summary>
        private const string Att_Comment = "comment";

        /// <summary>
        /// String constant for XML.
        /// </summary>
        private const string Att_Context = "context";

        /// <summary>
        /// String constant for XML.
        /// </summary>
        private const string Att_Key = "key";

        /// <summary>
        /// String constant for XML.
        /// </summary>
        private const string Att_Value = "value";

        /// <summary>
        /// Gets or sets a value indicating whether translatable.
        /// </summary>
        public bool Translatable
        {
            get { return this.translatable; }
            set { this.translatable = value; }
        }

        /// <summary>
        /// Gets or sets translate strength.
        /// </summary>
        public TranslateStrengthEnum TranslateStrength
        {
            get { return this.translateStrength; }
            set { this.translateStrength = value; }
        }

        /// <summary>
        /// Gets or sets translate condition.
        /// </summary>
        public TranslateConditionEnum TranslateCondition
        {
            get { return this.translateCondition; }
            set { this.translateCondition = value; }
        }

        /// <summary>
        /// Gets or sets condition string field.
        /// </summary>
        public List<KeyValuePair<string, string>> JsonPairsForCondition
        {
            get { return this.jsonPairForCondition; }
            set { this.jsonPairForCondition = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether comment.
        /// </summary>
        public bool Comment
        {
            get { return this.comment; }
            set { this.comment = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether context.
        /// </summary>
        public bool Context
        {
            get { return this.context; }
            set { this.context = value; }
        }

        /// <summary>
        /// Save data content to be then loaded when the filter gets started up.
        /// </summary>
        /// <param name="node">Node on which the key format data should be saved.</param>
        /// <param name="config">Config XML writer.</param>
        internal void SaveDataContent(KeyStructureNode node, XmlTextWriter config)
        {
            // do name
            config.WriteStartAttribute(Att_Name);
            // The node's name is written on the element itself. The rest of the attributes must be
            // written before any child element is started.
            config.WriteValue(node.Name);
            config.WriteEndAttribute();

            // do options
            // translatable
            config.WriteStartAttribute(Att_Translatable);
            // XmlTextWriter writes booleans as "true"/"false", which are the only spellings
            // LoadDataContent accepts.
            config.WriteValue(node.Options.Translatable);
            config.WriteEndAttribute();

            // strength
            config.WriteStartAttribute(Att_TranslateStrength);
            // Enums are saved by name, so renaming an enum member breaks loading of saved
            // configurations.
            config.WriteValue(node.Options.TranslateStrength.ToString());
            config.WriteEndAttribute();

            // Condition
            config.WriteStartAttribute(Att_TranslateCondition);
            config.WriteValue(node.Options.TranslateCondition.ToString());
            config.WriteEndAttribute();

            // Comment
            config.WriteStartAttribute(Att_Comment);
            config.WriteValue(node.Options.Comment);
            config.WriteEndAttribute();

            // Context
            config.WriteStartAttribute(Att_Context);
            config.WriteValue(node.Options.Context);
            config.WriteEndAttribute();

            // Conditions
            config.WriteStartElement(Tag_Conditions);
            foreach (var conditionPair in node.Options.JsonPairsForCondition)
            {
                config.WriteStartElement(Tag_KeyValuePair);
                config.WriteStartAttribute(Att_Key);
                config.WriteValue(conditionPair.Key);
                config.WriteEndAttribute();
                config.WriteStartAttribute(Att_Value);
                config.WriteValue(conditionPair.Value);
                config.WriteEndAttribute();
                config.WriteEndElement();
            }

            config.WriteEndElement();
        }

        /// <summary>
        /// Load data content to remind the user what format they have previously defined.
        /// </summary>
        /// <param name="parent">KeyStructureNode that links this utility class where defined data should be loaded to.</param>
        /// <param name="reader">Config XML reader.</param>
        internal void LoadDataContent(KeyStructureNode parent, XmlTextReader reader)
        {
            // A missing attribute or an unrecognised value leaves the current setting in place,
            // which is true by default for Translatable.
            if (reader.MoveToAttribute(Att_Translatable))
            {
                if (reader.Value == "true")
                {
                    parent.Options.Translatable = true;
                }
                else if (reader.Value == "false")
                {
                    parent.Options.Translatable = false;
                }
            }

            if (reader.MoveToAttribute(Att_TranslateStrength))
            {
                // The parse result is ignored. If the text cannot be parsed, TryParse still writes
                // the default value, which is Weak for strength and Without for condition.
                Enum.TryParse(reader.Value, out parent.Options.translateStrength);
            }

            if (reader.MoveToAttribute(Att_TranslateCondition))
            {
                Enum.TryParse(reader.Value, out parent.Options.translateCondition);
            }

            if (reader.MoveToAttribute(Att_Comment))
            {
                if (reader.Value == "true")
                {
                    parent.Options.Comment = true;
                }
                else if (reader.Value == "false")
                {
                    parent.Options.Comment = false;
                }
            }

            if (reader.MoveToAttribute(Att_Context))
            {
                if (reader.Value == "true")
                {
                    parent.Options.Context = true;
                }
                else if (reader.Value == "false")
                {
                    parent.Options.Context = false;
                }
            }

            // The reader has to return from the attribute to the element before ReadToDescendant
            // can walk into the conditions.
            reader.MoveToElement();
            if (reader.ReadToDescendant(Tag_Conditions))
            {
                for (bool validComponent = reader.ReadToDescendant(Tag_KeyValuePair);
                     validComponent;
                     validComponent = reader.ReadToNextSibling(Tag_KeyValuePair))
                {
                    string key = "";
                    string value = "";

                    if (reader.MoveToAttribute(Att_Key))
                    {
                        key = reader.Value;
                    }

                    if (reader.MoveToAttribute(Att_Value))
                    {
                        value = reader.Value;
                    }

                    KeyValuePair<string, string> conditionPair = new KeyValuePair<string, string>(key, value);

                    // Do not add pairs multiple times.
                    if (!parent.Options.JsonPairsForCondition.Contains(conditionPair))
                    {
                        parent.Options.JsonPairsForCondition.Add(conditionPair);
                    }
                }
            }
        }

        /// <summary>
        /// Checks if options contains a condition pair.
        /// </summary>
        /// <param name="jsonPair">JSON pair.</param>
        /// <returns>False if it does not contain.</returns>
        internal bool ContainsConditionPair(KeyValuePair<string, string> jsonPair)
        {
            foreach (KeyValuePair<string, string> conditionPair in this.jsonPairForCondition)
            {
                // The pair is compared by ordinal string equality on both key and value. Keys that
                // repeat with different values count as separate pairs.
                if (conditionPair.Key == jsonPair.Key && conditionPair.Value == jsonPair.Value)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>Strength of the translatability conditions.</summary>
        public enum TranslateStrengthEnum
        {
            /// <summary>Can be overruled.</summary>
            Weak,

            /// <summary>Cannot be overruled unless using strong translatability conditions.</summary>
            Strong
        }

        /// <summary>Additional constraints on the translatability of the node.</summary>
        public enum TranslateConditionEnum
        {
            /// <summary>Use bare translatability condition.</summary>
            Without,

            /// <summary>Overrule the condition if another key value pair is present.</summary>
            IfPresent,

            /// <summary>Overrule the condition if another key value pair is missing.</summary>
            IfMissing
        }

        /// <summary>Translatability condition.</summary>
        private bool translatable = true;

        /// <summary>List of JSON pairs that are used to test the condition.</summary>
        private List<KeyValuePair<string, string>> jsonPairForCondition = new List<KeyValuePair<string, string>>();
    }
}
