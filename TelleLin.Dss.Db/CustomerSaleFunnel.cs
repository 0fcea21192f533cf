/*
 * EF entity mapped to the CustomerSaleFunnel table, holding stage counts and rates. Every column
 * except the key is nullable, so readers must handle null for each of them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TelleLin.Dss.Db
{
    [Table("CustomerSaleFunnel")]
    public class CustomerSaleFunnel
    {
        /// <summary>
        /// [Key] is required because CSFID doesn't match EF's key naming convention.
        /// </summary>
        [Key]
        public int CSFID { get; set; }
        public DateTime? ReportTime { get; set; }
        public int? ReportLevel { get; set; }
        public int? CommonID { get; set; }
        public int? SSTID { get; set; }
        public string SaleStageName { get; set; }
        public int? StageCustomerNum { get; set; }
        public int? SaleFunnelNum { get; set; }
        public decimal? StageChangeRate { get; set; }
        public decimal? TradesucceedRate { get; set; }
        public bool? RecordIsDelete { get; set; }
        public DateTime? RecordCreateTime { get; set; }
        public DateTime? RecordUpdateTime { get; set; }
    }
}
