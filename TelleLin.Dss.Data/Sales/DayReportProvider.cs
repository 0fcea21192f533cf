/*
 * Reads sales-report and drop-down data through a DssEntity context that each call opens and
 * disposes before returning. GetData runs the day-report stored procedure, while GetUsersData and
 * GetDepartmentData build SelectModel lists narrowed by the department and user in
 * InputParameters. Each method loads its results with ToList inside the using block, so callers
 * get filled lists rather than queries bound to a disposed context.
 */
using TelleLin.Dss.Db;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;


namespace TelleLin.Dss.Data.Sales
{
    public class DayReportProvider
    {
        /// <summary>
        /// Runs dbo.Q_SalesOrderDayReport and maps its columns by name onto SalesReportInfoExtend.
        /// StartTime, EndTime and ReportLevel must be set, because reading Value on an empty
        /// nullable throws InvalidOperationException.
        /// </summary>
        public List<SalesReportInfoExtend> GetData(InputParameters param)
        {
            using (DssEntity ctx = new DssEntity())
            {
                List<SqlParameter> paramList = new List<SqlParameter>();

                paramList.Add(new SqlParameter("@StartTime", param.StartTime.Value));
                paramList.Add(new SqlParameter("@EndTime", param.EndTime.Value));
                paramList.Add(new SqlParameter("@ReportLevel", param.ReportLevel.Value));
                // A missing, zero or negative DepartmentID is sent as SQL NULL, and UserID below
                // is handled the same way.
                if (!param.DepartmentID.HasValue || param.DepartmentID <= 0)
                    paramList.Add(new SqlParameter("@DepartmentID", DBNull.Value));
                else
                    paramList.Add(new SqlParameter("@DepartmentID", param.DepartmentID.Value));
                if (!param.UserID.HasValue || param.UserID <= 0)
                    paramList.Add(new SqlParameter("@UserID", DBNull.Value));
                else
                    paramList.Add(new SqlParameter("@UserID", param.UserID.Value));
                var query = ctx.Database.SqlQuery<SalesReportInfoExtend>("EXEC[dbo].[Q_SalesOrderDayReport] @StartTime, @EndTime, @ReportLevel, @DepartmentID, @UserID", paramList.ToArray());

                // ToList runs the deferred query while the context is still open, which returning
                // the bare query would not.
                return query.ToList();
            }
        }

        /// <summary>
        /// 获取下拉列表的数据
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public List<SelectModel> GetUsersData(InputParameters param)
        {
            using (DssEntity ctx = new DssEntity())
            {
                string sql = String.Empty;
                List<SqlParameter> paramList = new List<SqlParameter>();
                // There are four cases. If a department is set with no positive user, the users in
                // that department's GetDeparmentChild rows are listed. If both are set, only that
                // user is returned, and only if found there. If only a user is set, that user's
                // department is returned. If neither is set, users of departments that receive
                // business are listed. A null UserID makes UserID > 0 false, so it counts as no
                // user.
                if (param.DepartmentID > 0 && !(param.UserID > 0))
                {
                    paramList.Add(new SqlParameter("@departmentID", param.DepartmentID.Value));
                    sql = @"SELECT CONVERT(VARCHAR(20),U.UserID) AS Value,'('+CHILD.DepartmentName+')'+U.UserName AS Text 
                            FROM dbo.GetDeparmentChild(@departmentID) CHILD
                            INNER JOIN dbo.Users U ON U.DepartmentID = CHILD.DepartmentID AND U.RecordIsDelete=0
                            ORDER BY CHILD.DepartmentID";
                }
                    
                else if (param.DepartmentID > 0)
                {
                    paramList.Add(new SqlParameter("@departmentID", param.DepartmentID.Value));
                    paramList.Add(new SqlParameter("@userID", param.UserID.Value));  
                    sql = @"SELECT CONVERT(VARCHAR(20),U.UserID) AS Value,'('+CHILD.DepartmentName+')'+U.UserName AS Text 
                            FROM dbo.GetDeparmentChild(@departmentID) CHILD
                            INNER JOIN dbo.Users U ON U.DepartmentID = CHILD.DepartmentID AND U.RecordIsDelete=0
                            WHERE U.UserID=@userID;";
                }
                else if (param.UserID > 0)
                {
                    paramList.Add(new SqlParameter("@UserID", param.UserID.Value));
                    // Value packs the report level and department id as "level|id", reading a null
                    // level as 0, so level 2 in department 15 gives "2|15".
                    sql = @"SELECT D.DepartmentName AS Text,CONVERT(VARCHAR(10),ISNULL(D.ReportLevel,0))+'|'+CONVERT(VARCHAR(10),D.DepartmentID) AS Value
                            FROM dbo.Users U 
	                        INNER JOIN dbo.DepartmentInfo D ON D.DepartmentID = U.DepartmentID AND U.RecordIsDelete=0 AND D.RecordIsDelete=0
	                        WHERE U.UserID=@UserID";
                }
                else 
                {
                    sql = @"SELECT CONVERT(VARCHAR(20),U.UserID) AS Value, '('+D.DepartmentName+')'+U.UserName AS Text
                            FROM dbo.Users U
                            INNER JOIN dbo.DepartmentInfo D ON D.DepartmentID = U.DepartmentID AND D.RecordIsDelete=0
                            WHERE D.IsReceiveBusiness=1 AND U.RecordIsDelete=0
                            ORDER BY D.DepartmentID";
                }
                var usersData = ctx.Database.SqlQuery<SelectModel>(sql, paramList.ToArray());
                var list = usersData.ToList();
                // The placeholder prompt is put first only when no positive UserID was given,
                // which is the department-only case and the unfiltered case.
                if (!param.UserID.HasValue || param.UserID <= 0)
                {
                    list.Insert(0, new SelectModel("-1", "-1", "-1", "请选择", "-1"));
                }
                return list;
            }
        }

        /// <summary>
        /// 获取下拉列表的数据
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public List<SelectModel> GetDepartmentData(InputParameters param)
        {
            using (DssEntity ctx = new DssEntity())
            {
                // Builds a deferred query over departments with IsReceiveBusiness set. A ParentID
                // of 0 becomes "-1", and ReportLevel uses the "level|id" form with null as 0, so
                // department 7 with no level gives "0|7".
                var list = ctx.DepartmentInfo.Where(t=>t.IsReceiveBusiness ==true).Select(item => new SelectModel
                {
                    ID = item.DepartmentID.ToString(),
                    ParentID = item.ParentID == 0 ? "-1" : item.ParentID.ToString(),
                    Text = item.DepartmentName,
                    ReportLevel = item.ReportLevel == null ? "0|" + item.DepartmentID.ToString() : item.ReportLevel.Value.ToString() + "|" + item.DepartmentID.ToString()
                });
                if (param.DepartmentID > 0)
                {
                    var paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@DepartmentID", param.DepartmentID));
                    // The descendant ids are fetched first. The receiving departments are then
                    // loaded with ToList and filtered in memory, so Convert.ToInt32 on the string
                    // ID runs in .NET and is not translated to SQL.
                    var departmentIDs = ctx.Database.SqlQuery<int>("SELECT DepartmentID FROM GetDeparmentChild(@DepartmentID)", paramList.ToArray()).ToList();
                    list = list.ToList().AsQueryable().Where(t => departmentIDs.Contains(Convert.ToInt32(t.ID)));
                }
                return list.ToList();
            }
        }
    }
}
