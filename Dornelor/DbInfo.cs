/*
 * Connection details for one database; for file-based types, the IP property holds the file path.
 */
namespace Dornelor
{
    /// <summary>
    /// 数据库连接信息(access与sqlite的IP为文件路径)
    /// </summary>
    public class DbInfo
    {
        public string DatabaseName { get; set; }
        public string DatabaseType { get; set; }
        public string IP { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
