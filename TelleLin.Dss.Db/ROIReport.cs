namespace TelleLin.Dss.Db
{
    /// <summary>
    /// Not mapped to a table; it holds computed results and is never loaded through DssEntity sets.
    /// </summary>
    public class ROIReport
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string BusinessName { get; set; }

        /// <summary>
        /// 客户数
        /// </summary>
        public int Num { get; set; }

        /// <summary>
        /// 下单数
        /// </summary>
        public int OrderNum { get; set; }

        /// <summary>
        /// 转化率
        /// </summary>
        public decimal Rate { get; set; }

        /// <summary>
        /// 主打客户数
        /// </summary>
        public int MainNum { get; set; }

        /// <summary>
        /// 主打客户下单数
        /// </summary>
        public int MainOrderNum { get; set; }

    }
}
