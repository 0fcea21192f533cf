using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace TelleLin.Dss.Db
{
    /// <summary>
    /// 录入及时性扩展表
    /// </summary>
    [Serializable]
    [NotMapped]
    public class RecordingInfoLiveReportExtend : RecordingInfoLiveReport
    {
        /// <summary>
        /// 总分配数
        /// </summary>
        public int AssignNum { get; set; }

        /// <summary>
        /// 总及时率
        /// </summary>
        public decimal InfoLiveRate { get; set; }
    }
}
