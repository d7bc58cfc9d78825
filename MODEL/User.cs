using System;
using Dornelor;

namespace Model
{
    /// <summary>
    /// 用户(USER)
    /// </summary>
    public class User
    {
        /// <summary>
        /// ID
        /// </summary>
        [DbKey]
        public Int64 ID { set; get; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public int? USERID { set; get; }

        /// <summary>
        /// 姓名编码
        /// </summary>
        public string NAME { set; get; }

        /// <summary>
        /// 中文名称
        /// </summary>
        public string CNNAME { set; get; }

        /// <summary>
        /// 口令
        /// </summary>
        public string PASWD { set; get; }

        /// <summary>
        /// 计划最大同步时间
        /// </summary>
        public DateTime? PlanSyncMaxTime { set; get; }

        /// <summary>
        /// 事件最大同步时间
        /// </summary>
        public DateTime? EventSyncMaxTime { set; get; }

        /// <summary>
        /// 计划提醒
        /// </summary>
        public int? TX_PLAN { set; get; }

        /// <summary>
        /// 事件提醒
        /// </summary>
        public int? TX_EVENT { set; get; }

        /// <summary>
        /// 0:否 1:是
        /// </summary>
        public int? ISCURR { set; get; }

        /// <summary>
        /// 0:否 1:是
        /// </summary>
        public int? ISREM { set; get; }

        /// <summary>
        /// 0:否 1:是
        /// </summary>
        public int? AUTOSYNC { set; get; }

        /// <summary>
        /// 备用1
        /// </summary>
        public string BAK1 { set; get; }

        /// <summary>
        /// 备用2
        /// </summary>
        public string BAK2 { set; get; }

        /// <summary>
        /// 备用3
        /// </summary>
        public string BAK3 { set; get; }

        /// <summary>
        /// 编辑时间
        /// </summary>
        public DateTime? EDITTIME { set; get; }


    }
}
