namespace Galritix.Sqlite
{
    using System;
    using System.Data;
    using System.Data.SQLite;

    public class SqliteHelper
    {
        public string ConnectionString { get; set; }

        /// <summary>
        /// 调用方持有的事务;设置后GetSingle在其连接上执行,不提交也不关闭
        /// </summary>
        public SQLiteTransaction Transaction { get; set; }

        public SqliteHelper()
        { }

        public DataSet Query(string sql, SQLiteParameter[] cmdParms)
        {
            using (SQLiteConnection conn = new SQLiteConnection(ConnectionString))
            {
                SQLiteCommand cmd = new SQLiteCommand();
                PrepareCommand(cmd, conn, null, sql, cmdParms);
                using (SQLiteDataAdapter da = new SQLiteDataAdapter(cmd))
                {
                    DataSet ds = new DataSet();
                    da.Fill(ds);
                    // Clearing lets the same SQLiteParameter objects be added to another command
                    // later.
                    cmd.Parameters.Clear();
                    return ds;
                }
            }
        }

        /// <summary>
        /// 执行SQL,返回第一行第一列的整数值(插入语句以select last_insert_rowid()结尾时即为新ID)
        /// </summary>
        public int ExecuteSqlForScalar(string sql, SQLiteParameter[] cmdParms)
        {
            object obj = GetSingle(sql, cmdParms);
            // A NULL or missing value becomes 0. A result outside the int range, such as a rowid
            // above 2147483647, makes Convert.ToInt32 throw OverflowException.
            return obj == null ? 0 : Convert.ToInt32(obj);
        }

        public long ExcuteTransactionSQL(string sql, SQLiteParameter[] cmdParms)
        {
            using (SQLiteConnection conn = new SQLiteConnection(ConnectionString))
            {
                conn.Open();
                using (SQLiteTransaction trans = conn.BeginTransaction())
                {
                    SQLiteCommand cmd = new SQLiteCommand();
                    try
                    {
                        // Preparation sits inside the try, so a failure while adding the
                        // parameters also leads to a rollback.
                        PrepareCommand(cmd, conn, trans, sql, cmdParms);
                        // ExecuteNonQuery's int row count is widened to long.
                        long val = cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                        trans.Commit();
                        return val;
                    }
                    catch
                    {
                        // Any failure in the statement or the commit rolls the work back, then
                        // rethrows the original exception unchanged.
                        trans.Rollback();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// 取第一行第一列,空值返回null
        /// </summary>
        public object GetSingle(string sql, SQLiteParameter[] cmdParms)
        {
            // Without a Transaction, a fresh connection is made and disposed in finally. With one,
            // its connection is reused and left open, so the command joins that uncommitted
            // transaction.
            SQLiteConnection conn = Transaction == null ? new SQLiteConnection(ConnectionString) : Transaction.Connection;
            try
            {
                SQLiteCommand cmd = new SQLiteCommand();
                PrepareCommand(cmd, conn, Transaction, sql, cmdParms);
                object obj = cmd.ExecuteScalar();
                cmd.Parameters.Clear();
                // No row and a NULL first cell both come back as null.
                return obj == DBNull.Value ? null : obj;
            }
            finally
            {
                if (Transaction == null) conn.Dispose();
            }
        }

        /// <summary>
        /// 表结构:ColumnName, AllowDBNull, DataTypeName, IsKey
        /// </summary>
        public DataTable GetReaderSchema(string tableName)
        {
            DataTable info = Query("PRAGMA table_info([" + tableName + "])", null).Tables[0];
            DataTable schema = new DataTable();
            schema.Columns.Add("ColumnName", typeof(string));
            schema.Columns.Add("AllowDBNull", typeof(bool));
            schema.Columns.Add("DataTypeName", typeof(string));
            schema.Columns.Add("IsKey", typeof(bool));
            foreach (DataRow dr in info.Rows)
            {
                bool isKey = Convert.ToInt32(dr["pk"]) > 0;
                // Key columns are reported as not nullable whatever notnull says. For example,
                // pk=0 with notnull=0 gives AllowDBNull true and IsKey false, while pk=1 with
                // notnull=0 gives AllowDBNull false and IsKey true.
                schema.Rows.Add(dr["name"], !isKey && Convert.ToInt32(dr["notnull"]) == 0, dr["type"], isKey);
            }
            return schema;
        }

        private void PrepareCommand(SQLiteCommand cmd, SQLiteConnection conn, SQLiteTransaction trans, string cmdText, SQLiteParameter[] cmdParms)
        {
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }
            cmd.Connection = conn;
            cmd.CommandText = cmdText;
            // The transaction is attached only when one is given, so plain calls keep the
            // command's default.
            if (trans != null)
            {
                cmd.Transaction = trans;
            }
            cmd.CommandType = CommandType.Text;
            if (cmdParms != null)
            {
                foreach (SQLiteParameter parm in cmdParms)
                {
                    cmd.Parameters.Add(parm);
                }
            }
        }
    }
}
