/*
 * Provides SQLite data access for an entity type T on top of DBHandler<T>. It builds SQL text for
 * schema changes, queries, paging and insert/update/delete, and runs it through one SqliteHelper
 * that holds the connection string and any transaction. Queries go through GetDataTable or
 * GetDataObject, which turn an NHashtable into @-named SQLiteParameters with GetDbParameterArray.
 * Statements go through ExecuteSQLWithResult, which catches exceptions and reports them in an
 * ExecuteResult. Entities become name/value pairs via CreateContentValues for Insert and Update,
 * and result rows become T again through Fetch(DataRow).
 */
using Dornelor;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq.Expressions;
using System.Reflection;
namespace Galritix.Sqlite
{
    internal class Manager<T> : DBHandler<T>
    {
        /// <summary>
        /// Both constructors set this helper's ConnectionString, so every call on this Manager uses
        /// the same connection settings and, when one was given, the same transaction.
        /// </summary>
        private SqliteHelper _SqliteHelper = new SqliteHelper();

        public Manager(String connectionString, DatabaseType databaseType)
            : base(databaseType)
        { 
            _SqliteHelper.ConnectionString = connectionString;
        }

        /// <summary>
        /// The transaction is cast to SQLiteTransaction, so passing a transaction from another
        /// ADO.NET provider throws InvalidCastException here; a null transaction passes the cast as
        /// null.
        /// </summary>
        public Manager(String connectionString, DatabaseType databaseType, DbTransaction dbTransaction)
            : base(databaseType, dbTransaction)
        {
            _SqliteHelper.ConnectionString = connectionString;
            _SqliteHelper.Transaction = (SQLiteTransaction)dbTransaction;
        }
          
        public override ExecuteResult CreateDB(String connectionString, String dbname)
        {
            return new ExecuteResult();
        }

        /// <summary>
        /// Lists tables by reading sqlite_master rows whose type is 'table'; dbname is not used
        /// because the connection already names one database file. For table rows SQLite stores the
        /// same value in name and tbl_name, so TableName and TableCNName come out equal.
        /// </summary>
        public override List<TableClass> GetDbTableList(String dbname)
        {
            List<TableClass> list = new List<TableClass>();
            string sql = "select name,tbl_name from sqlite_master where type='table'";
            DataTable dt = GetDataTable(sql);
            foreach (DataRow tdr in dt.Rows)
            {
                TableClass tdi = new TableClass();
                tdi.TableName = tdr["name"].ToString();
                tdi.TableCNName = tdr["tbl_name"].ToString();
                list.Add(tdi);
            }
            return list;
        }

        /// <summary>
        /// Reads column metadata from the reader schema of tblname and maps each declared type to a
        /// C# type name by substring; dbname is not used.
        /// </summary>
        public override List<FieldClass> GetTblFieldList(String dbname, String tblname)
        {
            List<FieldClass> list = new List<FieldClass>();
            DataTable schemaTable = _SqliteHelper.GetReaderSchema(tblname);
            //BaseColumnName(基本列名)， AllowDBNull(是否允许为空)， ProviderType(provide type? interger(2) char(129))
            //列名（ColumnName）， 数据类型（DataType）			System.Type类型， IsKey(是否为主键)，DataTypeName数据库类型
            foreach (DataRow tdr in schemaTable.Rows)
            {
                FieldClass tfi = new FieldClass();
                tfi.FieldName = tdr["ColumnName"].ToString();
                tfi.FieldCNName = tdr["ColumnName"].ToString();
                // AllowDBNull is compared as text, so a DBNull cell (empty string) counts as not
                // nullable.
                tfi.Nullable = tdr["AllowDBNull"].ToString().ToUpper().Equals("TRUE");
                string tempType = tdr["DataTypeName"].ToString().ToLower();
                // Order of tests matters: "INTEGER" contains "int" and not "big", giving "int?",
                // while "BIGINT" fails this test and reaches the bigint branch, giving "long?". A
                // declared type that matches no branch, such as "REAL" or "BLOB", leaves
                // FieldTypeName at whatever FieldClass starts with.
                if (tempType.IndexOf("int") > -1 && tempType.IndexOf("big") < 0)
                {
                    tfi.FieldTypeName = "int";
                    tfi.FieldTypeName += "?";
                }
                else if (tempType.IndexOf("bigint") > -1)
                {
                    tfi.FieldTypeName = "long";
                    tfi.FieldTypeName += "?";
                }
                else if (tempType.IndexOf("decimal") > -1)
                {
                    tfi.FieldTypeName = "decimal";
                    tfi.FieldTypeName += "?";
                }
                else if (tempType.IndexOf("varchar") > -1)
                {
                    tfi.FieldTypeName = "string";
                }
                else if (tempType.IndexOf("text") > -1)
                {
                    tfi.FieldTypeName = "string";
                }
                else if (tempType.IndexOf("date") > -1)
                {
                    tfi.FieldTypeName = "DateTime";
                    if (tfi.Nullable)
                        tfi.FieldTypeName += "?";
                }
                // A key column's mapped type is replaced by "decimal" whatever its declared type,
                // so an INTEGER key reports "decimal" rather than "int?".
                tfi.IsPrimaryKey = tdr["IsKey"].ToString().ToUpper().Equals("TRUE");
                if (tfi.IsPrimaryKey)
                {
                    tfi.FieldTypeName = "decimal";
                }
                list.Add(tfi);
            }
            return list;
        }
        #region 创建或删除数据库表,修改表名和字段，在使用内置API时需要.

