/*
 * Holds a prebuilt LINQ expression tree and returns it as is. The ID and Type label it when it is
 * stored as a named keyword, for example Today.
 */
using System.Linq.Expressions;

namespace RentaZo.Controls.WPF.Common
{
    public class FullExpression : IExpression
    {
        private Expression expression;
        public string ID
        {
            get;
            set;
        }
        public System.Type Type
        {
            get;
            set;
        }

        public FullExpression(Expression exp)
        {
            expression = exp;
        }

        public FullExpression(Expression exp, string id, System.Type type)
        {
            Type = type;
            expression = exp;
            ID = id;
        }

        public Expression GetExpression()
        {
            return expression;
        }

        /// <summary>
        /// The clone keeps only the tree, shared with the original, and drops ID and Type.
        /// </summary>
        public IExpression Clone()
        {
            return new FullExpression(expression);
        }
    }
}
