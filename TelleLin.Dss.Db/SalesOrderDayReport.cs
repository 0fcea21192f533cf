/*
 * EF entity mapped to the SalesOrderDayReport table. The JsonIgnore attributes keep the key, the
 * level and the record bookkeeping columns out of JSON. DssEntity sets the decimal precision of
 * its amounts and rates.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;


namespace TelleLin.Dss.Db
{
    /// <summary>
    /// 销售订单天报表
    /// </summary>
    [Table("SalesOrderDayReport")]
    public class SalesOrderDayReport
    {
        /// <summary>
        /// There is no [Key] here: EF's naming convention makes the property named ID the key.
        /// </summary>
        [JsonIgnore]
        public int ID { get; set; }

        public DateTime? ReportTime { get; set; }
        [JsonIgnore]
        public int? ReportLevel { get; set; }

        public int? CommonID { get; set; }
        public int OrderTotal { get; set; }
        public decimal PayAmount { get; set; }
        public decimal OrderAmount { get; set; }
        public int? IncomeUserTotal { get; set; }
        public int RefundOrderTotal { get; set; }
        public decimal RefundPayAmount { get; set; }
        public decimal RefundOrderAmount { get; set; }
        public int? Workers { get; set; }
        public decimal? KpiValue { get; set; }
        public decimal? KpiEfficiency { get; set; }
        public decimal? KpiRate { get; set; }
        public decimal? SalesEfficiency { get; set; }
        public decimal? SalesCalculateCost { get; set; }
        public decimal? SalesProfits { get; set; }
        public decimal? IncomeUserRate { get; set; }
        [JsonIgnore]
        public bool RecordIsDelete { get; set; }
        /// <summary>
        /// datetime2 lets an unset DateTime, its minimum value, be stored.
        /// </summary>
        [JsonIgnore]
        [Column(TypeName = "datetime2")]
        public DateTime RecordCreateTime { get; set; }
        [JsonIgnore]
        [Column(TypeName = "datetime2")]
        public DateTime RecordUpdateTime { get; set; }
    }
}
