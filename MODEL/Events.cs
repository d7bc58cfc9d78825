using System;
using Dornelor;

namespace Model
{
    /// <summary>
    /// 事件(EVENTS)
    /// </summary>
    public class Events
    {
        /// <summary>
        /// ID
        /// </summary>
        [DbKey]
        public Int64 ID { set; get; }

        /// <summary>
        /// 事件GUID
        /// </summary>
        public string EVEGUID { set; get; }

        /// <summary>
        /// 大类型 1:日常 2:经历 3:计划 4:会议 5:访客
        /// </summary>
        public int? BIGTYPE { set; get; }

        /// <summary>
        /// 小类型
        /// </summary>
        public int? SMALLTYPE { set; get; }

        /// <summary>
        /// 时间
        /// </summary>
        public DateTime? WHENTIME { set; get; }

        /// <summary>
        /// 内容
        /// </summary>
        public string CONTENT { set; get; }

        /// <summary>
        /// 保留内容
        /// </summary>
        public string CONTENT2 { set; get; }

        /// <summary>
        /// 0:不提醒 1:提醒
        /// </summary>
        public int? ISTX { set; get; }

        /// <summary>
        /// 提醒类型 1自动提醒
        /// </summary>
        public int? TXTYPE { set; get; }

        /// <summary>
        /// 休提醒间隔
        /// </summary>
        public string TXREP { set; get; }

        /// <summary>
        /// 提醒时间
        /// </summary>
        public DateTime? TXTIME { set; get; }

        /// <summary>
        /// 提醒结束时间
        /// </summary>
        public DateTime? TXENDTIME { set; get; }

        /// <summary>
        /// 125人员ID组
        /// </summary>
        public string PERSONIDS { set; get; }

        /// <summary>
        /// 所属计划
        /// </summary>
        public int? PLANID { set; get; }

        /// <summary>
        /// 星级 0-5
        /// </summary>
        public int? STAR { set; get; }

        /// <summary>
        /// 附件路径
        /// </summary>
        public string AFFIXGUID { set; get; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public int? USERID { set; get; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime? ADDTIME { set; get; }

        /// <summary>
        /// 编辑时间
        /// </summary>
        public DateTime? EDITTIME { set; get; }


    }
}
