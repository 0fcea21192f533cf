/*
 * EF entity mapped to the DepartmentInfo table. It carries required and length limits that EF
 * checks on save, and datetime2 timestamp columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TelleLin.Dss.Db
{
    [Table("DepartmentInfo")]
    public class DepartmentInfo
    {
        /// <summary>
        /// [Key] is needed because DepartmentID doesn't match the DepartmentInfoId convention.
        /// </summary>
        [Key]
        public int DepartmentID { get; set; }
        /// <summary>
        /// EF validates these attributes in SaveChanges and throws when DepartmentName is null or
        /// longer than 50 characters.
        /// </summary>
        [Required]
        [StringLength(50)]
        public string DepartmentName { get; set; }
        public int ParentID { get; set; }
        [StringLength(50)]
        public string DepartmentCode { get; set; }
        public Nullable<int> OAID { get; set; }
        public Nullable<int> ReportLevel { get; set; }
        public bool RecordIsDelete { get; set; }
        /// <summary>
        /// datetime2 can hold DateTime.MinValue, so an unset non-nullable time can still be saved,
        /// which a datetime column would reject.
        /// </summary>
        [Column(TypeName = "datetime2")]
        public DateTime RecordCreateTime { get; set; }
        [Column(TypeName = "datetime2")]
        public DateTime RecordUpdateTime { get; set; }
        [StringLength(10)]
        public string ContractCode { get; set; }
        public Nullable<bool> IsDisplay { get; set; }
        public Nullable<int> OLID { get; set; }
        public bool IsReceiveBusiness { get; set; }
        [StringLength(500)]
        public string Remark { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public int CreatedUser { get; set; }
    }
}
