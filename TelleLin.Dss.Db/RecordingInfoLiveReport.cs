/*
 * EF entity mapped to the RecordingInfoLiveReport table. Every field except the key is nullable,
 * including ReportHour.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TelleLin.Dss.Db
{
    [Table("RecordingInfoLiveReport")]
    public class RecordingInfoLiveReport
    {
        /// <summary>
        /// [Key] is needed because BLDID doesn't match EF's key convention.
        /// </summary>
        [Key]
        public int BLDID { get; set; }
        public int? InfoLevel { get; set; }
        public int? Level1 { get; set; }
        public int? Level2 { get; set; }
        public int? SourceId { get; set; }
        public DateTime? ReportTime { get; set; }
        public int? ReportHour { get; set; }
        public string TypeName { get; set; }
        public int? EnteringNum { get; set; }
    }
}
