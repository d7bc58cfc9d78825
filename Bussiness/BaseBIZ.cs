/*
 * Gives business classes a shared base: a connection string to a database file at a fixed place on
 * the drive root of the program directory, a database context for each instance, a daily log
 * writer, and a way to call back into a form by method name. CallForm finds the form method by
 * reflection. When a synchronization context is set, CallForm runs the call on that context's
 * thread, so subclasses working on background threads can still update the form. With no Form set,
 * nothing is called.
 */
using System;
using System.IO;
using System.Threading;
using Dornelor;
using Model;

namespace Bussiness
{
    /// <summary>
    /// 业务基类:回调窗体、本地数据库、日志与提示
    /// </summary>
    public class BaseBIZ
    {
        /// <summary>
        /// 本地数据库,即FrmSetting.InitDB准备的程序所在盘根目录下oktodo_data\oktodo.db
        /// </summary>
        public static readonly string DbFile = Path.Combine(Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory), "oktodo_data", "oktodo.db");

        /// <summary>
        /// Built from DbFile; e.g. a program under D:\app\ gives "Data
        /// Source=D:\oktodo_data\oktodo.db;Version=3".
        /// </summary>
        public static readonly string DbConnectionString = "Data Source=" + DbFile + ";Version=3";

        /// <summary>
        /// Static, so every instance, including ones on background sync threads, takes turns
        /// appending to the same daily file.
        /// </summary>
        private static readonly object LogLock = new object();

        /// <summary>
        /// 回调的窗体,按方法名调用
        /// </summary>
        public object Form;

        /// <summary>
        /// 窗体线程的同步上下文
        /// </summary>
        public SynchronizationContext SyncContext;

        /// <summary>
        /// Each instance creates its own context from the shared connection string.
        /// </summary>
        public Callano_DbContext Callano_DbContext = new Callano_DbContext(DbConnectionString);

        /// <summary>
        /// 写日志:程序目录下log文件夹,每天一个文件
        /// </summary>
        public void WriteLog(string msg)
        {
            lock (LogLock)
            {
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log");
                Directory.CreateDirectory(dir);
                // The file name comes from the date and each line starts with the time, so an
                // entry written after midnight goes into the next day's file.
                File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyy-MM-dd") + ".log"), DateTime.Now.ToString("HH:mm:ss ") + msg + Environment.NewLine);
            }
        }

        /// <summary>
        /// 在窗体上提示
        /// </summary>
        public void Toast(string msg)
        {
            CallForm("Toast", msg);
        }

        /// <summary>
        /// 在窗体线程上按方法名调用窗体,没有窗体时不调用
        /// </summary>
        protected void CallForm(string methodName, params object[] args)
        {
            if (Form == null)
            {
                return;
            }
            // With no context, the form method runs directly on the caller's thread.
            if (SyncContext == null)
            {
                ReflectHelper.MethodInvoke(Form, methodName, args);
            }
            else
            {
                // Send waits until the form method returns, so the worker carries on only after
                // the form has been updated.
                SyncContext.Send(o => ReflectHelper.MethodInvoke(Form, methodName, args), null);
            }
        }
    }
}
