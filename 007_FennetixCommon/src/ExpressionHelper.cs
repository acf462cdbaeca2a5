using System;
using System.Linq.Expressions;

namespace Fennetix.Common
{
    /// <summary>
    /// Both conversions reuse the original body and parameters, so the parameter keeps its declared
    /// type T.
    /// </summary>
    public static class ExpressionHelper
    {
        /// <summary>
        /// Converts a predicate type from T to TCasted
        /// </summary>
        public static Expression<Func<TCasted, bool>> CastPredicateExpression<T, TCasted>(this Expression<Func<T, bool>> expression)
        {
            // Expression.Lambda checks the parameter type against TCasted and throws when it
            // differs from T.
            return Expression.Lambda<Func<TCasted, bool>>(expression.Body, expression.Parameters);
        }

        /// <summary>
        /// Converts a result selector from T to TCasted
        /// </summary>
        public static Expression<Func<TCasted, TResult>> CastSelectorExpression<T, TResult, TCasted>(this Expression<Func<T, TResult>> expression)
        {
            // Same rule as the predicate cast: the parameter type must already match TCasted or
            // the call throws.
            return Expression.Lambda<Func<TCasted, TResult>>(expression.Body, expression.Parameters);
        }
    }
}
