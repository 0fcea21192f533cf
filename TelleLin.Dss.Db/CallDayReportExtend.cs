using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace TelleLin.Dss.Db
{
    /// <summary>
    /// 呼叫统计天报表扩展
    /// </summary>
    [Serializable]
    [NotMapped]
    public class CallDayReportExtend : CallDetailsDayReport
    {
        /// <summary>
        /// 所属名称
        /// </summary>
        public string CommonName { get; set; }

        /// <summary>
        /// 总通话时长字符串
        /// </summary>
        public string SecondTotalStr { get; set; }

        /// <summary>
        /// 平均通话字符串
        /// </summary>
        public string AvgConnectSecondstr { get; set; }

        /// <summary>
        /// 呼叫类型字符串
        /// </summary>
        public string CallTypestr { get; set; }
    }
}
