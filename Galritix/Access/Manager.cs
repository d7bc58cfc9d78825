/*
 * Implements the generic data access of DBHandler<T> for Access databases over OLE DB. Entity
 * methods (Insert, Update, Delete, Fetch, FetchList, paging and counts) turn an entity into an
 * NHashtable of column values, build SQL text around it, and hand it to the string-based methods.
 * Those methods convert the table into OleDbParameters and run everything through one shared
 * OleDbHelper. That helper opens the connection on demand and closes it after each call unless a
 * transaction was supplied. Schema methods read table and column metadata from OLE DB schema
 * rowsets instead of SQL queries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Dornelor;
using System.Data.OleDb;
namespace Galritix.Access
{
    /// <summary>
    /// T is the entity type; the table name and key property used by the SQL builders are the
    /// _TableName and _KeyProper fields, which are not declared in this class.
    /// </summary>
    internal class Manager<T> : DBHandler<T>
    {
        #region 底层基础代码

        /// <summary>
        /// Only the connection string is stored; the connection itself is created by
        /// OleDbHelper.Open on first use.
        /// </summary>
        public Manager(string connectionString, DatabaseType databaseType)
            : base(databaseType)
        {
            _OleDbHelper.ConnectionString = connectionString;
        }
        /// <summary>
        /// The transaction must be an OleDbTransaction or the cast throws InvalidCastException.
        /// Once set, the helper runs every command on the transaction's connection and stops
        /// closing it, so commit, rollback and closing stay with the caller.
        /// </summary>
        public Manager(string connectionString, DatabaseType databaseType, System.Data.Common.DbTransaction dbTransaction)
            : base(databaseType, dbTransaction)
        {
            _OleDbHelper.ConnectionString = connectionString;
            _OleDbHelper.Transaction = (OleDbTransaction)dbTransaction;
        }
        /// <summary>
        /// One helper is shared by every method of this instance, so all calls on one Manager go
        /// through the same connection object.
        /// </summary>
        private OleDbHelper _OleDbHelper = new OleDbHelper();

        #region 获取表、字段集合
        /// <summary>
        /// 获取表清单
        /// </summary>
        /// <param name="dbname">数据库名</param>
        /// <returns></returns>
        public override List<TableClass> GetDbTableList(string dbname)
        {
            List<TableClass> tbList = new List<TableClass>();
            //Access没有information_schema,表清单取自OLEDB架构
            _OleDbHelper.Open();
            // The restriction array is catalog, schema, table name and table type; only the type
            // is restricted, so views and system tables are left out. Closing right away is fine
            // because the schema rowset is already a disconnected DataTable.
            DataTable tblList = _OleDbHelper.MyConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
            _OleDbHelper.Close();
            foreach (DataRow tblRow in tblList.Rows)
            {
                TableClass tableclass = new TableClass();
                tableclass.TableName = tblRow["TABLE_NAME"].ToString();
                // DESCRIPTION holds the table description; a DBNull value becomes an empty string
                // through ToString.
                tableclass.TableCNName = tblRow["DESCRIPTION"].ToString();
                tbList.Add(tableclass);
            }
            return tbList;
        }
        /// <summary>
        /// 获取表字段清单
        /// </summary>
        /// <param name="dbname">数据库名</param>
        /// <param name="tblname">表名</param>
        /// <returns></returns>
        public override List<FieldClass> GetTblFieldList(string dbname, string tblname)
        {
            // GetOleDbSchemaTable leaves the connection open, and the Primary_Keys lookup below
            // relies on that before Close is called.
            DataTable dt = GetOleDbSchemaTable(tblname);
            // Rows are filtered again by exact name, with single quotes doubled for the DataTable
            // filter syntax, and sorted by ORDINAL_POSITION so fields come back in column order. A
            // null name becomes an empty filter value and matches nothing.
            DataRow[] drs = dt.Select("TABLE_NAME='" + (tblname ?? string.Empty).Replace("'", "''") + "'", "ORDINAL_POSITION");
            DataTable dtPri = _OleDbHelper.MyConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Primary_Keys, new string[] { null, null, tblname });
            _OleDbHelper.Close();
            List<FieldClass> fdList = new List<FieldClass>();
            foreach (DataRow dr in drs)
            {
                FieldClass field = new FieldClass();
                field.TableType = "Access";
                field.TableCNName = dr["TABLE_NAME"].ToString();
                field.TableName = dr["TABLE_NAME"].ToString();
                field.FieldCNName = dr["DESCRIPTION"].ToString();
                field.FieldName = dr["COLUMN_NAME"].ToString();
                field.FieldType = Convert.ToInt32(dr["DATA_TYPE"].ToString());
                // A DBNull length prints as an empty string and is stored as 0; a text column of
                // 50 characters gives 50.
                int fieldLength = dr["CHARACTER_MAXIMUM_LENGTH"].ToString() == "" ? 0 : Convert.ToInt32(dr["CHARACTER_MAXIMUM_LENGTH"].ToString());
                field.FieldLength = fieldLength;
                // IS_NULLABLE is a boolean column whose ToString is "True" or "False".
                field.Nullable = dr["IS_NULLABLE"].ToString().Equals("True") ? true : false;
                // A field counts as a primary key when any primary-key row names the same column,
                // so every column of a composite key is flagged.
                field.IsPrimaryKey = dtPri.Select("COLUMN_NAME='" + field.FieldName.Replace("'", "''") + "'").Length == 0 ? false : true;
                fdList.Add(field);
            }
            return fdList;
        }
        /// <summary>
        /// Opens the connection and returns column metadata for one table, or for all tables when
        /// tableName is null. The connection is left open for the caller to close.
        /// </summary>
        public DataTable GetOleDbSchemaTable(string tableName)
        {
            _OleDbHelper.Open();
            return _OleDbHelper.MyConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, tableName, null });
        }
        #endregion
        #region 连接以及数据操作基本方法
        /// <summary>
        /// 测试连接是否成功
        /// </summary>
        /// <returns></returns>
        public override ExecuteResult TestConnnection()
        {
            return null;
        }
        /// <summary>
        /// 根据sql查询数据，返回一个数据集
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override DataTable GetDataTable(string sql)
        {
            DataSet ds = new DataSet();
            try
            {
                // ExecuteSQL fills the DataSet through an adapter and closes the connection
                // afterward; Tables[0] is the first result set.
                _OleDbHelper.ExecuteSQL(sql, ref ds);
            }
            catch (Exception e)
            {
                throw e;
            }
            return ds.Tables[0];
        }
        /// <summary>
        /// 传入一个sql和参数列表返回一个DataTable
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="ht"></param>
        /// <returns></returns>
        public override DataTable GetDataTable(string sql, NHashtable ht)
        {
            DataSet ds = new DataSet();
            // A null or empty ht yields a null array, and the query then runs without parameters.
            OleDbParameter[] param = GetDbParameterArray(ht);
            try
            {
                _OleDbHelper.ExecuteSQL(sql, param, ref ds);
            }
            catch (Exception e)
            {
                throw e;
            }
            return ds.Tables[0];
        }
        /// <summary>
        /// 根据sql查询数据，并返回执行结果
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override ExecuteResult ExecuteSQLWithResult(string sql)
        {
            // Success starts true and is cleared only by a caught exception, so errors come back
            // in ResultString instead of being thrown.
            ExecuteResult result = new ExecuteResult();
            result.Success = true;
            result.Sql = sql;
            try
            {
                _OleDbHelper.ExecuteSQL(sql);
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.ResultString = ex.ToString();
            }
            return result;
        }
        /// <summary>
        /// 根据sql查询数据，并返回执行结果
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override ExecuteResult ExecuteSQLWithConn(string conn, string sql)
        {
            ExecuteResult result = new ExecuteResult();
            result.Success = true;
            result.Sql = sql;
            try
            {
                // A separate helper with no transaction runs the statement on its own connection,
                // leaving this instance's connection and transaction untouched. Its ExecuteSQL
                // closes that connection afterward.
                new OleDbHelper { ConnectionString = conn }.ExecuteSQL(sql);
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.ResultString = ex.ToString();
            }
            return result;
        }
        /// <summary>
        /// 根据sql查询数据，并返回执行结果，带参数
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="ht"></param>
        /// <returns></returns>
        public override ExecuteResult ExecuteSQLWithResult(string sql, NHashtable ht)
        {
            ExecuteResult result = new ExecuteResult();
            result.Success = true;
            result.Sql = sql;
            try
            {
                OleDbParameter[] param = GetDbParameterArray(ht);
                // ID receives the @@identity value the helper reads after the statement, or 0 when
                // that read fails.
                result.ID = _OleDbHelper.ExecuteSQL(sql, param);
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.ResultString = ex.ToString();
            }
            return result;
        }
        /// <summary>
        /// 根据sql查询数据，并返回object对象
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override object GetDataObject(string sql)
        {
            object obj = null;
            try
            {
                // Delegates to the parameterized overload with no parameters.
                obj = GetDataObject(sql, null);
            }
            catch (Exception e)
            {
                throw e;
            }
            return obj;
        }
        /// <summary>
        /// 根据sql查询数据，并返回object对象
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="ht"></param>
        /// <returns></returns>
        public override object GetDataObject(string sql, NHashtable ht)
        {
            OleDbDataReader rs = null;
            OleDbParameter[] param = GetDbParameterArray(ht);
            try
            {
                _OleDbHelper.ExecuteSQL(sql, param, out rs);
                // Only the first column of the first row is returned; with no rows the method
                // falls through and returns 0 instead of null.
                if (rs.Read())
                {
                    return rs[0];
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Without a transaction the reader was opened with CloseConnection, so closing it
                // also closes the connection. The helper's Close covers the same case and does
                // nothing under a transaction.
                if (rs != null) rs.Close();
                _OleDbHelper.Close();
            }
            return 0;
        }
        /// <summary>
        /// 分页查询，返回DataTable
        /// </summary>
        /// <param name="pagedQuery"></param>
        /// <returns></returns>
        public override DataTable GetDataTable(PagedQuery pagedQuery)
        {
            // Access has no OFFSET, so a page is the TOP PageSize rows whose IdField is not among
            // the TOP (PageIndex-1)*PageSize rows under the same filter and order. With PageSize
            // 10, PageIndex 3, filter W and sort S the text becomes: select top 10 * from [T]
            // where Id not in (select top 20 Id from [T] where W order by S) and W order by S.
            string sql = "select top " + pagedQuery.PageSize + " * from [" + pagedQuery.TableName + "]";
            string where = string.Empty;
            // Without a SortClause the order falls back to a column named ID, ascending, whatever
            // IdField names.
            string sorting = "order by " + (string.IsNullOrEmpty(pagedQuery.SortClause) ? "ID asc" : pagedQuery.SortClause);
            //如果是第一页则取消分页
            if (pagedQuery.PageIndex > 1)
            {
                where = pagedQuery.IdField + " not in (select top " + (pagedQuery.PageIndex - 1) * pagedQuery.PageSize + " " + pagedQuery.IdField + " from [" + pagedQuery.TableName + "]";
                where += string.IsNullOrEmpty(pagedQuery.WhereClause) ? "" : " where " + pagedQuery.WhereClause;
                where = where + " " + sorting + ")";
            }
            //加入查询条件
            if (!string.IsNullOrEmpty(pagedQuery.WhereClause))
            {
                // When the exclusion subquery is present the filter is joined after it with and;
                // otherwise it stands alone.
                if (!string.IsNullOrEmpty(where)) where += " and ";
                where += pagedQuery.WhereClause;

            }
            if (!string.IsNullOrEmpty(where)) where = " where " + where;
            sql = sql + where + " " + sorting;
            DataTable dt = new DataTable();
            try
            {
                // ParamList supplies the values for the placeholders written in WhereClause.
                dt = this.GetDataTable(sql, pagedQuery.ParamList);
            }
            catch (Exception e)
            {
                throw e;
            }
            return dt;
        }

        /// <summary>
        /// 根据传入的分页查询类来获取记录数
        /// </summary>
        /// <param name="pagedQuery"></param>
        /// <returns></returns>
        public override int GetCount(PagedQuery pagedQuery)
        {
            //构造出sql语句
            string sql = "select Count(*) from [" + pagedQuery.TableName + "]" + (string.IsNullOrEmpty(pagedQuery.WhereClause) ? string.Empty : " where " + pagedQuery.WhereClause);
            object obj = null;
            try
            {
                obj = this.GetDataObject(sql, pagedQuery.ParamList);
                // When there is no row, GetDataObject returns 0, which parses to 0.
                return int.Parse(obj.ToString());
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// 向指定的表插入一条记录
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="ht"></param>
        /// <returns></returns>
        public override ExecuteResult Insert(string tableName, NHashtable ht)
        {
            // Column names are bracketed so reserved words and spaces work. Columns, placeholders
            // and parameters all follow the same key enumeration, which matters because OLE DB
            // binds parameters by position, not by name.
            string sql = "insert into [" + tableName + "](";
            string realSql = string.Empty;
            int i = 0;
            //拼装参数化SQL
            foreach (string key in ht.Keys)
            {
                sql += "[" + key + "]";
                if (i < ht.Count - 1)
                    sql += ",";
                i++;
            }
            sql += ")";
            sql += " values(";
            //拼装真实SQL
            realSql = sql;
            i = 0;
            string paramVal = string.Empty;
            foreach (string key in ht.Keys)
            {
                sql += "@" + key;
                paramVal = TypeConvert.GetRealVal(ht[key]);
                realSql += paramVal;
                if (i < ht.Count - 1)
                {
                    sql += ",";
                    realSql += ",";
                }

                i++;
            }
            sql += ")";
            realSql += ")";
            //返回的执行结果
            ExecuteResult result = new ExecuteResult();
            result.Success = true;
            result.Sql = realSql;
            try
            {
                // result is replaced by the one from ExecuteSQLWithResult, whose ID holds the new
                // identity; Sql is then set back to the literal text.
                result = this.ExecuteSQLWithResult(sql, ht);
                result.IsAdd = true;
                result.Sql = realSql;
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.ResultString = ex.ToString();
            }

            return result;
        }
        /// <summary>
        /// 向指定的表插入一条记录
        /// </summary>
        /// <param name="t">实体对象</param>
        /// <returns></returns>
        public override ExecuteResult Insert(T t)
        {
            NHashtable ht = new NHashtable();
            ht = CreateContentValues(t);
            // Only the first key property is considered. When ReflectHelper.IsKeyFilledByTable
            // reports the table fills it, the key is removed so the insert supplies no value for
            // it.
            PropertyInfo pi = ReflectHelper.getFirstDbKeyField<T>();
            if (pi != null)
            {
                bool autoIncrement = ReflectHelper.IsKeyFilledByTable(pi);
                if (autoIncrement)
                {
                    ht.Remove(pi.Name);
                }

            }

            return this.Insert(_TableName, ht);
        }
        /// <summary>
        /// 更新指定的表的记录，按主键值来查找
        /// </summary>
        /// <param name="t">实体对象</param>
        /// <returns></returns>
        public override ExecuteResult Update(T t)
        {
            NHashtable ht = new NHashtable();
            ht = CreateContentValues(t);
            //主键
            object updValue = null;
            //取出主键字段信息
            PropertyInfo pi = ReflectHelper.getFirstDbKeyField<T>();
            if (pi != null)
            {
                // Update(string, ...) treats the last enumerated key as the WHERE value, so the
                // key is removed here and added back at the end after the other columns.
                ht.Remove(pi.Name);
                //取出主键值
                updValue = pi.GetValue(t, null);
            }
            else
            {
                // An entity without a key property is not updated; a failed result is returned
                // instead of an exception.
                return new ExecuteResult { ResultString = "未找到主键！", Success = false };
            }
            ht.Add(pi.Name, updValue);
            //修改where条件
            ExecuteResult result = this.Update(_TableName, ht, "Where " + pi.Name + " = @" + pi.Name, "Where " + pi.Name + " = " + TypeConvert.GetRealVal(updValue));
            // ID is overwritten with the key value converted to int, replacing the @@identity
            // value set by the execution.
            result.ID = Dornelor.ConvertHelper.ConvertToIntWithOutNull(updValue);
            return result;
        }

        /// <summary>
        /// 更新指定的表的记录（后面为参数化）
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="ht">参数动态表</param>
        /// <param name="where">where条件</param>
        /// <returns></returns>
        public override ExecuteResult Update(string tableName, NHashtable ht, string where)
        {
            // With an empty realWhere the reported Sql equals the parameterized text.
            return Update(tableName, ht, where, string.Empty);
        }
        /// <summary>
        /// 更新指定的表的记录（后面为参数化）
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="ht">参数动态表</param>
        /// <param name="where">where条件</param>
        /// <returns></returns>
        public ExecuteResult Update(string tableName, NHashtable ht, string where, string realWhere)
        {
            string sql = "update [" + tableName + "] set ";
            string realSql = sql;
            int i = 0;
            // The last enumerated key is never written to SET; its value only feeds the WHERE
            // placeholder. ht is still passed whole, so the parameter array holds one value per
            // key in enumeration order. Keys Name, Age and ID give update [T] set
            // [Name]=@Name,[Age]=@Age Where ID = @ID.
            foreach (string key in ht.Keys)
            {
                //最后一项主键值是where值，所以不取
                if (i == ht.Count - 1)
                {
                    break;
                }
                sql += "[" + key + "]=@" + key;
                realSql += key + "=" + TypeConvert.GetRealVal(ht[key]);
                // A comma follows every item except the second-to-last key, which is the final SET
                // item.
                if (i < ht.Count - 2)
                {
                    sql += ",";
                    realSql += ",";
                }
                i++;
            }
            sql = sql + " " + where;
            if (string.IsNullOrEmpty(realWhere))
            {
                realSql = sql;
            }
            else
            {
                realSql = realSql + " " + realWhere;
            }
            //返回的执行结果
            ExecuteResult result = new ExecuteResult();
            result.Success = true;
            result.Sql = realSql;
            try
            {
                result = this.ExecuteSQLWithResult(sql, ht);
                result.IsAdd = false;
                result.Sql = realSql;
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.ResultString = ex.ToString();
            }
            return result;
        }
        /// <summary>
        /// 根据表ID删除记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public override ExecuteResult Delete(long id)
        {
            // The id is written into the text as a number, so no parameters are passed.
            string sql = "Delete from " + _TableName + " Where " + _KeyProper.Name + " = " + id;
            return this.ExecuteSQLWithResult(sql, null);
        }

        public override ExecuteResult Delete(Guid guid)
        {
            // Matches a column literally named guid, with the value quoted as text.
            string sql = "Delete from " + _TableName + " Where guid = '" + guid + "'";
            return this.ExecuteSQLWithResult(sql, null);
        }
        /// <summary>
        /// 删除满足某条件的记录
        /// </summary>
        public override ExecuteResult Delete(T t)
        {
            string sql = "Delete from " + _TableName;
            // When BuildWhere returns an empty string, the statement has no filter and removes
            // every row of the table.
            string where = BuildWhere(t);
            NHashtable ht = BuildParams(t);
            if (!string.IsNullOrEmpty(where))
                where = " where " + where;
            sql += where;
            return ExecuteSQLWithResult(sql, ht);

        }
        /// <summary>
        /// 从Hashtable到数据库参数数组的映射
        /// </summary>
        /// <param name="ht">Hashtable</param>
        /// <returns></returns>
        private OleDbParameter[] GetDbParameterArray(NHashtable ht)
        {
            // Returns null for a null or empty table. Each key becomes an @-prefixed input
            // parameter in enumeration order, with its type from TypeConvert.ChangeToAccessType.
            OleDbParameter[] param = null;
            if (ht != null && ht.Count > 0)
            {
                param = new OleDbParameter[ht.Count];
                int i = 0;
                foreach (string key in ht.Keys)
                {
                    OleDbType dbType = TypeConvert.ChangeToAccessType(ht[key]);
                    // Size is the length of the value's ToString, so 12345 gives 5. Null gives 0,
                    // and CreateParam then omits the size.
                    int len = ht[key] == null ? 0 : ht[key].ToString().Length;
                    // Null values are sent as DBNull.Value, which the provider passes as SQL NULL.
                    object oVal = ht[key] == null ? DBNull.Value : ht[key];
                    OleDbParameter oleParam = _OleDbHelper.CreateInParam("@" + key, dbType, len, oVal);
                    param[i] = oleParam;
                    i++;
                }
            }
            return param;
        }
        #endregion

        #region 业务方法组合
        #region 根据传入的实体对象按条件查询

        /// <summary>
        /// 根据主键取得记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public override T Fetch(long id)
        {
            // The id is concatenated as a number against the key property's name as the column.
            string sql = "select * from " + _TableName + " where " + _KeyProper.Name + "=" + id;
            return Fetch(sql);
        }

        public override T Fetch(Guid guid)
        {
            string sql = "select * from " + _TableName + " where guid='" + guid.ToString() + "'";
            return Fetch(sql);
        }
        /// <summary>
        /// 根据传入的sql，取得记录
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override T Fetch(string sql)
        {
            return Fetch(sql, null);
        }
        /// <summary>
        /// 根据传入的sql，取得记录
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="nht"></param>
        /// <returns></returns>
        public override T Fetch(string sql, NHashtable nht)
        {
            // Reads one row for the query and maps it to T through Fetch(DataRow).
            DataRow dr = GetDataRow(sql, nht);
            return Fetch(dr);
        }
        /// <summary>
        /// 按照传入的实体对象进行查询
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public override T Fetch(T t)
        {
            // Runs the full filtered query and keeps only the first entity. With no match it
            // returns default(T), which is null for reference types.
            List<T> resultList = this.FetchList(t);
            if (resultList.Count > 0)
                return resultList[0];
            else
                return default(T);
        }
        /// <summary>
        /// 返回表中全部记录的列表
        /// </summary>
        /// <returns></returns>
        public override List<T> FetchList()
        {
            string sql = "select * from " + _TableName;
            return FetchList(sql);
        }


        /// <summary>
        /// 按照传入的sql返回列表
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override List<T> FetchList(string sql)
        {
            return FetchList(sql, null);
        }

        /// <summary>
        /// 按照传入的sql返回列表
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override List<T> FetchList(string sql, NHashtable ht)
        {
            List<T> resultList = new List<T>();
            DataTable dt = GetDataTable(sql, ht);
            // A null table yields an empty list instead of null.
            if (dt == null)
                return resultList;

            foreach (DataRow dr in dt.Rows)
            {
                T t = Fetch(dr);
                resultList.Add(t);
            }
            return resultList;

        }

        public override List<T> FetchList(T t, string whereClause)
        {
            string sql = "select * from " + _TableName;
            string where = BuildWhere(t);
            NHashtable ht = BuildParams(t);
            if (!string.IsNullOrEmpty(where))
            {
                where = " where " + where;
            }
            // The extra whereClause is joined with and after the entity-derived filter, or becomes
            // the whole filter when the entity gives none. A entity filter A plus clause B gives
            // where A and B.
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

            where = where + whereClause;
            sql += where;
            return FetchList(sql, ht);
        }

        /// <summary>
        /// 按照传入的T表T类型的数据返回C#对象
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public override List<T> FetchList(T t)
        {
            string sql = "select * from " + _TableName;
            string where = BuildWhere(t);
            NHashtable ht = BuildParams(t);
            if (!string.IsNullOrEmpty(where))
                where = " where " + where;
            sql += where;
            return FetchList(sql, ht);

        }
        /// <summary>
        /// 通过数据行数组取得列表
        /// </summary>
        /// <param name="drs"></param>
        /// <returns></returns>
        public override List<T> FetchList(DataRow[] drs)
        {
            List<T> resultList = new List<T>();
            foreach (DataRow dr in drs)
            {
                T t = Fetch(dr);
                resultList.Add(t);
            }
            return resultList;
        }
        /// <summary>
        /// 通过数据表取得列表
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private List<T> FetchList(DataTable dt)
        {
            List<T> resultList = new List<T>();
            if (dt == null)
                return resultList;

            foreach (DataRow dr in dt.Rows)
            {
                T t = Fetch(dr);
                resultList.Add(t);
            }
            return resultList;

        }

        #endregion
        #region 分页方法
        /// <summary>
        /// 根据传入的C#对象，取得分页列表的数据
        /// </summary>
        /// <param name="t"></param>
        /// <param name="pagedQuery">分页开始结束行数</param>
        /// <returns></returns>
        public override List<T> FetchPageList(T t, PagedQuery pagedQuery)
        {
            // InitPagedQuery runs before GetDataTable, so the paged query is complete when its SQL
            // is built.
            this.InitPagedQuery(t, pagedQuery);
            DataTable dt = GetDataTable(pagedQuery);
            return FetchList(dt);
        }
        /// <summary>
        /// 根据传入的C#对象，取得分页记录数量
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public override int FetchCount(T t, PagedQuery pagedQuery)
        {
            // Same preparation as FetchPageList, so the count uses the filter that the page query
            // uses.
            this.InitPagedQuery(t, pagedQuery);
            return GetCount(pagedQuery);
        }
        #endregion
        #region 按条件查询满足的记录数

        /// <summary>
        /// 根据传入的C#对象，取得数据库符合条件的记录条数
        /// </summary>
        /// <param name="t">传入的实体对象</param>
        /// <returns></returns>
        public override int FetchCount(T t)
        {
            string sql = "select Count(*) from " + _TableName;
            string where = BuildWhere(t);
            NHashtable ht = BuildParams(t);
            if (!string.IsNullOrEmpty(where))
                where = " where " + where;
            sql += where;
            // The count comes back as the first column of the first row, or 0 when no row is
            // returned.
            object obj = GetDataObject(sql, ht);
            return Dornelor.ConvertHelper.ConvertToIntWithMinValue(obj);
        }
        #endregion
        #endregion

        #endregion 底层基础代码
    }
}
