/*
 * Implements the MySQL side of the DBHandler<T> operations. It covers schema work (creating
 * databases, tables, columns and a workflow view, and reading table and column metadata from
 * information_schema), plain and parameterized SQL execution, and reflection-driven create, read,
 * update and delete for entities of type T. Statements are mostly built as strings here and run
 * through one MysqlHelper, which opens a fresh connection per call; the ExecuteSQLWithResult
 * overloads instead use _DbTransaction's connection when it is set. NHashtable keys become @-named
 * MySqlParameters in GetDbParameterArray, so the SQL text and the hashtable must use the same
 * names. Most write methods report failures inside an ExecuteResult, while read methods let
 * exceptions propagate to the caller.
 */
using MySql.Data.MySqlClient;

namespace Galritix.Mysql
{
    using Dornelor;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Reflection;

	/// <summary>
	/// Generic over the entity type T; the table name, key property and transaction come from the
	/// inherited members _TableName, _KeyProper and _DbTransaction.
	/// </summary>
	internal class Manager<T> : Galritix.DBHandler<T>
    {
        /// <summary>
        /// One helper per manager. Both constructors replace its default connection string, so
        /// every call routed through _MysqlHelper connects with the string given to the
        /// constructor.
        /// </summary>
        private MysqlHelper _MysqlHelper = new MysqlHelper();

        public Manager(string connectionString, DatabaseType databaseType)
            : base(databaseType)
        {
            _MysqlHelper.ConnectionString = connectionString;
        }

        /// <summary>
        /// The transaction is handed to the base class and later cast to MySqlTransaction by the
        /// ExecuteSQLWithResult overloads, so it must come from MySql.Data. Reads,
        /// ExcuteTransactionSQL and ExecuteSQLWithConn still open their own connections and run
        /// outside it.
        /// </summary>
        public Manager(string connectionString, DatabaseType databaseType, System.Data.Common.DbTransaction dbTransaction)
            : base(databaseType, dbTransaction)
        {
            _MysqlHelper.ConnectionString = connectionString;
        }

        /// <summary>
        /// Connects with the connection string passed in rather than the helper's, and puts dbname
        /// into the statement text directly. A failing Open throws to the caller, while a failing
        /// CREATE returns Success = false with a fixed message followed by the exception text.
        /// </summary>
        public override ExecuteResult CreateDB(string connectionString, string dbname)
        {
            ExecuteResult result = new ExecuteResult();
            MySqlConnection connection = new MySqlConnection(connectionString);

            MySqlCommand command = new MySqlCommand("CREATE DATABASE " + dbname + ";", connection);

            connection.Open();
            try
            {
                command.ExecuteNonQuery();
                connection.Close();
                result.Success = true;
            }
            catch (Exception ex)
            {
                connection.Close();
                result.Success = false;
                result.ResultString = "建立数据库失败!" + ex.ToString();
            }
            return result;
        }

        /// <summary>
        /// Lists the tables of schema dbname, taking each table comment as TableCNName; an unknown
        /// schema gives an empty list.
        /// </summary>
        public override List<TableClass> GetDbTableList(string dbname)
        {
            List<TableClass> list = new List<TableClass>();

            var sql = @"select table_name,table_comment from information_schema.tables where table_schema=@dbname";
            NHashtable ht = new NHashtable();
            ht.Add("dbname", dbname);

            DataTable dt = GetDataTable(sql, ht);
            foreach (DataRow dr in dt.Rows)
            {
                TableClass tc = new TableClass();

                tc.TableName = dr["table_name"].ToString();
                tc.TableCNName = dr["table_comment"].ToString();
                list.Add(tc);
            }
            return list;
        }

