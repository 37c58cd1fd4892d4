using System;
using System.Linq.Expressions;

namespace CALBETOR.Mobile.CrossPlatform.Common.Library
{
    /// <summary>
    /// Builds filter expressions step by step. Bodies are joined over one shared parameter, so the
    /// result stays a plain lambda that sqlite-net can turn into SQL.
    /// </summary>
    public static class PredicateBuilder
    {
        /// <summary>
        /// A filter that lets every row through, to start a chain of And calls from.
        /// </summary>
        public static Expression<Func<T, bool>> True<T>()
        {
            return o => true;
        }

        public static Expression<Func<T, bool>> Create<T>(Expression<Func<T, bool>> predicate)
        {
            return predicate;
        }

        /// <summary>
        /// Both filters must hold. The second filter's parameter is replaced by the first's.
        /// </summary>
        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> first, Expression<Func<T, bool>> second)
        {
            var parameter = first.Parameters[0];
            var secondBody = new ParameterReplacer(second.Parameters[0], parameter).Visit(second.Body);
            return Expression.Lambda<Func<T, bool>>(Expression.AndAlso(first.Body, secondBody), parameter);
        }

        /// <summary>
        /// Either filter may hold. The second filter's parameter is replaced by the first's.
        /// </summary>
        public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> first, Expression<Func<T, bool>> second)
        {
            var parameter = first.Parameters[0];
            var secondBody = new ParameterReplacer(second.Parameters[0], parameter).Visit(second.Body);
            return Expression.Lambda<Func<T, bool>>(Expression.OrElse(first.Body, secondBody), parameter);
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

            protected override Expression VisitParameter(ParameterExpression node)
            {
                return node == _from ? _to : base.VisitParameter(node);
            }
        }
    }
}
