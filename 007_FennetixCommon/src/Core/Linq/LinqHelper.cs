/*
 * Non-instantiable helper whose Expr and Func return their argument, so an inline lambda can be
 * typed as an expression tree or as a delegate.
 */
using System;
using System.Linq.Expressions;

namespace Fennetix.Common.Core.Linq
{
    public sealed class LinqHelper
    {
        private LinqHelper() { }
        public static Expression<Func<T, TResult>> Expr<T, TResult>(Expression<Func<T, TResult>> expr1) { return expr1; }
        public static Func<T, TResult> Func<T, TResult>(Func<T, TResult> expr1) { return expr1; }
    }
}
