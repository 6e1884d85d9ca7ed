/*
 * Holds a parsed condition on one property: the operator, its arguments, an optional whole
 * operator expression produced by a data type, and how to reach the property from a LINQ
 * parameter. GetExpression maps the property from ParamExpression and wraps it with the operator,
 * giving one boolean or value expression for a filter. ParamExpression must be set before
 * GetExpression is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
namespace RentaZo.Controls.WPF.Common.Legacy
{
    public class PropertyExpression : IExpression
    {
        public PropertyDefiniton PropertyDefiniton;
        public Operator Operator;
        public ParameterExpression ParamExpression;
        public bool ExplicitOperator;
        public OperatorExpression OperatorExpression;
        public List<string> PropertyPath;
        public MapFunction SpecialMapFunction;

        public List<IExpression> Arguments = new List<IExpression>();

        /// <summary>
        /// Copies the path, so changes to this list leave the definition's path untouched.
        /// </summary>
        public PropertyExpression(PropertyDefiniton propertyDefiniton)
        {
            PropertyDefiniton = propertyDefiniton;
            if (propertyDefiniton.PropertyPath != null)
            {
                PropertyPath = new List<string>(propertyDefiniton.PropertyPath);
            }
            
            SpecialMapFunction = propertyDefiniton.SpecialMapFunction;
        }

        /// <summary>
        /// Leaves PropertyPath and SpecialMapFunction unset.
        /// </summary>
        public PropertyExpression(PropertyDefiniton propertyDefiniton, Operator op)
        {
            PropertyDefiniton = propertyDefiniton;
            Operator = op;
        }

        /// <summary>
        /// Same mapping as PropertyDefiniton.Map, but it returns the raw Expression and roots it at
        /// ParamExpression.
        /// </summary>
        public Expression MapToExpression()
        {
            if (SpecialMapFunction != null)
            {
                return SpecialMapFunction(ParamExpression).GetExpression();
            }

            Expression exp = Expression.PropertyOrField(ParamExpression, PropertyPath.First());
            for (int i = 1; i < PropertyPath.Count; i++)
            {
                exp = Expression.PropertyOrField(exp, PropertyPath[i]);
            }
            return exp;
        }

        /// <summary>
        /// Handles three cases. A ready operator expression gets the mapped property as its subject
        /// and is negated when Operator is NotEquals. No operator yields the bare property access.
        /// Otherwise a new operator expression is built around the property, sharing the argument
        /// objects without cloning them.
        /// </summary>
        public Expression GetExpression()
        {
            if (OperatorExpression != null)
            {
                // Assigning the subject changes the held OperatorExpression, so each call replaces
                // the subject set by the previous one.
                OperatorExpression.SubjectExpression = new FullExpression(MapToExpression());
                if (Operator != null && Operator.ID == "NotEquals")
                {
                    return Expression.Not(OperatorExpression.GetExpression());
                }
                else
                {
                    return OperatorExpression.GetExpression();
                }
              
            }
            else if (Operator == null)
            {
                return MapToExpression();
            }

            OperatorExpression opExp = new OperatorExpression(Operator);

            opExp.SubjectExpression = new FullExpression(MapToExpression());
            Arguments.ForEach(a => opExp.Arguments.Add(a));

            return opExp.GetExpression();
        }

        public IExpression Clone()
        {
            throw new NotSupportedException();
        }
    }
}
