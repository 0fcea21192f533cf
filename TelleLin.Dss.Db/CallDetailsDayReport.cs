/*
 * EF entity mapped to the CallDetailsDayReport table. Its call and second totals are non-nullable
 * ints, while the average, rate and call type may be null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TelleLin.Dss.Db
{
    [Table("CallDetailsDayReport")]
    public class CallDetailsDayReport
    {
        /// <summary>
        /// [Key] is needed because TCRID doesn't match EF's Id or ClassNameId key convention.
        /// </summary>
        [Key]
        public int TCRID { get; set; }
        public DateTime? ReportTime { get; set; }
        public int ReportLevel { get; set; }
        public int? CommonID { get; set; }
        public string TelExtend { get; set; }
        public int CellTotal { get; set; }
        public int ConnectTotal { get; set; }
        public int SecondTotal { get; set; }
        public int? AvgConnectSecond { get; set; }
        public decimal? ConnectRate { get; set; }
        public int? CallType { get; set; }
        public bool RecordIsDelete { get; set; }
        public DateTime RecordCreateTime { get; set; }
        public DateTime RecordUpdateTime { get; set; }
    }
}
