/*
 * A predicate is built by starting from False and joining terms with Or. Before each OrElse, every
 * term's parameter is rewritten to the first lambda's parameter, so the result is a single lambda
 * over one parameter rather than an invocation of other lambdas.
 */
using System;
using System.Linq.Expressions;

namespace MitaDex.Helpers
{
    /// <summary>
    /// Builds predicates term by term. The terms share one parameter, so SQLite-net can translate
    /// the result.
    /// </summary>
    public static class PredicateBuilder
    {
        /// <summary>
        /// False is the neutral start for Or: False().Or(a).Or(b) means a || b, and with no terms
        /// added it matches nothing.
        /// </summary>
        public static Expression<Func<T, bool>> False<T>() => item => false;

        public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> left, Expression<Func<T, bool>> right)
        {
            // Example: x => x.A == 1 joined with y => y.B == 2 gives x => x.A == 1 || x.B == 2.
            var body = new ParameterReplacer(right.Parameters[0], left.Parameters[0]).Visit(right.Body);
            return Expression.Lambda<Func<T, bool>>(Expression.OrElse(left.Body, body), left.Parameters);
        }

        private class ParameterReplacer : ExpressionVisitor
        {
            private readonly ParameterExpression _from;
            private readonly ParameterExpression _to;

            public ParameterReplacer(ParameterExpression from, ParameterExpression to)
            {
                _from = from;
                _to = to;
            }

            /// <summary>
            /// Only that exact ParameterExpression object is swapped; parameters of lambdas nested
            /// inside the body are left alone.
            /// </summary>
            protected override Expression VisitParameter(ParameterExpression node) => node == _from ? _to : node;
        }
    }
}
