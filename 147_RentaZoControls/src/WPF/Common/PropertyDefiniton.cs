/*
 * Describes one searchable property: its data type, default operator, the path or map function
 * that reaches it from the row parameter, and the operators, keyword expressions and qualifiers
 * allowed on it. Parse reads the words that follow the property name into a PropertyExpression. It
 * tries keyword expressions first, then explicit operators, then the default operator, and finally
 * applies trailing qualifiers. The AddElement methods fill ElementDefinitions, which Parse queries
 * for every word.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using System.Linq.Expressions;
namespace RentaZo.Controls.WPF.Common.Legacy
{
    public class PropertyDefiniton
    {
        public DataType DataType;
        public Operator DefaultOperator;
        public ReferenceContext Context;
        public System.Type Type;
        public MapFunction SpecialMapFunction;
        public List<string> PropertyPath;

        /// <summary>
        /// A map function, when present, overrides the path. Otherwise members are chained from the
        /// parameter, so the path ["Address","City"] gives param.Address.City. First() needs a
        /// non-empty path.
        /// </summary>
        public IExpression Map(ParameterExpression param)
        {
            if (SpecialMapFunction != null)
            {
                return SpecialMapFunction(param);
            }

            Expression exp = Expression.PropertyOrField(param, PropertyPath.First());
            for (int i = 1; i < PropertyPath.Count; i++)
            {
                exp = Expression.PropertyOrField(exp, PropertyPath[i]);
            }
            return new FullExpression(exp);
        }

        public string ID { get; set; }

        public ReferenceCollection ElementDefinitions = new ReferenceCollection();

        /// <summary>
        /// Upper limit on qualifier words accepted after the operator and its arguments.
        /// </summary>
        public int MaxQualifierCount = 1;

        /// <summary>
        /// Both constructors overwrite this from their searchable argument, whose default is false.
        /// </summary>
        public bool FreeSearchable = true;

        /// <summary>
        /// Works on a shared word cursor. On success, pos is left on the last word consumed, not
        /// past it, so the caller advances. Returns null when no operator could be completed.
        /// </summary>
        public PropertyExpression Parse(ref int pos, List<Word> words, KeywordDictionary keywordDictionary)
        {
            if ((words[pos]).Text == keywordDictionary.PropertySeparator)
            {
                pos++;
            }
            bool OperatorFound = false;
            var retv = new PropertyExpression(this);
            if (words.Count <= pos)
            {
                return null;
            }

            // A keyword expression such as Nextweek already carries its operator and arguments. It
            // is cloned so that later use cannot change the shared definition. pos stays on the
            // keyword word.
            var expOp = ElementDefinitions.GetOperatorExpressions(words[pos].Text).FirstOrDefault();

            if (expOp != null)
            {
                OperatorExpression exp = expOp.Clone() as OperatorExpression;
                retv.Operator = exp.MyOperator;
                retv.Arguments = exp.Arguments;
                OperatorFound = true;
            }
            else
            {
                var operators = ElementDefinitions.GetOperators(words[pos].Text);
                List<Operator> operatorsToTry;
                // An explicit operator word is consumed, and every operator bound to that word is
                // tried. Otherwise the current words are read as arguments of the default
                // operator.
                if (operators.Any())
                {
                    pos++;
                    operatorsToTry = operators.ToList();
                    retv.ExplicitOperator = true;
                }
                else
                {
                    operatorsToTry = new List<Operator>(new[] { DefaultOperator });
                }

                int posBefore = pos;

                foreach (var op in operatorsToTry)
                {
                    retv.Operator = op;
                    retv.Arguments = new List<IExpression>();

                    // Each candidate restarts at the same word, so a failed attempt consumes
                    // nothing.
                    pos = posBefore;
                    // ArgumentCount includes the subject. A count of 3 reads at most two argument
                    // values.
                    for (var i = 0; i < op.ArgumentCount - 1; i++)
                    {
                        if (words.Count <= pos)
                        {
                            break;
                        }

                        // we'll leave it up to the invidual operators to see if they 
                        // expect a list as an expression and deal
                        // with it accordingly and parse

                        if (!op.HasSpecialParse)
                        {
                            // list parse
                            if (words[pos].Text == keywordDictionary.ListSeparator)
                            {
                                pos++;
                                if (words.Count <= pos)
                                {
                                    break;
                                }
                            }
                            // DataType.Parse appends to retv.Arguments or sets
                            // retv.OperatorExpression. A false result abandons this candidate.
                            if (!DataType.Parse(ref pos, words, keywordDictionary, retv))
                            {
                                break;
                            }
                            // The candidate succeeds once all arguments are read, or once the data
                            // type has produced a whole operator expression. Otherwise the cursor
                            // moves to the next value word.
                            if (retv.Arguments.Count == (op.ArgumentCount - 1) || retv.OperatorExpression != null)
                            {
                                OperatorFound = true;
                                break;
                            }
                            else
                            {
                                pos++;
                            }
                        }
                        // special parse
                        else
                        {
                            // Special operators consume words themselves. A true result marks the
                            // candidate as found.
                            if (!op.Parse(ref pos, words, keywordDictionary, retv))
                            {
                                break;
                            }
                            OperatorFound = true;
                        }
                    }

                    // The first candidate that succeeds wins. Later candidates are not tried.
                    if (OperatorFound)
                    {
                        break;
                    }
                }
            }

            int qualifierCount;
            // Looks ahead one word per round. A qualifier match is applied and leaves pos on it.
            // Otherwise, or at the end of input, pos is restored and the loop stops. With
            // MaxQualifierCount 1, at most one qualifier is read.
            for (qualifierCount = 0; qualifierCount < MaxQualifierCount; qualifierCount++)
            {
                int posBefore = pos;
                pos++;
                if (words.Count <= pos)
                {
                    pos = posBefore;
                    break;
                }
                var qualifier = ElementDefinitions.GetQualifiers(words[pos].Text).FirstOrDefault();
                if (qualifier != null)
                {
                    qualifier.ApplyQualifier(retv);
                }
                else
                {
                    pos = posBefore;
                    break;
                }
            }
            return (OperatorFound ? retv : null);
        }

        public PropertyDefiniton(string id, System.Type type, DataType dataType, List<string> propertyPath, bool searchable = false, EditGridCellTypeEnum editGridCellType = EditGridCellTypeEnum.Text, ReferenceContext context = ReferenceContext.SearchBox | ReferenceContext.EditGrid)
        {
            DataType = dataType;
            ID = id;
            Type = type;
            PropertyPath = propertyPath;
            // The default operator comes from the data type, so Parse falls back to it when no
            // operator word is given.
            DefaultOperator = dataType.DefaultOperator;
            Context = context;
            FreeSearchable = searchable;
            ElementDefinitions.EditGridCellType = editGridCellType;
        }

        /// <summary>
        /// Leaves PropertyPath null. Map and PropertyExpression then rely on mapFunction alone.
        /// </summary>
        public PropertyDefiniton(string id, System.Type type, DataType dataType, MapFunction mapFunction, bool searchable = false, EditGridCellTypeEnum editGridCellType = EditGridCellTypeEnum.Text, ReferenceContext context = ReferenceContext.SearchBox | ReferenceContext.EditGrid)
        {
            DataType = dataType;
            ID = id;
            Type = type;
            SpecialMapFunction = mapFunction;
            DefaultOperator = dataType.DefaultOperator;
            Context = context;
            FreeSearchable = searchable;
            ElementDefinitions.EditGridCellType = editGridCellType;
        }

        /// <summary>
        /// IDs for which GetOperator yields null are skipped, whereas AddElement adds the reference
        /// regardless.
        /// </summary>
        public void AddElements(List<string> operatorIDs, OperatorCollection operatorCollection, ReferenceContext context)
        {
            foreach (var id in operatorIDs)
            {
                var op = operatorCollection.GetOperator(id);
                if (op != null)
                {
                    ElementDefinitions.LanguageElementReferences.Add(new OperatorReference(op, context, Type, id));
                }
            }
        }

        public void AddElement(string p1, OperatorCollection operatorCollection, ReferenceContext p2)
        {
            ElementDefinitions.LanguageElementReferences.Add(new OperatorReference(operatorCollection.GetOperator(p1), p2, Type, p1));
        }

        /// <summary>
        /// Chooses the reference kind from the stored entry's class. An unknown key throws from the
        /// dictionary, and an entry of any other class adds nothing.
        /// </summary>
        public void AddElement(string p1, CustomExpressionCollection expressionCollection, ReferenceContext p2)
        {
            if (expressionCollection.GetExpressionType(p1) == typeof(OperatorExpression))
            {
                ElementDefinitions.LanguageElementReferences.Add(new OperatorExpressionReference(expressionCollection.GetOperatorExpression(p1),
                                                   p2, Type, p1));
            }
            else if (expressionCollection.GetExpressionType(p1) == typeof(FullExpression))
            {
                ElementDefinitions.LanguageElementReferences.Add(new FullExpressionReference(expressionCollection.GetFullExpression(p1),
                                                   p2, Type, p1));
            }

        }

        public void AddElements(List<string> ids, CustomExpressionCollection expressionCollection, ReferenceContext context)
        {
            foreach (var id in ids)
            {
                if (expressionCollection.GetExpressionType(id) == typeof(OperatorExpression))
                {
                    ElementDefinitions.LanguageElementReferences.Add(new OperatorExpressionReference(expressionCollection.GetOperatorExpression(id),
                                                       context, Type, id));
                }
                else if (expressionCollection.GetExpressionType(id) == typeof(FullExpression))
                {
                    ElementDefinitions.LanguageElementReferences.Add(new FullExpressionReference(expressionCollection.GetFullExpression(id), 
                                     context, Type, id));
                }
            }
        }

        public void AddQualifierReference(QualifierReference qref)
        {
            ElementDefinitions.LanguageElementReferences.Add(qref);
        }

        public void AddReference(IReference r)
        {
            ElementDefinitions.LanguageElementReferences.Add(r);
        }
    }
}
