/*
 * Wraps MySql.Data ADO.NET calls for Manager. Each method creates a MySqlCommand, fills it through
 * PrepareCommand (open the connection if needed, set text, type, optional transaction and
 * parameters) and runs it. Overloads without a connection argument build one from ConnectionString
 * and close it before returning, except ExecuteReader, which leaves that to the reader. Overloads
 * given a connection or transaction use it and leave it open. The ExecuteNonQuery overloads that
 * build their own connection or take a transaction return the last inserted id when there is one,
 * and the affected-row count otherwise.
 */
namespace Galritix.Mysql
{
    using System;
    using System.Data;
    using MySql.Data.MySqlClient;

    public class MysqlHelper
    {
        /// <summary>
        /// Default connection string; Manager's constructors overwrite it before any call.
        /// </summary>
        public string ConnectionString = "Database='device_manage';Data Source='localhost';User Id='root';Password='<password>';charset='utf8';pooling=true;Allow Zero Datetime=True";

        public MysqlHelper()
        { }

        /// <summary>
        /// Returns true only when Open succeeds and the state then reads Open; the using block
        /// disposes the connection either way.
        /// </summary>
        public Boolean ConnectionTest()
        {
            using (MySqlConnection connection = new MySqlConnection(ConnectionString))
            {
                try
                {
                    connection.Open();
                }
                catch (Exception)
                {

                    return false;
                }

                if (connection.State == ConnectionState.Open)
                {
                    connection.Close();
                    return true;
                }

                return false;

            }
        }

        public Int64 ExecuteNonQuery(CommandType cmdType, string cmdText,
                                  params MySqlParameter[] commandParameters)
        {
            var cmd = new MySqlCommand();
            using (MySqlConnection conn = new MySqlConnection(ConnectionString))
            {
                PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
                int val = cmd.ExecuteNonQuery();
                // An insert that generates key 57 returns 57, while an update touching 3 rows has
                // no inserted id and returns 3.
                var id = cmd.LastInsertedId;
                // Detaches the caller's parameter objects from this command once it has run.
                cmd.Parameters.Clear();
                return id > 0 ? id : val;
            }
        }

        /// <summary>
        /// Runs on the caller's connection, opening it if closed and leaving it open; only the
        /// affected-row count is returned.
        /// </summary>
        public int ExecuteNonQuery(MySqlConnection connection, CommandType cmdType, string cmdText,
                                   params MySqlParameter[] commandParameters)
        {
            MySqlCommand cmd = new MySqlCommand();

            PrepareCommand(cmd, connection, null, cmdType, cmdText, commandParameters);
            int val = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            return val;
        }

        public Int64 ExecuteNonQuery(MySqlTransaction trans, CommandType cmdType, string cmdText,
                                   params MySqlParameter[] commandParameters)
        {
            MySqlCommand cmd = new MySqlCommand();
            // Uses the transaction's connection and enlists the command in it; nothing is
            // committed here, so the caller owns Commit or Rollback.
            PrepareCommand(cmd, trans.Connection, trans, cmdType, cmdText, commandParameters);
            int val = cmd.ExecuteNonQuery();
            var id = cmd.LastInsertedId;
            cmd.Parameters.Clear();
            return id > 0 ? id : val;
        }

        public MySqlDataReader ExecuteReader(CommandType cmdType, string cmdText,
                                             params MySqlParameter[] commandParameters)
        {
            var cmd = new MySqlCommand();
            var conn = new MySqlConnection(ConnectionString);

            try
            {
                PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
                // CloseConnection ties the connection to the returned reader, so the caller must
                // close or dispose the reader to release it.
                MySqlDataReader rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                cmd.Parameters.Clear();
                return rdr;
            }
            catch
            {
                // With no reader to close it, the connection is closed here before the exception
                // is rethrown.
                conn.Close();
                throw;
            }
        }

        public DataSet GetDataSet(CommandType cmdType, string cmdText,
                                      params MySqlParameter[] commandParameters)
        {
            MySqlCommand cmd = new MySqlCommand();

            var conn = new MySqlConnection(ConnectionString);

            try
            {
                PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
                MySqlDataAdapter da = new MySqlDataAdapter();
                da.SelectCommand = cmd;
                DataSet ds = new DataSet();
                try
                {
                    // PrepareCommand has already opened the connection, so Fill leaves it open;
                    // the finally block closes it on every path.
                    da.Fill(ds);
                }
                catch (Exception exx)
                {
                    // Fill errors come back as a plain Exception carrying the adapter.Fill error:
                    // prefix and the original exception text.
                    throw new Exception("adapter.Fill error:" + exx.ToString());
                }
                cmd.Parameters.Clear();
                conn.Close();
                return ds;
            }
            catch (Exception ee)
            {
                throw ee;               
            }
            finally
            {
                conn.Close();
            }
        }

        public object ExecuteScalar(CommandType cmdType, string cmdText,
                                    params MySqlParameter[] commandParameters)
        {
            MySqlCommand cmd = new MySqlCommand();
            using (MySqlConnection conn = new MySqlConnection(ConnectionString))
            {
                PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
                // Returns the first column of the first row, or null when no rows come back.
                object val = cmd.ExecuteScalar();
                cmd.Parameters.Clear();
                return val;
            }
        }

        public object ExecuteScalar(MySqlConnection connection, CommandType cmdType, string cmdText,
                                    params MySqlParameter[] commandParameters)
        {
            MySqlCommand cmd = new MySqlCommand();

            // The caller's connection is opened if needed and left open afterwards.
            PrepareCommand(cmd, connection, null, cmdType, cmdText, commandParameters);
            object val = cmd.ExecuteScalar();
            cmd.Parameters.Clear();
            return val;
        }


        public int ExcuteTransactionSQL(string cmdText, params MySqlParameter[] commandParameters)
        {
            MySqlCommand cmd = new MySqlCommand();

            using (MySqlConnection conn = new MySqlConnection(ConnectionString))
            {
                conn.Open();
                // The single command runs in its own transaction: it is committed on success,
                // rolled back and rethrown on any error. Because every failure throws, the -1
                // initial value is never returned.
                MySqlTransaction trans = conn.BeginTransaction();
                PrepareCommand(cmd, conn, trans, CommandType.Text, cmdText, commandParameters);
                int val = -1;
                try
                {
                    val = cmd.ExecuteNonQuery();
                    cmd.Parameters.Clear();
                    trans.Commit();
                }
                catch (Exception ee)
                {
                    trans.Rollback();
                    conn.Close();
                    throw ee;
                }
                finally
                {
                    if (cmd != null)
                    {
                        cmd.Dispose();
                    }
                }

                return val;
            }
        }


        private void PrepareCommand(MySqlCommand cmd, MySqlConnection conn, MySqlTransaction trans, CommandType cmdType,
                                    string cmdText, MySqlParameter[] cmdParms)
        {
            // Only a connection that is not already open gets opened, so caller-owned or
            // transaction-bound connections are reused as they are. An open failure is rethrown
            // with the conn.Open error: prefix.
            if (conn.State != ConnectionState.Open)
            {
                try
                {
                    conn.Open();
                }
                catch (Exception ex)
                {
                    throw new Exception("conn.Open error:" + ex.ToString());
                }
            }

            cmd.Connection = conn;
            cmd.CommandText = cmdText;
            if (trans != null)
                cmd.Transaction = trans;
            cmd.CommandType = cmdType;

            // A null array adds nothing; otherwise the parameters are added in array order.
            if (cmdParms != null)
            {
                foreach (MySqlParameter parm in cmdParms)
                    cmd.Parameters.Add(parm);
            }
        }
    }
}