        /// <summary>
        /// Turns each column of tblname in schema dbname into a FieldClass, translating the MySQL
        /// column type into a C# type name.
        /// </summary>
        public override List<FieldClass> GetTblFieldList(string dbname,string tblname)
        {
            List<FieldClass> list = new List<FieldClass>();

             var sql = @"select COLUMN_NAME,IS_NULLABLE,COLUMN_TYPE,COLUMN_KEY,COLUMN_COMMENT from information_schema.COLUMNS where table_name = @tblname and table_schema = @dbname";
            NHashtable ht = new NHashtable();
            ht.Add("tblname", tblname);
            ht.Add("dbname", dbname);

            DataTable dt = GetDataTable(sql, ht);
            foreach (DataRow dr in dt.Rows)
            {
                FieldClass fc = new FieldClass();
                fc.FieldName = dr["COLUMN_NAME"].ToString();
                fc.FieldCNName = dr["COLUMN_COMMENT"].ToString();
                // IS_NULLABLE holds YES or NO, so an upper-cased substring test yields the flag.
                fc.Nullable = dr["IS_NULLABLE"].ToString ().ToUpper ().IndexOf ("YES") > -1;

                //类型反射映射
                string ctypename = dr["COLUMN_TYPE"].ToString().ToLower();
                // The tests run in this order and the first match wins. A type containing int but
                // not big (int(11), tinyint(4)) becomes int?, and bigint(20) fails that test
                // because of big and becomes long?. Decimal and double become double?, varchar and
                // longtext become string, and anything containing date (date, datetime) becomes
                // DateTime, with ? only when the column is nullable. Any other type, such as char
                // or float, leaves FieldTypeName unassigned.
                if (ctypename.IndexOf("int")>-1 && ctypename.IndexOf("big")<0)
                {
                    fc.FieldTypeName = "int";
                    fc.FieldTypeName += "?";
                 
                }
                else
                    if (ctypename.IndexOf("bigint") > -1)
                    {
                        fc.FieldTypeName = "long";
                        fc.FieldTypeName += "?";
                    }
                    else if (ctypename.IndexOf("decimal") > -1 || ctypename.IndexOf("double") > -1)
                    {
                        fc.FieldTypeName = "double";
                        fc.FieldTypeName += "?";
                    }
                    else
                        if(ctypename.IndexOf("varchar")>-1)
                        {
                              fc.FieldTypeName = "string";
                        }
                        else if(ctypename.IndexOf ("longtext")>-1)
                        {
                              fc.FieldTypeName = "string";
                        }
                            else  if (ctypename.IndexOf ("date")>-1)
                        {
                            fc.FieldTypeName = "DateTime";
                            if (fc.Nullable)
                                fc.FieldTypeName += "?";
                        }
               

                 // COLUMN_KEY is PRI for primary-key columns. The override below replaces whatever
                 // the mapping chose, so an int(11) key reports long instead of int?.
                 fc.IsPrimaryKey  = dr["COLUMN_KEY"].ToString().ToUpper().IndexOf("PRI") > -1;

                 if (fc.IsPrimaryKey )
                 { 
                     //不管数据库表是什么，主键类型都是long
                    fc.FieldTypeName="long";
                 }
                

                list.Add(fc);
            }
            return list;
        }

        /// <summary>
        /// Creates tableName with a fixed column set: an auto-increment INT key ID, user id, name
        /// and date columns for adding and editing, and two varchar GUID columns.
        /// </summary>
        public override ExecuteResult CreateTable(string tableName)
        {
           
            var sql = @"Create TABLE " + tableName +"(";
            sql += "ID INT not null auto_increment primary key,"; //--主键Id
            sql += "AddUser_Id bigint(20) DEFAULT NULL,"; //--添加人
            sql += "AddUser_Name varchar(200) DEFAULT NULL,"; //--添加人
            sql += "AddTime date DEFAULT NULL,";  //--添加时间
            sql += "EditUser_Id bigint(20) DEFAULT NULL,"; //--编辑人
            sql += "EditUser_Name varchar(200) DEFAULT NULL,"; //--编辑人
            sql += "EditTime date DEFAULT NULL,";             //--编辑时间
            sql += "Guid varchar(200) DEFAULT NULL,";
            sql += "AffixGuid varchar(200) DEFAULT NULL";
            sql += ")";

            return ExecuteSQLWithResult(sql);
        }

