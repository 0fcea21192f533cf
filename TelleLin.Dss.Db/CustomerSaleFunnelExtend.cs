using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace TelleLin.Dss.Db
{
    /// <summary>
    /// 客户销售漏斗统计天表扩展
    /// </summary>
    [Serializable]
    [NotMapped]
    public class CustomerSaleFunnelExtend : CustomerSaleFunnel
    {
        /// <summary>
        /// 所属名称
        /// </summary>
        public string CommonName { get; set; }

        /// <summary>
        /// 第一阶段客户数（下单客户总数）（订单）
        /// </summary>
        public int? FunnelNum1 { get; set; }

        /// <summary>
        /// 第二阶段客户数（审核客户总数）（后台审核）
        /// </summary>
        public int? FunnelNum2 { get; set; }

        /// <summary>
        /// 第三阶段客户数（进款客户总数）（财务）
        /// </summary>
        public int? FunnelNum3 { get; set; }

        /// <summary>
        /// 第四阶段客户数（确认客户总数）（客服）
        /// </summary>
        public int? FunnelNum4 { get; set; }

        /// <summary>
        /// 第五阶段客户数（收货客户总数）（通知发货处）
        /// </summary>
        public int? FunnelNum5 { get; set; }

        /// <summary>
        /// 部门
        /// </summary>
        public string DepartmentName { get; set; }
    }
}
