/*
 * Generic data access for one entity type T, working on the DbContext taken from ContextFactory.
 * Add, Update and Delete set the entry state and call SaveChanges at once, so each call is its own
 * save. Count, Exist, Find and GetEntity run their query immediately. The list and paging methods
 * build LINQ queries on db.Set<T>() and return IQueryable, so filtering, ordering and paging run
 * only when the caller enumerates. The raw-SQL methods use reflection to turn the public
 * properties of an object into "@Name" SqlParameters and pass them to Database.SqlQuery.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace TelleLin.Dss.Db
{
    /// <summary>
    /// 数据库上下文基类
    /// db默认值为ContextFactory.GetCurrentContext ，使用的是当前线程的数据库操作上下文对象
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class BaseRepository<T> where T : class
    {
        public BaseRepository()
        {
        }

        /// <summary>
        /// Read once when the repository is constructed, so repositories created in the same call
        /// context share one context and one change tracker. Each SaveChanges below commits every
        /// pending change in that context, including changes made through other repositories.
        /// </summary>
        protected DbContext db = ContextFactory.GetCurrentContext;

        #region 拓展 此条件的含义是 t.Prop1==p.Prop1 || t.Prop1==p.Prop2

        /// <summary>
        /// or 条件 2016年3月26日
        /// </summary>
        public IList<Expression<Func<T, bool>>> whereLambda = new List<Expression<Func<T, bool>>>();

        #endregion 拓展 此条件的含义是 t.Prop1==p.Prop1 || t.Prop1==p.Prop2

        /// <summary>
        /// 数据添加
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public T Add(T entity)
        {
            // Marking the entry Added attaches the entity if it isn't tracked yet, and SaveChanges
            // inserts it. EF writes store-generated keys back into the same object, which is why
            // returning entity gives the caller the new key.
            db.Entry(entity).State = EntityState.Added;
            db.SaveChanges();
            return entity;
        }

        /// <summary>
        /// 获取总数
        /// </summary>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public int Count(Expression<Func<T, bool>> predicate)
        {
            // Runs a COUNT query immediately, with predicate translated to SQL.
            return db.Set<T>().Count(predicate);
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="entity"></param>
        public bool Update(T entity)
        {
            // Attach adds the entity as Unchanged, then Modified marks every property as changed.
            // The UPDATE therefore writes all columns from this object, including ones the caller
            // left at their defaults. Attach throws if another instance with the same key is
            // already tracked in this shared context. The method returns true when at least one
            // row was affected.
            db.Set<T>().Attach(entity);
            db.Entry(entity).State = EntityState.Modified;
            return db.SaveChanges() > 0;
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool Delete(T entity)
        {
            // Only the key needs to be set. The entity is attached and marked Deleted, so
            // SaveChanges issues a DELETE by key without loading the row first.
            db.Set<T>().Attach(entity);
            db.Entry(entity).State = EntityState.Deleted;

            return db.SaveChanges() > 0;
        }

        /// <summary>
        /// 根据条件查询是否存在该记录
        /// </summary>
        /// <param name="anyLambda"></param>
        /// <returns></returns>
        public bool Exist(Expression<Func<T, bool>> anyLambda)
        {
            // Translated to an EXISTS query; returns false when no row matches.
            return db.Set<T>().Any(anyLambda);
        }

        public T Find(Expression<Func<T, bool>> whereLambda)
        {
            // Returns the first matching row, or null when none match. No ordering is applied, so
            // when several rows match, the database decides which one comes back.
            return db.Set<T>().FirstOrDefault(whereLambda);
        }

        public T GetEntity(params object[] ids)
        {
            // Key values must be given in key order. Find checks the entities this context already
            // tracks before it queries, and returns null when the key isn't found.
            return db.Set<T>().Find(ids);
        }


        public IQueryable<T> FindList<S>(int topNum, Expression<Func<T, bool>> whereLambda, Expression<Func<T, S>> orderByLambda, bool isAsc)
        {
            // Filters, sorts by orderByLambda and keeps the first topNum rows. For example, topNum
            // 5 with isAsc false gives the five rows with the largest sort value.
            return isAsc ? db.Set<T>().Where(whereLambda).OrderBy(orderByLambda).Take(topNum) : db.Set<T>().Where(whereLambda).OrderByDescending(orderByLambda).Take(topNum);
        }

        /// <summary>
        /// The extra filters come before ordering and Take, so the top topNum rows are taken from
        /// the filtered set.
        /// </summary>
        public IQueryable<T> FindList<S>(int topNum, IList<Expression<Func<T, bool>>> whereLambda, Expression<Func<T, S>> orderByLambda, bool isAsc)
        {
            var temp = db.Set<T>().AsQueryable();
            // A null list means no filter. Each entry adds its own Where, so the entries are
            // combined with AND.
            if (whereLambda != null)
            {
                foreach (var item in whereLambda)
                {
                    temp = temp.Where(item);
                }
            }
            return isAsc ? temp.OrderBy(orderByLambda).Take(topNum) : temp.OrderByDescending(orderByLambda).Take(topNum);
        }

        /// <summary>
        /// 根据条件获取数据
        /// </summary>
        /// <typeparam name="S"></typeparam>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="pageSize">每页显示数量</param>
        /// <param name="totalCount">数据总数</param>
        /// <param name="whereLambda">where条件</param>
        /// <param name="orderByLambda">order by条件</param>
        /// <param name="isAsc">是否升序</param>
        /// <returns></returns>
        public IQueryable<T> FindListByPage<S>(int pageIndex, int pageSize, out int totalCount, Expression<Func<T, bool>> whereLambda, Expression<Func<T, S>> orderByLambda, bool isAsc)
        {
            // The total is counted at once, with the same filter and before paging, while the page
            // itself is deferred. pageIndex starts at 1: pageIndex 3 with pageSize 20 skips 40
            // rows and returns rows 41 to 60.
            totalCount = db.Set<T>().Where(whereLambda).Count();
            return isAsc
                ? db.Set<T>().Where(whereLambda).OrderBy(orderByLambda).Skip(pageSize * (pageIndex - 1)).Take(pageSize)
                : db.Set<T>().Where(whereLambda).OrderByDescending(orderByLambda).Skip(pageSize * (pageIndex - 1)).Take(pageSize);
        }

        /// <summary>
        /// 根据条件获取数据
        /// </summary>
        /// <typeparam name="S"></typeparam>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="pageSize">每页显示数量</param>
        /// <param name="totalCount">数据总数</param>
        /// <param name="whereLambda">where条件</param>
        /// <param name="orderByLambda">order by条件</param>
        /// <param name="isAsc">是否升序</param>
        /// <returns></returns>
        public IQueryable<T> FindListByPage<S>(int pageIndex, int pageSize, out int totalCount, IList<Expression<Func<T, bool>>> whereLambda, Expression<Func<T, S>> orderByLambda, bool isAsc)
        {
            var temp = db.Set<T>().AsQueryable();
            // A null list is replaced by a new one, and an empty list gets c => true, which
            // matches every row. Because the Add goes into the list that was passed in, a caller's
            // empty list holds that entry afterwards.
            if (whereLambda == null)
            {
                whereLambda = new List<Expression<Func<T, bool>>>();
            }
            if (whereLambda == null || whereLambda.Count == 0)
            {
                whereLambda.Add(c => true);
            }
            foreach (var item in whereLambda)
            {
                temp = temp.Where(item);
            }
            totalCount = temp.Count();//先计算总条数

            // Same 1-based paging as the single-filter overload, applied over the combined
            // filters.
            return isAsc
                ? temp.OrderBy(orderByLambda).Skip(pageSize * (pageIndex - 1)).Take(pageSize)
                : temp.OrderByDescending(orderByLambda).Skip(pageSize * (pageIndex - 1)).Take(pageSize);
        }

        #region 使用Query查询

        /// <summary>
        /// 通过语句查找
        /// </summary>
        /// <param name="strSql"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        public IQueryable<T> FindListBySqlQuery(string strSql, T entity)
        {
            // A null entity sends the SQL with no parameters; otherwise every public property of T
            // becomes a parameter.
            if (entity == null)
            {
                // SqlQuery runs strSql as given and maps result columns to properties of T by
                // name; the rows are not tracked by the context. AsQueryable only wraps the
                // results, so further LINQ operators run in memory over them instead of being
                // added to the SQL.
                return db.Database.SqlQuery<T>(strSql, new object[0]).AsQueryable();
            }
            return db.Database.SqlQuery<T>(strSql, GetListSqlParameterByT(entity).ToArray()).AsQueryable();
        }

        /// <summary>
        /// 通过t获取数据
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public List<SqlParameter> GetListSqlParameterByT(T entity)
        {
            // GetProperties returns the public instance properties, inherited ones included. Each
            // becomes a parameter named "@" plus the property name, and a null value becomes
            // DBNull.Value so the parameter is still sent. For example, Id 5 and Name null give
            // @Id = 5 and @Name = NULL.
            PropertyInfo[] ps = typeof(T).GetProperties();
            List<SqlParameter> list = new List<SqlParameter>();
            for (int i = 0; i < ps.Length; i++)
            {
                PropertyInfo propertyInfo = ps[i];
                string name = propertyInfo.Name;
                object value = propertyInfo.GetValue(entity);
                if (value != null)
                {
                    list.Add(new SqlParameter("@" + name, value));
                }
                else
                    list.Add(new SqlParameter("@" + name, DBNull.Value));
            }

            return list;
        }

        /// <summary>
        /// 通过存储过程获取数据
        /// </summary>
        /// <param name="strSql"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public IQueryable<T> FindListBySqlQuery<S>(string strSql, S parameter)
        {
            // Same mapping as the T overload, but it reads the properties of S, so a separate
            // parameter object can carry the values. A null parameter makes GetValue throw when S
            // has properties.
            return db.Database.SqlQuery<T>(strSql, this.GetListSqlParameterByS(parameter).ToArray()).AsQueryable();
        }

        /// <summary>
        /// 通过s获取数据
        /// </summary>
        /// <typeparam name="S"></typeparam>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public List<SqlParameter> GetListSqlParameterByS<S>(S parameter)
        {
            // typeof(S) is the compile-time type, so properties declared only on a derived runtime
            // type are not included.
            PropertyInfo[] ps = typeof(S).GetProperties();
            List<SqlParameter> list = new List<SqlParameter>();
            for (int i = 0; i < ps.Length; i++)
            {
                PropertyInfo propertyInfo = ps[i];
                string name = propertyInfo.Name;
                object value = propertyInfo.GetValue(parameter);
                if (value != null)
                {
                    list.Add(new SqlParameter("@" + name, value));
                }
                else
                    list.Add(new SqlParameter("@" + name, DBNull.Value));
            }

            return list;
        }

        #endregion 使用Query查询
    }
}
