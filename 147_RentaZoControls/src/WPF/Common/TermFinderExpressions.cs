/*
 * Describes the value kinds that a term-finder query can compare against and how one word of the
 * query is read for each kind. Each DataType lists the CLR types it accepts, the operators allowed
 * on it with the first one as the default, a text test (IsMyType) and a text-to-value conversion
 * (ConvertType). Parse looks at words[pos] and either appends an argument to the
 * PropertyExpression, sets its OperatorExpression, or returns false when the word does not fit.
 * Most kinds try the property's element-definition expressions before literal values, and DateType
 * is the only one that reads a second word and moves pos.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Controls.WPF.Common.Legacy
{
    public abstract class DataType
    {
        /// <summary>
        /// Always the first entry of CompatibleOperators, set in the constructor.
        /// </summary>
        public Operator DefaultOperator;
        public List<System.Type> CompatibleTypes;
        public List<Operator> CompatibleOperators;
        public string ID;

        /// <summary>
        /// Stores the caller's operator list itself rather than a copy, and reads operators[0], so
        /// an empty list throws ArgumentOutOfRangeException.
        /// </summary>
        public DataType(List<Operator> operators, string id)
        {
            this.CompatibleTypes = new List<System.Type>();
            this.CompatibleOperators = operators;
            this.DefaultOperator = operators[0];
            this.ID = id;
        }

        public abstract bool IsMyType(string str);
        public abstract bool IsMyType(System.Type type);
        public abstract object ConvertType(string str, System.Type type);
        public abstract bool Parse(ref int pos, List<Word> words, KeywordDictionary keywordDictionary, PropertyExpression propExp);
    }

    public class StringType : DataType
    {
        public StringType(List<Operator> operators, string id)
            : base(operators, id)
        {
            this.CompatibleTypes.Add(typeof(string));
        }

        /// <summary>
        /// Any text counts as a string, so StringType.Parse never rejects a word.
        /// </summary>
        public override bool IsMyType(string str)
        {
            return true;
        }

        public override object ConvertType(string str, System.Type type)
        {
            return str;
        }

        public override bool IsMyType(System.Type type)
        {
            return CompatibleTypes.Contains(type);
        }

        public override bool Parse(ref int pos, List<Word> words, KeywordDictionary keywordDictionary, PropertyExpression propExp)
        {
            // A matching full expression is added as it is, and only the operator expression below
            // goes through Clone.
            var fullExp = propExp.PropertyDefiniton.ElementDefinitions.GetFullExpressions(words[pos].Text).FirstOrDefault(k => k.Type == propExp.PropertyDefiniton.Type);
            if (fullExp != null)
            {
                propExp.Arguments.Add(fullExp);
                return true;
            }

            var opExp = propExp.PropertyDefiniton.ElementDefinitions.GetOperatorExpressions(words[pos].Text).FirstOrDefault(k => k.Type == propExp.PropertyDefiniton.Type);
            if (opExp != null)
            {
                propExp.OperatorExpression = opExp.Clone() as OperatorExpression;
                return true;
            }

            // Falls back to the raw word as a literal, which is why this Parse always returns
            // true.
            propExp.Arguments.Add(new DataExpression(words[pos].Text));
            return true;
        }
    }

    public class NumberType : DataType
    {
        public NumberType(List<Operator> operators, string id)
            : base(operators, id)
        {
            this.CompatibleTypes.Add(typeof(int));
            this.CompatibleTypes.Add(typeof(double));
            this.CompatibleTypes.Add(typeof(float));
            this.CompatibleTypes.Add(typeof(long));
            this.CompatibleTypes.Add(typeof(uint));
            this.CompatibleTypes.Add(typeof(ulong));
            this.CompatibleTypes.Add(typeof(short));
            this.CompatibleTypes.Add(typeof(ushort));
            this.CompatibleTypes.Add(typeof(byte));
            this.CompatibleTypes.Add(typeof(sbyte));
        }

        /// <summary>
        /// Uses the current culture's number format. This only screens the word, and the conversion
        /// to the actual target type happens in ConvertType.
        /// </summary>
        public override bool IsMyType(string str)
        {
            double d;
            return double.TryParse(str, out d);
        }

        /// <summary>
        /// Falls back to double for any type not checked here, for example decimal.
        /// </summary>
        public override object ConvertType(string str, System.Type type)
        {
            if (type == typeof(int))
                return Convert.ToInt32(str);

            if (type == typeof(long))
                return Convert.ToInt64(str);

            if (type == typeof(float))
                return Convert.ToSingle(str);

            if (type == typeof(sbyte))
                return Convert.ToSByte(str);

            if (type == typeof(byte))
                return Convert.ToByte(str);

            if (type == typeof(ushort))
                return Convert.ToUInt16(str);

            if (type == typeof(short))
                return Convert.ToInt16(str);

            if (type == typeof(ulong))
                return Convert.ToUInt64(str);

            if (type == typeof(uint))
                return Convert.ToUInt32(str);

            if (type == typeof(double))
                return Convert.ToDouble(str);

            return Convert.ToDouble(str);
        }

        public override bool IsMyType(System.Type type)
        {
            return CompatibleTypes.Contains(type);
        }

        public override bool Parse(ref int pos, List<Word> words, KeywordDictionary keywordDictionary, PropertyExpression propExp)
        {
            // Unlike StringType, operator expressions are tried before full expressions here, so a
            // word defined as both becomes the operator expression.
            var opExp = propExp.PropertyDefiniton.ElementDefinitions.GetOperatorExpressions(words[pos].Text).FirstOrDefault(k => k.Type == propExp.PropertyDefiniton.Type);
            if (opExp != null)
            {
                propExp.OperatorExpression = opExp.Clone() as OperatorExpression;
                return true;
            }

            var fullExp = propExp.PropertyDefiniton.ElementDefinitions.GetFullExpressions(words[pos].Text).FirstOrDefault(k => k.Type == propExp.PropertyDefiniton.Type);
            if (fullExp != null)
            {
                propExp.Arguments.Add(fullExp);
                return true;
            }


            if (IsMyType(words[pos].Text) == false)
                return false;

            object num;
            // The double test can pass for text that the target type still rejects. With an int
            // property, "2.5" throws FormatException from Convert.ToInt32, and with a byte
            // property, "300" throws OverflowException. Both cases count as no match.
            try
            {
                num = ConvertType(words[pos].Text, propExp.PropertyDefiniton.Type);
            }
            catch (FormatException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }

            propExp.Arguments.Add(new DataExpression(num));
            
            return true;
        }
    }

    public class DateType : DataType
    {
        public DateType(List<Operator> operators, string id)
            : base(operators, id)
        {
            this.CompatibleTypes.Add(typeof(DateTime));
        }

        public override bool IsMyType(string str)
        {
            DateTime d;
            var b = DateTime.TryParse(str, out d);
            return b;
        }

        public override object ConvertType(string str, System.Type type)
        {
            // Gives the default DateTime when the text is not a date. Parse calls this only after
            // IsMyType has succeeded.
            DateTime d;
            DateTime.TryParse(str, out d);
            return d;
        }

        public override bool IsMyType(System.Type type)
        {
            return CompatibleTypes.Contains(type);
        }

        public override bool Parse(ref int pos, List<Word> words, KeywordDictionary keywordDictionary, PropertyExpression propExp)
        {
            // This is the start position, restored on every failure after pos may have moved, so a
            // rejected relative date leaves pos unchanged.
            int sPos = pos;
            

            // A word that parses as a date on its own becomes a single literal argument without
            // any keyword lookup.
            if (IsMyType(words[pos].Text))
            {
                object dt1 = ConvertType(words[pos].Text, propExp.PropertyDefiniton.Type);
                propExp.Arguments.Add(new DataExpression(dt1));
                return true;
            }

            // Next comes a keyword that names a whole DateTime expression, and the first match is
            // added through Clone.
            var fullExpressions = keywordDictionary
                .GetMatchingKeywords(words[pos].Text).Where(e =>
                e.ReferencedObject.Type == typeof(DateTime) && e.KeywordType == KeywordTypeEnum.FullExpression).
                Select(t => ((t.ReferencedObject as FullExpressionReference).Expression));

            if (fullExpressions.Any())
            {
                propExp.Arguments.Add(fullExpressions.FirstOrDefault().Clone() as IExpression);
                return true;
            }

            // Otherwise the word must be a count for a relative date, and any conversion failure
            // counts as no match.
            double num = 0;
            try
            {
                num = Convert.ToDouble(words[pos].Text);
            }
            catch (Exception)
            {
                pos = sPos;
                return false;
            }

            // Moves to the unit word, and on success pos is left on it. A count that is the last
            // word fails.
            pos++;

            if (words.Count <= pos)
            {
                pos = sPos;
                return false;
            }
            // Both ends start at today's local date at midnight, and only md is shifted.
            DateTime msd = DateTime.Now.Date;
            DateTime md = DateTime.Now.Date;

            // Example: "2 weeks" gives num 2 and md today plus 14 days, and "-3 days" gives a date
            // in the past. Months and years cast the count to int, so "1.5 months" adds one month.
            if (keywordDictionary.GetMatchingKeywords(words[pos].Text).Any(k => k.Key == "Week" || k.Key == "Weeks"))
            {
                md = md.AddDays(num * 7);
            }
            else if (keywordDictionary.GetMatchingKeywords(words[pos].Text).Any(k => k.Key == "Day" || k.Key == "Days"))
            {
                md = md.AddDays(num);
            }
            else if (keywordDictionary.GetMatchingKeywords(words[pos].Text).Any(k => k.Key == "Month" || k.Key == "Months"))
            {
                md = md.AddMonths((int)num);
            }
            else if (keywordDictionary.GetMatchingKeywords(words[pos].Text).Any(k => k.Key == "Year" || k.Key == "Years"))
            {
                md = md.AddYears((int)num);
            }
            else
            {
                pos = sPos;
                return false;
            }

            // When the user has not given an operator explicitly, a relative date uses the
            // operator found under the keyword Within.
            if (propExp.ExplicitOperator == false)
                propExp.Operator = keywordDictionary.GetAllKeywords().FirstOrDefault(k => k.KeywordType == KeywordTypeEnum.Operator && k.Key == "Within").ReferencedObject as Operator;

            // When the operator expects three arguments, today's date is added as the start ahead
            // of the shifted date. Otherwise only the shifted date is added.
            if (propExp.Operator.ArgumentCount == 3)
                propExp.Arguments.Add(new DataExpression(msd));
            
            propExp.Arguments.Add(new DataExpression(md));
            return true;
        }
    }

    public class EnumType : DataType
    {
        Type enumType;

        public EnumType(List<Operator> operators, Type enumType, string id)
            : base(operators, id)
        {
            this.CompatibleTypes.Add(enumType);
            this.enumType = enumType;
        }

        public override bool IsMyType(string str)
        {
            // Enum.IsDefined matches a member name only with its exact case, while ConvertType
            // parses names ignoring case.
            return Enum.IsDefined(enumType, str);
        }

        public override object ConvertType(string str, Type type)
        {
            return Enum.Parse(enumType, str, true);
        }

        public override bool IsMyType(Type type)
        {
            return CompatibleTypes.Contains(type);
        }

        public override bool Parse(ref int pos, List<Word> words, KeywordDictionary keywordDictionary, PropertyExpression propExp)
        {
            // As in StringType, a full expression is added without Clone and takes precedence over
            // the keyword lookup.
            var fullExp = propExp.PropertyDefiniton.ElementDefinitions.GetFullExpressions(words[pos].Text).FirstOrDefault(k=> k.Type == propExp.PropertyDefiniton.Type);
            if (fullExp != null)
            {
                propExp.Arguments.Add(fullExp);
                return true;
            }

            // pos is copied because a ref parameter cannot be captured by the lambda below.
            int spos = pos;
            // Only keywords of the OperatorExpression kind that refer to this enum type and whose
            // translation matches the word are considered. The referenced object of the first such
            // keyword becomes the argument.
            var keyword = keywordDictionary.GetAllKeywords().FirstOrDefault((k) => k.KeywordType == KeywordTypeEnum.OperatorExpression && k.ReferencedObject.Type == enumType && k.IsMyTranslation(words[spos].Text));
            if (keyword == null)
                return false;

            propExp.Arguments.Add(keyword.ReferencedObject as DataExpression);
            return true;
        }
    }

    public class BoolType : DataType
    {
        public BoolType(List<Operator> operators, string id)
            : base(operators, id)
        {
            this.CompatibleTypes.Add(typeof(bool));
        }

        public override bool IsMyType(string str)
        {
            // No text is read as a literal bool, so Parse succeeds only through an operator
            // expression or full expression from the property's element definitions.
            return false;
        }

        public override object ConvertType(string str, System.Type type)
        {
            throw new NotImplementedException();
        }

        public override bool IsMyType(System.Type type)
        {
            return CompatibleTypes.Contains(type);
        }

        public override bool Parse(ref int pos, List<Word> words, KeywordDictionary keywordDictionary, PropertyExpression propExp)
        {
            var opExp = propExp.PropertyDefiniton.ElementDefinitions.GetOperatorExpressions(words[pos].Text).FirstOrDefault(k => k.Type == propExp.PropertyDefiniton.Type);
            if (opExp != null)
            {
                propExp.OperatorExpression = opExp.Clone() as OperatorExpression;
                return true;
            }

            var fullExp = propExp.PropertyDefiniton.ElementDefinitions.GetFullExpressions(words[pos].Text).FirstOrDefault(k => k.Type == propExp.PropertyDefiniton.Type);
            if (fullExp != null)
            {
                propExp.Arguments.Add(fullExp);
                return true;
            }

            if (IsMyType(words[pos].Text) == false)
                return false;

            object num = ConvertType(words[pos].Text, propExp.PropertyDefiniton.Type);
            propExp.Arguments.Add(new DataExpression(num));
            return true;
        }
    }
}
