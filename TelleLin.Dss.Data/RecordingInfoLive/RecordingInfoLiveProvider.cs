/*
 * Lists customer sources whose ParentID is 4, and runs a report stored procedure filtered by
 * InputParameters after sentinel values are turned into null.
 */
namespace TelleLin.Dss.Data.RecordingInfoLive
{
    using System.Linq;
    using Db;
    public class RecordingInfoLiveProvider
    {
        /// <summary>
        /// 获取信息来源列表
        /// </summary>
        /// <returns></returns>
        public IQueryable<CustomerSource> GetCustomerSource()
        {
            var rep = new BaseRepository<CustomerSource>();
            return rep.FindList(100, w => w.ParentID == 4, a => a.SourceID, true);
        }

        public IQueryable<RecordingInfoLiveReportExtend> GetRecordingInfoLiveReport(InputParameters param)
        {
            // InfoLevel -1 and any SourceId below 1 become null, meaning no filter; the caller's
            // param object is changed.
            param.InfoLevel = param.InfoLevel == -1 ? null : param.InfoLevel;

            //这个1并不是默认值为1，而是筛选信息来源等于直播渠道的条件是SourceID = 1
            param.SourceId = param.SourceId < 1 ? null : param.SourceId;
            var rep = new BaseRepository<RecordingInfoLiveReportExtend>();
            return rep.FindListBySqlQuery<InputParameters>(
                "EXEC[dbo].[PR_GetInfoLiveReport] @StartTime, @EndTime, @InfoLevel, @SourceId", param);
        }
    }
}
