/*
 * Runs SQL text and stored procedures against SQL Server using the connection string in
 * ConnectionString, which must be set before any call. Each non-transactional call opens its own
 * SqlConnection inside a using block, so the connection is closed when the call returns. Every
 * path builds its command through PrepareCommand, which opens the connection if needed and
 * attaches the parameters and an optional transaction. The overloads that take a DbTransaction run
 * on the caller's transaction and leave commit, rollback and disposal to the caller. The
 * two-argument ExcuteTransactionSQL wraps a single statement in a transaction of its own.
 */
namespace Galritix.SqlServer
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;

    public class SqlDbHelper
    {
        public string ConnectionString { get; set; }

        public SqlDbHelper()
        { }

        public int ExecuteSQL(string sql)
        {
            // A null parameter array means PrepareCommand adds no parameters.
            return ExecuteSQL(sql, null);
        }

        public int ExecuteSQL(string sql, SqlParameter[] cmdParms)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                SqlCommand cmd = new SqlCommand();
                PrepareCommand(cmd, conn, null, CommandType.Text, sql, cmdParms);
                int rows = cmd.ExecuteNonQuery();
                // Detaching the parameters lets the caller reuse the same SqlParameter objects in
                // another command, since ADO.NET refuses a parameter that still belongs to another
                // command's collection.
                cmd.Parameters.Clear();
                return rows;
            }
        }

        /// <summary>
        /// The DataSet the caller passes in is not filled; the reference is replaced by a new
        /// DataSet built by Fill.
        /// </summary>
        public void ExecuteSQL(string sql, ref DataSet ds)
        {
            GetDataSet(sql, null, ref ds);
        }

        /// <summary>
        /// 在调用方的事务中执行,不提交
        /// </summary>
        public int ExcuteTransactionSQL(string sql, SqlParameter[] cmdParms, DbTransaction tran)
        {
            SqlCommand cmd = new SqlCommand();
            // The casts require a SqlTransaction, or they throw InvalidCastException. Its
            // connection is normally already open, so PrepareCommand leaves it as it is, and the
            // transaction is attached because SqlClient rejects commands on a connection with a
            // pending transaction unless they carry it.
            PrepareCommand(cmd, (SqlConnection)tran.Connection, (SqlTransaction)tran, CommandType.Text, sql, cmdParms);
            int rows = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            return rows;
        }

        public long ExcuteTransactionSQL(string sql, SqlParameter[] cmdParms)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                conn.Open();
                using (SqlTransaction trans = conn.BeginTransaction())
                {
                    try
                    {
                        // The int row count is widened to long, and the commit happens only after
                        // the statement has succeeded.
                        long rows = ExcuteTransactionSQL(sql, cmdParms, trans);
                        trans.Commit();
                        return rows;
                    }
                    catch
                    {
                        // Any failure in the statement or the commit rolls the work back, then
                        // rethrows the original exception with its stack intact.
                        trans.Rollback();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// 取第一行第一列,空值返回null
        /// </summary>
        public object GetSingle(string sql, SqlParameter[] cmdParms)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                SqlCommand cmd = new SqlCommand();
                PrepareCommand(cmd, conn, null, CommandType.Text, sql, cmdParms);
                object obj = cmd.ExecuteScalar();
                cmd.Parameters.Clear();
                // ExecuteScalar gives null when there are no rows and DBNull.Value when the first
                // cell is NULL; both reach the caller as null, so "no row" and "NULL value" look
                // the same.
                return obj == DBNull.Value ? null : obj;
            }
        }

        /// <summary>
        /// 在调用方的事务中取第一行第一列,不提交
        /// </summary>
        public object GetSingle(string sql, SqlParameter[] cmdParms, DbTransaction tran)
        {
            SqlCommand cmd = new SqlCommand();
            // The same cast rules apply as in the transactional ExcuteTransactionSQL, and nothing
            // is committed or closed here.
            PrepareCommand(cmd, (SqlConnection)tran.Connection, (SqlTransaction)tran, CommandType.Text, sql, cmdParms);
            object obj = cmd.ExecuteScalar();
            cmd.Parameters.Clear();
            return obj == DBNull.Value ? null : obj;
        }

        public void GetDataSet(string sql, SqlParameter[] cmdParms, ref DataSet ds)
        {
            // Each result set the command returns becomes one DataTable in ds.
            ds = Fill(CommandType.Text, sql, cmdParms);
        }

        public DataSet RunProcedureGetDataSet(string procName, SqlParameter[] cmdParms)
        {
            // procName is sent as CommandType.StoredProcedure, so it must be the bare procedure
            // name, with its arguments supplied only through cmdParms.
            return Fill(CommandType.StoredProcedure, procName, cmdParms);
        }

        public SqlParameter CreateInParam(string name, SqlDbType type, int size, object value)
        {
            // Builds an input-only parameter; size bounds variable-length types such as NVarChar.
            SqlParameter param = new SqlParameter(name, type, size);
            param.Direction = ParameterDirection.Input;
            param.Value = value;
            return param;
        }

        private DataSet Fill(CommandType cmdType, string cmdText, SqlParameter[] cmdParms)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                SqlCommand cmd = new SqlCommand();
                PrepareCommand(cmd, conn, null, cmdType, cmdText, cmdParms);
                DataSet ds = new DataSet();
                // The connection is already open, so the adapter leaves it open, and the
                // surrounding using block closes it.
                new SqlDataAdapter(cmd).Fill(ds);
                cmd.Parameters.Clear();
                return ds;
            }
        }

        private void PrepareCommand(SqlCommand cmd, SqlConnection conn, SqlTransaction trans, CommandType cmdType, string cmdText, SqlParameter[] cmdParms)
        {
            // A connection is opened only when it is not already open, which lets the
            // transactional overloads pass in one that belongs to a live transaction.
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }
            cmd.Connection = conn;
            cmd.CommandText = cmdText;
            // trans is null for every non-transactional call.
            cmd.Transaction = trans;
            cmd.CommandType = cmdType;
            if (cmdParms != null)
            {
                foreach (SqlParameter parm in cmdParms)
                {
                    cmd.Parameters.Add(parm);
                }
            }
        }
    }
}
