using System;
using Dornelor;

namespace Model
{
    /// <summary>
    /// 计划(PLAN)
    /// </summary>
    public class Plan
    {
        /// <summary>
        /// 计划状态(PLANSTATUS的取值)
        /// </summary>
        public enum Status
        {
            NotStart = 1,
            Doing = 2,
            Over = 3
        }

        /// <summary>
        /// ID
        /// </summary>
        [DbKey]
        public Int64 ID { set; get; }

        /// <summary>
        /// 计划GUID
        /// </summary>
        public string PLANGUID { set; get; }

        /// <summary>
        /// 父计划GUID
        /// </summary>
        public string PPLANGUID { set; get; }

        /// <summary>
        /// 顺序ID
        /// </summary>
        public int? PID { set; get; }

        /// <summary>
        /// 名称
        /// </summary>
        public string PLANNAME { set; get; }

        /// <summary>
        /// 内容
        /// </summary>
        public string CONTENT { set; get; }

        /// <summary>
        /// 扩展内容
        /// </summary>
        public string CONTENT2 { set; get; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime? STARTTIME { set; get; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? ENDTIME { set; get; }

        /// <summary>
        /// 实际开始时间
        /// </summary>
        public DateTime? REALSTARTTIME { set; get; }

        /// <summary>
        /// 实际结束时间
        /// </summary>
        public DateTime? REALENDTIME { set; get; }

        /// <summary>
        /// 优先级序号 1-5
        /// </summary>
        public int? PRIORIRY_CODE { set; get; }

        /// <summary>
        /// 标记 0:否 1:是
        /// </summary>
        public int? ISLABEL { set; get; }

        /// <summary>
        /// 计划类型
        /// </summary>
        public string PLANTYPE { set; get; }

        /// <summary>
        /// 状态 1:未开始 2:进行中 3:已完成(见Status)
        /// </summary>
        public int? PLANSTATUS { set; get; }

        /// <summary>
        /// 分钟
        /// </summary>
        public int? WORKTIME { set; get; }

        /// <summary>
        /// 附件路径
        /// </summary>
        public string AFFIXGUID { set; get; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public int? USERID { set; get; }

        /// <summary>
        /// 同步标志 0:未上传 1:已上传
        /// </summary>
        public int? SYNC_FLAG { set; get; }

        /// <summary>
        /// 删除标志 0:未删除 1:已删除
        /// </summary>
        public int? DELETE_FLAG { set; get; }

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
