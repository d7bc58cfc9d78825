using System;
using System.Configuration;
using System.Data.Common;

namespace Galritix
{
    /// <summary>
    /// Db助手工厂类
    /// </summary>
    public class DBHandlerFactory
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        private DBHandlerFactory()
        {
        }

        /// <summary>
        /// 获取助手实例
        /// </summary>
        /// <param name="conection"></param>
        /// <param name="databaseType"></param>
        /// <returns></returns>
        public static DBHandler<T> GetHandler<T>(string conection, DatabaseType databaseType)
        {
            String connectionString = "";

            // With NO the name is looked up in connectionStrings; otherwise an appSettings key is
            // resolved, and any other value is used as the connection string itself. A missing
            // connectionStrings name throws a NullReferenceException here.
            if (databaseType == DatabaseType.NO)
            {
                connectionString = ConfigurationManager.ConnectionStrings[conection].ConnectionString;
            }
            else
            {
                connectionString = ConfigurationManager.AppSettings[conection] ?? conection;
            }

            // NO and Oracle fall through and return null, so with NO the lookup above has no
            // effect. Callers must handle a null handler.
            switch (databaseType)
            {
                case DatabaseType.Mysql:
                    return new Galritix.Mysql.Manager<T>(connectionString, databaseType);
                case DatabaseType.SQLite: return new Galritix.Sqlite.Manager<T>(connectionString, databaseType);
                case DatabaseType.SqlServer: return new Galritix.SqlServer.Manager<T>(connectionString, databaseType);
                case DatabaseType.ODBC: return null;
                case DatabaseType.OLEDB: return new Galritix.Access.Manager<T>(connectionString, databaseType);
            }
            return null;
        }


        /// <summary>
        /// 获取助手实例
        /// </summary>
        /// <param name="databaseType"></param>
        /// <param name="connectionString"></param>
        /// <param name="dbTransaction"></param>
        /// <returns></returns>
        public static DBHandler<T> GetHandler<T>(string connectionString, DatabaseType databaseType, DbTransaction dbTransaction)
        {
            // A non-NO type uses the argument itself as the connection string.
            if (databaseType == DatabaseType.NO)
            {
                connectionString = ConfigurationManager.ConnectionStrings[connectionString].ConnectionString;
            }

            // Every backend receives the transaction and runs its statements inside it.
            switch (databaseType)
            {
                case DatabaseType.Mysql: return new Galritix.Mysql.Manager<T>(connectionString, databaseType, dbTransaction);
                case DatabaseType.SQLite: return new Galritix.Sqlite.Manager<T>(connectionString, databaseType, dbTransaction);
                case DatabaseType.SqlServer: return new Galritix.SqlServer.Manager<T>(connectionString, databaseType, dbTransaction);
                case DatabaseType.ODBC: return null;
                case DatabaseType.OLEDB: return new Galritix.Access.Manager<T>(connectionString, databaseType, dbTransaction);
            }

            return null;
        }
    }//end class
}
