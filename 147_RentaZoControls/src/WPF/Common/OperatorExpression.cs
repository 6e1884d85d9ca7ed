/*
 * Represents one application of an operator. It holds an optional subject, normally the mapped
 * property, and a list of argument expressions. On request it turns all of these into LINQ
 * expressions and lets the operator's Operation combine them. ID and Type are set only on named
 * keyword entries such as Yes or Nextweek.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace RentaZo.Controls.WPF.Common.Legacy
{
    public class OperatorExpression : IExpression
    {
        public string ID
        {
            get;
            set;
        }
        public Type Type
        {
            get;
            set;
        }

        /// <summary>
        /// Optional left-hand value. When it is set, it becomes the first expression passed to
        /// Operation, ahead of every argument.
        /// </summary>
        public IExpression SubjectExpression;

        public OperatorExpression(Operator p)
        {
            MyOperator = p;
            Arguments = new List<IExpression>();
        }

        public OperatorExpression(Operator p, string id, Type type)
        {
            MyOperator = p;
            ID = id;
            Type = type;
            Arguments = new List<IExpression>();
        }
        public Operator MyOperator
        {
            get;
            set;
        }

        public List<IExpression> Arguments
        {
            get;
            set;
        }

        /// <summary>
        /// Builds each child expression, subject first and then the arguments in list order.
        /// Operation therefore receives a list whose positions match the operator's argument
        /// layout.
        /// </summary>
        public Expression GetExpression()
        {
            List<Expression> args = new List<Expression>();

            if (SubjectExpression != null)
            {
                args.Add(SubjectExpression.GetExpression());
            }
            Arguments.ForEach(a => args.Add(a.GetExpression()));

            return MyOperator.Operation(args);
        }

        /// <summary>
        /// Deep-copies the subject and the arguments but shares the operator and leaves ID and Type
        /// unset. Callers can then set a subject on the copy without changing the stored
        /// definition.
        /// </summary>
        public IExpression Clone()
        {
            OperatorExpression opexp = new OperatorExpression(MyOperator);
            opexp.Arguments = new List<IExpression>();
            
            if (SubjectExpression != null)
            {
                opexp.SubjectExpression = SubjectExpression.Clone();
            }
            Arguments.ForEach(a => opexp.Arguments.Add(a.Clone()));           
            return opexp;
        }
    }
}
