/*
 * Runs two report stored procedures and one entity query, each against a fresh DssEntity context,
 * and returns fully loaded lists. Both report methods build the same time-range parameters from
 * InputParameters, sending a missing start or end as DBNull and writing a widened EndTime back
 * into the caller's object. Each result is materialized with ToList before the context is
 * disposed, because DbRawSqlQuery and LINQ queries only run when enumerated.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Linq;
using TelleLin.Dss.Db;


namespace TelleLin.Dss.Data.Business
{

    /// <summary>
    ///  业务信息量报表
    /// </summary>
    public class BusinessReportProvider
    {
        /// <summary>
        /// 业务信息量报表
        /// </summary>
        public List<BusinessInfoReport> GetData(InputParameters param)
        {
            using (DssEntity db = new DssEntity())
            {
                //SQL语句的参数

                List<System.Data.SqlClient.SqlParameter> spList = new List<System.Data.SqlClient.SqlParameter>();
                if (param.StartTime != null)
                    spList.Add(new System.Data.SqlClient.SqlParameter("@TimeBegin", param.StartTime));
                else
                    spList.Add(new System.Data.SqlClient.SqlParameter("@TimeBegin", DBNull.Value));

                //加一天
                //增加数据闭环：假如传过来的日期时间相等，则增加一天
                if (param.EndTime != null)
                {
                    // When start and end are equal the range would be empty, so EndTime is moved
                    // 24 hours later; for example, both at 00:00 of one day become that whole day.
                    // The change stays on param, so a second call with the same object no longer
                    // sees equal times.
                    if (param.EndTime == param.StartTime)
                    {
                        param.EndTime = param.EndTime.Value.AddDays(1);
                    }
                    spList.Add(new System.Data.SqlClient.SqlParameter("@TimeEnd", param.EndTime));
                }

                else
                    spList.Add(new System.Data.SqlClient.SqlParameter("@TimeEnd", DBNull.Value));

                // BusinessLevel is passed through unchanged, without the -1 to DBNull mapping that
                // GetRateData applies to InfoLevel.
                spList.Add(new System.Data.SqlClient.SqlParameter("@Level", param.BusinessLevel));
                spList.Add(new System.Data.SqlClient.SqlParameter("@SearchType", param.ROISearchType));

                // Result columns map to BusinessInfoReport properties by name, and the parameter
                // order in the EXEC text must match the procedure's parameter order.
                DbRawSqlQuery<BusinessInfoReport> query =
                    db.Database.SqlQuery<BusinessInfoReport>("EXEC [dbo].[Q_BusinessInfoReport] @TimeBegin,@TimeEnd,@Level,@SearchType",
                           spList.ToArray());

                return query.ToList();
            }
        }

        //信息订单转化率报表
        public List<ROIReport> GetRateData(InputParameters param)
        {
            using (DssEntity db = new DssEntity())
            {
                //SQL语句的参数

                List<System.Data.SqlClient.SqlParameter> spList = new List<System.Data.SqlClient.SqlParameter>();
                if (param.StartTime != null)
                    spList.Add(new System.Data.SqlClient.SqlParameter("@TimeBegin", param.StartTime));
                else
                    spList.Add(new System.Data.SqlClient.SqlParameter("@TimeBegin", DBNull.Value));

                //加一天
                //增加数据闭环：假如传过来的日期时间相等，则增加一天
                if (param.EndTime != null)
                {
                    // This is the same equal-times widening as in GetData, and it also persists on
                    // param.
                    if (param.EndTime == param.StartTime)
                    {
                        param.EndTime = param.EndTime.Value.AddDays(1);
                    }
                    spList.Add(new System.Data.SqlClient.SqlParameter("@TimeEnd", param.EndTime));
                }

                else
                    spList.Add(new System.Data.SqlClient.SqlParameter("@TimeEnd", DBNull.Value));
                //原来的InfoLevel是来源渠道类型，但是现在其实走的下单和信息级别，所以这个变量其实是Level，跟上面的方法保持一致
                if (param.InfoLevel != -1)
                    spList.Add(new System.Data.SqlClient.SqlParameter("@Level", param.InfoLevel));
                else
                    spList.Add(new System.Data.SqlClient.SqlParameter("@Level", DBNull.Value));

                spList.Add(new System.Data.SqlClient.SqlParameter("@SearchType", param.ROISearchType));

                // Here InfoLevel, not BusinessLevel, fills @Level, and -1 is sent as DBNull to
                // mean no level filter. The columns map to ROIReport properties by name.
                DbRawSqlQuery<ROIReport> query =
                    db.Database.SqlQuery<ROIReport>("EXEC [dbo].[Q_InfoOrderRateReport] @TimeBegin,@TimeEnd,@Level,@SearchType",
                           spList.ToArray());

                return query.ToList();
            }
        }

        /// <summary>
        /// Lists top-level business types (ParentID 0) that are not soft-deleted as ID/text pairs,
        /// with BTID turned into a string.
        /// </summary>
        public List<SelectModel> GetBTIDData(InputParameters param)
        {
            using (DssEntity entity = new DssEntity())
            {
                var businessTypes = entity.MarketingBusinessType.Where(t => t.ParentID == 0 && t.RecordIsDelete == false).
                    Select(item => new SelectModel() { ID = item.BTID.ToString(), Text = item.BusinessName });
                return businessTypes.ToList();
            }
        }
    }
}
