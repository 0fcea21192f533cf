using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace TelleLin.Dss.Db
{
    /// <summary>
    /// 销售业绩详情扩展表
    /// </summary>
    [Serializable]
    [NotMapped]
    public class SalesReportInfoExtend : SalesOrderDayReport
    {
        /// <summary>
        /// 所属名称
        /// </summary>
        public string CommonName { get; set; }
    }
}
