/*
 * Settings for one paged query: table name and id column, page number counted from 1, page size
 * and record count, sort and where clauses with parameters, and a second where clause with its own
 * parameter table.
 */
namespace Dornelor
{
    /// <summary>
    /// 分页查询参数
    /// </summary>
    public class PagedQuery
    {
        public string TableName { get; set; }
        public string IdField { get; set; }

        /// <summary>
        /// 页码,从1开始
        /// </summary>
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public int PageRecordCount { get; set; }
        public string SortClause { get; set; }
        public string WhereClause { get; set; }
        public string TMPWhereClause { get; set; }
        public NHashtable ParamList { get; set; }
        /// <summary>
        /// TMPParamList starts empty, while ParamList starts null.
        /// </summary>
        public NHashtable TMPParamList { get; set; } = new NHashtable();
    }
}
