/*
 * Describes one table column: the table's names and type, the column's name, type name, type code
 * and length, whether it is nullable, and whether it is a primary key.
 */
namespace Dornelor
{
    /// <summary>
    /// 数据表字段
    /// </summary>
    public class FieldClass
    {
        public string TableName { get; set; }
        public string TableCNName { get; set; }
        public string TableType { get; set; }
        public string FieldName { get; set; }
        public string FieldCNName { get; set; }
        public string FieldTypeName { get; set; }
        public int FieldType { get; set; }
        public int FieldLength { get; set; }
        public bool Nullable { get; set; }
        public bool IsPrimaryKey { get; set; }
    }
}
