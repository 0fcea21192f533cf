/*
 * Returns the Users rows matching a caller-supplied predicate, loaded into a list before the
 * per-call context is disposed.
 */
using TelleLin.Dss.Db;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace TelleLin.Dss.Data.test
{
    public class TestData
    {
        public List<Users> GetUsersList(Expression<Func<Users ,bool>> whereLambda)
        {
            using(DssEntity ctx=new DssEntity())
            {
                return ctx.Users.Where(whereLambda).ToList();
            }
        }
    }
}