        /// <summary>
        /// 反射实体生成表
        /// 反射的目的是对应，表的name名和属性的name名必须一致，类型则会自动根据反射类型生成
        /// 应该慎重使用该方法，仅在建新表的情况下使用
        /// </summary>
        /// <returns></returns>
        public override ExecuteResult CreateTable()
        {
            // Builds one column per property from GetPropertyInfoArray, naming each column after
            // its property, so the entity and the table share names.
            var sql = @"Create TABLE " + _TableName + @"(";
            var strslq = string.Empty;
            var pis = GetPropertyInfoArray();

            foreach (var pi in pis)
            {
                var strDbtype = string.Empty;
                // The switch matches the CLR type's full name, so Nullable types need their own
                // cases. A property of any other type, such as bool or decimal, gets no type text
                // after its name.
                switch (pi.PropertyType.ToString())
                {
                    case "System.Int64":
                        strDbtype = " BIGINT";
                        break;
                    case "System.Int32":
                        strDbtype = " INT";//int
                        break;
                    case "System.String":
                        strDbtype = " VARCHAR(200)";
                        break;
                    case "System.DateTime":
                        strDbtype = " DATE";
                        break;
                    case "System.Double":
                        strDbtype = " DOUBLE";
                        break;

                    case "System.Nullable`1[System.Int32]":
                        strDbtype = " INT";
                        break;
                    case "System.Nullable`1[System.Int64]":
                        strDbtype = " BIGINT";
                        break;
                    case "System.Nullable`1[System.DateTime]":
                        strDbtype = " DATE";
                        break;
                    case "System.Nullable`1[System.Double]":
                        strDbtype = " DOUBLE";
                        break;
                }

                var strval = pi.Name + strDbtype;
                // The property that IsPrimaryKey accepts becomes the auto-increment primary key.
                if (IsPrimaryKey(pi.Name))
                    strval += " not null auto_increment primary key"; //--主键Id
                // A comma goes before every column after the first. For a long key property Id
                // followed by a string Name, the list becomes "Id BIGINT not null auto_increment
                // primary key,Name VARCHAR(200)".
                if (!string.IsNullOrEmpty(strslq))
                    strval = "," + strval;
                strslq += strval;
            }
            sql += strslq;
            sql += ")";

            return ExecuteSQLWithResult(sql);
        }


        public override ExecuteResult ModifyTable(string oldTableName,string newTableName)
        {
            // Both names go into the statement unquoted.
            var sql = @"ALTER  TABLE " + oldTableName + " RENAME TO " + newTableName+"";
            return ExecuteSQLWithResult(sql);
        }

        /// <summary>
        /// Translates a numeric FieldType code into column type text that already has its leading
        /// space. Codes 1 and 2 give INT, 3 gives VARCHAR(200), 4 gives DATE, and any other code
        /// falls back to VARCHAR(200).
        /// </summary>
        public string GetFieldTypeName(Int32 fieldTypeCode)
        {
            switch (fieldTypeCode)
            {
                case 1:
                    return " INT";
                case 2:
                    return " INT";
                case 3:
                    return " VARCHAR(200)";
                case 4:
                    return " DATE";
                default:
                    return " VARCHAR(200)";
            }
        }

        public override ExecuteResult CreateField(FieldClass field)
        {
            // The table and column names are concatenated as given; the type text comes from
            // GetFieldTypeName.
            var sql = @"ALTER TABLE " + field.TableName + " ADD " + field.FieldName + " " + GetFieldTypeName(field.FieldType);
            return ExecuteSQLWithResult(sql);
        }

        public override ExecuteResult DeleteField(FieldClass field)
        {
            // Removes the column, along with its data, from field.TableName.
            var sql = "ALTER TABLE " + field.TableName + " DROP COLUMN " + field.FieldName + "";
            return ExecuteSQLWithResult(sql);
        }

        public override ExecuteResult ModifyField(FieldClass oldField, FieldClass newField)
        {
           // CHANGE renames and retypes in one statement. The column stays in oldField's table,
           // takes newField's name and gets newField's type, so a type-only change needs the same
           // name on both fields.
           var sql = @"ALTER TABLE " + oldField.TableName + " CHANGE " + oldField.FieldName + " " + newField.FieldName + " " + GetFieldTypeName(newField.FieldType) + "";
           return ExecuteSQLWithResult(sql);
        }

