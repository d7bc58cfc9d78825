/*
 * Data holder for a table: two strings, TableName and TableCNName, nothing more.
 */
namespace Dornelor
{
    /// <summary>
    /// 数据表
    /// </summary>
    public class TableClass
    {
        public string TableName { get; set; }
        public string TableCNName { get; set; }
    }
}
