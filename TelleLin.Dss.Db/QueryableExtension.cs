/*
 * Adds WhereIn, an IN-style filter for IQueryable. Both overloads pass the selector and values to
 * GetWhereInExpression. That method builds one predicate comparing the selected property with each
 * value, joined by Or, which Where hands to the query provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace TelleLin.Dss.Db
{
    public static class QueryableExtension
    {
        /// <summary>
        /// Reuses the selector's own parameter and body, so values 1, 2, 3 with p =&gt; p.X give p
        /// =&gt; p.X == 1 Or p.X == 2 Or p.X == 3. An empty list yields a predicate that matches no
        /// row.
        /// </summary>
        private static Expression<Func<TElement, bool>> GetWhereInExpression<TElement, TValue>(
            Expression<Func<TElement, TValue>> propertySelector, IEnumerable<TValue> values)
        {
            //创建要使用得，p=>的参数p
            ParameterExpression param = propertySelector.Parameters.Single();
            //创建判断或也就是||的集合 只要有一个为true就返回true
            if (!values.Any()) return e => false;
            //判断属性值等不等于给定的值，将判定连成集合放入出expression集合 等于t.prop1=xx,t,prop1=yy类似 这是高级用法
            var equals = values.Select(value =>
                Expression.Equal(propertySelector.Body,
                    Expression.Constant(value, typeof(TValue))));
            //因为所有方法有或者的关系，所有用或拼接
            var body = equals.Aggregate<Expression>((accumulate, equal) =>
                Expression.Or(accumulate, equal));
            //p表达式和条件拼接，得到p=>xxx(lambd表达式)
            return Expression.Lambda<Func<TElement, bool>>(body, param);
        }


        public static IQueryable<TElement> WhereIn<TElement, TValue>(
        this IQueryable<TElement> source,
        Expression<Func<TElement, TValue>> propertySelector,
        params TValue[] values)
        {
            // The params form lets callers write WhereIn(x => x.Id, 1, 2, 3).
            return source.Where(GetWhereInExpression(propertySelector, values));
        }
        /// <summary>
        /// values is enumerated twice, once by Any and once by Aggregate, so a lazily computed
        /// sequence runs twice.
        /// </summary>
        public static IQueryable<TElement> WhereIn<TElement, TValue>(
          this IQueryable<TElement> source,
          Expression<Func<TElement, TValue>> propertySelector,
          IEnumerable<TValue> values)
        {
            return source.Where(GetWhereInExpression(propertySelector, values));
        }
    }
}