        /// <summary>
        /// Creates a table holding only an auto-increment integer ID column; other columns would
        /// have to be added by later statements. Errors such as an existing table come back in the
        /// ExecuteResult, not as exceptions.
        /// </summary>
        public override ExecuteResult CreateTable(String tableName)
        {
            string strSQL = "Create TABLE " + tableName;
            strSQL += "(";
            strSQL += "ID INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL";
            strSQL += ")";
            return ExecuteSQLWithResult(strSQL);
        }

        /// <summary>
        /// Renames a table with ALTER TABLE ... RENAME TO; both names are placed into the SQL text
        /// unquoted.
        /// </summary>
        public override ExecuteResult ModifyTable(String oldTableName, String newTableName)
        {
            string strSQL = "ALTER  TABLE " + oldTableName + " RENAME TO " + newTableName;
            return ExecuteSQLWithResult(strSQL);
        }

        public override ExecuteResult CreateField(FieldClass field)
        {
            return ExecuteSQLWithResult(string.Empty);
        }

        public override ExecuteResult DeleteField(FieldClass field)
        {
            // Table and column names come straight from the FieldClass and are not quoted; any
            // error SQLite raises is returned in the result.
            string strSQL = "ALTER TABLE " + field.TableName + " DROP COLUMN " + field.FieldName;
            /// FTS3表不支持DROP COLUMN
            return ExecuteSQLWithResult(strSQL);
        }

