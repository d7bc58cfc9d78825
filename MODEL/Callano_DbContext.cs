/*
 * Groups the Events, Plan and User data sets under one context. The string constructor points the
 * context and each set at one SQLite database, while the parameterless constructor sets none of
 * these values.
 */
using System;

using Galritix;
using Dornelor;

namespace Model
{
    /// <summary>
    /// Callano_DbContext 上下文
    /// </summary>
    public class Callano_DbContext : BaseDbContext
    {

        /// <summary>
        /// 事件(EVENTS)
        /// </summary>
        public readonly Logic<Events> Events = new Logic<Events>();
        /// <summary>
        /// 计划(PLAN)
        /// </summary>
        public readonly Logic<Plan> Plan = new Logic<Plan>();
        /// <summary>
        /// 用户(USER)
        /// </summary>
        public readonly Logic<User> User = new Logic<User>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public Callano_DbContext()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connectionString">要使用的数据库连接字符串</param>
        public Callano_DbContext(String connectionString)
        {
            this.ConnectionString = connectionString;
            this.DatabaseType = DatabaseType.SQLite;

            // Each Logic set carries its own connection string and database type, so a set added
            // above needs matching lines here or it will not share the context's database.
            this.Events.ConnectionString=connectionString;
            this.Events.DatabaseType = DatabaseType.SQLite;
            this.Plan.ConnectionString=connectionString;
            this.Plan.DatabaseType = DatabaseType.SQLite;
            this.User.ConnectionString=connectionString;
            this.User.DatabaseType = DatabaseType.SQLite;
        }
    }
}
