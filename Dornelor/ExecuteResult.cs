using System.Data.Common;

namespace Dornelor
{
    /// <summary>
    /// 数据库写操作的执行结果
    /// </summary>
    public class ExecuteResult
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 结果描述或错误信息
        /// </summary>
        public string ResultString { get; set; }

        /// <summary>
        /// 执行的SQL
        /// </summary>
        public string Sql { get; set; }

        /// <summary>
        /// 新增记录的ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 是否为新增
        /// </summary>
        public bool IsAdd { get; set; }

        /// <summary>
        /// 事务
        /// </summary>
        public DbTransaction DbTransaction { get; set; }

        /// <summary>
        /// 连接
        /// </summary>
        public DbConnection DbConnection { get; set; }
    }
}
