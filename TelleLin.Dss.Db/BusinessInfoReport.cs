/*
 * Holds one business-info row for reporting, with its ID left out of JSON.
 */
using System;
using Newtonsoft.Json;

namespace TelleLin.Dss.Db
{
    public class BusinessInfoReport
    {
        /// <summary>
        /// Json.NET skips ID when it serializes or deserializes.
        /// </summary>
        [JsonIgnore]
        public int ID { get; set; }

        public DateTime? ReportTime { get; set; }

        public string InfoCode { get; set; }

        public int? Level1 { get; set; }

        public string Level1Name { get; set; }

        public int? Level2 { get; set; }

        public string Level2Name { get; set; }

        /// <summary>
        /// These times are kept as strings, so whatever format the source supplies passes through
        /// unparsed.
        /// </summary>
        public string InfoCreateTime { get; set; }

        public string AssignTime { get; set; }

        public string ReceiveTime { get; set; }

        public string VisitTime { get; set; }

        public int? InfoLevel { get; set; }

        public string SourceUrl { get; set; }

        public string SourceName { get; set; }

        public string AssignDepartment { get; set; }

        public string AssignUser { get; set; }

        public string CustomerCode { get; set; }

        /// <summary>
        /// Unlike the nullable level, amount and time fields, the history counters are non-nullable
        /// and read 0 when never set.
        /// </summary>
        public int HistoryVisitTimes { get; set; }

        public string SignerNameCode { get; set; }

        public string SignerName { get; set; }

        public string SignerAddress { get; set; }

        public string SignerType { get; set; }

        public string ContractNumber { get; set; }

        public decimal? OrderAmount { get; set; }

        public string OrderPayStatus { get; set; }

        public string OrderCreateTime { get; set; }

        public string ExamineTime { get; set; }

        public string PayFiirstTime { get; set; }

        public decimal? PayAmount { get; set; }

        public string OrderType { get; set; }

        public int HistoryNum { get; set; }

        public decimal HistoryAmount { get; set; }

        public int HistoryTradesNum { get; set; }
    }
}
