/*
 * Wraps a fixed value as a LINQ constant expression. A clone refers to the same value object.
 */
using System.Linq.Expressions;

namespace RentaZo.Controls.WPF.Common
{
    public class DataExpression : IExpression
    {
        private object value;

        public DataExpression(object value)
        {
            this.value = value;
        }

        public Expression GetExpression()
        {
            return Expression.Constant(value);
        }

        public IExpression Clone()
        {
            return new DataExpression(value);
        }
    }
}
