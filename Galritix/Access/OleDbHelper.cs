/*
 * Wraps one lazily created OLE DB connection and runs SQL through it as non-queries, readers or
 * filled DataSets, with factory methods for parameters. Every execute path goes through
 * CreateOleDbCommand or CreateOleDbDataAdapter, which call Open first and attach the current
 * Transaction. When Transaction is null the helper owns the connection and closes it after each
 * call, or through CommandBehavior.CloseConnection for readers. When a transaction is set, its
 * connection is used and Close does nothing. Transaction must be set before the first Open,
 * because the connection is chosen only once.
 */
using System;
using System.Data;
using System.Data.OleDb;
   
namespace Galritix.Access
{
    public class OleDbHelper
    {
        //数据库连接
        private OleDbConnection myConnection = null;

        //数据库连接字符串
        private string _connectionString;

        //系统返回值
        private readonly string RETURNVALUE = "RETURNVALUE";
        //构造函数
        public OleDbHelper()
        {

        }

        //属性
        public OleDbConnection MyConnection
        {
            get { return myConnection; }
            // Assigning a connection here makes Open use it instead of creating one.
            set { myConnection = value; }
        }

        public string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value; }
        }

        /// <summary>
        /// 调用方持有的事务;设置后命令在其连接上执行,连接不由本类关闭
        /// </summary>
        public OleDbTransaction Transaction { get; set; }


        //数据库操作函数
        /// <summary>
        /// 打开数据库连接
        /// </summary>
        public void Open()
        {
            if (myConnection == null)
            {
                // With a transaction, the transaction's connection is reused; it is normally
                // already open, so the State check below skips opening it.
                myConnection = Transaction == null ? new OleDbConnection(ConnectionString) : Transaction.Connection;
            }
            if (myConnection.State == ConnectionState.Closed)
            {
                try
                {
                    myConnection.Open();
                }
                catch (Exception e)
                {
                    // Any open failure is rethrown as a plain Exception whose message is the full
                    // text of the original.
                    throw new Exception(e.ToString());
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// 关闭数据库连接
        /// </summary>
        public void Close()
        {
            // Under a transaction the connection belongs to the caller, so it stays open.
            if (myConnection != null && Transaction == null)
            {
                if (myConnection.State == ConnectionState.Open)
                {
                    myConnection.Close();
                }
            }
        }
        /// <summary>
        /// 释放不再使用的资源
        /// </summary>
        public void Dispose()
        {
            if (myConnection != null)
            {
                myConnection.Dispose();
                myConnection = null;
            }
        }

        /// <summary>
        /// 执行SQL语句（只插入数据，不返回任何记录）
        /// </summary>
        /// <param name="sql">sql语句</param>
        public void ExecuteSQL(string sql)
        {
            OleDbCommand myOleDbCommand = CreateOleDbCommand(sql, null);
            try
            {
                myOleDbCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {

                throw e;
            }
            finally
            {
                this.Close();
            }
        }
        public int ExecuteSQL(string sql, OleDbParameter[] cmdParms)
        {
            OleDbCommand myOleDbCommand = CreateOleDbCommand(sql, cmdParms);
            try
            {
                myOleDbCommand.ExecuteNonQuery();
                //取得id
                myOleDbCommand.CommandText = "select @@identity as id";
                myOleDbCommand.Parameters.Clear();
                int id = 0;
                try
                {
                    // A failure or a DBNull result from the identity query is swallowed, leaving
                    // id at 0.
                    id = Convert.ToInt32(myOleDbCommand.ExecuteScalar());
                }
                catch { }
                return id;
            }
            catch (Exception e)
            {

                throw e;
            }
            finally
            {
                this.Close();
            }
        }
        /// <summary>
        /// 执行SQL查询语句
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="dataReader">DataReader（返回查询结果集）</param>
        public void ExecuteSQL(string sql, out OleDbDataReader dataReader)
        {
            OleDbCommand sqlCommand = CreateOleDbCommand(sql, null);
            try
            {
                // The connection stays open while the reader is read, and the caller must close
                // the reader. Without a transaction, closing the reader also closes the
                // connection.
                dataReader = sqlCommand.ExecuteReader(Transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default);
            }
            catch (Exception e)
            {

                throw e;
            }
        }
        /// <summary>
        /// 执行SQL查询语句
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="prams">查询参数</param>
        /// <param name="dataReader">DataReader（返回查询结果集）</param>
        public void ExecuteSQL(string sql, OleDbParameter[] prams, out OleDbDataReader dataReader)
        {
            OleDbCommand sqlCommand = CreateOleDbCommand(sql, prams);
            try
            {
                dataReader = sqlCommand.ExecuteReader(Transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 执行SQL查询语句
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="dataSet">DataSet（返回查询结果集）</param>
        public void ExecuteSQL(string sql, ref DataSet dataSet)
        {
            // A null DataSet is replaced, and the new one is handed back through ref.
            if (dataSet == null)
            {
                dataSet = new DataSet();
            }
            OleDbDataAdapter adapter = CreateOleDbDataAdapter(sql, null);
            try
            {
                // Fill adds the result sets as tables to the existing DataSet.
                adapter.Fill(dataSet);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                this.Close();
            }
        }

        /// <summary>
        /// 执行SQL查询语句
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="prams">查询参数</param>
        /// <param name="dataSet">DataSet（返回查询结果集）</param>
        public void ExecuteSQL(string sql, OleDbParameter[] prams, ref DataSet dataSet)
        {
            if (dataSet == null)
            {
                dataSet = new DataSet();
            }
            OleDbDataAdapter adapter = CreateOleDbDataAdapter(sql, prams);
            try
            {
                adapter.Fill(dataSet);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                this.Close();
            }
        }

        //构建语句命令（SqlCommand）
        private OleDbCommand CreateOleDbCommand(string sql, OleDbParameter[] prams)
        {
            Open();
            // Passing Transaction, possibly null, enlists the command; OLE DB refuses to run a
            // command on a connection with a pending transaction unless the command carries it.
            OleDbCommand sqlCommand = new OleDbCommand(sql, myConnection, Transaction);
            if (prams != null)
            {
                foreach (OleDbParameter parameter in prams)
                {
                    sqlCommand.Parameters.Add(parameter);
                }
            }
            return sqlCommand;
        }

        //构建语句命令（SqldataAdapter）
        private OleDbDataAdapter CreateOleDbDataAdapter(string sql, OleDbParameter[] prams)
        {
            Open();
            // The adapter's select command is enlisted the same way so fills work inside a
            // transaction.
            OleDbDataAdapter sqlDataAdapter = new OleDbDataAdapter(new OleDbCommand(sql, myConnection, Transaction));
            if (prams != null)
            {
                foreach (OleDbParameter parameter in prams)
                {
                    sqlDataAdapter.SelectCommand.Parameters.Add(parameter);
                }
            }
            return sqlDataAdapter;
        }

        //创建Sql参数对象
        /// <summary>
        /// 创建Sql参数对象
        /// </summary>
        /// <param name="ParamName">参数名称</param>
        /// <param name="DbType">参数类型</param>
        /// <param name="Size">参数大小</param>
        /// <param name="Direction">参数方向</param>
        /// <param name="Value">参数值</param>
        /// <returns></returns>
        public OleDbParameter CreateParam(string ParamName, OleDbType DbType, int Size, ParameterDirection Direction, object Value)
        {
            OleDbParameter param;

            // A size of 0 or less uses the constructor without a size, leaving the provider to
            // infer it.
            if (Size > 0)
                param = new OleDbParameter(ParamName, DbType, Size);
            else
                param = new OleDbParameter(ParamName, DbType);

            param.Direction = Direction;
            // An output parameter with a null value keeps its value unset; in every other case
            // Value is assigned as given.
            if (!(Direction == ParameterDirection.Output && Value == null))
                param.Value = Value;

            return param;
        }

        //创建输入参数
        /// <summary>
        /// 创建输入参数
        /// </summary>
        /// <param name="ParamName">参数名称</param>
        /// <param name="DbType">参数类型</param>
        /// <param name="Size">参数大小</param>
        /// <param name="Value">参数值</param>
        /// <returns></returns>
        public OleDbParameter CreateInParam(string ParamName, OleDbType DbType, int Size, object Value)
        {
            return CreateParam(ParamName, DbType, Size, ParameterDirection.Input, Value);
        }

        //创建输出参数
        /// <summary>
        /// 创建输出参数
        /// </summary>
        /// <param name="ParamName">参数名称</param>
        /// <param name="DbType">参数类型</param>
        /// <param name="Size">参数大小</param>
        /// <returns></returns>
        public OleDbParameter CreateOutParam(string ParamName, OleDbType DbType, int Size)
        {
            // Output parameter with no initial value; after execution its Value holds what the
            // command returned.
            return CreateParam(ParamName, DbType, Size, ParameterDirection.Output, null);
        }

        //创建返回值参数
        /// <summary>
        /// 创建返回参数
        /// </summary>
        /// <param name="ParamName">参数名称</param>
        /// <param name="DbType">参数类型</param>
        /// <param name="Size">参数大小</param>
        /// <returns></returns>
        public OleDbParameter CreateReturnParam(string ParamName, OleDbType DbType, int Size)
        {
            // Return-value parameter; like the output case, its value is left unset.
            return CreateParam(ParamName, DbType, Size, ParameterDirection.ReturnValue, null);
        }
    }
}
