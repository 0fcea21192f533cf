/*
 * EF entity mapped to the DataDictionary table. Its flag and timestamp getters substitute defaults
 * when the backing field is unset.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TelleLin.Dss.Db
{
    [Table("DataDictionary")]
    public class DataDictionary
    {

        [Key]
        public int Id { get; set; }
        public string DDType { get; set; }
        public string DDName { get; set; }
        public string DDCode { get; set; }
        public int? DisplayOrder { get; set; }
        private bool? recordIsDelete;
        public bool? RecordIsDelete
        {
            // An unset flag reads as false rather than null.
            get
            { return recordIsDelete == null ? false : recordIsDelete; }
            set { recordIsDelete = value; }
        }

        private DateTime? recordCreateTime;

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? RecordCreateTime
        {
            get
            {
                // An unset time reads as DateTime.Now at the moment of each read, so two reads can
                // differ. The value EF reads when saving is the one that gets written.
                return recordCreateTime == null ? DateTime.Now : recordCreateTime;
            }
            set
            {
                recordCreateTime = value;
            }
        }


        private DateTime? recordUpdateTime;

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? RecordUpdateTime
        {
            // Same substitution as RecordCreateTime: unset reads as the current time.
            get
            { return recordUpdateTime == null ? DateTime.Now : recordUpdateTime; }
            set { recordUpdateTime = value; }
        }
    }
}
