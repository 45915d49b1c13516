/*
 * Provides two connection classes over ClsSqlHelper. ClsCN uses the system database and adds
 * overloads that copy an exception's message into a ref string before rethrowing. ClsCNK3 points
 * the same machinery at the K3Connection entry.
 */
using System;
using System.Data;
using Pub_Class;

namespace SQLHelper
{
    /// <summary>
    /// 系统数据库操作类；带 ref string 的重载把错误信息写入该字符串后仍抛出异常
    /// </summary>
    public class ClsCN : ClsSqlHelper
    {
        public void RunProc(string sSQL, ref string sReturn)
        {
            try
            {
                // Calls the base overload with no parameters. On success, sReturn is left
                // untouched.
                RunProc(sSQL);
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                // throw; rethrows the same exception with its original stack trace, so the caller
                // sees both the message and the exception.
                throw;
            }
        }

        public DataSet RunProcReturn(string sSQL, string sTable, ref string sReturn)
        {
            try
            {
                return RunProcReturn(sSQL, sTable);
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                throw;
            }
        }
    }

    /// <summary>
    /// 金蝶K3数据库操作类（配置名 K3Connection）
    /// </summary>
    public class ClsCNK3 : ClsSqlHelper
    {
        public ClsCNK3() : base("K3Connection")
        {
        }
    }
}
