/*
 * Builds SQL Server catalog queries as plain strings: two list one row per user table with its
 * description, and two list one row per column with type, nullability, default, key and
 * description details. Each pair has a variant for the older system tables (syscolumns,
 * sysobjects, sysproperties) and one for the sys.* catalog views with sys.extended_properties. The
 * methods only assemble text; nothing is executed or cached here, and each call rebuilds the
 * string from scratch.
 */
using System;

namespace Galritix
{
    public class SqlServerUtil
    {
        /// <summary>
        /// 获取数据库的所有表（注意：需要用Connection来执行，而不能用Command来执行）
        /// </summary>
        /// <returns></returns>
        public static string getDatabaseSQL_2000()
        {
            // Every appended fragment starts with whitespace, which keeps keywords apart after
            // concatenation, e.g. "THEN d.name" followed by "             ELSE ''"; dropping a
            // leading space would fuse such tokens.
            string sql = string.Empty;
            sql += "SELECT";
            // a.colorder = 1 picks each table's first column, so the CASE gives the table name on
            // that row and an empty string on the others; the WHERE below then drops the empty
            // rows, leaving one row per table. Example: a table with 5 columns contributes 5
            // joined rows and keeps 1.
            sql += "   表名 = CASE WHEN a.colorder = 1 THEN d.name";
            sql += "             ELSE ''";
            sql += "        END ,";
            sql += "   表说明 = CASE WHEN a.colorder = 1 THEN ISNULL(f.value, '')";
            sql += "              ELSE ''";
            sql += "         END ";
            sql += " FROM";
            sql += "   syscolumns a";
            sql += "   INNER JOIN sysobjects d ON a.id = d.id";
            sql += "                              AND d.xtype = 'U'";
            sql += "                              AND d.name <> 'sys.extended_properties'";
            sql += "                              AND d.name <> 'dtproperties'";
            // LEFT JOIN keeps tables without a description; smallid = 0 selects the table-level
            // property rather than a column one, and ISNULL turns a missing value into an empty
            // string.
            sql += "   LEFT JOIN sysproperties f ON a.id = f.id";
            sql += "                                AND f.smallid = 0";
            sql += " WHERE";
            sql += "   ( CASE WHEN a.colorder = 1 THEN d.name";
            sql += "          ELSE ''";
            sql += "     END ) <> ''";
            sql += " ORDER BY";
            sql += "   表名";

            return sql;
        }

