/*
 * Implements a generic SQL Server data handler for entity type T: it builds SQL text for schema
 * queries, table and column DDL, inserts, updates, deletes, paged reads and counts, and runs that
 * text through one SqlDbHelper that holds the connection string. Most write paths end in one of
 * the ExecuteSQLWithResult overloads, which choose plain or transactional execution from the base
 * class's _DbTransaction and report any exception inside an ExecuteResult instead of throwing.
 * Read paths (GetDataObject, GetDataTable, GetDataRow) let exceptions propagate to the caller.
 * Parameter values travel as NHashtable entries, and GetDbParameterArray turns them into
 * SqlParameters named "@" plus the key, so the SQL text must use matching @key placeholders.
 * Entity overloads derive the table name, key properties and column values through reflection and
 * base members, then delegate to the table-level overloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Dornelor;
using System.Drawing;
using System.Reflection;

namespace Galritix.SqlServer
{
    /// <summary>
    /// Table name (_TableName), key property (_KeyProper), transaction (_DbTransaction) and the
    /// reflection helpers CreateContentValues, BuildWhere, BuildParams, InitPagedQuery and
    /// Fetch(DataRow) all come from DBHandler&lt;T&gt;.
    /// </summary>
    internal class Manager<T> : DBHandler<T>
    {
        /// <summary>
        /// One helper per Manager, given its connection string by the constructors; every query and
        /// command except ExecuteSQLWithConn goes through it.
        /// </summary>
        private SqlDbHelper _SqlDbHelper = new SqlDbHelper();

        public Manager(string connectionString, DatabaseType databaseType): base(databaseType)
        {
            _SqlDbHelper.ConnectionString = connectionString;
        }
        /// <summary>
        /// Hands the transaction to the base constructor; the execute methods below switch to
        /// transactional helper calls whenever the base's _DbTransaction is non-null.
        /// </summary>
        public Manager(string connectionString, DatabaseType databaseType, System.Data.Common.DbTransaction dbTransaction)
            : base(databaseType, dbTransaction)
        {
            _SqlDbHelper.ConnectionString = connectionString;
        }

        /// <summary>
        /// 根据名称创建数据库
        /// </summary>
        /// <param name="dbname"></param>
        public override ExecuteResult CreateDB(string connectionString, string dbname)
        {
            return new ExecuteResult();
        }

        #region GetOleDbSchemaTable
        /// <summary>
        /// 得到SQL Server数据库版本
        /// </summary>
        public string GetSQLVer()
        {
            // Matches substrings of the full @@VERSION text in a fixed order, so text containing
            // both "2000" and "2008" yields "2000"; when no listed number appears, the whole
            // version text is returned.
            string sqlver = GetDataObject("select @@VERSION").ToString();
            if (sqlver.IndexOf("2000") >= 0)
                return "2000";
            else if (sqlver.IndexOf("2005") >= 0)
                return "2005";
            else if (sqlver.IndexOf("2008") >= 0)
                return "2008";
            else
                return sqlver; ;
        }

        /// <summary>
        /// 得到一个包括所有表的DataTable
        /// </summary>
        /// <returns>DataTable(期字段:表名、ID、类型、字段名、标识、主键/索引、关系、长度、精度、小数位数
        /// 、允许空、默认值、字段说明、表说明、序号)</returns>
        public DataTable GetOleDbSchemaTable()
        {
            string sqlver = GetDataObject("select @@VERSION").ToString();
            string sql = "";
            // Only text containing "2005" or "2008" selects the 2005 script; any other version
            // text falls through to the 2000 script.
            if ((sqlver.IndexOf("2005") >= 0) || (sqlver.IndexOf("2008") >= 0))
                sql = SqlServerUtil.getTableSQL_2005();
            else
                sql = SqlServerUtil.getTableSQL_2000();
            // The result columns carry Chinese headers (表名, 表说明, 字段名, 类型, 长度, 允许空, 标识, 字段说明 and so
            // on), and GetTblFieldList and GetFieldList read their rows by those exact names.
            return GetDataTable(sql);
        }
        #endregion

        /// <summary>
        /// 得到指定库的的所有数据表
        /// </summary>
        /// <param name="dbname">数据库名</param>
        public override List<TableClass> GetDbTableList(string dbname)
        {
            List<TableClass> tbllist = new List<TableClass>();

            // Runs the same version probe as GetOleDbSchemaTable, so every call costs two round
            // trips: the probe, then the catalogue query.
            string sqlver = GetDataObject("select @@VERSION").ToString();
            string sql = "";
            if ((sqlver.IndexOf("2005") >= 0) || (sqlver.IndexOf("2008") >= 0))
                sql = SqlServerUtil.getDatabaseSQL_2005();
            else
                sql = SqlServerUtil.getDatabaseSQL_2000();

            // Each row becomes a TableClass holding just the 表名 (table name) and 表说明 (table
            // description) values; other columns of the result are ignored.
            DataTable dt = GetDataTable(sql);
            foreach (DataRow dr in dt.Rows)
            {
                TableClass tblClass = new TableClass();
                tblClass.TableName = dr["表名"].ToString();
                tblClass.TableCNName = dr["表说明"].ToString();
                tbllist.Add(tblClass);
            }
            return tbllist;
        }

        /// <summary>
        /// 得到指定库指定表的的所有字段
        /// </summary>
        /// <param name="dbname">数据库名</param>
        /// <param name="tblname">表名</param>
        public override List<FieldClass> GetTblFieldList(string dbname,string tblname)
        {

            // The full column catalogue of every table is fetched here, and the rows for one table
            // are then picked out in memory by the DataTable.Select filter below.
            string sqlver = GetDataObject("select @@VERSION").ToString();
            string sql = "";
            if ((sqlver.IndexOf("2005") >= 0) || (sqlver.IndexOf("2008") >= 0))
                sql = SqlServerUtil.getTableSQL_2005();
            else
                sql = SqlServerUtil.getTableSQL_2000();

            DataTable dt = GetDataTable(sql);
            // The filter matches 表名 exactly, so a table name that differs in case or spacing from
            // the catalogue returns an empty list.
            DataRow[] drs = dt.Select("表名='" + tblname + "'");

            List<FieldClass> fields = new List<FieldClass>();
            foreach (DataRow dr in drs)
            {
                FieldClass fld = new FieldClass();
                fld.TableType = "SqlServer";
                // IsPrimaryKey is set only when the 标识 column holds a "√" mark; any other value
                // leaves it at FieldClass's default.
                if (dr["标识"].ToString().Equals("√"))
                    fld.IsPrimaryKey = true;
                fld.TableCNName = dr["表说明"].ToString();
                fld.TableName = dr["表名"].ToString();
                fld.FieldCNName = dr["字段说明"].ToString();
                fld.FieldName = dr["字段名"].ToString();
                // The length text goes through Convert.ToInt32, so an empty or non-numeric 长度
                // value throws and aborts the whole list.
                fld.FieldLength = Convert.ToInt32(dr["长度"].ToString());
                // Nullable is true only for an exact "√" in 允许空.
                fld.Nullable = dr["允许空"].ToString().Equals("√")?true:false;
                fld.FieldTypeName = dr["类型"].ToString();

                // The stored SQL type name is rewritten as a C# type name by substring tests, so
                // the order of the branches decides the result. "int" catches int, smallint and
                // tinyint, while the "big" check leaves bigint to the next branch. "varchar"
                // catches nvarchar, "text" catches ntext, and "char" then catches the remaining
                // char and nchar. Example: a non-key smallint column becomes "int?". A type
                // matching no branch, such as float, keeps its raw SQL name.
                string typeName = fld.FieldTypeName.ToLower();
                if (typeName.IndexOf("int") > -1 && typeName.IndexOf("big") < 0)
                {
                    fld.FieldTypeName = "int";
                    // Key columns get the non-nullable C# type; all other numeric columns get the
                    // "?" suffix.
                    if (!fld.IsPrimaryKey)
                        fld.FieldTypeName=fld.FieldTypeName+"?";
                }
                else if (typeName.IndexOf("bigint") > -1)
                {
                    fld.FieldTypeName = "long";
                    if (!fld.IsPrimaryKey)
                        fld.FieldTypeName = fld.FieldTypeName + "?";
                }
                else if (typeName.IndexOf("decimal") > -1)
                {
                    fld.FieldTypeName = "decimal";
                    if (!fld.IsPrimaryKey)
                        fld.FieldTypeName = fld.FieldTypeName + "?";
                }
                else if (typeName.IndexOf("numeric") > -1)
                {
                    fld.FieldTypeName = "decimal";
                    if (!fld.IsPrimaryKey)
                        fld.FieldTypeName = fld.FieldTypeName + "?";
                }
                else if (typeName.IndexOf("varchar") > -1)
                {
                    // String mappings never get "?", because string is already a reference type.
                    fld.FieldTypeName = "string";
                }
                else if (typeName.IndexOf("text") > -1)
                {
                    fld.FieldTypeName = "string";
                }
                else if (typeName.IndexOf("char") > -1)
                {
                    fld.FieldTypeName = "string";
                }
                else if (typeName.IndexOf("date") > -1)
                {
                    // "date" matches date, datetime and smalldatetime, and this branch always
                    // appends "?", even for key columns.
                    fld.FieldTypeName = "DateTime";
                    fld.FieldTypeName = fld.FieldTypeName + "?";
                }
                else if (typeName.IndexOf("image") > -1)
                {
                    // Image columns map to the System.Drawing type, which matches
                    // GetDbParameterArray's conversion of Image values to bytes on the way back.
                    fld.FieldTypeName = "System.Drawing.Image";
                }
                else if (typeName.IndexOf("bit") > -1)
                {
                    // bit maps to int rather than bool, following the same key and nullable rule
                    // as the other numeric branches.
                    fld.FieldTypeName = "int";
                    if (!fld.IsPrimaryKey)
                        fld.FieldTypeName = fld.FieldTypeName + "?";
                }
                fields.Add(fld);
            }
            return fields;
        }

        /// <summary>
        /// 得到指定表的的所有字段
        /// </summary>
        /// <param name="tableName">表名</param>
        public List<FieldClass> GetFieldList(string tableName)
        {
            // Reads the same catalogue rows as GetTblFieldList but keeps the raw SQL type names,
            // with no C# mapping.
            DataTable dt = GetOleDbSchemaTable();
            DataRow[] drs = dt.Select("表名='" + tableName + "'");
            List<FieldClass> fields = new List<FieldClass>();
            foreach (DataRow dr in drs)
            {
                FieldClass fld = new FieldClass();
                fld.TableType = "SqlServer";
                fld.TableCNName = dr["表说明"].ToString();
                fld.TableName = dr["表名"].ToString();
                fld.FieldCNName = dr["字段说明"].ToString();
                fld.FieldName = dr["字段名"].ToString();
                fld.FieldTypeName = dr["类型"].ToString();
                fld.FieldLength = Convert.ToInt32(dr["长度"].ToString());
                fld.Nullable = dr["允许空"].ToString().Equals("√") ? true : false;
                // As in GetTblFieldList, the 标识 column decides IsPrimaryKey.
                if (dr["标识"].ToString().Equals("√"))
                    fld.IsPrimaryKey = true;

                fields.Add(fld);
            }
            return fields;
        }

        /// <summary>
        /// 创建一个表 根据默认ID创建
        /// </summary>
        /// <param name="tableName">表名</param>
        public override ExecuteResult CreateTable(string tableName)
        {
            //IDENTITY (1, 1) 主键自增
            string sql = "Create TABLE " + tableName + "(";
            // IDENTITY (1, 1) makes the server number ID from 1 in steps of 1. The table name is
            // concatenated without brackets, so it must already be a valid identifier.
            sql += "ID INT IDENTITY (1, 1) not null primary key";
            sql += ")";

            return ExecuteSQLWithResult(sql);
        }

        /// <summary>
        /// 更改表名
        /// </summary>
        /// <param name="oldTableName"></param>
        /// <param name="newTableName"></param>
        /// <returns></returns>
        public override ExecuteResult ModifyTable(string oldTableName, string newTableName)
        {
            // sp_rename receives the names as parameters; the hashtable keys must equal the
            // placeholder names without "@", because GetDbParameterArray prefixes "@" to each key.
            string sql = "EXEC sp_rename @oldTableName, @newTableName";
            NHashtable ht = new NHashtable();
            ht.Add("oldTableName", oldTableName);
            ht.Add("newTableName", newTableName);
            return ExecuteSQLWithResult(sql, ht);
        }

        /// <summary>
        /// 在指定表中创建新字段
        /// </summary>
        /// <param name="field">字段</param>
        public override ExecuteResult CreateField(FieldClass field)
        {
            string sql = string.Empty;
            return ExecuteSQLWithResult(sql);
        }

        /// <summary>
        /// 从指定表中删除指定字段
        /// </summary>
        /// <param name="field"></param>
        public override ExecuteResult DeleteField(FieldClass field)
        {
            // The table and column names are concatenated unbracketed, so names containing spaces
            // or reserved words must already be quoted by the caller.
            string sql = "ALTER TABLE " + field.TableName + " DROP COLUMN " + field.FieldName;
            return ExecuteSQLWithResult( sql);
        }

        /// <summary>
        /// 从指定表中修改指定字段
        /// </summary>
        /// <param name="oldField">旧字段</param>
        /// <param name="newField">新字段</param>
        public override ExecuteResult ModifyField(FieldClass oldField, FieldClass newField)
        {
            string sql = string.Empty;
            return ExecuteSQLWithResult(sql);
        }

        /// <summary>
        /// 根据实体类属性创建table
        /// </summary>
        public override ExecuteResult CreateTable()
        {
            // Builds the column list from the entity's properties, each bracketed by property
            // name, and uses _TableName as the table.
            string sql = "Create TABLE [" + _TableName + "](";
            string sqlRow = string.Empty;

            PropertyInfo[] pis = GetPropertyInfoArray();

            foreach (PropertyInfo p in pis)
            {
                string seg=string.Empty;
                // Type.ToString() renders nullable types as "System.Nullable`1[...]", which is why
                // each value type appears in both forms. string always becomes VARCHAR(200). A
                // property type not listed here, such as decimal or Guid, leaves seg empty, so
                // only its bracketed name is written.
                switch (p.PropertyType.ToString())
                {
                    case "System.Int64":
                    case "System.Nullable`1[System.Int64]":
                        seg = "BIGINT";
                        break;
                    case "System.Int32":
                    case "System.Nullable`1[System.Int32]":
                        seg = "INT";
                        break;
                    case "System.String":
                        seg = "VARCHAR(200)";
                        break;
                    case "System.DateTime":
                    case "System.Nullable`1[System.DateTime]":
                        seg = "DATETIME";
                        break;
                    case "System.Double":
                    case "System.Nullable`1[System.Double]":
                        seg = "FLOAT";
                        break;
                    case "System.Boolean":
                    case "System.Nullable`1[System.Boolean]":
                        seg = "BIT";
                        break;
                    default:
                        break;
                }
                seg = "[" + p.Name + "] " + seg;
                seg += " ";
                // A comma goes before every column except the first. Example: properties Id (int)
                // and Name (string) give "Create TABLE [X]([Id] INT ,[Name] VARCHAR(200) )".
                if (!string.IsNullOrEmpty(sqlRow))
                    seg = "," + seg;
                sqlRow += seg;
            }

            sql += sqlRow;
            sql += ")";

            return ExecuteSQLWithResult(sql);
        }

        /// <summary>
        /// 创建业务数据视图
        /// </summary>
        public override ExecuteResult CreateBizFlowView(string flowCode, string bizViewName,string primary, string datasouceSQL)
        {
            ExecuteResult er = new ExecuteResult();
            string sql = string.Empty;

            // The left join keeps every row of datasouceSQL, whether or not it has a workflow
            // record. isnull supplies the defaults for rows without a match: the given flowCode,
            // the row's own primary column as BizRecordId, state 1, a green status fragment, and
            // node level 0. ActorId and ActorName stay null. Only flowCode is escaped;
            // bizViewName, primary and datasouceSQL go into the text as given.
            string viewSql = "CREATE OR ALTER VIEW " + bizViewName + " AS select t.*,isnull(o.FlowCode,'" + EscapeLiteral(flowCode) + "') as FlowCode,isnull(o.BizRecordId,t." + primary + ") as BizRecordId,isnull(o.BizRecordState,1) as BizRecordState,isnull(o.BizRecordState_Text,'<span style=\"color:green\">未申报</span>') as BizRecordState_Text,isnull(o.CurrentNodeLevel,0) as CurrentNodeLevel,o.ActorId,o.ActorName from ( " + datasouceSQL + ") t ";
            // flowCode is compared with LIKE, so % or _ inside it act as wildcards; EscapeLiteral
            // doubles only the quotes.
            sql = viewSql + "left join (select * from WF_Current where FlowCode like '" + EscapeLiteral(flowCode) + "') o on t." + primary + "=o.BizRecordGuid";

            er = ExecuteSQLWithResult(sql);

            return er;
        }

        /// <summary>
        /// 开启事务
        /// </summary>
        /// <returns></returns>
        public override ExecuteResult BeginTransaction()
        {
            ExecuteResult retVal = new ExecuteResult();
            // Opens its own connection rather than using _SqlDbHelper. The transaction is handed
            // back to the caller and is not stored on this instance, so a caller must build a
            // Manager with the transaction constructor to run work inside it.
            SqlConnection conn = new SqlConnection(_SqlDbHelper.ConnectionString);

            try
            {
                conn.Open();
            }
            catch (Exception ex)
            {
                retVal.ResultString = "打开数据库连接失败！- " + ex.ToString();
                retVal.Success = false;
                return retVal;
            }

            // After a successful Open the state is normally Open; the else branch covers any other
            // state without throwing.
            if (conn.State == System.Data.ConnectionState.Open)
            {
                try
                {
                    // On success the caller owns both the connection and the transaction, and must
                    // commit or roll back and then close the connection. Success is left at
                    // ExecuteResult's default on this path.
                    retVal.DbTransaction = conn.BeginTransaction();
                    retVal.DbConnection = conn;
                }
                catch (Exception ex)
                {
                    retVal.ResultString = "开启事务失败！- " + ex.ToString();
                    retVal.Success = false;
                    return retVal;
                }
                return retVal;
            }
            else
            {
                retVal.ResultString = "打开连接失败！";
                retVal.Success = false;
                return retVal;
            }
        }

        /// <summary>
        /// 测试数据库连接是否正常
        /// </summary>
        /// <returns></returns>
        public override ExecuteResult TestConnnection()
        {
            ExecuteResult retVal = new ExecuteResult();
            SqlConnection conn = new SqlConnection(_SqlDbHelper.ConnectionString);

            try
            {
                // The connection exists only to prove that Open succeeds; it is closed again right
                // away on success.
                conn.Open();
            }
            catch (Exception ex)
            {
                // The failure text carries the full exception, including its type and stack, after
                // the fixed prefix.
                retVal.ResultString = "打开数据库连接失败！- " + ex.ToString();
                retVal.Success = false;
                return retVal;
            }

            if (conn.State == System.Data.ConnectionState.Open)
            {
                conn.Close();
                return retVal;
            }
            else
            {
                retVal.ResultString = "打开连接失败！";
                retVal.Success = false;
                return retVal;
            }
        }

        /// <summary>
        /// 提交数据操作
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override ExecuteResult ExecuteSQLWithResult(string sql)
        {
            ExecuteResult er = new ExecuteResult();
            // Success starts true and is cleared only by the catch, so callers never see an
            // exception from this method; ID is not filled on this path.
            er.Success = true;
            er.Sql = sql;
            try
            {
                // With no transaction the helper runs the statement on its own connection.
                // Otherwise it runs on the transaction's connection with no parameters.
                if (_DbTransaction == null)
                    _SqlDbHelper.ExecuteSQL(sql);
                else
                    _SqlDbHelper.ExcuteTransactionSQL(sql, null, _DbTransaction);
            }
            catch (Exception ex)
            {
                er.Success = false;
                er.ResultString = ex.ToString();
            }
            return er;
        }

        /// <summary>
        /// 手动指定连接字符串情况下，提交数据操作
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override ExecuteResult ExecuteSQLWithConn(string conn, string sql)
        {
            ExecuteResult er = new ExecuteResult();
            er.Success = true;
            er.Sql = sql;
            try
            {
                // A throwaway helper carries the given connection string, so this call ignores
                // both the instance's connection string and any _DbTransaction.
                new SqlDbHelper { ConnectionString = conn }.ExecuteSQL(sql);
            }
            catch (Exception ex)
            {
                er.Success = false;
                er.ResultString = ex.ToString();
            }
            return er;
        }

        /// <summary>
        /// 执行sql语句，根据传入的参数
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override ExecuteResult ExecuteSQLWithResult(string sql, NHashtable ht)
        {
            ExecuteResult er = new ExecuteResult();
            er.Success = true;
            er.Sql = sql;
            try
            {
                // Built inside the try, so a failure to build a parameter is also reported through
                // the result instead of being thrown.
                SqlParameter[] parameters = GetDbParameterArray(ht);
                // 首列首行(插入语句以SELECT SCOPE_IDENTITY()结尾时即为新ID)
                if (_DbTransaction == null)
                {
                    // GetSingle reads the first column of the first row and converts it to int for
                    // ID. For statements that return no rows, ID depends on how
                    // ConvertToIntWithOutNull treats an empty result.
                    er.ID = ConvertHelper.ConvertToIntWithOutNull(_SqlDbHelper.GetSingle(sql, parameters));
                }
                else
                {
                    // Inside a transaction, the result also carries the transaction and its
                    // connection back, so follow-up calls can reuse them.
                    er.DbTransaction = _DbTransaction;
                    er.DbConnection = _DbTransaction.Connection;
                    er.ID = ConvertHelper.ConvertToIntWithOutNull(_SqlDbHelper.GetSingle(sql, parameters, _DbTransaction));
                }
            }
            catch (Exception ex)
            {
                er.Success = false;
                er.ResultString = ex.ToString();
            }
            return er;
        }

        /// <summary>
        /// 开启事务,执行sql语句，根据传入的参数
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override ExecuteResult ExcuteTransactionSQL(string sql, NHashtable ht)
        {
            ExecuteResult er = new ExecuteResult();
            er.Success = true;
            er.Sql = sql;
            try
            {
                SqlParameter[] parameters = GetDbParameterArray(ht);
                // The helper's two-argument transactional call receives no transaction from this
                // instance; _DbTransaction is not consulted here.
                long rows = _SqlDbHelper.ExcuteTransactionSQL(sql, parameters);
                // The returned count is copied into ID only when positive; zero or a negative
                // value leaves ID at its default.
                if (rows > 0)
                {
                    er.ID = (int)rows;
                }
            }
            catch (Exception ex)
            {
                er.Success = false;
                er.ResultString = ex.ToString();
            }
            return er;
        }

        /// <summary>
        /// 得到单一的对象
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override object GetDataObject(string sql)
        {
            try
            {
                // The empty NHashtable makes GetDbParameterArray return null, so the statement
                // runs without parameters.
                return GetDataObject(sql, new NHashtable());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 得到单一的对象
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override object GetDataObject(string sql,NHashtable ht)
        {
            SqlParameter[] parameters = GetDbParameterArray(ht);
            try
            {
                // Reads always use the helper's own connection and never _DbTransaction, so inside
                // an open transaction they run on a separate connection.
                return _SqlDbHelper.GetSingle(sql, parameters);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// 得到单一的一条记录
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="ht"></param>
        /// <returns></returns>
        public override DataRow GetDataRow(string sql, NHashtable ht)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = GetDataTable(sql, ht);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Returns null for an empty result; when several rows come back, all but the first are
            // discarded.
            return dt.Rows.Count == 0 ? null : dt.Rows[0];
        }

        /// <summary>
        /// 得到单一的一条记录
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override DataRow GetDataRow(string sql)
        {
            DataTable dt = new DataTable();
            try
            {
                // Passing null instead of a hashtable also yields a null parameter array.
                dt = GetDataTable(sql,null);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt.Rows.Count == 0 ? null : dt.Rows[0];
        }

        /// <summary>
        /// 得到单一的dataTable
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override DataTable GetDataTable(string sql)
        {
            DataSet ds = new DataSet();
            try
            {
                // Unlike the parameterised overload, this one uses the helper's ExecuteSQL with a
                // DataSet; as there, only the first result table is returned.
                _SqlDbHelper.ExecuteSQL(sql, ref ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // A statement that produces no result set leaves ds.Tables empty, so Tables[0] throws
            // IndexOutOfRangeException.
            return ds.Tables[0];
        }

        /// <summary>
        /// 得到单一的dataTable
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override DataTable GetDataTable(string sql, NHashtable ht)
        {
            DataSet ds = new DataSet();
            SqlParameter[] parameters = GetDbParameterArray(ht);
            try
            {
                _SqlDbHelper.GetDataSet(sql, parameters, ref ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds.Tables[0];
        }

        /// <summary>
        /// 得到单一的dataTable
        /// </summary>
        /// <param name="storeProcName"></param>
        /// <returns></returns>
        public override DataTable GetDataTableWithStoreProc(string storeProcName)
        {
            // A null hashtable becomes a null parameter array, so the procedure is called with no
            // parameters.
            return GetDataTableWithStoreProc(storeProcName,null);
        }

        public override DataTable GetDataTableWithStoreProc(string storeProcName, NHashtable ht)
        {
            DataSet ds = new DataSet();
            SqlParameter[] parameters = GetDbParameterArray(ht);
            try
            {
                // The helper returns a new DataSet, which replaces the empty one made above; only
                // its first table is returned.
                ds = _SqlDbHelper.RunProcedureGetDataSet(storeProcName, parameters);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds.Tables[0];
        }

        /// <summary>
        /// 获取db参数对应的参数数组
        /// </summary>
        /// <param name="ht">动态参数Hashtable</param>
        /// <returns></returns>
        private SqlParameter[] GetDbParameterArray(NHashtable ht)
        {
            // Returns null for a null or empty hashtable, otherwise one parameter per key in the
            // hashtable's enumeration order.
            SqlParameter[] parameters = null;
            if (ht != null && ht.Count > 0)
            {
                parameters = new SqlParameter[ht.Count];
                int i = 0;
                foreach (String key in ht.Keys)
                {
                    SqlDbType dbType = TypeConvert.ChangeToSqlserverType(ht[key]);
                    // The size is the length of the value's string form, e.g. "abc" gives 3 and
                    // 12345 gives 5. A null value becomes DBNull with size 0.
                    int dbLength = ht[key] == null ? 0 : ht[key].ToString().Length;
                    object dbValue = ht[key] == null ? DBNull.Value : ht[key];

                    // Image values are sent as their byte form, and the size becomes the byte
                    // count instead of the string length.
                    if (dbType == SqlDbType.Image)
                    {
                        if (dbValue != DBNull.Value)
                        {
                            byte[] dbBytes = ImageHelper.ImageToBytes((Image)dbValue);
                            dbLength = dbBytes.Length;
                            dbValue = dbBytes;
                        }
                    }

                    // The parameter name is "@" plus the key, so each key must match a placeholder
                    // in the SQL text exactly, without the "@".
                    SqlParameter parameter = _SqlDbHelper.CreateInParam("@" + key, dbType, dbLength, dbValue);

                    parameters[i] = parameter;
                    i++;
                }
            }
            return parameters;
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeLiteral(string value)
        {
            // Doubles each single quote, e.g. O'Brien becomes O''Brien, so the value can sit
            // inside a quoted SQL literal. null stays null, and concatenating null into a string
            // adds nothing.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 得到满足条件的DataTable
        /// </summary>
        /// <param name="pagedQuery"></param>
        /// <returns></returns>
        public override DataTable GetDataTable(PagedQuery pagedQuery)
        {
            // Paging works by TOP plus NOT IN: the subquery picks the ids of all earlier pages,
            // and the outer query takes the next PageSize rows in the same order.
            String sql = "select top " + pagedQuery.PageSize + " * from [" + pagedQuery.TableName + "]";
            string where = string.Empty;
            // The default order is ascending by IdField. A custom SortClause is used in both the
            // subquery and the outer query, so each page follows the order that skipped the
            // earlier ones.
            string order = "order by " + (string.IsNullOrEmpty(pagedQuery.SortClause) ? pagedQuery.IdField + " asc" : pagedQuery.SortClause);

            // Example: PageSize 10, PageIndex 3, IdField Id, table T, and no where or sort give
            // "select top 10 * from [T] where Id not in (select top 20 Id from [T] order by Id
            // asc) order by Id asc". PageIndex 1 or below adds no subquery.
            if (pagedQuery.PageIndex > 1)
            {
                where = pagedQuery.IdField + " not in (select top " + (pagedQuery.PageIndex - 1) * pagedQuery.PageSize + " " + pagedQuery.IdField + " from [" + pagedQuery.TableName + "]";
                where += string.IsNullOrEmpty(pagedQuery.WhereClause) ? "" : " where " + pagedQuery.WhereClause;
                where += " " + order + ")";
            }

            // WhereClause appears twice, inside the subquery and joined with " and " in the outer
            // query; both occurrences bind to the same ParamList parameters.
            if (!string.IsNullOrEmpty(pagedQuery.WhereClause))
            {
                if (!string.IsNullOrEmpty(where))
                    where += " and ";
                where += pagedQuery.WhereClause;
            }
            if (!string.IsNullOrEmpty(where))
                where = " where " + where;

            sql += where + " " + order;

            DataTable dt = new DataTable();
            try
            {
                dt = GetDataTable(sql, pagedQuery.ParamList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// 得到数据数量
        /// </summary>
        /// <param name="pagedQuery"></param>
        /// <returns></returns>
        public override int GetCount(PagedQuery pagedQuery)
        {
            // Counts with TMPWhereClause and TMPParamList, not the WhereClause and ParamList that
            // GetDataTable(PagedQuery) uses.
            string sql = "select Count(*) from [" + pagedQuery.TableName + "]";

            sql += string.IsNullOrEmpty(pagedQuery.TMPWhereClause) ? string.Empty : " where " + pagedQuery.TMPWhereClause;

            object o = null;
            try
            {
                o = GetDataObject(sql, pagedQuery.TMPParamList);
                // int.Parse of the scalar's text; a null scalar throws here and is rethrown.
                return int.Parse(o.ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// 插入一条数据
        /// </summary>
        /// <param name="tablename"></param>
        /// <param name="ht"></param>
        /// <returns>执行结果</returns>
        public override ExecuteResult Insert(string tablename, NHashtable ht)
        {
            string sql = "insert into [" + tablename + "](";
            string sqlSimulating = string.Empty;

            int i = 0;
            // The column list and the value list walk ht.Keys in two separate loops; the hashtable
            // is not changed in between, so columns and values line up. Example: keys Name and Age
            // give "insert into [P]([Name],[Age]) values(@Name,@Age)". An empty hashtable produces
            // "()" lists, which the server rejects, and that shows up as Success false.
            foreach (String key in ht.Keys)
            {
                sql += "[" + key + "]";
                if (i < ht.Count - 1)
                    sql += ",";
                i++;
            }

            sql += ")";
            sql += " values(";

            sqlSimulating = sql;

            i = 0;
            string tempSimulating = string.Empty;
            foreach (String key in ht.Keys)
            {
                sql += "@" + key;
                // The display copy holds literal values from TypeConvert.GetRealVal in place of
                // the placeholders; only the parameterised text is executed.
                tempSimulating = TypeConvert.GetRealVal(ht[key]);
                sqlSimulating += tempSimulating;

                if (i < ht.Count - 1)
                {
                    sql += ",";
                    sqlSimulating += ",";
                }
                i++;
            }
            sql += ")";
            sqlSimulating += ")";

            ExecuteResult er = new ExecuteResult();
            try
            {
                er.Success = true;
                //新ID在同一批语句中以SCOPE_IDENTITY()取得,不会取到其他会话插入的ID
                er = ExecuteSQLWithResult(sql + ";SELECT SCOPE_IDENTITY()", ht);
                er.IsAdd = true;
                // The display text replaces the executed text in Sql, so callers see the values
                // rather than @placeholders.
                er.Sql = sqlSimulating;

            }
            catch (Exception ex)
            {
                er.Success = false;
                er.ResultString = ex.ToString();
            }
            return er;
        }

        /// <summary>
        /// 插入一条数据
        /// </summary>
        /// <param name="t">实体类</param>
        /// <returns>执行结果</returns>
        public override ExecuteResult Insert(T t)
        {
            NHashtable ht = new NHashtable();
            ht = CreateContentValues(t);

            // 这种判断可能只适用于只有一个主键的情况。
            List<PropertyInfo> ls = ReflectHelper.getDbKeyFields<T>();
            // A key is dropped from the insert only when exactly one key property exists and
            // IsKeyFilledByTable reports it as filled by the table. With composite keys, every key
            // value is inserted as given.
            if (ls.Count == 1)
            {
                PropertyInfo pi = ReflectHelper.getFirstDbKeyField<T>();
                if (pi != null)
                {
                    bool autoIncrement = ReflectHelper.IsKeyFilledByTable(pi);
                    if (autoIncrement)
                        ht.Remove(pi.Name);
                }
            }
            return Insert(_TableName, ht);
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="ht">更新的请求</param>
        /// <param name="keyList">主键集合</param>
        /// <param name="where">where</param>
        /// <returns>执行结果</returns>
        public ExecuteResult Update(string tableName, NHashtable ht, List<PropertyInfo> keyList, string where,string realWhere)
        {
            // The values of key columns stay in ht even though they are left out of SET, so the
            // @placeholders in where still find their parameters. Example: ht {Name, Id}, keyList
            // [Id], where "Where Id=@Id" gives "update [P] set [Name]=@Name Where Id=@Id".
            string sql = "update [" + tableName + "] set ";
            string sqlSimulating = sql;
            string sqlSet = string.Empty;
            string sqlSetSimulating = string.Empty;

            foreach (string key in ht.Keys)
            {
                if (keyList.Count(p => p.Name == key) > 0)
                    continue;

                string sqlTemp = "[" + key + "]=@" + key;
                string sqlTempSimulating = "[" + key + "]=" + TypeConvert.GetRealVal(ht[key]);
                if (!string.IsNullOrEmpty(sqlSet))
                {
                    sqlTemp = "," + sqlTemp;
                }
                if (!string.IsNullOrEmpty(sqlSetSimulating))
                {
                    sqlTempSimulating = "," + sqlTempSimulating;
                }
                sqlSet += sqlTemp;
                sqlSetSimulating += sqlTempSimulating;
            }
            sql += sqlSet;
            sqlSimulating += sqlSetSimulating;

            sql += " " + where;
            // With no realWhere, the display text falls back to the executed text, placeholders
            // included; otherwise it is the literal SET clause followed by realWhere.
            if (string.IsNullOrEmpty(realWhere))
            {
                sqlSimulating = sql;
            }
            else
            {
                sqlSimulating += " " + realWhere;
            }

            ExecuteResult er = new ExecuteResult();
            try
            {
                er = ExecuteSQLWithResult(sql, ht);
                er.IsAdd = false;
                er.Sql = sqlSimulating;
            }
            catch (Exception ex)
            {
                er.Success = false;
                er.ResultString = ex.ToString();
            }
            return er;
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="ht">更新的请求</param>
        /// <param name="where">where</param>
        /// <returns>执行结果</returns>
        public override ExecuteResult Update(string tableName, NHashtable ht, string where)
        {
            // No keys are excluded, so every hashtable entry goes into SET. Any @name that where
            // uses must also be a key of ht, because ht is the only parameter source.
            return Update(tableName, ht, new List<PropertyInfo>(), where, string.Empty);
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        /// <param name="t">实体类</param>
        public override ExecuteResult Update(T t)
        {
            NHashtable ht = new NHashtable();
            ht = CreateContentValues(t);
            List<PropertyInfo> keyFields = ReflectHelper.getDbKeyFields<T>();

            // Without key properties, no statement is sent, and the result reports failure.
            if (keyFields.Count == 0)
            {
                return new ExecuteResult { ResultString = "未找到主键！", Success = false };
            }

            // Each key entry is removed and then re-added with the raw property value, so the key
            // parameters hold exactly what the properties hold, whatever CreateContentValues put
            // under those names.
            foreach (PropertyInfo p in keyFields)
            {
                ht.Remove(p.Name);
            }

            string @where="";
            string realWhere="";
            foreach (PropertyInfo pi in keyFields)
            {
                ht.Add(pi.Name, pi.GetValue(t, null));
                // Key conditions are joined with " and ", e.g. keys A and B give "A=@A and B=@B";
                // the column names are not bracketed here.
                string tempWhere=pi.Name + "=@" + pi.Name;
                if (!string.IsNullOrEmpty(@where))
                {
                    tempWhere = " and " + tempWhere;
                }
                @where += tempWhere;
            }

            // realWhere has the same shape but with literal values from GetRealVal; it is used
            // only for the Sql text reported back.
            foreach (PropertyInfo pi in keyFields)
            {
                string tempWhere = pi.Name + "=" + TypeConvert.GetRealVal(pi.GetValue(t, null)); 
                if (!string.IsNullOrEmpty(realWhere))
                {
                    tempWhere = " and " + tempWhere;
                }
                realWhere += tempWhere;
            }

            return Update(_TableName, ht, keyFields,"Where " + @where, "Where " + realWhere);
        }

        /// <summary>
        /// 根据id删除一条数据
        /// </summary>
        /// <param name="id">主键</param>
        public override ExecuteResult Delete(long id)
        {
            // Uses the base's _KeyProper and puts id into the text as a literal number, so the
            // hashtable is null and no parameters are sent.
            string sql = "Delete from " + _TableName + " Where " + _KeyProper.Name + " = " + id + "";
            return ExecuteSQLWithResult(sql, null);
        }

        /// <summary>
        /// 根据guid删除一条数据
        /// </summary>
        /// <param name="guid">guid</param>
        public override ExecuteResult Delete(Guid guid)
        {
            // Matches a column literally named guid; concatenation formats the Guid in its default
            // hyphenated form inside quotes.
            string sql = "Delete from " + _TableName + " Where guid = '" + guid + "'";
            return ExecuteSQLWithResult(sql, null);
        }

        /// <summary>
        /// 根据实体类删除一条数据
        /// </summary>
        /// <param name="t">实体类</param>
        public override ExecuteResult Delete(T t)
        {
            string sql = "Delete from " + _TableName;
            string where = BuildWhere(t);
            NHashtable ht = BuildParams(t);

            // When BuildWhere returns an empty string, no where clause is added and the statement
            // deletes every row of the table.
            if (!string.IsNullOrEmpty(where))
                where = " where " + where;
            sql += where;

            return ExecuteSQLWithResult(sql, ht);
        }


        /// <summary>
        /// 根据主键查询一条数据
        /// </summary>
        /// <param name="id">主键</param>
        /// <returns>实体类</returns>
        public override T Fetch(long id)
        {
            // Takes the first key property from reflection, not _KeyProper as Delete(long) does. A
            // type with no key property makes pi null and throws here.
            PropertyInfo pi = ReflectHelper.getFirstDbKeyField<T>();
            return Fetch("select * from " + _TableName + " where " + pi.Name + "=" + id + "");
        }

        /// <summary>
        /// 根据guid查询一条数据
        /// </summary>
        /// <param name="guid">guid</param>
        /// <returns>实体类</returns>
        public override T Fetch(Guid guid)
        {
            return Fetch("select * from " + _TableName + " where guid='" + guid.ToString() + "'");
        }

        /// <summary>
        /// 根据sql查询一条数据
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override T Fetch(string sql)
        {
            return Fetch(sql, null);
        }

        /// <summary>
        /// 根据sql查询一条带参数数据
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="nht"></param>
        /// <returns></returns>
        public override T Fetch(string sql, NHashtable nht)
        {
            // GetDataRow returns null when no row matches, and that null is passed straight to
            // Fetch(DataRow).
            DataRow dr = GetDataRow(sql, nht);
            return Fetch(dr);
        }

        /// <summary>
        /// 根据实体类查询一条数据
        /// </summary>
        /// <param name="t">实体类</param>
        /// <returns>实体类</returns>
        public override T Fetch(T t)
        {
            // Runs the full FetchList query and keeps only the first entity; with no match it
            // returns default(T), which is null for reference types.
            List<T> ls = FetchList(t);
            if (ls.Count > 0)
                return ls[0];
            else
                return default(T);
        }


        /// <summary>
        /// 列出所有数据
        /// </summary>
        /// <returns>实体类列表</returns>
        public override List<T> FetchList()
        {
            string sql = "select * from " + _TableName + "";
            return FetchList(sql, null);
        }

        /// <summary>
        /// 根据sql查询数据列表
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override List<T> FetchList(string sql)
        {
            return FetchList(sql, null);
        }

        /// <summary>
        /// 根据sql查询数据列表
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="ht"></param>
        /// <returns></returns>
        public override List<T> FetchList(string sql, NHashtable ht)
        {
            List<T> ls;
            DataTable dt = GetDataTable(sql, ht);
            // Only the first result table is ever mapped; each of its rows becomes an entity
            // through Fetch(DataRow).
            if (dt == null)
                return new List<T>();
            ls = new List<T>();
            foreach (DataRow dr in dt.Rows)
            {
                T t = Fetch(dr);
                ls.Add(t);
            }
            return ls;
        }

        /// <summary>
        /// 根据实体类和whereclause查询
        /// </summary>
        /// <param name="t"></param>
        /// <param name="whereClause"></param>
        /// <returns></returns>
        public override List<T> FetchList(T t,string whereClause)
        {
            string sql = "select * from " + _TableName ;
            string where = BuildWhere(t);
            NHashtable ht = BuildParams(t);
            if (!string.IsNullOrEmpty(where))
            {
                where = " where " + where;
            }
            // Joins the entity's conditions and whereClause with " and ". Example: BuildWhere
            // "Name=@Name" and whereClause "Age>3" give " where Name=@Name and Age>3"; with no
            // entity conditions the result is " where Age>3". A null whereClause appends nothing.
            if (!string.IsNullOrEmpty(whereClause))
            {
                if (string.IsNullOrEmpty(where))
                {
                    where = " where ";
                }
                else
                {
                    where += " and ";
                }
            }
            where += whereClause;
            sql += where;

            return FetchList(sql, ht);
        }

        /// <summary>
        /// 根据实体类查询数据列表
        /// </summary>
        /// <param name="t">实体类</param>
        /// <returns>实体类列表</returns>
        public override List<T> FetchList(T t)
        {
            string sql = "select * from " + _TableName ;
            string where = BuildWhere(t);
            NHashtable ht = BuildParams(t);
            if (!string.IsNullOrEmpty(where))
                where = " where " + where;
            sql += where;

            return FetchList(sql, ht);
        }

        /// <summary>
        /// 根据datarow列表，获取实体类列表
        /// </summary>
        /// <param name="drs"></param>
        /// <returns></returns>
        public override List<T> FetchList(DataRow[] drs)
        {
            // Maps rows the caller already holds, with no query, in the order given.
            List<T> ls = new List<T>();
            foreach (DataRow dr in drs)
            {
                T t = Fetch(dr);
                ls.Add(t);
            }
            return ls;
        }

        /// <summary>
        /// 根据datatable列表，获取实体类列表
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private List<T> FetchList(DataTable dt)
        {
            // Private counterpart used by FetchPageList to map an already fetched page.
            List<T> ls;
            if (dt == null)
                return new List<T>();
            ls = new List<T>();
            foreach (DataRow dr in dt.Rows)
            {
                T t = Fetch(dr);
                ls.Add(t);
            }
            return ls;
        }


        /// <summary>
        /// 根据分页查询条件查询数据实体列表
        /// </summary>
        /// <param name="t">实体类</param>
        /// <param name="pagedQuery">分页查询条件</param>
        /// <returns>实体类列表</returns>
        public override List<T> FetchPageList(T t, PagedQuery pagedQuery)
        {
            // InitPagedQuery must run first, because GetDataTable then reads the table name,
            // IdField, clauses and ParamList from the same PagedQuery object.
            InitPagedQuery(t,pagedQuery);

            DataTable dt = GetDataTable(pagedQuery);

            return FetchList(dt);
        }

        /// <summary>
        /// 根据分页查询条件查询数据实体数量
        /// </summary>
        /// <param name="t">实体类</param>
        /// <param name="pagedQuery">分页查询条件</param>
        /// <returns>数量</returns>
        public override int FetchCount(T t, PagedQuery pagedQuery)
        {
            // Same preparation as FetchPageList, but GetCount reads the TMP where clause and
            // parameter list instead of the page's.
            InitPagedQuery(t, pagedQuery);

            return GetCount(pagedQuery);
        }

        /// <summary>
        /// 根据实体类查询数据实体数量
        /// </summary>
        /// <param name="t">实体类</param>
        /// <returns>数量</returns>
        public override int FetchCount(T t)
        {
            string sql = "select Count(*) from " + _TableName;
            string where = BuildWhere(t);
            NHashtable ht = BuildParams(t);
            if (!string.IsNullOrEmpty(where))
                where = " where " + where;
            sql += where;

            // Reuses BuildWhere and BuildParams as FetchList(T) does, so the count matches that
            // list's filter. The scalar is converted by ConvertHelper.ConvertToIntWithMinValue.
            object o = GetDataObject(sql, ht);
            return ConvertHelper.ConvertToIntWithMinValue(o);
        }
    }
}
