/*
 * EF entity mapped to the MarketingBusinessType table, with no navigation properties, so ParentID
 * and ATID are stored numbers only.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace TelleLin.Dss.Db
{
    [Table("MarketingBusinessType")]
    public class MarketingBusinessType
    {
        /// <summary>
        /// [Key] is needed because BTID doesn't match EF's key convention.
        /// </summary>
        [Key]
        public int BTID { get; set; }
        public int ParentID { get; set; }
        public string BusinessName { get; set; }
        public string BusinessCode { get; set; }
        public bool RecordIsDelete { get; set; }
        public DateTime RecordCreateTime { get; set; }
        public DateTime RecordUpdateTime { get; set; }
        public string ContractCode { get; set; }
        public Nullable<int> OrderIndex { get; set; }
        public string FinanceCode { get; set; }
        public Nullable<int> ATID { get; set; }
        public bool IsEnableInput { get; set; }
    }
}
