/*
 * EF entity mapped to the CustomerSource table. No navigation properties are declared, so ParentID
 * is a stored number only.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TelleLin.Dss.Db
{
    [Table("CustomerSource")]
    public class CustomerSource
    {
        /// <summary>
        /// [Key] is needed because SourceID doesn't match EF's key convention for this class.
        /// </summary>
        [Key]
        public int SourceID { get; set; }
        public string SourceName { get; set; }
        public int ParentID { get; set; }
        public string SourceCode { get; set; }
        public Nullable<int> DisplayOrder { get; set; }
        public bool RecordIsDelete { get; set; }
        public DateTime RecordCreateTime { get; set; }
        public DateTime RecordUpdateTime { get; set; }
    }
}
