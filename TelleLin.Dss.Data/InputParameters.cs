using System;

namespace TelleLin.Dss.Data
{
    /// <summary>
    /// The report filters a caller fills in. FindListBySqlQuery sends every property as a
    /// parameter named after it.
    /// </summary>
    public class InputParameters
    {
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public int? ReportLevel { get; set; }
        public int? DepartmentID { get; set; }
        public int? UserID { get; set; }
        public int? CallType { get; set; }
        public int? InfoLevel { get; set; }
        public int? SourceId { get; set; }
        public int BusinessLevel { get; set; }
        public int ROISearchType { get; set; }
        public int FunnelRow { get; set; }
    }
}
