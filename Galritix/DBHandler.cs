/*
 * Abstract generic base for per-database handlers of an entity type T: each backend implements the
 * abstract query, write and schema members, and this class supplies reflection helpers that all of
 * them share. The constructors bind T to a table named after its type and cache the first key
 * property. Entities go out through CreateContentValues, which gives column values for writes, and
 * through BuildWhere with BuildParams, which give a matching condition and its parameters. Rows
 * come back through Fetch(DataRow). WriteToDb chains FetchByKey, the abstract Fetch, Insert and
 * Update, and InitPagedQuery merges an entity's conditions into a PagedQuery.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Odbc;
using MySql.Data.MySqlClient;
using Dornelor;
using System.Reflection;
using System.Drawing;
using System.IO;
using System.Data.Common;

namespace Galritix
{
    /// <summary>
    /// Db助手,使用前请引用Dornelor
    /// </summary>
    public abstract class DBHandler<T>
    {
        /// <summary>
        /// 数据库类型
        /// </summary>
        public DatabaseType _DatabaseType;

        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public string connectionString;

        /// <summary>
        /// 实体类对应的数据库表
        /// </summary>
        public string _TableName = string.Empty;

        /// <summary>
        /// 泛型DBHandle中主键字段的反射信息,当反射对象未标记为主键时,设为null
        /// </summary>
        public PropertyInfo _KeyProper = null;

        /// <summary>
        /// ADONET数据库中的事务处理
        /// </summary>
        public DbTransaction _DbTransaction;

        /// <summary>
        /// Schema readers supplied by each backend: dbname selects the database and tblname the
        /// table within it.
        /// </summary>
        public abstract List<TableClass> GetDbTableList(string dbname);
        public abstract List<FieldClass> GetTblFieldList(string dbname, String tblname);

        /// <summary>
        /// 测试数据库连接,参数connectionString来自基类
        /// </summary>
        /// <returns></returns>
        public abstract ExecuteResult TestConnnection();

        /// <summary>
        /// 使用SQL查询数据库
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns></returns>
        public abstract DataTable GetDataTable(string sql);

        /// <summary>
        /// 使用HashTables查询数据库
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="ht">HashTables提供SQL参数</param>
        /// <returns></returns>
        public abstract DataTable GetDataTable(string sql, NHashtable ht);

        /// <summary>
        /// 使用SQL更新和插入数据库
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns></returns>
        public abstract ExecuteResult ExecuteSQLWithResult(string sql);

        /// <summary>
        /// 使用指定连接执行SQL
        /// </summary>
        /// <param name="conn">数据库连接字符串</param>
        /// <param name="sql">SQL语句</param>
        /// <returns></returns>
        public abstract ExecuteResult ExecuteSQLWithConn(string conn, string sql);

        /// <summary>
        /// 使用SQL更新和插入数据库
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="ht">HashTables提供SQL参数</param>
        /// <returns></returns>
        public abstract ExecuteResult ExecuteSQLWithResult(string sql, NHashtable ht);

        /// <summary>
        /// 执行SQL读取单个事物
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns></returns>
        public abstract object GetDataObject(string sql);

        /// <summary>
        /// 执行SQL读取单个事物
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="ht">HashTables提供SQL参数</param>
        /// <returns></returns>
        public abstract object GetDataObject(string sql, NHashtable ht);

        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="pagedQuery">核心参数</param>
        /// <returns></returns>
        public abstract DataTable GetDataTable(PagedQuery pagedQuery);

        /// <summary>
        /// 取数量
        /// </summary>
        /// <param name="pagedQuery">核心参数</param>
        /// <returns></returns>
        public abstract int GetCount(PagedQuery pagedQuery);

        /// <summary>
        /// HashTable方式插入数据库
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="ht">HashTable数据来源</param>
        /// <returns></returns>
        public abstract ExecuteResult Insert(string tableName, NHashtable ht);

        /// <summary>
        /// 实体类方式插入到数据库
        /// </summary>
        /// <param name="t">实体类</param>
        /// <returns></returns>
        public abstract ExecuteResult Insert(T t);

        /// <summary>
        /// HashTable更新数据库
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="ht">HashTable数据来源</param>
        /// <param name="where">更新条件</param>
        /// <returns></returns>
        public abstract ExecuteResult Update(string tableName, NHashtable ht, string where);

        /// <summary>
        /// 更新实体类
        /// </summary>
        /// <param name="t">实体类</param>
        /// <returns></returns>
        public abstract ExecuteResult Update(T t);

        /// <summary>
        /// 根据整数ID删除记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public abstract ExecuteResult Delete(long id);

        /// <summary>
        /// 根据GUID字符串类型的ID删除记录
        /// </summary>
        /// <param name="guid">GUID字符串类型的Id</param>
        /// <returns></returns>
        public abstract ExecuteResult Delete(Guid guid);

        /// <summary>
        /// 根据实体类携带的ID删除记录
        /// </summary>
        /// <param name="t">实体类</param>
        /// <returns></returns>
        public abstract ExecuteResult Delete(T t);

        /// <summary>
        /// 根据整数ID返回实体类型对象
        /// </summary>
        /// <param name="id">整数类型ID</param>
        /// <returns></returns>
        public abstract T Fetch(long id);

        /// <summary>
        /// 根据GUID字符串类型返回实体类型对象
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public abstract T Fetch(Guid guid);

        /// <summary>
        /// 根据SQL语句返回实体类型对象，采用实体类中定义的参数化形式取值
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns></returns>
        public abstract T Fetch(string sql);

        /// <summary>
        /// 根据SQL语句返回实体类型对象
        /// </summary>
        /// <param name="sql">SQL</param>
        /// <param name="ht">HashTable类型参数</param>
        /// <returns></returns>
        public abstract T Fetch(string sql, NHashtable ht);

        /// <summary>
        /// 根据实体类属性，采用与实体类型相等的匹配进行查询
        /// </summary>
        /// <param name="t">与数据库表属性对应的强类型对象</param>
        /// <returns></returns>
        public abstract T Fetch(T t);

        /// <summary>
        /// 返回实体类型对象列表
        /// </summary>
        /// <returns></returns>
        public abstract List<T> FetchList();

        /// <summary>
        /// 使用SQL返回实体类型对象列表
        /// </summary>
        /// <param name="sql">用于查询数据的SQL语句，其中参数采用@参数名作为占位符</param>
        /// <returns></returns>
        public abstract List<T> FetchList(string sql);

        /// <summary>
        /// 使用SQL与Hashtable中的参数返回实体类型对象的列表
        /// </summary>
        /// <param name="sql">用于查询数据的SQL语句，其中参数采用@参数名作为访问符</param>
        /// <param name="ht">用于存储SQL文本中参数键值对的Hashtable</param>
        /// <returns></returns>
        public abstract List<T> FetchList(string sql, NHashtable ht);

        /// <summary>
        /// 根据实体类属性，采用与实体类型相等的匹配进行查询
        /// </summary>
        /// <param name="t">与数据库表属性对应的强类型对象</param>
        /// <param name="whereClause">附加查询条件</param>
        /// <returns>查询到的T类型列表</returns>
        public abstract List<T> FetchList(T t, String whereClause);

        /// <summary>
        /// 根据实体类属性，采用与实体类型相等的匹配进行查询
        /// </summary>
        /// <param name="t">与数据库表属性对应的强类型对象</param>
        /// <returns></returns>
        public abstract List<T> FetchList(T t);

        /// <summary>
        /// 根据DataRow数组序列化出的结果集返回满足条件的实体对象列表
        /// </summary>
        /// <param name="drs">符合筛选条件的DataRow数组</param>
        /// <returns></returns>
        public abstract List<T> FetchList(DataRow[] drs);

        /// <summary>
        /// 分页数据查询
        /// </summary>
        /// <param name="t">参与查询的实体类型对象</param>
        /// <param name="pagedQuery">总控分页参数对象</param>
        /// <returns></returns>
        public abstract List<T> FetchPageList(T t, PagedQuery pagedQuery);

        /// <summary>
        /// 根据总控分页参数对象返回数据个数
        /// </summary>
        /// <param name="t">实体对象</param>
        /// <param name="pagedQuery">总控分页参数对象</param>
        /// <returns></returns>
        public abstract int FetchCount(T t, PagedQuery pagedQuery);


        /// <summary>
        /// 根据实体类属性返回数量，采用与实体类型相等的匹配进行查询
        /// </summary>
        /// <param name="t">实体对象</param>
        /// <returns></returns>
        public abstract int FetchCount(T t);

        /// <summary>
        /// The table name is the simple type name without namespace, so an entity class Order maps
        /// to table Order. _KeyProper is the first key property ReflectHelper reports; WriteToDb
        /// treats null as no key.
        /// </summary>
        public DBHandler(DatabaseType databaseType)
        {
            this._TableName = typeof(T).Name;
            _KeyProper = ReflectHelper.getFirstDbKeyField<T>();
            this._DatabaseType = databaseType;
        }

        /// <summary>
        /// 用于事务处理的构造函数
        /// </summary>
        /// <param name="databaseType"></param>
        /// <param name="dbTransaction"></param>
        public DBHandler(DatabaseType databaseType, DbTransaction dbTransaction)
        {
            this._TableName = typeof(T).Name;
            _KeyProper = ReflectHelper.getFirstDbKeyField<T>();
            this._DatabaseType = databaseType;
            // The transaction is only stored here; nothing in this class opens, commits or rolls
            // it back.
            this._DbTransaction = dbTransaction;
        }

        /// <summary>
        /// 用强类型对象的实体类型取值,生成Hashtable插入对象
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public virtual NHashtable CreateContentValues(T t)
        {
            //使用Hashtable参数
            NHashtable ht = new NHashtable();
            // Every public instance property of T is visited, and those ReflectHelper lists as
            // read-only are skipped, so they never appear among the written values.
            PropertyInfo[] propers = GetPropertyInfoArray();

            foreach (PropertyInfo proper in propers)
            {
                if (IsOnlyReadField(proper.Name))
                {
                    continue;
                }
                else
                {
                    // A null property value is left out of ht entirely, while a MinValue marker
                    // found below stays in ht as a key with a null value; the first omits the
                    // column, the second writes NULL.
                    object value = proper.GetValue(t, null);
                    // The full type name is lower-cased, e.g. "system.nullable`1[system.double]",
                    // so nullable types pass the same substring tests as plain ones.
                    String properyType = proper.PropertyType.ToString().ToLower();
                    if (value != null)
                    {
                        // The type test is a substring check on the lower-case type name, so
                        // Nullable<int>, Int64 and UInt32 all match "int"; only an Int32 value
                        // can equal the marker.
                        if (properyType.IndexOf("int") > -1)
                        {
                            // int.MinValue marks "write NULL" for integer properties; the entry is
                            // kept with a null value.
                            if (value.Equals(int.MinValue))
                            {
                                value = null;
                            }
                        }
                        // The four tests are separate ifs rather than else-ifs, but each type name
                        // matches at most one of these substrings.
                        if (properyType.IndexOf("double") > -1)
                        {
                            double dTmp = Convert.ToDouble(value);
                            if (dTmp == double.MinValue)
                            {
                                value = null;
                            }
                        }

                        if (properyType.IndexOf("decimal") > -1)
                        {
                            decimal dTmp = Convert.ToDecimal(value);
                            if (dTmp == decimal.MinValue)
                            {
                                value = null;
                            }
                        }

                        // DateTime.MinValue is also the default of an unset DateTime, so an entity
                        // created without a date writes NULL rather than the year 1.
                        if (properyType.IndexOf("datetime") > -1)
                        {
                            DateTime dTmp = Convert.ToDateTime(value);
                            if (dTmp == DateTime.MinValue)
                            {
                                value = null;
                            }
                        }

                        // Keys are the property names as declared.
                        ht.Add(proper.Name, value);
                    }
                }
            }
            return ht;
        }

        /// <summary>
        /// 用强类型对象的实体类型取值,生成Where条件
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public String BuildWhere(T t)
        {
            // A null entity gives an empty clause, so InitPagedQuery appends nothing for it.
            if (t == null)
            {
                return string.Empty;
            }
            // Placeholders are prefix plus property name, ":Name" for Oracle and "@Name" for every
            // other type, while BuildParams keys the matching values by the bare name "Name".
            string paramName = "@";
            if (_DatabaseType == DatabaseType.Oracle)
            {
                paramName = ":";
            }
            string strWhereAnd = string.Empty;
            PropertyInfo[] propers = GetPropertyInfoArray();
            string strWhereOr = string.Empty;
            // Properties with a null value add no condition, whatever their type.
            foreach (PropertyInfo proper in propers)
            {
                object value = proper.GetValue(t, null);
                if (value != null)
                {
                    // The type comes from the runtime value, not the declared property, so a
                    // Nullable<int> holding 5 is seen as System.Int32.
                    string strType = value.GetType().ToString();
                    //主键为整型数值时不用进行非空判断,否则出错!
                    if (IsPrimaryKey(proper.Name))
                    {
                        if (strType.IndexOf("System.String") == -1)
                        {
                            // A key holding its type's default (0, Guid.Empty) counts as "not set"
                            // and is skipped; any other key value, a Guid too, is matched exactly.
                            if (value.Equals(Activator.CreateInstance(value.GetType())))
                                continue;
                        }
                    }

                    // "%%" means no filter and is skipped. A string containing any "%" becomes a
                    // LIKE test ORed with the other LIKE tests. Any other string, the empty string
                    // included, becomes an equality test ANDed with the rest, so an empty Name
                    // adds "Name=@Name" with value "".
                    if (strType.IndexOf("System.String") > -1)
                    {
                        if (!value.ToString().Equals("%%"))
                        {
                            String compStr = value.ToString().IndexOf("%") > -1 ? " like " : "=";
                            if (compStr.Trim().Equals("like"))
                            {
                                if (!string.IsNullOrEmpty(strWhereOr))
                                    strWhereOr += " or  ";
                                // E.g. Name "%ab%" and Code "x%" give "Name like @Name or  Code
                                // like @Code".
                                strWhereOr += proper.Name + compStr + paramName + proper.Name + "";
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(strWhereAnd))
                                    strWhereAnd += " and ";
                                strWhereAnd += proper.Name + compStr + paramName + proper.Name + "";
                            }
                        }
                    }
                    else if (strType.IndexOf("Int") > -1 || IsPrimaryKey(proper.Name))
                    {
                        // This branch takes types whose name contains "Int" (Int32, Int64, UInt16
                        // and so on) and non-string keys such as a Guid. Text "-10000" is the
                        // no-filter marker; any other value, 0 included, is matched, so a non-key
                        // int left at 0 adds "Age=@Age".
                        if (!value.ToString().Equals("-10000"))
                        {
                            if (!string.IsNullOrEmpty(strWhereAnd))
                                strWhereAnd += " and ";
                            strWhereAnd += proper.Name + "=" + paramName + proper.Name + "";
                        }
                    }
                    else if (strType.IndexOf("Decimal") > -1)
                    {
                        // Decimal uses the same "-10000" marker, matched on exact text, so
                        // -10000.00m, whose text is "-10000.00", still filters. DateTime, Double
                        // and Boolean properties add no condition at all.
                        if (!value.ToString().Equals("-10000"))
                        {
                            if (!string.IsNullOrEmpty(strWhereAnd))
                                strWhereAnd += " and ";
                            strWhereAnd += proper.Name + "=" + paramName + proper.Name + "";
                        }
                    }
                }
            }
            // The OR group is bracketed so it acts as a single term when ANDed with the equality
            // tests.
            if (!string.IsNullOrEmpty(strWhereOr))
            {
                strWhereOr = "(" + strWhereOr + ")";
            }
            if (!string.IsNullOrEmpty(strWhereAnd))
            {
                if (!string.IsNullOrEmpty(strWhereOr))
                    strWhereAnd += " and ";
            }
            // Worked example, in property order: key Id=5, Name "Tom", Title "%a%" give "Id=@Id
            // and Name=@Name and (Title like @Title)".
            strWhereAnd += strWhereOr;
            return strWhereAnd;
        }

        /// <summary>
        /// 用强类型对象的实体类型取值,生成Params参数
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public NHashtable BuildParams(T t)
        {
            // Returns null, not an empty table, for a null entity; InitPagedQuery checks for null
            // before copying.
            if (t == null)
            {
                return null;
            }
            // The skip rules copy those of BuildWhere, so each placeholder BuildWhere writes has a
            // value here under the bare property name, and LIKE values keep their "%" characters.
            NHashtable ht = new NHashtable();
            PropertyInfo[] propers = GetPropertyInfoArray();
            foreach (PropertyInfo proper in propers)
            {
                object value = proper.GetValue(t, null);
                if (value != null)
                {
                    string strType = value.GetType().ToString();

                    //主键为整型数值时不用进行非空判断,否则出错!
                    if (IsPrimaryKey(proper.Name))
                    {
                        if (strType.IndexOf("System.String") == -1)
                        {
                            if (value.Equals(Activator.CreateInstance(value.GetType())))
                                continue;
                        }
                    }

                    if (strType.IndexOf("System.String") > -1)
                    {
                        if (!value.ToString().Equals("%%"))
                        {
                            ht.Add(proper.Name, value);
                        }
                    }
                    else if (strType.IndexOf("Int") > -1 || IsPrimaryKey(proper.Name))
                    {
                        if (!value.ToString().Equals("-10000"))
                        {
                            ht.Add(proper.Name, value);
                        }
                    }
                    else if (strType.IndexOf("Decimal") > -1)
                    {
                        if (!value.ToString().Equals("-10000"))
                        {
                            ht.Add(proper.Name, value);
                        }
                    }
                }
            }
            return ht;
        }

        /// <summary>
        /// 返回属性集
        /// </summary>
        /// <returns></returns>
        public PropertyInfo[] GetPropertyInfoArray()
        {
            PropertyInfo[] propers = null;
            try
            {
                Type objType = typeof(T);
                // The instance is created only so that a type with no public parameterless
                // constructor fails here, and that failure reaches the caller.
                object o = Activator.CreateInstance(objType);
                // Public instance properties including inherited ones; reflection gives no fixed
                // order, and that order sets the order of conditions and values in every loop
                // here.
                propers = objType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            }
            catch (Exception)
            {
                throw;
            }
            return propers;
        }

        /// <summary>
        /// 获取泛型实例指定属性的值
        /// </summary>
        /// <param name="t">泛型实例</param>
        /// <param name="propertyName">属性名称</param>
        /// <returns></returns>
        public object GetPropertyValue(T t, string propertyName)
        {
            // The lookup is by exact, case-sensitive name; an unknown name returns null, the same
            // as a property whose value is null, so the two cases look alike to the caller.
            Type objType = typeof(T);
            PropertyInfo pi = objType.GetProperty(propertyName);
            if (pi == null) return null;

            return pi.GetValue(t, null);
        }

        /// <summary>
        /// 是否是主键
        /// </summary>
        /// <param name="properName"></param>
        /// <returns></returns>
        public bool IsPrimaryKey(string properName)
        {
            // ReflectHelper is called again on every check and the match is by exact name; unlike
            // _KeyProper, any of several key properties counts.
            List<PropertyInfo> keyFields = ReflectHelper.getDbKeyFields<T>();
            foreach (PropertyInfo propertyInfo in keyFields)
            {
                if (propertyInfo.Name.Equals(properName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 是否为只读属性
        /// </summary>
        /// <param name="properName"></param>
        /// <returns></returns>
        public bool IsOnlyReadField(string properName)
        {
            // Same exact-name match against the read-only list; CreateContentValues uses it to
            // leave those properties out of writes.
            List<PropertyInfo> keyFields = ReflectHelper.getDbOnlyReadFields<T>();
            foreach (PropertyInfo propertyInfo in keyFields)
            {
                if (propertyInfo.Name.Equals(properName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 创建数据库
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="dbname"></param>
        /// <returns></returns>
        public virtual ExecuteResult CreateDB(string connectionString, string dbname)
        {
            // These schema members return null unless a backend overrides them, so a caller gets
            // null rather than an ExecuteResult and has to check before reading Success.
            return null;
        }

        /// <summary>
        /// 创建Table
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public virtual ExecuteResult CreateTable(string tableName)
        {
            return null;
        }
        public virtual ExecuteResult ModifyTable(string oldTableName, string newTableName)
        {
            return null;
        }
        public virtual ExecuteResult CreateField(FieldClass field)
        {
            return null;
        }
        public virtual ExecuteResult DeleteField(FieldClass field)
        {
            return null;
        }

        public virtual ExecuteResult ModifyField(FieldClass oldField, FieldClass newField)
        {
            return null;
        }

        public virtual ExecuteResult CreateTable()
        {
            return null;
        }

        public virtual ExecuteResult CreateBizFlowView(string flowCode, string bizViewName, string primary, string datasouceSQL)
        {
            return null;
        }

        /// <summary>
        /// 获取序号
        /// </summary>
        /// <param name="pagedQuery"></param>
        /// <param name="itemIndex"></param>
        /// <returns></returns>
        public int GetRowNum(PagedQuery pagedQuery, object itemIndex)
        {
            // Gives the row's position across all pages from its position within the page.
            int iRet = 0;
            int rowNum = 0;
            try
            {
                // A null itemIndex throws on ToString and non-numeric text fails to parse; both
                // are caught and count as 0.
                iRet = int.Parse(itemIndex.ToString());
            }
            catch
            {
                iRet = 0;
            }
            // E.g. page 3 of size 10 with itemIndex 4 gives 4 + (3 - 1) * 10 = 24.
            rowNum = iRet + (pagedQuery.PageIndex - 1) * pagedQuery.PageSize;
            return rowNum;
        }

        /// <summary>
        /// 填充空白行
        /// </summary>
        /// <param name="pagedQuery"></param>
        /// <param name="rows"></param>
        /// <returns></returns>
        public string AddEmptyRows(PagedQuery pagedQuery, int rows)
        {
            // Pads a page to PageSize HTML rows, each with `rows` cells holding "&nbsp;".
            string returnStr = string.Empty;
            // E.g. PageSize 10 and PageRecordCount 7 with rows 3 give three rows of three cells; a
            // full or overfull page gives the empty string.
            for (int i = 0; i < pagedQuery.PageSize - pagedQuery.PageRecordCount; i++)  //每一行
            {
                returnStr += "<tr>";
                for (int k = 0; k < rows; k++) //每一列
                {

                    returnStr += "<td>";
                    returnStr += "&nbsp;";
                    returnStr += "</td>";
                }
                returnStr += "</tr>\n";
            }
            return returnStr;
        }

        /// <summary>
        /// 初始化全局常用的分页查询条件
        /// 此视图中的查询条件来自强类型对象片
        /// </summary>
        /// <param name="t"></param>
        /// <param name="pagedQuery"></param>
        public void InitPagedQuery(T t, PagedQuery pagedQuery)
        {
            //初始化默认数据
            pagedQuery.TMPWhereClause = pagedQuery.WhereClause;
            // The TMP fields are rebuilt from WhereClause and ParamList on each call, so calling
            // again with another entity does not stack the previous entity's conditions.
            pagedQuery.TMPParamList.Clear();
            if (pagedQuery.ParamList != null)
            {
                foreach (string key in pagedQuery.ParamList.Keys)
                {
                    pagedQuery.TMPParamList.Add(key, pagedQuery.ParamList[key]);
                }
            }
            // Both come from the same entity, so each placeholder in wherestr has its value in
            // hashtableParm.
            string wherestr = BuildWhere(t);
            NHashtable hashtableParm = BuildParams(t);

            // TableName is always overwritten with T's table name.
            pagedQuery.TableName = _TableName;
            // E.g. WhereClause "Status=1" and entity clause "Id=@Id" give "Status=1 and Id=@Id";
            // when either part is empty no " and " is inserted.
            if (!string.IsNullOrEmpty(pagedQuery.TMPWhereClause))
            {
                if (!string.IsNullOrEmpty(wherestr))
                {
                    pagedQuery.TMPWhereClause += " and ";
                }
            }
            pagedQuery.TMPWhereClause += wherestr;
            if (hashtableParm != null)
            {
                foreach (string key in hashtableParm.Keys)
                {
                    pagedQuery.TMPParamList.Add(key, hashtableParm[key]);
                }
            }
        }

        /// <summary>
        /// These return -1 or null unless a backend overrides them.
        /// </summary>
        public virtual int RunProcedure(string storedProcName, IDataParameter[] parameters)
        {
            return -1;
        }

        public virtual ExecuteResult BeginTransaction()
        {
            return null;
        }

        public virtual DataTable GetDataTableWithStoreProc(string storeProcName)
        {
            return null;
        }
        public virtual DataTable GetDataTableWithStoreProc(string storeProcName, NHashtable ht)
        {
            return null;
        }
        /// <summary>
        /// 提交事物性SQL的执行
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="ht">HashTables提供SQL参数</param>
        /// <returns></returns>
        public virtual ExecuteResult ExcuteTransactionSQL(string sql, NHashtable ht)
        {
            return null;
        }

        /// <summary>
        /// 执行SQL读取单行DataRow，若数据为空返回null
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns></returns>
        public virtual DataRow GetDataRow(string sql)
        {
            DataTable dt = new DataTable();
            try
            {
                // Uses the parameterised overload and passes null as the parameter table.
                dt = GetDataTable(sql, null);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            // Only the first row is returned; any further rows are dropped, and an empty result
            // gives null.
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            return dt.Rows[0];
        }

        /// <summary>
        /// 执行SQL读取单行DataRow，若数据为空返回null
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="ht">HashTables提供SQL参数</param>
        /// <returns></returns>
        public virtual DataRow GetDataRow(string sql, NHashtable ht)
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
            // Same rule as the overload without parameters: first row or null.
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            return dt.Rows[0];
        }

        /// <summary>
        /// 根据实体类的主键值获取数据库记录
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public virtual T FetchByKey(T t)
        {
            Type objType = typeof(T);
            // Precondition: T must have a key property, otherwise keyProper is null and the next
            // lines throw; WriteToDb checks _KeyProper before calling.
            PropertyInfo keyProper = ReflectHelper.getFirstDbKeyField<T>();
            // tmpObj is replaced by the Fetch result in both branches; this instance only serves
            // as the query template in the else branch.
            T tmpObj = Activator.CreateInstance<T>();
            //查询数据库记录
            string properType = keyProper.PropertyType.ToString().ToLower();
            object value = keyProper.GetValue(t, null);
            // Key types whose lower-case name contains int, double or decimal are converted to
            // long by ConvertHelper and looked up through Fetch(long).
            if (properType.IndexOf("int") > -1 || properType.IndexOf("double") > -1 || properType.IndexOf("decimal") > -1)
            {
                long id = ConvertHelper.ConvertToLongWithOutNull(value);
                tmpObj = Fetch(id);
                if (tmpObj != null)
                {
                    // An unset numeric key is also 0, so WriteToDb could not tell a new entity
                    // from an existing row with id 0; the exception refers such tables to Insert
                    // or Update.
                    if (id == 0)
                    {
                        throw new Exception("表" + objType.Name + "中主键字段" + keyProper.Name + "存在0值的记录，WriteToDb方法不适用于新增。建议针对该表单独使用Insert或Update方法。");
                    }
                }
            }
            else
            {
                // Other key types, such as string or Guid, are set on an otherwise default T,
                // which is then looked up with Fetch(T).
                keyProper.SetValue(tmpObj, value, null);
                tmpObj = Fetch(tmpObj);
            }
            return tmpObj;
        }

        /// <summary>
        /// 根据DataRow的结果集序列化出实体类对象
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public virtual T Fetch(DataRow dr)
        {
            // A null row gives default(T), which is null for a class entity.
            if (dr == null)
            {
                return default(T);
            }
            T tmpObj = Activator.CreateInstance<T>();
            //根据反射给实体类属性赋值
            //需要捕获运行时代码转换异常
            PropertyInfo[] PropertyInfoArray = GetPropertyInfoArray();
            foreach (PropertyInfo proper in PropertyInfoArray)
            {
                string properType = proper.PropertyType.ToString();
                string properName = proper.Name;
                // Each property is read from the column of the same name; DataRow's indexer throws
                // ArgumentException for a missing column, so the row must carry every public
                // property of T.
                object value = dr[properName];
                // DBNull becomes string.Empty for string properties and null otherwise; SetValue
                // with null on a non-nullable value type stores that type's default.
                if (value == DBNull.Value)
                {
                    if (properType.IndexOf("System.String") > -1)
                    {
                        proper.SetValue(tmpObj, string.Empty, null);
                    }
                    else
                    {
                        proper.SetValue(tmpObj, null, null);
                    }
                    continue;
                }
                // The substring test also matches Nullable<Int64>. Conversion goes through the
                // value's text, so an Int32 column value 42 becomes 42L.
                if (properType.IndexOf("System.Int64") > -1)
                {
                    proper.SetValue(tmpObj, Convert.ToInt64(value.ToString()), null);
                    continue;
                }
                // A bit column read into an int property becomes 1 or 0.
                if (value.GetType().ToString().Equals("System.Boolean") && properType.IndexOf("System.Int32") > -1)
                {
                    value = value.Equals(true) ? 1 : 0;
                    proper.SetValue(tmpObj, value, null);
                    continue;
                }
                // Byte arrays are read into properties whose type is named Image as an image, and
                // into byte[] properties as they are; any other property is left unset.
                if (value.GetType().ToString().ToLower().Equals("system.byte[]"))
                {
                    if (proper.PropertyType.Name.ToLower().Equals("image"))
                    {
                        byte[] bytes = new byte[0];
                        bytes = (byte[])value;
                        System.IO.MemoryStream ms = new System.IO.MemoryStream(bytes);
                        // The MemoryStream is not disposed, since Image.FromStream needs its
                        // stream for as long as the image is used.
                        value = System.Drawing.Image.FromStream(ms);
                        proper.SetValue(tmpObj, value, null);
                    }
                    else if (proper.PropertyType == typeof(byte[]))
                    {
                        proper.SetValue(tmpObj, value, null);
                    }
                    continue;
                }

                // Nullable double and decimal are checked by exact name before the plain Decimal
                // test below, which would also match Nullable<Decimal>.
                if (properType.Equals("System.Nullable`1[System.Double]"))
                {
                    if (string.IsNullOrEmpty(value.ToString()))
                    {
                        value = null;
                    }
                    else
                    {
                        // Conversion goes through ToString in the current culture, in both
                        // directions.
                        value = Convert.ToDouble(value.ToString());
                    }
                    proper.SetValue(tmpObj, value, null);
                    continue;
                }

                if (properType.Equals("System.Nullable`1[System.Decimal]"))
                {
                    if (string.IsNullOrEmpty(value.ToString()))
                    {
                        value = null;
                    }
                    else
                    {
                        value = Convert.ToDecimal(value.ToString());
                    }
                    proper.SetValue(tmpObj, value, null);
                    continue;
                }

                // Plain decimal, converted through its text.
                if (properType.IndexOf("System.Decimal") > -1)
                {
                    proper.SetValue(tmpObj, Convert.ToDecimal(value.ToString()), null);
                    continue;
                }
                // Also matches Nullable<Int32>.
                if (properType.IndexOf("System.Int32") > -1)
                {
                    proper.SetValue(tmpObj, Convert.ToInt32(value.ToString()), null);
                    continue;
                }
                else if (properType.IndexOf("System.DateTime") > -1)
                {
                    // DBNull is already handled above, so only an empty text, as from a string
                    // column, yields null here.
                    if (value != null && !string.IsNullOrEmpty(value.ToString()))
                    {
                        value = Convert.ToDateTime(value.ToString());
                    }
                    else
                    {
                        value = null;
                    }
                    proper.SetValue(tmpObj, value, null);

                    continue;
                }
                else
                {
                    // Any other type, such as string, bool, Guid or a non-nullable double, is
                    // assigned as read, with no conversion.
                    proper.SetValue(tmpObj, value, null);
                }

            }
            return tmpObj;
        }

        /// <summary>
        /// 将实体类数据写入数据库中，根据实体类的主键值来决定是新增还是修改
        /// </summary>
        /// <param name="t"></param>
        public virtual ExecuteResult WriteToDb(T t)
        {
            T tmpObj;
            // Without a key there is no way to find the stored record, so a failed result is
            // returned instead of an exception.
            if (_KeyProper == null)
            {
                return new ExecuteResult() { ResultString = "未找到主键！", Success = false };
            }
            // A null from FetchByKey selects Insert; anything else is taken as the stored record
            // and merged.
            tmpObj = FetchByKey(t);
            if (tmpObj == null)
            {
                return Insert(t);
            }
            else
            {
                PropertyInfo[] PropertyInfoArray = GetPropertyInfoArray();
                foreach (PropertyInfo proper in PropertyInfoArray)
                {
                    // Merge rule: each property takes t's value when that value is non-null,
                    // otherwise keeps the stored value, so a null in t never clears a column.
                    object objExist = proper.GetValue(tmpObj, null);
                    object objNew = proper.GetValue(t, null);
                    String properyType = proper.PropertyType.ToString().ToLower();
                    if (objNew != null)
                    {
                        // The equality test only avoids a redundant assignment; either way
                        // objExist ends as objNew before the marker checks.
                        if (!objNew.Equals(objExist)) objExist = objNew;
                        // As in CreateContentValues, a MinValue marker in t means "write NULL":
                        // the merged property is set to null, which stays MinValue for a
                        // non-nullable type.
                        if (properyType.IndexOf("int") > -1)
                        {
                            if (objNew.Equals(int.MinValue))
                            {
                                objExist = null;
                            }
                        }
                        if (properyType.IndexOf("double") > -1)
                        {
                            double dTmp = Convert.ToDouble(objNew);
                            if (dTmp == double.MinValue)
                            {
                                objExist = null;
                            }
                        }

                        if (properyType.IndexOf("decimal") > -1)
                        {
                            decimal dTmp = Convert.ToDecimal(objNew);
                            if (dTmp == decimal.MinValue)
                            {
                                objExist = null;
                            }
                        }

                        if (properyType.IndexOf("datetime") > -1)
                        {
                            DateTime dTmp = Convert.ToDateTime(objNew);
                            if (dTmp == DateTime.MinValue)
                            {
                                objExist = null;
                            }
                        }
                    }
                    // Writing into the fetched object means Update receives the stored row
                    // overlaid with t's non-null values.
                    proper.SetValue(tmpObj, objExist, null);
                }
                return Update(tmpObj);
            }
        }
    }
}