        public override ExecuteResult CreateBizFlowView(string flowCode,string bizViewName, string primary, string datasouceSQL)
        {
            var result = new ExecuteResult();
            var sql = string.Empty;
            // Builds a view over the rows of datasouceSQL (aliased t), left-joined to WF_Current
            // on t.<primary> = BizRecordGuid. Each IF(... IS NULL, ...) fills a default when no
            // workflow row matched or the column is NULL: the flowCode argument, the record's own
            // primary value and ID, state 1, a fixed green HTML label and node level 0. ActorId
            // and ActorName stay NULL in that case, and the source query must expose ID and the
            // column named by primary.
            var sql1 = @"CREATE OR REPLACE VIEW " + bizViewName + " AS select t.*,IF(o.FlowCode IS NULL,@flowCode,o.FlowCode) as FlowCode,IF(o.BizRecordGuid IS NULL,t." + primary + ",o.BizRecordGuid) as BizRecordGuid,IF(o.BizRecordId IS NULL,t.ID,o.BizRecordId) as BizRecordId,IF(o.BizRecordState IS NULL,1,o.BizRecordState) as BizRecordState,IF(o.BizRecordState_Text IS NULL,'<span style=\"color:green\">未申报</span>',o.BizRecordState_Text) as BizRecordState_Text,IF(o.CurrentNodeLevel IS NULL,0,o.CurrentNodeLevel) as CurrentNodeLevel,o.ActorId,o.ActorName from ( " + datasouceSQL + ") t ";
            // The workflow rows are filtered with LIKE, so % or _ inside flowCode act as
            // wildcards.
            sql = sql1 + "left join (select * from WF_Current where FlowCode like @flowCode) o on t." + primary + "=o.BizRecordGuid";

            NHashtable ht = new NHashtable();
            ht.Add("flowCode", flowCode);
   
            return ExecuteSQLWithResult(sql, ht);
        }

        public override ExecuteResult TestConnnection()
        {
            return null;
        }

