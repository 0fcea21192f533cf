/*
 * Runs two sale funnel day reports the same way: non-positive department and user ids on the
 * caller's InputParameters are set to null, then that object feeds a BaseRepository stored
 * procedure query. The two differ only in the procedure and whether @FunnelRow is sent.
 */
using TelleLin.Dss.Db;
using System.Linq;
using System.Linq.Expressions;


namespace TelleLin.Dss.Data.SaleFunnel
{
    public partial class DayReportProvider
    {
        public IQueryable<CustomerSaleFunnelExtend> GetDataFunnel(InputParameters param)
        {
            // This overwrites the caller's param: zero or negative ids become null, meaning no
            // department or user filter.
            param.DepartmentID = param.DepartmentID <= 0 ? null : param.DepartmentID;
            param.UserID = param.UserID <= 0 ? null : param.UserID;
            // Unlike GetData, this procedure also takes @FunnelRow.
            return new BaseRepository<CustomerSaleFunnelExtend>().FindListBySqlQuery<InputParameters>("EXEC[dbo].[PR_Q_CustomerSaleFunnelDayReport] @StartTime, @EndTime, @ReportLevel, @DepartmentID, @UserID,@FunnelRow", param);
        }
        /// <summary>
        /// Makes the same in-place id changes as GetDataFunnel; CallType and FunnelRow on param are
        /// not named in this EXEC text.
        /// </summary>
        public IQueryable<CustomerSaleFunnelExtend> GetData(InputParameters param)
        {
            param.DepartmentID = param.DepartmentID <= 0 ? null : param.DepartmentID;
            param.UserID = param.UserID <= 0 ? null : param.UserID;            
            return new BaseRepository<CustomerSaleFunnelExtend>().FindListBySqlQuery<InputParameters>("EXEC[dbo].[PR_Q_CustomerSaleDayReport] @StartTime, @EndTime, @ReportLevel, @DepartmentID, @UserID", param);
        }
    }
}
