/*
 * Keeps one Logic<object>, Object, as the holder of the connection string and database type; both
 * properties read and write straight through to it. FetchDbLogic hands out a Logic<T> for any
 * entity type and copies those two settings when it is called, so they should be set before
 * fetching.
 */
using System;

namespace Galritix
{
    /// <summary>
    /// 系统基础数据库上下文
    /// </summary>
    public class BaseDbContext
    {
        /// <summary>
        /// 用于创建表,删除表,修改表的逻辑对象
        /// </summary>
        public readonly Logic<object> Object = new Logic<object>();

        /// <summary>
        /// 数据库连接字符串(即Object的连接字符串)
        /// </summary>
        public string ConnectionString
        {
            get { return this.Object.ConnectionString; }
            set { this.Object.ConnectionString = value; }
        }

        /// <summary>
        /// 数据库类型(即Object的数据库类型)
        /// </summary>
        public DatabaseType DatabaseType
        {
            get { return this.Object.DatabaseType; }
            set { this.Object.DatabaseType = value; }
        }

        /// <summary>
        /// 默认构造方法
        /// </summary>
        public BaseDbContext()
        { }

        /// <summary>
        /// 全局数据库上下文构造方法
        /// </summary>
        /// <param name="connectionString">数据库连接字符串</param>
        public BaseDbContext(string connectionString)
        {
            // Only the connection string is set; DatabaseType stays as Object has it until it is
            // assigned.
            this.Object.ConnectionString = connectionString;
        }

        /// <summary>
        /// 获取基础逻辑对象
        /// </summary>
        /// <returns></returns>
        public Logic<object> FetchBaseDbLogic()
        {
            return this.Object;
        }

        public Logic<T> FetchDbLogic<T>()
        {
            // Every call builds a separate instance; nothing is cached.
            Logic<T> dbLogic = new Logic<T>();
            dbLogic.ConnectionString = this.Object.ConnectionString;
            dbLogic.DatabaseType = this.Object.DatabaseType;
            return dbLogic;
        }
    }
}