        /// <summary>
        /// 查询sql,返回DataTable类型的datatable对象
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override DataTable GetDataTable(string sql)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = _MysqlHelper.GetDataSet(CommandType.Text,sql, null);
            }
            catch (Exception ee)
            { throw ee; }
            // Only the first result set is returned. A statement that produces no result set
            // leaves the DataSet with no tables, and indexing Tables[0] then throws.
            return ds.Tables[0];
        }

        /// <summary>
        /// 参数化
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="ht"></param>
        /// <returns></returns>
        public override DataTable GetDataTable(string sql, NHashtable ht)
        {
            DataSet ds = new DataSet(); 
            MySqlParameter[] param = GetDbParameterArray(ht);
            try
            {
                ds =  _MysqlHelper.GetDataSet(CommandType.Text,sql, param);
            }
            catch (Exception ee)
            { throw ee; }
            return ds.Tables[0];
        }

        public override DataTable GetDataTableWithStoreProc(string storeProcName)
        {
           // Runs the procedure with no arguments; the null table becomes a null parameter array.
           return  GetDataTableWithStoreProc(storeProcName,null);
        }

        /// <summary>
        /// 执行存储过程，返回DataTable对象
        /// </summary>
        /// <param name="storeProcName"></param>
        /// <param name="ht"></param>
        /// <returns></returns>
        public override DataTable GetDataTableWithStoreProc(string storeProcName, NHashtable ht)
        {
            DataSet ds = new DataSet();
            MySqlParameter[] param = GetDbParameterArray(ht);
            try
            {
                // With CommandType.StoredProcedure the text is the procedure name, and the ht keys
                // become its @-named arguments.
                ds = _MysqlHelper.GetDataSet(CommandType.StoredProcedure, storeProcName, param);
            }
            catch (Exception ee)
            { throw ee; }
            return ds.Tables[0];
        }

        /// <summary>
        /// 执行sql，返回执行结果
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override ExecuteResult ExecuteSQLWithResult(string sql)
        {
            var result = new ExecuteResult();
            // Success starts true and is cleared only by an exception, whose text goes to
            // ResultString; unlike the parameterized overload, this one never fills ID.
            result.Success = true;
            result.Sql = sql;
            try
            {
                // With a transaction set, the statement runs on that transaction's connection and
                // is not committed here. Otherwise the helper opens and disposes a connection of
                // its own.
                if (_DbTransaction == null)
                    _MysqlHelper.ExecuteNonQuery(CommandType.Text, sql, null);
                else
                    _MysqlHelper.ExecuteNonQuery((MySqlTransaction)_DbTransaction, CommandType.Text, sql, null);
            }
            catch (Exception ee)
            {
                result.Success = false;
                result.ResultString = ee.ToString();
            }
            return result;
        }

        public override ExecuteResult ExecuteSQLWithConn(string conn, string sql)
        {
            var result = new ExecuteResult();
            result.Success = true;
            result.Sql = sql;
            try
            {
                // A throwaway helper runs the statement against a separate connection string,
                // bypassing both _MysqlHelper's connection and any transaction.
                new MysqlHelper { ConnectionString = conn }.ExecuteNonQuery(CommandType.Text, sql, null);
            }
            catch (Exception ee)
            {
                result.Success = false;
                result.ResultString = ee.ToString();
            }
            return result;
        }

        public override ExecuteResult ExecuteSQLWithResult(string sql, NHashtable ht)
        {
            var result = new ExecuteResult();
            result.Success = true;
            result.Sql = sql;
            try
            {
                MySqlParameter[] param = GetDbParameterArray(ht);
                var count = _DbTransaction == null
                    ? _MysqlHelper.ExecuteNonQuery(CommandType.Text, sql, param)
                    : _MysqlHelper.ExecuteNonQuery((MySqlTransaction)_DbTransaction, CommandType.Text, sql, param);
                // The helper returns LastInsertedId when the statement generated one, and the
                // affected-row count otherwise. So ID holds the new key after an auto-increment
                // insert (say 57) but the row count (say 1) after an update or delete. A result of
                // 0 leaves ID unset, and the long value is cast to int.
                if (count > 0)
                {
                    result.ID = (int)count;
                }
            }
            catch (Exception ee)
            {
                result.Success = false;
                result.ResultString = ee.ToString();
            }
            return result;
        }

        /// <summary>
        /// 带事务方式执行SQL批处理
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override ExecuteResult ExcuteTransactionSQL(string sql, NHashtable ht)
        {
            var result = new ExecuteResult();
            result.Success = true;
            result.Sql = sql;
            try
            {
                MySqlParameter[] param = GetDbParameterArray(ht);
                // The helper opens, commits or rolls back its own transaction, independent of
                // _DbTransaction. The value is the affected-row count, since that path never reads
                // LastInsertedId.
                var count = _MysqlHelper.ExcuteTransactionSQL(sql, param);
                if (count > 0)
                {
                    result.ID = count;
                }
            }
            catch (Exception ee)
            {
                result.Success = false;
                result.ResultString = ee.ToString();
            }
            return result;
        }

        public override object GetDataObject(string sql)
        {
            object obj = null;
            try
            {
                obj = GetDataObject(sql, null);
            }
            catch (Exception ee)
            { throw ee; }
            return obj;
        }

        /// <summary>
        /// 参数化
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="ht"></param>
        /// <returns></returns>
        public override object GetDataObject(string sql, NHashtable ht)
        {
            MySqlParameter[] param = GetDbParameterArray(ht);
            try
            {
                // ExecuteScalar yields the first column of the first row, or null when the query
                // returns no rows.
                return _MysqlHelper.ExecuteScalar(CommandType.Text,sql, param);
            }
            catch (Exception ee)
            { throw ee; }
            
        }

        public override DataTable GetDataTable(PagedQuery pagedQuery)
        {
            //如果设置了不同的表名，则表名处理
            var tableName = string.IsNullOrEmpty(pagedQuery.TableName) ? _TableName : pagedQuery.TableName;

        
            var sql = string.Empty;
            var wherelause = string.Empty;
            var sortByClause = string.Empty;
            // TMPWhereClause is inserted as written and bound with TMPParamList, so its @names
            // must match that list's keys. The table is aliased t, so the where and sort clauses
            // may refer to t.
            if (!string.IsNullOrEmpty(pagedQuery.TMPWhereClause)) wherelause = " where " + pagedQuery.TMPWhereClause;

            // Without a SortClause the page is ordered by IdField, so the limit always applies to
            // an ordered result.
            if (!string.IsNullOrEmpty(pagedQuery.SortClause)) sortByClause = pagedQuery.SortClause;
            else sortByClause = pagedQuery.IdField;
            // PageIndex is 1-based: with PageSize 20 and PageIndex 3 the offset is 20*(3-1) = 40,
            // giving limit 40,20.
            sql = string.Format(@"select * from " + tableName + " t " + wherelause + @" order by " + sortByClause +
                                  @" limit {0},{1}", pagedQuery.PageSize*(pagedQuery.PageIndex - 1),
                                  pagedQuery.PageSize);

            var datatable = new DataTable();
            try
            {
                datatable = GetDataTable(sql, pagedQuery.TMPParamList);
            }
            catch (Exception ee)
            {
                throw ee;
            }
            return datatable;
        }

        public override int GetCount(PagedQuery pagedQuery)
        {
            var tableName = string.IsNullOrEmpty(pagedQuery.TableName) ? _TableName : pagedQuery.TableName;
            // Uses the same table and where clause as the paged query but no ordering or limit, so
            // the count spans all pages.
            var sql = @"select Count(1) from " + tableName + " t " +
                          (string.IsNullOrEmpty(pagedQuery.TMPWhereClause)
                               ? string.Empty
                               : " where " + pagedQuery.TMPWhereClause);

            object obj = null;
            try
            {
                obj = GetDataObject(sql, pagedQuery.TMPParamList);
                // The scalar is parsed through its text form into an int.
                return int.Parse(obj.ToString());
            }
            catch (Exception ee)
            { throw ee; }
            
        }

        /// <summary>
        /// 插入记录
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="ht"></param>
        /// <returns></returns>
        public override ExecuteResult Insert(string tableName, NHashtable ht)
        {
            // Builds two statements from the same key enumeration. The executed text uses @key
            // placeholders; makeUpSql carries values rendered by TypeConvert.GetRealVal and is
            // only stored in result.Sql. With keys Name and Age, the executed text is insert into
            // tbl(Name,Age) values(@Name,@Age).
            string sql = "insert into " + tableName + "(";
            string makeUpSql = string.Empty;
            int i = 0;

            foreach (string strKey in ht.Keys)
            {
                sql += strKey;
                // The counter i places a comma after every column except the last.
                if (i < ht.Count - 1)
                    sql += ",";
                i++;
            }

            sql += ")";

            sql += " values(";
            makeUpSql = sql;
            i = 0;
            var sqlwithval = string.Empty;
            foreach (string strKey in ht.Keys)
            {
                sql = sql + "@" + strKey;

                sqlwithval = TypeConvert.GetRealVal(ht[strKey]);
                makeUpSql += sqlwithval;

                if (i < ht.Count - 1)
                {
                    sql += ",";
                    makeUpSql += ",";
                }
                i++;
            }

            sql += ")";
            makeUpSql += ")";
            var result = new ExecuteResult();
            try
            {
                result.Success = true;
                // The call replaces the result created above and catches its own errors, so
                // Success reflects the execution and ID holds the generated key for an
                // auto-increment table.
                result = ExecuteSQLWithResult(sql, ht);

                result.IsAdd = true;
                // result.Sql is overwritten with the literal-value text instead of the
                // parameterized statement.
                result.Sql = makeUpSql;

            }
            catch (Exception ee)
            {
                result.Success = false;
                result.ResultString = ee.ToString();
            }

            return result;
        }

        public override ExecuteResult Insert(T t)
        {
            NHashtable h = new NHashtable();

            h = CreateContentValues(t);
            PropertyInfo pi = ReflectHelper.getFirstDbKeyField<T>();
            if (pi != null)
            {
                // When IsKeyFilledByTable reports that the table fills the key, the key's entry is
                // dropped so MySQL generates the value, which then comes back in result.ID.
                bool autoIncrement = ReflectHelper.IsKeyFilledByTable(pi);
                if(autoIncrement)
                {
                    h.Remove(pi.Name);
                }
            }
            return Insert(_TableName, h);
        }

        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="ht"></param>
        /// <param name="where"></param>
        /// <returns></returns>
        public ExecuteResult Update(string tableName, NHashtable ht,string where,string realWhere)
        {
            string sql = "update " + tableName + " set ";
            string makeUpSql = sql;
            int i = 0;
            // The loop stops before the last key, which is expected to be the column bound in
            // where and so stays out of SET. With keys A, B and Id it produces A=@A,B=@B. A gets a
            // comma because 0 < 1, B gets none because 1 < 1 is false, and Id hits the break.
            foreach (string strKey in ht.Keys)
            {
                if (i == ht.Count-1)
                {
                    break;
                }
                sql = sql + strKey + "=@" + strKey;
                makeUpSql = makeUpSql + strKey + "=" + TypeConvert.GetRealVal(ht[strKey]);
                if (i < ht.Count - 2)
                {
                    sql += ",";
                    makeUpSql += ",";
                }
                i++;
            }

            // where is appended as written and must use @names present in ht; realWhere is its
            // literal-value twin, used only for makeUpSql.
            sql = sql + " " + where;

            // Without realWhere, the logged text falls back to the parameterized statement.
            if (string.IsNullOrEmpty(realWhere))
            {
                makeUpSql = sql;
            }
            else
            {
                makeUpSql = makeUpSql + " " + realWhere;
            }

            var result = new ExecuteResult();
            try
            {
                // The full ht, including the key left out of SET, is still bound, so the @name in
                // where resolves.
                result = ExecuteSQLWithResult(sql, ht); 
                result.IsAdd = false;
                result.Sql = makeUpSql;
            }
            catch (Exception ee)
            {
                result.Success = false;
                result.ResultString = ee.ToString();
            }
            return result;
        }

        public override ExecuteResult Update(string tableName, NHashtable ht, string where)
        {
           // With no literal where, result.Sql ends up holding the parameterized statement.
           return Update(tableName,ht,where,string.Empty);
        }

        public override ExecuteResult Update(T t)
        {
            NHashtable h = new NHashtable();

            h = CreateContentValues(t);


            object pkValue = null;
            //查找主键
            PropertyInfo pi = ReflectHelper.getFirstDbKeyField<T>();
            if (pi != null)
            {
                // The key is removed here and added back below so that, if NHashtable enumerates
                // keys in insertion order, it comes last. That matters because the four-argument
                // Update leaves the last key out of SET and binds it only in the where clause.
                h.Remove(pi.Name);
                pkValue = pi.GetValue(t,null);
            }
            else
            {
                // Without a key property nothing runs, and a failed result with a fixed message is
                // returned.
                return new ExecuteResult() { ResultString = "未找到主键！",Success = false};
            }
            h.Add(pi.Name, pkValue);



            // The executed where binds @<key>, while the logged copy embeds the key value rendered
            // by TypeConvert.GetRealVal.
            ExecuteResult result = Update(_TableName, h, "Where " + pi.Name + " = @" + pi.Name,"Where " + pi.Name + " = " + TypeConvert.GetRealVal(pkValue));
        
            // ID is set from the key value, replacing the affected-row count that
            // ExecuteSQLWithResult put there.
            result.ID = ConvertHelper.ConvertToIntWithOutNull(pkValue);

            return result;
        }

        public override ExecuteResult Delete(long id)
        {
            // _KeyProper names the key column, and id is embedded as a number; the null table
            // means no parameters.
            string sql = "Delete from " + _TableName + " Where " + _KeyProper.Name + " = " + id;
            return ExecuteSQLWithResult(sql, null);
        }

        public override ExecuteResult Delete(Guid guid)
        {
            // Matches a column named guid against the Guid's text form in quotes.
            string sql = "Delete from " + _TableName + " Where guid = '" + guid + "'";
            return ExecuteSQLWithResult(sql, null);
        }

        public override ExecuteResult Delete(T t)
        {
            string sql = "Delete from " + _TableName;
            // If BuildWhere returns an empty string, no where clause is added and the delete
            // applies to every row of the table.
            string where = BuildWhere(t);
            NHashtable ht = BuildParams(t);

            if (!string.IsNullOrEmpty(where))
                where = " where " + where;

            sql += where;

            return ExecuteSQLWithResult(sql, ht);
        }

        /// <summary>
        /// 转化DB参数
        /// </summary>
        /// <param name="ht">要转化的hashtable</param>
        /// <returns>转化后的SQLParameter[]</returns>
        private MySqlParameter[] GetDbParameterArray(NHashtable ht)
        {
            // Returns null for a null or empty table, which PrepareCommand treats as no
            // parameters; otherwise the array follows key enumeration order.
            MySqlParameter[] param = null;
            if (ht != null && ht.Count > 0)
            {
                param = new MySqlParameter[ht.Count];
                int i = 0;
                foreach (string strKey in ht.Keys)
                {
                    // Each key becomes a parameter named @key, whose MySqlDbType
                    // TypeConvert.GetMysqlDbType picks from the value. A null value is sent as
                    // DBNull.Value, so the column receives SQL NULL.
                    var dbtype = TypeConvert.GetMysqlDbType(ht[strKey]);
                    var val = ht[strKey] == null ? DBNull.Value : ht[strKey];

                    var p = new MySqlParameter("@" + strKey,dbtype);
                    p.Value = val;
                    param[i] = p;
                    i++;
                }
            }
            return param;
        }

        /// <summary>
        /// 主键获取DataModel
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public override T Fetch(long id)
        {
            // If T has no key field, pi is null and reading pi.Name throws; id is embedded as a
            // number.
            var pi = ReflectHelper.getFirstDbKeyField<T>();
            return Fetch("select * from " + _TableName + " where " + pi.Name + "=" + id + "");
        }

        public override T Fetch(Guid guid)
        {
            // Like Delete(Guid), this matches a column named guid against the quoted text form.
            return Fetch("select * from " + _TableName + " where guid='" + guid.ToString() + "'");
        }

        public override T Fetch(string sql)
        {
            return Fetch(sql, null);
        }
        public override T Fetch(string sql, NHashtable nht)
        {
            // Fetch(DataRow) builds the T from the row that GetDataRow returns for the query.
            DataRow dr = GetDataRow(sql,nht);
            return Fetch(dr);
        }
        


        
        /// <summary>
        /// 按照条件对象查找第一个匹配的对象
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public override T Fetch(T t)
        {
            // Returns the first row the query yields, or default(T) (null for a class) when
            // nothing matches.
            List<T> l = FetchList(t);
            if (l.Count > 0)
                return  l[0];
            return default(T);
        }

        public override List<T> FetchList()
        {
            var sql = "select * from " + _TableName;
            return FetchList(sql, null);
        }

        public override List<T> FetchList(string sql)
        {
            return FetchList(sql, null);
        }
        public override List<T> FetchList(string sql, NHashtable ht)
        {
            List<T> list = new List<T>();
            DataTable dt = GetDataTable(sql, ht);
            // A null table gives an empty list, not an exception.
            if (dt == null) return list;

            foreach (DataRow dr in dt.Rows)
            {
                T t = Fetch(dr);
                list.Add(t);
            }
            return list;
        }


        /// <summary>
        /// 按照对象属性设置的条件加上可选的追加的查询条件查找相应的查找对象列表
        /// </summary>
        /// <param name="t"></param>
        /// <param name="whereClause"></param>
        /// <returns></returns>
        public override List<T> FetchList(T t,string whereClause)
        {
            string sql = "select * from " + _TableName;
            string where = BuildWhere(t);
            NHashtable ht = BuildParams(t);

            if (!string.IsNullOrEmpty(where))
            {
                where = " where " + where;
            }

            // The two condition sources are joined with and. With BuildWhere giving a=@a and
            // whereClause b>1, the result is " where a=@a and b>1". With only whereClause it is "
            // where b>1", and with neither no clause is added.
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
        /// List 根据查询实体对象查找对应对象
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
        /// Converts rows already in memory, without a query.
        /// </summary>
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
        /// 数据库记录行转化为数据对象
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private List<T> FetchList(DataTable dt)
        {
            // Used by FetchPageList to turn a fetched page into entities.
            List<T> list = new List<T>();
            if (dt == null) return list;

            foreach (DataRow dr in dt.Rows)
            {
                T t = Fetch(dr);
                list.Add(t);
            }
            return list;
        }

        
        public override List<T> FetchPageList(T t,PagedQuery pagedQuery)
        {
            // InitPagedQuery runs first, so pagedQuery is set up from t before GetDataTable builds
            // the page query from it.
            InitPagedQuery(t,pagedQuery);
            var dt = GetDataTable(pagedQuery);
            return FetchList(dt);
        }

        public override int FetchCount(T t,PagedQuery pagedQuery)
        {
            // Shares FetchPageList's preparation and GetCount shares its table and where clause,
            // so the total matches the pages.
            InitPagedQuery(t, pagedQuery);
            return GetCount(pagedQuery);
        }

        /// <summary>
        /// 带条件查询
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public override int FetchCount(T t)
        {
            // Counts rows matching the conditions BuildWhere derives from t, or all rows when it
            // returns nothing.
            string sql = "select Count(*) from " + _TableName;
            string where = BuildWhere(t);
            NHashtable ht = BuildParams(t);

            if (!string.IsNullOrEmpty(where))
                where = " where " + where;

            sql += where;

            var obj = GetDataObject(sql, ht);

            return ConvertHelper.ConvertToIntWithMinValue(obj);

        }
    }
}