        public override ExecuteResult ModifyField(FieldClass oldField, FieldClass newField)
        {
            /*sqlite支持ALTER TABLE命令对库表的架构进行修改，不过只支持对表重命名和向表中添加字段。*/
            return ExecuteSQLWithResult(string.Empty);
        }
        /// <summary>
        /// 创建数据表
        /// </summary>
        /// <returns></returns>
        public override ExecuteResult CreateTable()
        {
            // The column list comes from GetPropertyInfoArray; a comma and line break go before
            // every column except the first, found by testing whether queryFiled is still empty.
            // For properties ID (long), Name (string) and Created (DateTime) on table X the text
            // is "Create TABLE X (\r\nID INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,\r\nName
            // TEXT,\r\nCreated TEXT)\r\n".
            string strSQL = "Create TABLE " + _TableName + " (\r\n";
            string queryFiled = string.Empty;
            PropertyInfo[] pis = GetPropertyInfoArray();
            foreach (PropertyInfo pi in pis)
            {
                if (!string.IsNullOrEmpty(queryFiled))
                {
                    queryFiled += ",\r\n";
                }
                queryFiled += pi.Name + " ";
                string fileType = string.Empty;
                // Types are matched by substring of the full type name, so Nullable<long>, whose
                // name contains "System.Int64", also maps to INTEGER. A type matching no branch,
                // such as bool or decimal, gets a column with no declared type.
                string propertyType = pi.PropertyType.ToString();
                if (propertyType.Contains("System.Int64"))
                {
                    fileType = "INTEGER";
                    // Only a long property named exactly "ID" (case-sensitive) becomes the
                    // auto-increment key; a long with any other name is a plain INTEGER column.
                    if ("ID".Equals(pi.Name))
                    {
                        fileType += " PRIMARY KEY AUTOINCREMENT NOT NULL";
                    }
                }
                else if (propertyType.Contains("System.Int32"))
                {
                    fileType = "INTEGER";
                }
                else if (propertyType.Contains("System.String"))
                {
                    fileType = "TEXT";
                }
                else if (propertyType.Contains("System.DateTime"))
                {
                    // DateTime columns are TEXT, matching CreateContentValues, which writes dates
                    // as "yyyy-MM-dd HH:mm:ss" strings or as an empty string.
                    fileType = "TEXT";
                }
                else if (propertyType.Contains("System.Double"))
                {
                    fileType = "REAL";
                }
                queryFiled += fileType;
            }
            strSQL += queryFiled + ")\r\n";
            return ExecuteSQLWithResult(strSQL);
        }
        #endregion
        /// <summary>
        /// Replaces a view that left-joins the rows of datasouceSQL with WF_Current rows for the
        /// flow, matching the primary column to BizRecordGuid. Rows with no workflow record get
        /// defaults: the given flow code, their own primary value as BizRecordId, state 1, a green
        /// HTML state label, and node level 0. DROP and CREATE are sent as one command with two
        /// statements.
        /// </summary>
        public override ExecuteResult CreateBizFlowView(String flowCode, String bizViewName, 
            String primary, String datasouceSQL)
        {
            ExecuteResult er = new ExecuteResult();
            string strSQL = string.Empty;
            // Doubling single quotes keeps the code inside its SQL literal, for example O'Neil
            // becomes 'O''Neil'; a null code becomes an empty literal '' when concatenated.
            string safeFlowCode = flowCode == null ? null : flowCode.Replace("'", "''");
            string viewQuery = "DROP VIEW IF EXISTS " + bizViewName + ";CREATE VIEW " + bizViewName +
                                               " AS select t.*,ifnull(o.FlowCode,'" + safeFlowCode + "') as FlowCode," +
                                               "ifnull(o.BizRecordId,t." + primary + ") as BizRecordId," +
                                               "ifnull(o.BizRecordState,1) as BizRecordState," +
                                               "ifnull(o.BizRecordState_Text,'<span style=\"color:green\">未申报</span>') as BizRecordState_Text," +
                                               "ifnull(o.CurrentNodeLevel,0) as CurrentNodeLevel," +
                                               "o.ActorId,o.ActorName from ( " + datasouceSQL + ") t ";
            strSQL = viewQuery;
            // The flow code is matched with LIKE, so % or _ in it act as wildcards rather than
            // literal characters.
            strSQL += "left join (select * from WF_Current where FlowCode like '" + safeFlowCode + "') o on t." + primary + "=o.BizRecordGuid";
            return ExecuteSQLWithResult(strSQL);
        }

        public override ExecuteResult TestConnnection()
        {
            return null;
        }
        #region 数据类型转换
        private SQLiteParameter[] GetDbParameterArray(NHashtable ht)
        { 
            SQLiteParameter[] parameterArray = null;
            if (ht != null && ht.Count > 0)
            {
                parameterArray = new SQLiteParameter[ht.Count];
                int i = 0;
                foreach (string key in ht.Keys)
                {
                    DbType dbType = TypeConvert.GetDbType(ht[key]);
                    object v = ht[key] == null ? DBNull.Value : ht[key];
                    SQLiteParameter para = new SQLiteParameter("@" + key, dbType);
                    para.Value = v;
                    parameterArray[i] = para;
                    i++;
                }
            }
            return parameterArray;
        }
        #endregion
        #region GET方式查询
        /// <summary>
        /// Returns the first row of the result, or null when the query returns no rows; any query
        /// exception propagates to the caller.
        /// </summary>
        public override DataRow GetDataRow(string sql)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = GetDataTable(sql, null);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return dt.Rows.Count == 0 ? null : dt.Rows[0];
        }

