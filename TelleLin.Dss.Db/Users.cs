using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TelleLin.Dss.Db
{
    /// <summary>
    /// No Table attribute, so the table name follows EF naming conventions for the class name.
    /// </summary>
    public class Users
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int UserID { get; set; }
        [System.ComponentModel.DataAnnotations.StringLength(50)]
        public string UserName { get; set; }

        public Nullable<int> DepartmentID { get; set; }
        [System.ComponentModel.DataAnnotations.StringLength(20)]
        public string FinanceCode { get; set; }
        public bool RecordIsDelete { get; set; }
        /// <summary>
        /// datetime2 columns, so default DateTime values can be saved without range errors.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column(TypeName = "datetime2")]
        public System.DateTime RecordCreateTime { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.Column(TypeName = "datetime2")]
        public System.DateTime RecordUpdateTime { get; set; }
    }
}
