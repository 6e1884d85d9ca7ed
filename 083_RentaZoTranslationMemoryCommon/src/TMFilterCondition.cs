/*
 * Describes one filter test: a named property of a given type, an operator, and one operand, or
 * two for BetweenInclusive. The validating constructor checks the name and operands against the
 * TMFilterChecks table, and Clone and ReadXml both go back through it. The ByteBuffer constructor
 * restores stored fields as they were written. LocalizedFilterText renders the test through a
 * resource format keyed by operator name. Both writers put the property type before the operands,
 * because each reader decodes the operands according to that type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.TranslationMemory.Common.Metadata;

namespace RentaZo.TranslationMemory.Common
{
    [Serializable, System.Runtime.Serialization.KnownType(typeof(List<string>))]
    public class TMFilterCondition : ICompactSerializable
    {
        /// <summary>
        /// Fixed at construction; the compact and XML readers use it to decide how the operands are
        /// decoded.
        /// </summary>
        public readonly TMPropertyTypes PropertyType;
        public readonly string PropertyName;
        public readonly TMFilterOperators Operator;
        /// <summary>
        /// The validating constructor fixes its exact runtime type: string for PlainText, DateTime
        /// for Date, int for Integer and List&lt;string&gt; for both pick-list types.
        /// </summary>
        public readonly object Operand1;
        /// <summary>
        /// Non-null only with BetweenInclusive, which only the Date and Integer rows allow, so when
        /// present it is a DateTime or an int.
        /// </summary>
        public readonly object Operand2;

        #region XML writing/reading constants
        public const string TagName_Root = "TMFilterCondition";
        public const string TagName_PropertyType = "PropertyType";
        public const string TagName_PropertyName = "PropertyName";
        public const string TagName_Operator = "Operator";
        public const string TagName_Operand1 = "Operand1";
        public const string TagName_Operand2 = "Operand2";
        #endregion

        #region Construction and cloning
        public TMFilterCondition() { }

        public TMFilterCondition(TMPropertyTypes propertyType, string propertyName, TMFilterOperators operat, object operand)
            : this(propertyType, propertyName, operat, operand, null)
        {
        }

        /// <summary>
        /// Checks run in this order: name, null first operand, operand type, operator, then the
        /// second-operand rule. An empty name throws ArgumentNullException just like a null one.
        /// </summary>
        public TMFilterCondition(TMPropertyTypes propertyType, string propertyName, TMFilterOperators operat, object operand1, object operand2)
        {
            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentNullException("propertyName");
            if (operand1 == null)
                throw new ArgumentNullException("operand1");

            // Because the operand check runs first, a wrong operand type is reported even when the
            // operator is also unsupported.
            TMFilterChecks.AssertPropertyTypeAndOperand(propertyType, operand1);
            TMFilterChecks.AssertPropertyTypeAndOperator(propertyType, operat);

            // BetweenInclusive needs a second operand of the same runtime type, such as two
            // DateTime values; every other operator rejects a second operand.
            if (operat == TMFilterOperators.BetweenInclusive)
            {
                if (operand2 == null)
                    throw new ArgumentNullException("operand2");
                if (operand1.GetType() != operand2.GetType())
                    throw new ArgumentException("The second operand must be of the same type as the first operand.");
            }
            else if (operand2 != null)
            {
                throw new ArgumentException("The specified operator requires a single operand.");
            }

            Operand1 = operand1;
            Operand2 = operand2;
            Operator = operat;
            PropertyName = propertyName;
            PropertyType = propertyType;
        }

        /// <summary>
        /// Only a List&lt;string&gt; first operand is copied element by element; strings, ints and
        /// DateTimes cannot change, so they are shared. The result goes through full validation
        /// again.
        /// </summary>
        public TMFilterCondition Clone()
        {
            object op1 = this.Operand1;
            if (op1 is List<string>)
            {
                op1 = new List<string>();
                foreach (string s in (List<string>) this.Operand1)
                {
                    ((List<string>) op1).Add(s);
                }
            }

            // Operand2 is passed on as is, since it can only be an int or a DateTime.
            return new TMFilterCondition(PropertyType, PropertyName, Operator, op1, Operand2);
        }
        #endregion

        /// <summary>
        /// Formats the resource string "TMFilter.Operator." plus the operator name, with {0} as the
        /// property name, {1} as the operand text and, for a range, {2} as the upper bound.
        /// </summary>
        public string LocalizedFilterText
        {
            get
            {
                switch (Operator)
                {
                    case TMFilterOperators.Equals:
                    case TMFilterOperators.DoesNotEqual:
                    case TMFilterOperators.LessThan:
                    case TMFilterOperators.LessThanOrEqualTo:
                    case TMFilterOperators.GreaterThan:
                    case TMFilterOperators.GreaterThanOrEqualTo:
                    case TMFilterOperators.Contains:
                    case TMFilterOperators.DoesNotContain:
                        string format = RentaZoResourceManager.Instance.GetTrickyString("TMFilter.Operator." + Operator.ToString());
                        return string.Format(format, PropertyName, Operand1);

                    case TMFilterOperators.ContainsAny:
                    case TMFilterOperators.ContainsAll:
                    case TMFilterOperators.DoesNotContainAny:
                    case TMFilterOperators.DoesNotContainAll:
                    case TMFilterOperators.AnyOf:
                    case TMFilterOperators.NoneOf:
                        bool firstLoop = true;
                        StringBuilder sb2 = new StringBuilder();
                        // Joins the chosen values with ", ", so ["de", "fr"] becomes "de, fr".
                        foreach (string value in Operand1 as List<string>)
                        {
                            if (firstLoop)
                            {
                                firstLoop = false;
                            }
                            else
                            {
                                sb2.Append(", ");
                            }
                            sb2.Append(value);
                        }
                        format = RentaZoResourceManager.Instance.GetTrickyString("TMFilter.Operator." + Operator.ToString());
                        return string.Format(format, PropertyName, sb2);

                    case TMFilterOperators.BetweenInclusive:
                        format = RentaZoResourceManager.Instance.GetTrickyString("TMFilter.Operator." + Operator.ToString());
                        return string.Format(format, PropertyName, Operand1, Operand2);

                    case TMFilterOperators.SameAsInProject:
                    case TMFilterOperators.DifferentThanInProject:
                        // A placeholder operand, meaning one starting with the "$mq" marker or
                        // holding the type's sentinel value, is shown as "-" instead of its raw
                        // value.
                        if (TMFilterDefaultMetaHelper.IsDefaultValue(Operand1, PropertyType))
                        {
                            format = RentaZoResourceManager.Instance.GetTrickyString("TMFilter.Operator." + Operator.ToString());
                            return string.Format(format, PropertyName, "-");
                        }
                        else
                        {
                            if (Operand1 is List<string>)
                            {
                                StringBuilder sb = new StringBuilder();
                                foreach (string s in (Operand1 as List<string>))
                                    sb.Append(s + ", ");
                                if (sb.Length > 0)
                                    sb.Remove(sb.Length - 2, 2);

                                format = RentaZoResourceManager.Instance.GetTrickyString("TMFilter.Operator." + Operator.ToString());
                                return string.Format(format, PropertyName, sb);
                            }
                            else
                            {
                                format = RentaZoResourceManager.Instance.GetTrickyString("TMFilter.Operator." + Operator.ToString());
                                return string.Format(format, PropertyName, Operand1);
                            }
                        }

                    // Operators not listed above yield null.
                    default: return null;
                }
            }
        }
        #region XML-related methods
        /// <summary>
        /// Writes PropertyType, PropertyName and Operator as text, Operand1 through
        /// TMCustomPropertyXmlHelper, and Operand2 only when present. PropertyType comes first
        /// because ReadXml needs it before any operand.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(TagName_Root);

            writer.WriteStartElement(TagName_PropertyType);
            writer.WriteString(PropertyType.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement(TagName_PropertyName);
            writer.WriteString(PropertyName);
            writer.WriteEndElement();

            writer.WriteStartElement(TagName_Operator);
            writer.WriteString(Operator.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement(TagName_Operand1);
            TMCustomPropertyXmlHelper.WriteObjectToXml(writer, Operand1);
            writer.WriteEndElement();

            if (Operand2 != null)
            {
                writer.WriteStartElement(TagName_Operand2);
                TMCustomPropertyXmlHelper.WriteObjectToXml(writer, Operand2);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads from inside the TMFilterCondition element up to its end tag, which the caller then
        /// steps past. A missing type, name, operator or first operand throws, and the final
        /// constructor call re-runs every validation check.
        /// </summary>
        public static TMFilterCondition ReadXml(XmlReader reader)
        {
            TMPropertyTypes? propertyType = null;
            string propertyName = null;
            TMFilterOperators? oper = null;
            object operand1 = null;
            object operand2 = null;
            while (!(reader.Name == TagName_Root && reader.NodeType == XmlNodeType.EndElement))
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == TagName_PropertyType)
                {
                    reader.Read();
                    propertyType = (TMPropertyTypes)Enum.Parse(typeof(TMPropertyTypes), reader.Value);
                }
                else if (reader.NodeType == XmlNodeType.Element && reader.Name == TagName_PropertyName)
                {
                    reader.Read();
                    propertyName = reader.Value;
                }
                else if (reader.NodeType == XmlNodeType.Element && reader.Name == TagName_Operator)
                {
                    reader.Read();
                    oper = (TMFilterOperators)Enum.Parse(typeof(TMFilterOperators), reader.Value);
                }
                else if (reader.NodeType == XmlNodeType.Element && reader.Name == TagName_Operand1)
                {
                    // The operand's CLR type is known only from the property type, so an operand
                    // element placed before PropertyType cannot be parsed.
                    if (propertyType == null)
                        throw new ApplicationException(
                            "The property type should be the first otherwise dont know which type to load.");
                    reader.Read();
                    operand1 = TMCustomPropertyXmlHelper.ReadObjectFromXml(reader,
                        TMFilterChecks.PropertyTypeToConditionOperandType(propertyType.Value), TagName_Operand1);
                }
                else if (reader.NodeType == XmlNodeType.Element && reader.Name == TagName_Operand2)
                {
                    if (propertyType == null)
                        throw new ApplicationException(
                            "The property type should be the first otherwise dont know which type to load.");
                    reader.Read();
                    operand2 = TMCustomPropertyXmlHelper.ReadObjectFromXml(reader,
                        TMFilterChecks.PropertyTypeToConditionOperandType(propertyType.Value), TagName_Operand2);
                }
                reader.Read();
            }
            if (propertyType == null || propertyName == null || oper == null || operand1 == null)
                throw new ApplicationException("Syntax error in parsing xml.");

            return new TMFilterCondition(propertyType.Value, propertyName, oper.Value, operand1, operand2);
        }
        #endregion
        #region ICompactSerializable Members

        /// <summary>
        /// The layout is presence flags for the name, Operand1 and Operand2, then the property type
        /// and operator as compact numbers, then the name when present, then each present operand
        /// encoded by property type. The ByteBuffer constructor reads in the same order.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, false, false);
            if (PropertyName != null)
                helper.SetFlag(1);
            if (Operand1 != null)
                helper.SetFlag(2);
            if (Operand2 != null)
                helper.SetFlag(3);
            helper.SaveFlags();

            // Enums are stored as their integer values, so renumbering TMPropertyTypes or
            // TMFilterOperators changes the meaning of saved data.
            buf.WriteCompactNumber((int)PropertyType);
            buf.WriteCompactNumber((int)Operator);
            if (PropertyName != null)
                buf.WriteString(PropertyName);

            switch (PropertyType)
            {
                case TMPropertyTypes.PlainText:
                    if (Operand1 != null)
                        buf.WriteString((string)Operand1);
                    if (Operand2 != null)
                        buf.WriteString((string)Operand2);
                    break;
                case TMPropertyTypes.Integer:
                    if (Operand1 != null)
                        buf.WriteInt((int)Operand1);
                    if (Operand2 != null)
                        buf.WriteInt((int)Operand2);
                    break;
                case TMPropertyTypes.Date:
                    if (Operand1 != null)
                        buf.WriteDateTime((DateTime)Operand1);
                    if (Operand2 != null)
                        buf.WriteDateTime((DateTime)Operand2);
                    break;
                // Both pick-list types store their operands as string arrays, which the reader
                // turns back into List<string>.
                case TMPropertyTypes.PickListSingle:
                case TMPropertyTypes.PickListMultiple:
                    if (Operand1 != null)
                        buf.CompactSaveArray((List<string>)Operand1, false);
                    if (Operand2 != null)
                        buf.CompactSaveArray((List<string>)Operand2, false);
                    break;
                default:
                    throw new NotImplementedException("Unexpected type of object.");
            }

        }

        /// <summary>
        /// No validation runs here. The property type, read first, selects how the operands are
        /// decoded, and any field whose flag is clear stays null.
        /// </summary>
        public TMFilterCondition(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);

            PropertyType = (TMPropertyTypes)buf.ReadCompactNumber();
            Operator = (TMFilterOperators)buf.ReadCompactNumber();
            if (helper.IsFlagSet(1))
                PropertyName = buf.ReadString();
            else
                PropertyName = null;

            switch (PropertyType)
            {
                case TMPropertyTypes.PlainText:
                    if (helper.IsFlagSet(2))
                        Operand1 = buf.ReadString();
                    if (helper.IsFlagSet(3))
                        Operand2 = buf.ReadString();
                    break;
                case TMPropertyTypes.Integer:
                    if (helper.IsFlagSet(2))
                        Operand1 = buf.ReadInt();
                    if (helper.IsFlagSet(3))
                        Operand2 = buf.ReadInt();
                    break;
                case TMPropertyTypes.Date:
                    if (helper.IsFlagSet(2))
                        Operand1 = buf.ReadDateTime();
                    if (helper.IsFlagSet(3))
                        Operand2 = buf.ReadDateTime();
                    break;
                case TMPropertyTypes.PickListSingle:
                case TMPropertyTypes.PickListMultiple:
                    if (helper.IsFlagSet(2))
                        Operand1 = new List<string>(buf.CreateAndCompactLoadArrayString(false));
                    if (helper.IsFlagSet(3))
                        Operand2 = new List<string>(buf.CreateAndCompactLoadArrayString(false));
                    break;
                default:
                    throw new NotImplementedException("Unexpected type of object.");
            }

            // When the helper reports skip bytes, the buffer is moved to the end of that region
            // before the constructor returns.
            if (helper.GetSkipBytes())
                helper.SkipToEndOfSkipRegion();

        }

        #endregion
    }
}