        public override DataRow GetDataRow(string sql, NHashtable ht)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = GetDataTable(sql, ht);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return dt.Rows.Count == 0 ? null : dt.Rows[0];
        }

        /// <summary>
        /// Only the first result table of the DataSet is returned, so if the SQL has several SELECT
        /// statements, the later results are dropped.
        /// </summary>
        public override DataTable GetDataTable(string sql)
        {
            DataSet ds = new DataSet();

            try
            {
                ds = _SqliteHelper.Query(sql, null);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return ds.Tables[0];
        }

        public override DataTable GetDataTable(string sql, NHashtable ht)
        {
            DataSet ds = new DataSet();
            // A null or empty ht yields a null parameter array, which goes to the helper as is.
            SQLiteParameter[] cmdParms = GetDbParameterArray(ht);
            try
            {
                ds = _SqliteHelper.Query(sql, cmdParms);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return ds.Tables[0];
        }

        public override DataTable GetDataTableWithStoreProc(string storeProcName)
        {
            return GetDataTableWithStoreProc(storeProcName, null);
        }

        public override DataTable GetDataTableWithStoreProc(string storeProcName, NHashtable ht)
        {
            return null;
        }
        #endregion
        #region SQL执行
        /// <summary>
        /// Runs the statement through the scalar path with no parameters and ignores the scalar.
        /// Success starts true and is set to false only when an exception is caught, with the full
        /// exception text in ResultString; ID stays at its default.
        /// </summary>
        public override ExecuteResult ExecuteSQLWithResult(string sql)
        {
            ExecuteResult er = new ExecuteResult();
            er.Success = true;
            er.Sql = sql;
            try
            {
                _SqliteHelper.ExecuteSqlForScalar(sql, new SQLiteParameter[0]);
            }
            catch (System.Exception ex)
            {
                er.Success = false;
                er.ResultString = ex.ToString();
            }
            return er;
        }
        /// <summary>
        /// Uses a separate helper built from the conn argument, so this call ignores this Manager's
        /// connection string and transaction.
        /// </summary>
        public override ExecuteResult ExecuteSQLWithConn(string conn, string sql)
        {
            ExecuteResult er = new ExecuteResult();
            er.Success = true;
            er.Sql = sql;
            try
            {
                new SqliteHelper { ConnectionString = conn }.ExecuteSqlForScalar(sql, new SQLiteParameter[0]);
            }
            catch (System.Exception ex)
            {
                er.Success = false;
                er.ResultString = ex.ToString();
            }
            return er;
        }

        public override ExecuteResult ExecuteSQLWithResult(string sql, NHashtable ht)
        {
            ExecuteResult er = new ExecuteResult();
            er.Success = true;
            er.Sql = sql;
            try
            {
                SQLiteParameter[] db_parameter_array = GetDbParameterArray(ht);
                // The scalar goes into er.ID. For Insert, whose SQL ends in "select
                // last_insert_rowid();", this scalar is the new row's id.
                er.ID = _SqliteHelper.ExecuteSqlForScalar(sql, db_parameter_array);
            }
            catch (System.Exception ex)
            {
                er.Success = false;
                er.ResultString = ex.ToString();
            }
            return er;
        }

        public override ExecuteResult ExcuteTransactionSQL(string sql, NHashtable ht)
        {
            ExecuteResult er = new ExecuteResult();
            er.Success = true;
            er.Sql = sql;
            try
            {
                SQLiteParameter[] db_parameter_array = GetDbParameterArray(ht);
                // Only a positive count is copied into er.ID; zero or a negative value leaves ID
                // at its default, while Success stays true.
                long count = _SqliteHelper.ExcuteTransactionSQL(sql, db_parameter_array);
                if (count > 0)
                {
                    er.ID = (int)count;
                }
            }
            catch (System.Exception ex)
            {
                er.Success = false;
                er.ResultString = ex.ToString();
            }
            return er;
        }


        /// <summary>
        /// Delegates with no parameters; the value is whatever the helper's GetSingle returns for
        /// the query.
        /// </summary>
        public override object GetDataObject(string sql)
        {
            object obj = null;
            try
            {
                obj = GetDataObject(sql, null);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return obj;
        }

        public override object GetDataObject(string sql, NHashtable ht)
        {
            SQLiteParameter[] cmdParms = GetDbParameterArray(ht);
            try
            {
                return _SqliteHelper.GetSingle(sql, cmdParms);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #region 增/删/改/查
        /// <summary>
        /// Builds a page query with LIMIT/OFFSET on a 1-based PageIndex. The table defaults to
        /// _TableName and the sort to "ID asc", and the parameters come from TMPParamList.
        /// </summary>
        public override DataTable GetDataTable(PagedQuery pagedQuery)
        {
            string tableName = String.IsNullOrEmpty(pagedQuery.TableName) ? _TableName : pagedQuery.TableName;
            string pagedSQl=string.Empty;
            string whereClause = string.Empty;
            string orderby = "order by " + (string.IsNullOrEmpty(pagedQuery.SortClause) ? "ID asc" : pagedQuery.SortClause);
            if (!String.IsNullOrEmpty(pagedQuery.TMPWhereClause))
                whereClause = " where " + pagedQuery.TMPWhereClause;
            // {0} appears twice so the offset is computed by SQLite as PageSize*(PageIndex-1):
            // PageSize 20 and PageIndex 3 give "limit 20 offset 20*2", which returns rows 41 to
            // 60. PageIndex 1 gives offset 0. The whole text passes through string.Format, so the
            // table name, where clause and sort clause must not contain { or }.
            pagedSQl = "select * from " + tableName + whereClause + " " + orderby + " limit {0} offset {0}*{1}";
            pagedSQl = string.Format(pagedSQl, pagedQuery.PageSize, pagedQuery.PageIndex - 1);
            DataTable dt = new DataTable();
            try
            {
                dt = GetDataTable(pagedSQl, pagedQuery.TMPParamList);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        public override int GetCount(PagedQuery pagedQuery)
        {
            string tableName = String.IsNullOrEmpty(pagedQuery.TableName) ? _TableName : pagedQuery.TableName;
            // The table name is bracket-quoted here but not in the page query above. Count(*)
            // returns one row, and its value is parsed from text into an int.
            string sql = "select Count(*) from [" + tableName + "]" + (String.IsNullOrEmpty(pagedQuery.TMPWhereClause) ? String.Empty : " where " + pagedQuery.TMPWhereClause);

            object obj = null;
            try
            {
                obj = GetDataObject(sql, pagedQuery.TMPParamList);
                return Int32.Parse(obj.ToString());
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        public override ExecuteResult Insert(string tableName, NHashtable ht)
        {
            string sql = "insert into [" + tableName + "](";
            string realSql = string.Empty;
            int i = 0;
            foreach (string key in ht.Keys)//字段==》
            {
                sql += "[" + key + "]";
                // A comma follows every key except the last, which is found by comparing the
                // running index with ht.Count - 1.
                if (i < ht.Count - 1) sql += ",";
                i++;
            }
            sql += ")";
            sql += " values(";
            realSql = sql;
            i = 0;
            string tempVal = string.Empty;
            foreach (string key in ht.Keys)
            {
                sql += "@" + key;
                tempVal = TypeConvert.GetRealVal(ht[key]);
                realSql += tempVal;
                if (i < ht.Count - 1)
                {
                    sql += ",";
                    realSql += ",";
                }
                i++;
            }
            sql += ")";
            sql += ";select last_insert_rowid();";
            realSql += ")";
            realSql += ";select last_insert_rowid();";
            ExecuteResult er = new ExecuteResult();
            try
            {
                er.Success = true;
                // er is replaced by the result from ExecuteSQLWithResult, so Success and ID (the
                // last_insert_rowid value) come from that call. The parameterized Sql is then
                // overwritten with the literal-value text.
                er = ExecuteSQLWithResult(sql, ht);
                er.IsAdd = true;
                er.Sql = realSql;
            }
            catch (System.Exception ex)
            {
                er.Success = false;
                er.ResultString = ex.ToString();
            }
            return er;
        }

        /// <summary>
        /// Removes the key from the values only when ReflectHelper.IsKeyFilledByTable reports that
        /// the table fills it, so the database assigns the id; otherwise the key value on t is
        /// inserted as supplied.
        /// </summary>
        public override ExecuteResult Insert(T t)
        {
            NHashtable ht = new NHashtable();
            ht = CreateContentValues(t);
            //移除主键。
            PropertyInfo pi = ReflectHelper.getFirstDbKeyField<T>();
            if (pi != null)
            {
                bool autoIncrement = ReflectHelper.IsKeyFilledByTable(pi);
                if (autoIncrement)
                {
                    ht.Remove(pi.Name);
                }
            }
            return Insert(_TableName, ht);
        }

        /// <summary>
        /// Updates the row whose key equals t's key value. If T has no key property, it returns a
        /// failed result whose message reports the missing key, and nothing is executed.
        /// </summary>
        public override ExecuteResult Update(T t)
        {
            NHashtable ht = new NHashtable();
            ht = CreateContentValues(t);
            //移除主键。
            object idVal = null;
            PropertyInfo pi = ReflectHelper.getFirstDbKeyField<T>();
            if (pi != null)
            {
                ht.Remove(pi.Name);
                idVal = pi.GetValue(t, null);
            }
            else
            {
                return new ExecuteResult() { ResultString = "未找到主键！", Success = false };
            }
            //添加Where条件
            ht.Add(pi.Name, idVal);
            ExecuteResult er = Update(_TableName, ht, "Where " + pi.Name + " = @" + pi.Name
                , "Where " + pi.Name + " = " + TypeConvert.GetRealVal(idVal));
            // ID is taken from the key value, not from the scalar the update returns.
            er.ID = ConvertHelper.ConvertToIntWithOutNull(idVal);
            return er;
        }

        public ExecuteResult Update(string tableName, NHashtable ht, string where,
            string realWhere)
        {
            string sql = "update [" + tableName + "] set ";
            string realSql = sql;
            int i = 0;
            foreach (string key in ht.Keys)
            {
                if (i == ht.Count - 1)
                {
                    break;
                }
                sql += "[" + key + "]=@" + key;
                realSql += key + "=" + TypeConvert.GetRealVal(ht[key]);
                // Commas go only between SET items: with three entries, index 0 gets a comma,
                // index 1 does not, and index 2 was skipped by the break above.
                if (i < ht.Count - 2)
                {
                    sql += ",";
                    realSql += ",";
                }
                i++;
            }
            sql += " " + where;
            // With no literal where text, realSql falls back to the parameterized SQL, so er.Sql
            // then shows placeholders instead of values.
            if (string.IsNullOrEmpty(realWhere))
            {
                realSql = sql;
            }
            else
            {
                realSql += " " + realWhere;
            }
            ExecuteResult er = new ExecuteResult();
            try
            {
                er = ExecuteSQLWithResult(sql, ht);
                er.IsAdd = false;
                er.Sql = realSql;
            }
            catch (System.Exception ex)
            {
                er.Success = false;
                er.ResultString = ex.ToString();
            }
            return er;
        }

        /// <summary>
        /// Passes an empty realWhere, so the returned Sql is the parameterized text. The caller
        /// must still put the where parameter last in ht, because the last entry is never updated.
        /// </summary>
        public override ExecuteResult Update(string tableName, NHashtable ht, string where)
        {
            return Update(tableName, ht, where, string.Empty);
        }

        public override ExecuteResult Delete(long id)
        {
            // Uses the base class's key property name and writes the id into the SQL as a number.
            string sql = "Delete from " + _TableName + " Where " + _KeyProper.Name + " = " + id;
            return ExecuteSQLWithResult(sql, null);
        }
        public override ExecuteResult Delete(Guid guid)
        {
            // Deletes by a column literally named guid; Guid.ToString() writes the hyphenated
            // form, which must match the stored text.
            string sql = "Delete from " + _TableName + " Where guid = '" + guid + "'";
            return ExecuteSQLWithResult(sql, null);
        }
        /// <summary>
        /// When BuildWhere returns an empty clause the statement has no where, so it removes every
        /// row in the table.
        /// </summary>
        public override ExecuteResult Delete(T t)
        {
            string sql = "Delete from " + _TableName;
            string whereClause = BuildWhere(t);
            NHashtable ht = BuildParams(t);
            if (!String.IsNullOrEmpty(whereClause)) whereClause = " where " + whereClause;
            sql += whereClause;
            return ExecuteSQLWithResult(sql, ht);
        }
        /// <summary>
        /// Turns t into name/value pairs for Insert and Update, skipping read-only fields. MinValue
        /// is treated as "no value": a boxed Int32.MinValue, Double.MinValue or Decimal.MinValue is
        /// stored as null, and DateTime.MinValue as an empty string.
        /// </summary>
        public override NHashtable CreateContentValues(T t)
        {
            NHashtable ht = new NHashtable();
            PropertyInfo[] pis = GetPropertyInfoArray();
            foreach (PropertyInfo pi in pis)
            {
                if (IsOnlyReadField(pi.Name))
                {
                    continue;
                }
                object val = pi.GetValue(t, null);
                string type = pi.PropertyType.ToString().ToLower();
                // Null values are not added at all, except DateTime-typed properties, which get an
                // empty string. Insert then leaves those columns out and Update does not change
                // them.
                if (val != null)
                {
                    // The test matches any type name containing "int", but
                    // val.Equals(Int32.MinValue) is true only for a boxed Int32; a long holding
                    // the same number does not match.
                    if (type.IndexOf("int") > -1)
                    {
                        if (val.Equals(Int32.MinValue))
                        {
                            val = null;
                        }
                    }
                    if (type.IndexOf("double") > -1)
                    {
                        double tempVal = Convert.ToDouble(val);
                        if (tempVal == Double.MinValue)
                        {
                            val = null;
                        }
                    }

                    if (type.IndexOf("decimal") > -1)
                    {
                        decimal tempVal = Convert.ToDecimal(val);
                        if (tempVal == Decimal.MinValue)
                        {
                            val = null;
                        }
                    }
                    if (type.IndexOf("datetime") > -1)
                    {
                        DateTime tempVal = Convert.ToDateTime(val);
                        if (tempVal == DateTime.MinValue)
                        {
                            val = string.Empty;
                        }
                        else
                        {
                            // Dates are written as text in this fixed pattern, which fits the TEXT
                            // columns that CreateTable creates for DateTime properties.
                            val = tempVal.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                    }
                    ht.Add(pi.Name, val);
                }
                else
                {
                    if (type.IndexOf("datetime") > -1)
                    {
                        ht.Add(pi.Name, string.Empty);
                    }
                }
            }
            return ht;
        }
        #endregion

        #region 实体操作
        /// <summary>
        /// Looks up the first key property through ReflectHelper and writes the id into the SQL as
        /// a number.
        /// </summary>
        public override T Fetch(Int64 id)
        {
            PropertyInfo pi = ReflectHelper.getFirstDbKeyField<T>();
            string sql="select * from " + _TableName + " where " + pi.Name + "=" + id;
            return Fetch(sql);
        }
        public override T Fetch(Guid guid)
        {
            string sql="select * from " + _TableName + " where guid='" + guid.ToString() + "'";
            return Fetch(sql);
        }
        public override T Fetch(string sql)
        {
            return Fetch(sql, null);
        }
        /// <summary>
        /// GetDataRow returns null when no row matches, and that null is what Fetch(DataRow)
        /// receives.
        /// </summary>
        public override T Fetch(string sql, NHashtable nht)
        {
            DataRow dr = GetDataRow(sql, nht);
            return Fetch(dr);
        }
        /// <summary>
        /// Uses t as a filter through FetchList(t) and returns the first match, or default(T) (null
        /// for reference types) when there is none.
        /// </summary>
        public override T Fetch(T t)
        {
            List<T> list = FetchList(t);
            if (list.Count > 0)
            return list[0];
            return default(T);
        }

        /// <summary>
        /// Loads every row of the table with no filter or ordering.
        /// </summary>
        public override List<T> FetchList()
        {
            string sql = "select * from " + _TableName;
            return FetchList(sql, null);
        }
        public override List<T> FetchList(string sql)
        {
            return FetchList(sql, null);
        }
        /// <summary>
        /// The null check returns an empty list instead of mapping rows.
        /// </summary>
        public override List<T> FetchList(string sql, NHashtable ht)
        {
            List<T> list = new List<T>();
            DataTable dt = GetDataTable(sql, ht);
            if (dt == null) return list;
            foreach (DataRow dr in dt.Rows)
            {
                T t = Fetch(dr);
                list.Add(t);
            }
            return list;
        }
        public override List<T> FetchList(DataRow[] drs)
        {
            List<T> list = new List<T>();
            foreach (DataRow dr in drs)
            {
                T t = Fetch(dr);
                list.Add(t);
            }
            return list;
        }

        /// <summary>
        /// Used by FetchPageList to map an already loaded page of rows.
        /// </summary>
        private List<T> FetchList(DataTable dt)
        {
            List<T> list = new List<T>();
            if (dt == null) return list;
            foreach (DataRow dr in dt.Rows)
            {
                T t = Fetch(dr);
                list.Add(t);
            }
            return list;
        }
        public override List<T> FetchList(T t, string whereClause)
        {
            string sql = "select * from " + _TableName;
            string queryWhereClause = BuildWhere(t);
            NHashtable ht = BuildParams(t);
            if (!string.IsNullOrEmpty(queryWhereClause))
            {
                queryWhereClause = " where " + queryWhereClause;
            }
            if (!string.IsNullOrEmpty(whereClause))
            {
                if (string.IsNullOrEmpty(queryWhereClause))
                {
                    queryWhereClause = " where ";
                }
                else
                {
                    queryWhereClause += " and ";
                }
            }
            // Appending is harmless when whereClause is empty or null, because both concatenate as
            // nothing.
            queryWhereClause += whereClause;
            sql += queryWhereClause;
            return FetchList(sql, ht);
        }

        public override List<T> FetchList(T t)
        {
            string sql = "select * from " + _TableName;
            string whereClause = BuildWhere(t);
            NHashtable ht = BuildParams(t);
            if (!String.IsNullOrEmpty(whereClause)) whereClause = " where " + whereClause;
            sql += whereClause;
            return FetchList(sql, ht);
        }

        /// <summary>
        /// InitPagedQuery must run first so that pagedQuery carries the filter and parameters from
        /// t before the paged SQL is built from it.
        /// </summary>
        public override List<T> FetchPageList(T t, PagedQuery pagedQuery)
        {
            InitPagedQuery(t, pagedQuery);
            DataTable dt = GetDataTable(pagedQuery);
            return FetchList(dt);
        }


        /// <summary>
        /// Applies the same InitPagedQuery step as FetchPageList, so the count uses the same filter
        /// as the page.
        /// </summary>
        public override int FetchCount(T t, PagedQuery pagedQuery)
        {
            InitPagedQuery(t,pagedQuery);
            return GetCount(pagedQuery);
        }


        /// <summary>
        /// Counts rows that match the filter built from t; with no filter it counts the whole
        /// table. The scalar is converted by ConvertHelper.ConvertToIntWithMinValue.
        /// </summary>
        public override int FetchCount(T t)
        {
            string sql = "select Count(*) from " + _TableName;
            string whereClause = BuildWhere(t);
            NHashtable ht = BuildParams(t);
            if (!String.IsNullOrEmpty(whereClause)) whereClause = " where " + whereClause;
            sql += whereClause;
            object obj = GetDataObject(sql, ht);
            return ConvertHelper.ConvertToIntWithMinValue(obj);
        }
        #endregion
    }
}
