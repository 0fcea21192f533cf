/*
 * String-only node model with an ID and a ParentID. It is filled either property by property or
 * through the five-argument constructor.
 */
namespace TelleLin.Dss.Db
{
    public class SelectModel
    {
        public SelectModel()
        { }
        /// <summary>
        /// Arguments go in the order id, parentid, value, text, level, which differs from the
        /// property order below; level fills ReportLevel.
        /// </summary>
        public SelectModel(string id, string parentid, string value, string text, string level)
        {
            ID = id;
            ParentID = parentid;
            Value = value;
            Text = text;
            ReportLevel = level;
        }
        /// <summary>
        /// 当前节点的数据
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// 当前节点的text
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// 当前节点的id
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 父Id
        /// </summary>
        public string ParentID { get; set; }
        public string ReportLevel { get; set; }
    }
}
