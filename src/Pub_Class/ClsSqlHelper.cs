/*
 * Runs SQL through System.Data.SqlClient, using a connection string named in the host's
 * configuration file. Outside a transaction, Run opens and disposes a fresh connection for each
 * statement. BeginTran instead stores one connection and transaction in instance fields; Run
 * reuses them until Commit or RollBack clears them through Close. The calls must therefore go
 * BeginTran, statements, then Commit or RollBack, all on the same instance.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Pub_Class
{
    /// <summary>
    /// 数据库操作类：一个连接，连接串取自宿主程序配置文件。事务打开时语句在事务内执行，
    /// 否则每条语句各自打开、关闭连接。
    /// </summary>
    public class ClsSqlHelper
    {
        private readonly string HConnectionString;
        private SqlConnection HConn;
        private SqlTransaction HTran;

        /// <summary>
        /// 系统数据库（配置名 SysConnection）
        /// </summary>
        public ClsSqlHelper() : this("SysConnection")
        {
        }

        /// <summary>
        /// 配置文件 connectionStrings 中名为 sName 的数据库
        /// </summary>
        protected ClsSqlHelper(string sName)
        {
            // The connection string collection returns null for an unknown name, so a missing
            // configuration entry makes construction throw NullReferenceException.
            HConnectionString = ConfigurationManager.ConnectionStrings[sName].ConnectionString;
        }

        #region 事务
        /// <summary>
        /// If Open fails, HConn is set but HTran stays null. RollBack therefore checks HTran before
        /// rolling back and still closes the connection.
        /// </summary>
        public void BeginTran()
        {
            HConn = new SqlConnection(HConnectionString);
            HConn.Open();
            HTran = HConn.BeginTransaction();
        }

        public void Commit()
        {
            // Without an open transaction, Commit only closes; it raises no error.
            if (HTran != null)
                HTran.Commit();
            Close();
        }

        /// <summary>
        /// 回滚；没有打开的事务时什么也不做（调用方在 catch 中调用，BeginTran 可能已失败）
        /// </summary>
        public void RollBack()
        {
            try
            {
                // Connection becomes null once the transaction has already ended. Rollback errors
                // are swallowed, so the exception that sent the caller into its catch is the one
                // it reports.
                if (HTran != null && HTran.Connection != null)
                    HTran.Rollback();
            }
            catch (Exception)
            {
            }
            Close();
        }

        private void Close()
        {
            // Clearing both fields puts later calls on this instance back into one connection per
            // statement.
            HTran = null;
            if (HConn != null)
                HConn.Dispose();
            HConn = null;
        }
        #endregion

        #region 执行
        /// <summary>
        /// 执行语句，返回影响行数；出错时抛出异常
        /// </summary>
        public int RunProc(string sSQL, params SqlParameter[] oParams)
        {
            return Run(sSQL, oParams, oCmd => oCmd.ExecuteNonQuery());
        }

        /// <summary>
        /// 执行查询，返回数据集，其表名为 sTable
        /// </summary>
        public DataSet RunProcReturn(string sSQL, string sTable, params SqlParameter[] oParams)
        {
            return Run(sSQL, oParams, oCmd =>
            {
                DataSet oDs = new DataSet();
                new SqlDataAdapter(oCmd).Fill(oDs, sTable);
                return oDs;
            });
        }

        private T Run<T>(string sSQL, SqlParameter[] oParams, Func<SqlCommand, T> oWork)
        {
            // Inside a transaction, the stored connection is reused; otherwise a new one is made
            // and opened below.
            SqlConnection oConn = HTran != null ? HConn : new SqlConnection(HConnectionString);
            try
            {
                if (HTran == null)
                    oConn.Open();
                using (SqlCommand oCmd = new SqlCommand(sSQL, oConn, HTran))
                {
                    // A SqlParameter can belong to only one collection at a time, so each call
                    // needs fresh parameter objects, as CreateBillID creates.
                    oCmd.Parameters.AddRange(oParams);
                    return oWork(oCmd);
                }
            }
            finally
            {
                // Only a connection made for this call is disposed. The transaction's connection
                // stays open for the next statement.
                if (HTran == null)
                    oConn.Dispose();
            }
        }
        #endregion
    }
}
