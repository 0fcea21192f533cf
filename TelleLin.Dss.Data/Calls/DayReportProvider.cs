/*
 * Runs the call detail day report: GetData adjusts the caller's InputParameters in place and
 * passes that object as the parameter source of a stored procedure query.
 */
using TelleLin.Dss.Db;
using System.Linq;
using System.Linq.Expressions;

namespace TelleLin.Dss.Data.Calls
{
    public class DayReportProvider
    {
        public IQueryable<CallDayReportExtend> GetData(InputParameters param)
        {
            // This always overwrites the caller's CallType with -1 and nulls non-positive ids on
            // the same object.
            param.CallType = -1;
            // A null id compares false here and stays null; 0 or -3 becomes null, 5 stays.
            param.DepartmentID = param.DepartmentID <= 0 ? null : param.DepartmentID;
            param.UserID = param.UserID <= 0 ? null : param.UserID;
          
            var repository = new BaseRepository<CallDayReportExtend>();
            return repository.FindListBySqlQuery<InputParameters>("EXEC[dbo].[PR_Q_CallsDetailsDayReport] @StartTime, @EndTime, @ReportLevel, @DepartmentID, @UserID,@CallType", param);
        }
    }
}
