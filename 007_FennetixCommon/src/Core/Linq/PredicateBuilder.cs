/*
 * Combines boolean expression-tree predicates with OrElse or AndAlso into a single lambda that
 * LINQ providers can translate. Before combining, ParameterUpdateVisitor rebinds expr2's parameter
 * to expr1's, because each lambda has its own ParameterExpression and a body that refers to an
 * unbound parameter cannot be compiled.
 */
using System;
using System.Linq.Expressions;
using System.Linq;

namespace Fennetix.Common.Core.Linq
{
    public static class PredicateBuilder
    {
        /// <summary>
        /// Loop seeds: start And chains with True and Or chains with False, so the seed leaves the
        /// combined result unchanged.
        /// </summary>
        public static Expression<Func<T, bool>> True<T>() { return f => true; }
        public static Expression<Func<T, bool>> False<T>() { return f => false; }

        public static Expression<Func<T, bool>> Or<T>
            (this Expression<Func<T, bool>> expr1,Expression<Func<T, bool>> expr2)
        {
            // Visiting the whole lambda also rewrites its parameter list, and only the rewritten
            // body is kept.
            expr2 = (Expression<Func<T, bool>>)new ParameterUpdateVisitor(expr2.Parameters.First(), expr1.Parameters.First()).Visit(expr2);
            return Expression.Lambda<Func<T, bool>>(
                Expression.OrElse(expr1.Body, expr2.Body), expr1.Parameters);
        }

        public static Expression<Func<T, bool>> And<T>
            (this Expression<Func<T, bool>> expr1,
             Expression<Func<T, bool>> expr2)
        {
            // Redefine parameters
            expr2 = (Expression<Func<T, bool>>)new ParameterUpdateVisitor(expr2.Parameters.First(), expr1.Parameters.First()).Visit(expr2);

            return Expression.Lambda<Func<T, bool>>(Expression.AndAlso(expr1.Body, expr2.Body), expr1.Parameters);
        }
    }

    public class ParameterUpdateVisitor : ExpressionVisitor
    {
        private ParameterExpression _oldParameter;
        private ParameterExpression _newParameter;

        public ParameterUpdateVisitor(ParameterExpression oldParameter, ParameterExpression newParameter)
        {
            _oldParameter = oldParameter;
            _newParameter = newParameter;
        }

        protected override Expression VisitParameter(ParameterExpression node)
        {
            // Matches by reference, so only the exact parameter object is swapped.
            if (node == _oldParameter)
                return _newParameter;

            return base.VisitParameter(node);
        }
    }
}
