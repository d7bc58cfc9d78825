/*
 * Exposes one object per entity type T that forwards schema operations (databases, tables, fields,
 * views), raw SQL and stored-procedure calls, entity CRUD and paging to a handler obtained from
 * DBHandlerFactory. Every method looks up the handler anew from the current ConnectionString and
 * DatabaseType, so both properties must hold the intended values before a call, and changing them
 * redirects all later calls. The transaction-aware members instead pass a caller-supplied
 * DbTransaction to a three-argument GetHandler overload. Apart from Get_DatabaseType, which maps a
 * text key to the enum, and a few methods that post-process results, the members return whatever
 * the handler returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Dornelor;
using System.Data.Common;
namespace Galritix
{
    /// <summary>
    /// Generic over the entity type T, which is passed through to
    /// DBHandlerFactory.GetHandler&lt;T&gt; so the handler's object-mapping methods (Insert,
    /// Update, Fetch, FetchList) work with T; the class itself places no constraint on T.
    /// </summary>
    public class Logic<T>
    {
        /// <summary>
        /// Backing value for ConnectionString; it is read on every call rather than captured once,
        /// so assigning ConnectionString between calls takes effect on the very next call.
        /// </summary>
        private string _ConnectionString = "完整的连接字符串，支持不同数据库";
        /// <summary>
        /// Starts as DatabaseType.NO, the same value Get_DatabaseType returns for unknown keys;
        /// which handler the factory yields for NO is decided inside DBHandlerFactory.
        /// </summary>
        private DatabaseType _DatabaseType = DatabaseType.NO;

        /// <summary>
        /// Plain get/set with no validation; a null or empty value is stored as is and handed to
        /// the factory unchanged.
        /// </summary>
        public string ConnectionString
        {
            get { return _ConnectionString; }
            set { _ConnectionString = value; }
        }

        /// <summary>
        /// Selects which handler the factory builds; besides direct assignment,
        /// GetDbTableListByConnString and GetTblFieldListByConnString overwrite it as a side
        /// effect.
        /// </summary>
        public DatabaseType DatabaseType
        {
            get { return _DatabaseType; }
            set { _DatabaseType = value; }
        }

        //-------------------------------------------表和字段添加、修改、删除-------------------------------
        public ExecuteResult CreateDB(string connectionString, string dbname)
        {
            // Two connection strings are involved: the instance ConnectionString and DatabaseType
            // pick the handler, while the connectionString argument is what the handler's CreateDB
            // receives together with the new database name.
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).CreateDB(connectionString, dbname);
        }

        /// <summary>
        /// 获取数据库的所有表名
        /// </summary>
        /// <param name="dbname">数据库名</param>
        /// <returns></returns>
        public List<TableClass> GetDbTableList(string dbname)
        {
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).GetDbTableList(dbname);
        }

        public List<FieldClass> GetTblFieldList(string dbname, string tblname)
        {
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).GetTblFieldList(dbname, tblname);
        }

        /// <summary>
        /// 通过数据库类型获取数据库的所有表名
        /// </summary>
        /// <param name="dbname">数据库名</param>
        /// <param name="dbtype">数据库类型</param>
        /// <returns></returns>
        public List<TableClass> GetDbTableListByConnString(string dbname, string dbtype)
        {
            // Overwrites the instance DatabaseType before resolving the handler, so the parsed
            // type stays in effect for every later call on this object; an unrecognised dbtype
            // leaves it at NO.
            DatabaseType = Get_DatabaseType(dbtype);
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).GetDbTableList(dbname);
        }

        /// <summary>
        /// 通过数据库类型获取数据库表的所有列名
        /// </summary>
        /// <param name="dbname">数据库名</param>
        /// <param name="dbtype">数据库类型</param>
        /// <param name="tblname">表名</param>
        /// <returns></returns>
        public List<FieldClass> GetTblFieldListByConnString(string dbname, string dbtype, string tblname)
        {
            // Same side effect as GetDbTableListByConnString: the parsed type replaces
            // DatabaseType for good, then the field list is read through the handler for that
            // type.
            DatabaseType = Get_DatabaseType(dbtype);
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).GetTblFieldList(dbname, tblname);
        }

        public DatabaseType Get_DatabaseType(string dbtype)
        {
            // Matching is exact and case-sensitive: "mysql" yields Mysql, but "MySQL" or " mysql"
            // fall through to NO. A null dbtype matches no case label and also reaches the final
            // return.
            switch (dbtype)
            {
                case "sqlserver":
                    return DatabaseType.SqlServer;
                case "oracle":
                    return DatabaseType.Oracle;
                case "odbc":
                    return DatabaseType.ODBC;
                case "oledb":
                    return DatabaseType.OLEDB;
                case "sqlite":
                    return DatabaseType.SQLite;
                case "mysql":
                    return DatabaseType.Mysql;
                // The explicit "0" case returns the same value as the fallback below, so "0",
                // unknown keys and null all map to NO.
                case "0":
                    return DatabaseType.NO;
            }
            return DatabaseType.NO;
        }

        public ExecuteResult CreateTable(string tableName)
        {
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).CreateTable(tableName);
        }

        public ExecuteResult ModifyTable(string oldTableName, string newTableName)
        {
            // Renaming, field creation, deletion and modification all use the same handler lookup;
            // ModifyField passes both the old and the new FieldClass to the handler.
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).ModifyTable(oldTableName, newTableName);
        }

        public ExecuteResult CreateField(FieldClass field)
        {
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).CreateField(field);
        }

        public ExecuteResult DeleteField(FieldClass field)
        {
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).DeleteField(field);
        }

        public ExecuteResult ModifyField(FieldClass oldField, FieldClass newField)
        {
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).ModifyField(oldField, newField);
        }

        /// <summary>
        /// 创建表
        /// </summary>
        public ExecuteResult CreateTable()
        {
            // Unlike CreateTable(string), no name is passed here; the only inputs the handler
            // receives from this class are ConnectionString, DatabaseType and the type argument T.
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).CreateTable();
        }

        public ExecuteResult CreateBizFlowView(string flowCode, string bizViewName, string primary, string datasouceSQL)
        {
            // All four arguments go to the handler unchanged, including datasouceSQL, which is SQL
            // text supplied by the caller.
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).CreateBizFlowView(flowCode, bizViewName, primary, datasouceSQL);
        }

        /// <summary>
        /// 测试连接字符串
        /// </summary>              
        public ExecuteResult TestConnnection()
        {
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).TestConnnection();
        }

        //------------------------------------------DBHandler功能封装-------------------------------

        /// <summary>
        /// 查询返回DataTable
        /// </summary>
        /// <param name="sql">SQL语句</param>
        public DataTable FetchDataTable(string sql)
        {
            // The FetchDataTable and FetchDataTableWithStoreProc overloads map one-to-one to the
            // handler's GetDataTable and GetDataTableWithStoreProc, differing only in whether an
            // NHashtable of parameters is passed.
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).GetDataTable(sql);
        }

        /// <summary>
        /// 获取DataTable
        /// </summary>
        /// <param name="sql">输入SQL</param>
        /// <param name="ht">输入参数</param>
        /// <returns></returns>        
        public DataTable FetchDataTable(string sql, NHashtable ht)
        {
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).GetDataTable(sql, ht);
        }

        /// <summary>
        /// 查询返回DataTable
        /// </summary>
        /// <param name="storeProcName">存储过程名称</param>   
        public DataTable FetchDataTableWithStoreProc(string storeProcName)
        {
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).GetDataTableWithStoreProc(storeProcName);
        }

        /// <summary>
        /// 查询返回DataTable
        /// </summary>
        /// <param name="storeProcName">存储过程名称</param>   
        /// <param name="ht">传入参数</param>  
        public DataTable FetchDataTableWithStoreProc(string storeProcName, NHashtable ht)
        {
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).GetDataTableWithStoreProc(storeProcName, ht);
        }

        /// <summary>
        /// 更新操作
        /// </summary>
        /// <param name="sql">SQL语句</param>
        public ExecuteResult ExecuteSQLWithResult(string sql)
        {
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).ExecuteSQLWithResult(sql);
        }

        public ExecuteResult ExecuteSQLWithTrans(string sql, DbTransaction dbTransaction)
        {
            // Uses the three-argument GetHandler overload so that the caller's transaction is
            // given to the handler that runs the statement.
            ExecuteResult r = DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType, dbTransaction).ExecuteSQLWithResult(sql);
            // Copies the same transaction object onto the result, so a caller holding only the
            // result can still reach it; this line assumes the handler returned a non-null
            // ExecuteResult.
            r.DbTransaction = dbTransaction;
            return r;
        }
        public ExecuteResult ExecuteSQLWithConn(string conn, string sql)
        {
            // The handler type is still chosen from the instance ConnectionString and
            // DatabaseType, while the statement itself is handed the separate conn string,
            // whatever database conn points at.
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).ExecuteSQLWithConn(conn, sql);
        }

        /// <summary>
        /// 插入、更新操作
        /// </summary>
        /// <param name="sql">SQL语句</param>/// <param name="ht">替换参数值</param>
        /// <returns>返回执行结果</returns>
        public ExecuteResult ExecuteSQLWithResult(string sql, NHashtable ht)
        {
            // Parameter values travel in the NHashtable rather than being spliced into sql here;
            // how names in sql are bound to the table's keys is up to the handler.
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).ExecuteSQLWithResult(sql, ht);
        }

        /// <summary>
        /// 事物处理
        /// </summary>
        /// <param name="sql">SQL</param>
        /// <param name="ht">参数</param>
        /// <returns>返回执行结果</returns>
        public ExecuteResult ExcuteTransactionSQL(string sql, NHashtable ht)
        {
            // Unlike ExecuteSQLWithTrans, no DbTransaction is supplied; sql and ht go to the
            // handler's ExcuteTransactionSQL as they are.
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).ExcuteTransactionSQL(sql, ht);
        }

        /// <summary>
        /// 取得查询单个（第一个）列的结果
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>查询结果</returns>
        public object FetchDataObject(string sql)
        {
            // Returns the handler's scalar object unconverted; FetchCount(string, NHashtable)
            // below is the variant that turns such a scalar into an int.
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).GetDataObject(sql);
        }

        public int FetchCount(string sql, NHashtable ht)
        {
            object o = DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).GetDataObject(sql, ht);

            // A null result or one whose text is empty (DBNull.Value prints as an empty string)
            // yields -1, so "no value" is distinguishable from a real count of 0. Example: a
            // scalar of 42 gives "42" and ToInt returns 42; a SQL NULL gives -1.
            if (o != null && !string.IsNullOrEmpty(o.ToString()))
            {
                return o.ToInt();
            }
            return -1;
        }

        public DataTable FetchDataTable(PagedQuery pagedQuery)
        {
            // The PagedQuery-only overloads work on the query object alone, while FetchPageList
            // and FetchCount(T, PagedQuery) further down also pass an entity T to the handler.
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).GetDataTable(pagedQuery);
        }

        public int FetchCount(PagedQuery pagedQuery)
        {
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).GetCount(pagedQuery);
        }

        /// <summary>
        /// 生成insert
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="ht">键值对</param>
        public ExecuteResult Insert(string tableName, NHashtable ht)
        {
            // Two insert paths exist: a table name plus an NHashtable of column values, or a whole
            // entity T; InsertWithTrans is the entity path under a caller transaction.
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).Insert(tableName, ht);
        }

        /// <summary>
        /// 插入操作
        /// </summary>
        /// <param name="obj">T对象</param>
        public ExecuteResult Insert(T obj)
        {
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).Insert(obj);
        }

        /// <summary>
        /// 开启事务
        /// </summary>    
        public ExecuteResult BeginTransaction()
        {
            // Returns the handler's result; this class stores nothing from it, and the WithTrans
            // methods only use the DbTransaction passed to them as an argument.
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).BeginTransaction();
        }

        /// <summary>
        /// 插入有事务处理
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbTransaction"></param>
        public ExecuteResult InsertWithTrans(T obj, DbTransaction dbTransaction)
        {
            // Passing dbTransaction to GetHandler is what ties the insert to the caller's
            // transaction; the result is returned as is, unlike ExecuteSQLWithTrans, which also
            // copies the transaction onto the result.
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType, dbTransaction).Insert(obj);
        }

        /// <summary>
        /// 根据NHashtable更新
        /// </summary>
        /// <param name="tableName">表名称</param>
        /// <param name="ht">传入参数</param>
        /// <param name="where">条件语句</param>
        ///<returns>返回执行结果</returns>
        public ExecuteResult Update(string tableName, NHashtable ht, string where)
        {
            // where is passed through as text alongside ht, so the handler receives the filter
            // verbatim and this method adds no conditions of its own.
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).Update(tableName, ht, where);
        }

        /// <summary>
        /// 更新操作
        /// </summary>
        /// <param name="obj">T对象</param>
        public ExecuteResult Update(T obj)
        {
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).Update(obj);
        }

        /// <summary>
        /// 更新操作
        /// </summary>
        /// <param name="obj">T对象</param>
        /// <param name="dbTransaction">事务</param>
        public ExecuteResult UpdateWithTrans(T obj, DbTransaction dbTransaction)
        {
            // Same three-argument lookup as InsertWithTrans; the returned result does not have
            // DbTransaction set by this class.
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType, dbTransaction).Update(obj);
        }

        /// <summary>
        /// 用存储过程方式操作数据库
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public ExecuteResult WriteToDb(T obj)
        {
            // Only obj is passed; no procedure name comes from this class, so which procedure runs
            // is settled inside the handler.
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).WriteToDb(obj);
        }

        /// <summary>
        /// 删除操作
        /// </summary>
        /// <param name="id">标识编号</param>
        public ExecuteResult Delete(int id)
        {
            // The int id is widened to long to reach the handler's long overload; every int fits
            // in a long, so no value is lost.
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).Delete((long)id);
        }

        /// <summary>
        /// 删除操作
        /// </summary>
        /// <param name="guid">guid标识</param>
        public ExecuteResult Delete(Guid guid)
        {
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).Delete(guid);
        }

        /// <summary>
        /// 删除操作
        /// </summary>
        /// <param name="t">实体类型T</param>
        public ExecuteResult Delete(T t)
        {
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).Delete(t);
        }

        public ExecuteResult DeleteWithTrans(T obj, DbTransaction dbTransaction)
        {
            // Delete under the caller's transaction, following the same pattern as
            // UpdateWithTrans.
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType, dbTransaction).Delete(obj);
        }

        /// <summary>
        /// 根据ID获取对象
        /// </summary>
        /// <param name="id">标识编号</param>
        public T Fetch(long id)
        {
            // The Fetch overloads differ only in the key passed on: a long id, a Guid, SQL text
            // with or without NHashtable parameters, or an entity T used as the lookup input.
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).Fetch(id);
        }

        /// <summary>
        /// 根据Guid获取对象
        /// </summary>
        /// <param name="guid">GUID</param>
        public T Fetch(Guid guid)
        {
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).Fetch(guid);
        }

        /// <summary>
        /// 根据SQL语句获取对象
        /// </summary>
        /// <param name="sql">SQL语句</param>

        public T Fetch(string sql)
        {
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).Fetch(sql);
        }

        /// <summary>
        /// 根据SQL语句获取对象
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="nht">NHashtable</param>
        public T Fetch(string sql, NHashtable nht)
        {
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).Fetch(sql, nht);
        }

        public T Fetch(T t)
        {
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).Fetch(t);
        }

        /// <summary>
        /// 获取所有列表(使用该方法需要确保表中数据不是非常多)
        /// </summary>        	
        public List<T> FetchList()
        {
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).FetchList();
        }

        /// <summary>
        /// 根据SQL语句获取对象
        /// </summary>
        /// <param name="sql">SQL语句</param>
        public List<T> FetchList(string sql)
        {
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).FetchList(sql);
        }

        /// <summary>
        /// 根据SQL语句获取对象
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="ht">NHashtable</param>
        public List<T> FetchList(string sql, NHashtable ht)
        {
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).FetchList(sql, ht);
        }

        /// <summary>
        /// 带条件查询，where里就是sql语句的条件
        /// </summary>
        /// <param name="t">参数</param>
        /// <param name="whereClause">条件语句</param>
        /// <returns></returns>
        public List<T> FetchList(T t, string whereClause)
        {
            // whereClause is forwarded as raw text next to t, so any filtering it expresses
            // reaches the handler exactly as written.
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).FetchList(t, whereClause);
        }

        public List<T> FetchList(T t)
        {
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).FetchList(t);
        }

        public List<T> FetchList(DataRow[] drs)
        {
            // Takes rows already held in memory; FetchListWithStoreProc uses it to turn
            // stored-procedure output into T objects.
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).FetchList(drs);
        }

        /// <summary>
        /// 使用存储过程获取列表
        /// </summary>
        /// <param name="storeProcName">存储过程名称</param>
        public List<T> FetchListWithStoreProc(string storeProcName)
        {
            // Goes through this class's own FetchDataTableWithStoreProc, so the same handler
            // lookup applies before the rows are mapped.
            DataTable dt = FetchDataTableWithStoreProc(storeProcName);

            // A null table is returned as a null list rather than an empty one, so callers must
            // check for null; an empty table still continues and passes an empty row array on.
            if (dt == null)
            {
                return null;
            }

            // Select() with no filter returns the table's current rows as an array, which
            // FetchList maps to T; a table of 3 rows yields a 3-element array.
            return FetchList(dt.Select());
        }

        /// <summary>
        /// 使用存储过程获取列表
        /// </summary>
        /// <param name="storeProcName">存储过程名称</param>
        /// <param name="ht">存储过程参数</param>
        public List<T> FetchListWithStoreProc(string storeProcName, NHashtable ht)
        {
            // Same flow as the overload above, with ht passed as the procedure's parameters; a
            // null table again yields a null list.
            DataTable dt = FetchDataTableWithStoreProc(storeProcName, ht);

            if (dt == null)
            {
                return null;
            }

            return FetchList(dt.Select());
        }

        /// <summary>
        /// 获取分页列表
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="pagedQuery"></param>
        /// <returns></returns>
        public List<T> FetchPageList(T obj, PagedQuery pagedQuery)
        {
            // Both obj and pagedQuery reach the handler unchanged; this class computes no offsets
            // or page sizes itself.
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).FetchPageList(obj, pagedQuery);
        }

        /// <summary>
        /// 获取分页总数（或记录数）
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="pagedQuery"></param>
        /// <returns></returns>
        public int FetchCount(T obj, PagedQuery pagedQuery)
        {
            // Takes the same inputs as FetchPageList, so one obj and pagedQuery can be used for
            // both the page and its count.
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).FetchCount(obj, pagedQuery);
        }

        /// <summary>
        /// 获取总行数
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int FetchCount(T obj)
        {
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).FetchCount(obj);
        }

        /// <summary>
        /// 执行指定名称的存储过程并返回影响函数
        /// </summary>
        /// <param name="storedProcName">存储过程名称</param>
        /// <param name="parameters">参数</param>
        /// <returns>返回影响的行数</returns>
        public int RunProcedure(string storedProcName, IDataParameter[] parameters)
        {
            // Returns the handler's int as is; the parameters array is forwarded without copying
            // or validation, so a null array reaches the handler unchanged.
            return DBHandlerFactory.GetHandler<T>(ConnectionString, DatabaseType).RunProcedure(storedProcName, parameters);
        }
    }
}
