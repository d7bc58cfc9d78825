/*
 * Names the database kinds a handler can be created for.
 */
namespace Galritix
{
    /// <summary>
    /// 数据库类型枚举
    /// </summary>
    public enum DatabaseType
    {
        NO,
        SqlServer,
        Oracle,
        ODBC,
        OLEDB,
        SQLite,
        Mysql
    }
}
