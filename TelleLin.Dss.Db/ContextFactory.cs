/*
 * Hands out one DssEntity per logical call context. The first read creates one and stores it under
 * "DbContext", and later reads in that same context return it.
 */
using System.Data.Entity;
using System.Runtime.Remoting.Messaging;

namespace TelleLin.Dss.Db
{
    public class ContextFactory
    {
        public static DbContext GetCurrentContext
        {
            get
            {
                DbContext context = CallContext.GetData("DbContext") as DbContext;
                if (context == null)
                {
                    context = new DssEntity();
                    CallContext.SetData("DbContext", context);
                }
                return context;
            }
        }
    }
}
