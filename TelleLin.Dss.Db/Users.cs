/*
 * EF entity for user rows, with length limits and datetime2 timestamp columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TelleLin.Dss.Db
{
    public class Users
    {
        /// <summary>
        /// [Key] is needed because UserID doesn't match the UsersId convention.
        /// </summary>
        [Key]
        public int UserID { get; set; }
        [StringLength(50)]
        public string UserName { get; set; }

        /// <summary>
        /// No navigation property is declared, so EF loads no related row through DepartmentID.
        /// </summary>
        public Nullable<int> DepartmentID { get; set; }
        [StringLength(20)]
        public string FinanceCode { get; set; }
        public bool RecordIsDelete { get; set; }
        [Column(TypeName = "datetime2")]
        public DateTime RecordCreateTime { get; set; }
        [Column(TypeName = "datetime2")]
        public DateTime RecordUpdateTime { get; set; }
    }
}