        /// <summary>
        /// 获取数据库的所有表（注意：需要用Connection来执行，而不能用Command来执行）
        /// </summary>
        /// <returns></returns>
        public static string getDatabaseSQL_2005()
        {
            string sql = string.Empty;
            sql += "SELECT \r\n";
            sql += "   表名 = CASE WHEN a.colorder = 1 THEN d.name \r\n";
            sql += "             ELSE '' \r\n";
            sql += "        END , \r\n";
            sql += "   表说明 = CASE WHEN a.colorder = 1 THEN ISNULL(f.value, '') \r\n";
            sql += "              ELSE '' \r\n";
            sql += "         END \r\n";
            sql += "FROM \r\n";
            sql += "   syscolumns a \r\n";
            sql += "   INNER JOIN sysobjects d ON a.id = d.id \r\n";
            // category = 0 is a filter on sysobjects that getDatabaseSQL_2000 does not apply, so
            // the two variants can return different table sets on the same database.
            sql += "                              AND d.xtype = 'U' AND d.category=0 \r\n";
            sql += "                              AND d.name <> 'sys.extended_properties' \r\n";
            sql += "                              AND d.name <> 'dtproperties' \r\n";
            sql += "   LEFT JOIN sys.extended_properties f ON a.id = f.major_id \r\n";
            sql += "                                          AND f.minor_id = 0 \r\n";
            sql += "WHERE \r\n";
            sql += "   ( CASE WHEN a.colorder = 1 THEN d.name \r\n";
            sql += "          ELSE '' \r\n";
            sql += "     END ) <> '' \r\n";
            sql += "ORDER BY \r\n";
            sql += "   表名\r\n";

            return sql;
        }
        public static string getTableSQL_2000()
        {
            string sql = string.Empty;
            // Produces one row per column of every user table, ordered by table id then column
            // position, with the check-mark text '√' for set flags and '' otherwise.
            sql += "SELECT 表名=d.name, ";
            sql += "表说明=isnull(f.value,''), ";
            sql += "字段序号=a.colorder, ";
            sql += "字段名=a.name, ";
            // In this query the 标识 column marks identity columns, whereas in getTableSQL_2005 the
            // same alias carries the primary-key mark.
            sql += "标识=case when COLUMNPROPERTY( a.id,a.name,'IsIdentity')=1 then '√'else '' end, ";
            // A column counts as primary key when any index containing it has the same name as one
            // of the table's PK objects; the chain runs from sysindexkeys (column in index) to
            // sysindexes (index name) to sysobjects (xtype 'PK').
            sql += "主键=case when exists(SELECT 1 FROM sysobjects where xtype='PK' and parent_obj=a.id and name in ( ";
            sql += "SELECT name FROM sysindexes WHERE indid in( ";
            sql += "SELECT indid FROM sysindexkeys WHERE id = a.id AND colid=a.colid  ";
            sql += "))) then '√' else '' end, ";
            sql += "类型=b.name, ";
            sql += "占用字节数=a.length, ";
            sql += "长度=COLUMNPROPERTY(a.id,a.name,'PRECISION'), ";
            sql += "小数位数=isnull(COLUMNPROPERTY(a.id,a.name,'Scale'),0), ";
            sql += "允许空=case when a.isnullable=1 then '√'else '' end, ";
            sql += "默认值=isnull(e.text,''), ";
            sql += "字段说明=isnull(g.[value],'') ";
            sql += "FROM syscolumns a  ";
            sql += "left join systypes b on a.xusertype=b.xusertype  ";
            sql += "inner join sysobjects d on a.id=d.id  and d.xtype='U' and  d.name<>'dtproperties' ";
            sql += "left join syscomments e on a.cdefault=e.id  ";
            sql += "left join sysproperties g on a.id=g.id and a.colid=g.smallid  ";
            sql += "left join sysproperties f on d.id=f.id and f.smallid=0  ";
            sql += "order by a.id,a.colorder ";

            return sql;
        }
        public static string getTableSQL_2005()
        {
            string sql = string.Empty;
            sql += "SELECT   \t\n";
            sql += "表名=O.name,  \t\n";
            sql += "表说明=PTB.[value],  \t\n";
            sql += "Column_id=C.column_id,  \t\n";
            sql += "字段名=C.name,  \t\n";
            // Here 标识 is the primary-key mark from the index subquery, identity is a separate
            // [IDENTITY] column, and 类型值 exposes the system type id next to the type name.
            sql += "标识=ISNULL(IDX.PrimaryKey,N''),  \t\n";
            sql += "[IDENTITY]=CASE WHEN C.is_identity=1 THEN N'√'ELSE N'' END,  \t\n";
            sql += "Computed=CASE WHEN C.is_computed=1 THEN N'√'ELSE N'' END,  \t\n";
            sql += "类型=T.name,  \t\n";
            sql += "类型值=T.system_type_id,  \t\n";
            sql += "长度=C.max_length,  \t\n";
            sql += "Precision=C.precision,  \t\n";
            sql += "Scale=C.scale,  \t\n";
            sql += "允许空=CASE WHEN C.is_nullable=1 THEN N'√'ELSE N'' END,  \t\n";
            sql += "[Default]=ISNULL(D.definition,N''),  \t\n";
            sql += "字段说明=ISNULL(PFD.[value],N''),   \t\n";
            sql += "IndexName=ISNULL(IDX.IndexName,N''),  \t\n";
            sql += "IndexSort=ISNULL(IDX.Sort,N''),  \t\n";
            sql += "Create_Date=O.Create_Date,  \t\n";
            sql += "Modify_Date=O.Modify_date   \t\n";
            // Only user tables (type 'U' with is_ms_shipped = 0) are included; there is no ORDER
            // BY, so row order is left to the server.
            sql += "FROM sys.columns C  \t\n";
            sql += "INNER JOIN sys.objects O  \t\n";
            sql += "ON C.[object_id]=O.[object_id]  \t\n";
            sql += "AND O.type='U'  \t\n";
            sql += "AND O.is_ms_shipped=0  \t\n";
            sql += "INNER JOIN sys.types T  \t\n";
            sql += "ON C.user_type_id=T.user_type_id  \t\n";
            sql += "LEFT JOIN sys.default_constraints D  \t\n";
            sql += "ON C.[object_id]=D.parent_object_id  \t\n";
            sql += "AND C.column_id=D.parent_column_id  \t\n";
            sql += "AND C.default_object_id=D.[object_id]  \t\n";
            // PFD holds column descriptions (minor_id equal to the column id) and PTB the table
            // description (minor_id = 0); both are LEFT JOINs, so columns without either still
            // appear.
            sql += "LEFT JOIN sys.extended_properties PFD  \t\n";
            sql += "ON PFD.class=1   \t\n";
            sql += "AND C.[object_id]=PFD.major_id   \t\n";
            sql += "AND C.column_id=PFD.minor_id  \t\n";
            sql += "LEFT JOIN sys.extended_properties PTB  \t\n";
            sql += "ON PTB.class=1   \t\n";
            sql += "AND PTB.minor_id=0   \t\n";
            sql += "AND C.[object_id]=PTB.major_id  \t\n";
            // This line is a SQL comment and has no effect; it ends at its \t\n, which is why
            // every fragment must keep its trailing newline, since otherwise the LEFT JOIN on the
            // index subquery would be commented out.
            sql += "-- AND PFD.name='Caption'  \t\n";
            sql += "LEFT JOIN  \t\n";
            sql += "(  \t\n";
            sql += "SELECT   \t\n";
            sql += "IDXC.[object_id],  \t\n";
            sql += "IDXC.column_id,  \t\n";
            // INDEXKEY_PROPERTY with 'IsDescending' returns 1 or 0 for the key column, mapped to
            // 'DESC' or 'ASC'; any other result, such as NULL, gives ''.
            sql += "Sort=CASE INDEXKEY_PROPERTY(IDXC.[object_id],IDXC.index_id,IDXC.index_column_id,'IsDescending')  \t\n";
            sql += "WHEN 1 THEN 'DESC' WHEN 0 THEN 'ASC' ELSE '' END,  \t\n";
            sql += "PrimaryKey=CASE WHEN IDX.is_primary_key=1 THEN N'√'ELSE N'' END,  \t\n";
            sql += "IndexName=IDX.Name  \t\n";
            sql += "FROM sys.indexes IDX  \t\n";
            sql += "INNER JOIN sys.index_columns IDXC  \t\n";
            sql += "ON IDX.[object_id]=IDXC.[object_id]  \t\n";
            sql += "AND IDX.index_id=IDXC.index_id  \t\n";
            sql += "LEFT JOIN sys.key_constraints KC  \t\n";
            sql += "ON IDX.[object_id]=KC.[parent_object_id]  \t\n";
            sql += "AND IDX.index_id=KC.unique_index_id  \t\n";
            sql += "INNER JOIN  \t\n";
            sql += "(  \t\n";
            // IDXCUQ keeps, for each table column, only the index with the smallest index_id, so a
            // column that belongs to several indexes still joins one index row and appears once.
            // Example: a column in indexes 1 and 3 is reported with index 1's name, sort and
            // primary-key flag.
            sql += "SELECT [object_id], Column_id, index_id=MIN(index_id)  \t\n";
            sql += "FROM sys.index_columns  \t\n";
            sql += "GROUP BY [object_id], Column_id  \t\n";
            sql += ") IDXCUQ  \t\n";
            sql += "ON IDXC.[object_id]=IDXCUQ.[object_id]  \t\n";
            sql += "AND IDXC.Column_id=IDXCUQ.Column_id  \t\n";
            sql += "AND IDXC.index_id=IDXCUQ.index_id  \t\n";
            sql += ") IDX  \t\n";
            sql += "ON C.[object_id]=IDX.[object_id]  \t\n";
            sql += "AND C.column_id=IDX.column_id   \t\n";
            return sql;
        }
    }
}
