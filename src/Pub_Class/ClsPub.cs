/*
 * Keeps shared static state: the current accounting year and period, the last error text and the
 * logged-in user. Alongside it are value converters and three system-database calls. The
 * converters turn null and DBNull into "" or 0, so callers such as ClsK3_View.Fill get no
 * exception from NULL columns. The database calls use ClsSqlHelper on SysConnection.
 * Sub_GetCurPeriod and CreateBillID catch errors and report them by message and a false or 0
 * result. GetServerDate lets its errors reach the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Pub_Class
{
    /// <summary>
    /// 公共方法与公共变量
    /// </summary>
    public class ClsPub
    {
        #region 公共变量
        /// <summary>
        /// 当前会计年度、期间（由 Sub_GetCurPeriod 刷新）
        /// </summary>
        public static int CurYear;
        /// <summary>
        /// Sub_GetCurPeriod writes only to its ref arguments, so these fields change only if the
        /// caller passes them in or copies the results here.
        /// </summary>
        public static int CurPeriod;

        /// <summary>
        /// 最近一次执行返回的信息
        /// </summary>
        public static string sExeReturnInfo;

        /// <summary>
        /// 当前用户名（宿主程序登录后设置）
        /// </summary>
        public static string CurUserName;
        #endregion

        #region 类型转换
        public static string isStrNull(object oValue)
        {
            // Any other value goes through ToString, so numbers come back as their default text
            // form.
            return oValue == null || oValue is DBNull ? "" : oValue.ToString();
        }

        public static long isLong(object oValue)
        {
            long lValue;
            // Trimmed text is parsed as a whole number: " 42 " gives 42, while "4.5", "", NULL and
            // values beyond the long range all give 0. A real 0 cannot be told apart from these.
            return long.TryParse(isStrNull(oValue).Trim(), out lValue) ? lValue : 0;
        }
        #endregion

        #region 数据库
        /// <summary>
        /// 取当前会计期间：最早的未结帐期间
        /// </summary>
        public static bool Sub_GetCurPeriod(ref int HYear, ref int HPeriod)
        {
            try
            {
                // Sorting by year, then period, makes the first open row the earliest. When every
                // period is closed, the method returns false and leaves the ref arguments as they
                // were.
                DataSet oDs = new ClsSqlHelper().RunProcReturn("Select top 1 HYear,HPeriod from Xt_AccountPeriod Where HEndFlag=0 order by HYear,HPeriod", "Xt_AccountPeriod");
                if (oDs.Tables[0].Rows.Count == 0)
                    return false;
                // A NULL HYear or HPeriod makes Convert.ToInt32 throw, which the catch turns into
                // false.
                HYear = Convert.ToInt32(oDs.Tables[0].Rows[0]["HYear"]);
                HPeriod = Convert.ToInt32(oDs.Tables[0].Rows[0]["HPeriod"]);
                return true;
            }
            catch (Exception err)
            {
                sExeReturnInfo = err.Message;
                return false;
            }
        }

        /// <summary>
        /// 取功能 sItemKey 的下一个单据内码；在自己的连接上取号，调用方回滚不会收回该号
        /// </summary>
        public static long CreateBillID(string sItemKey, ref string sReturn)
        {
            ClsSqlHelper oCn = new ClsSqlHelper();
            try
            {
                oCn.BeginTran();
                // The update increments an existing counter, and the insert runs only when no row
                // matched. A new key therefore gets 1 on its first call and 2 on the next.
                if (oCn.RunProc("Update Xt_BillID set HBillID=HBillID+1 Where HItemKey=@HItemKey", new SqlParameter("@HItemKey", sItemKey)) == 0)
                    oCn.RunProc("Insert into Xt_BillID (HItemKey,HBillID) Values(@HItemKey,1)", new SqlParameter("@HItemKey", sItemKey));
                // The read happens inside the same transaction as the increment, so it returns the
                // value this call just wrote.
                long lBillID = Convert.ToInt64(oCn.RunProcReturn("Select HBillID from Xt_BillID Where HItemKey=@HItemKey", "Xt_BillID", new SqlParameter("@HItemKey", sItemKey)).Tables[0].Rows[0][0]);
                oCn.Commit();
                return lBillID;
            }
            catch (Exception err)
            {
                // RollBack also closes the connection. Returning 0 marks failure, since real
                // numbers start at 1.
                oCn.RollBack();
                sReturn = err.Message;
                return 0;
            }
        }

        /// <summary>
        /// 取数据库服务器时间，格式 yyyy-MM-dd HH:mm:ss；iType 不小于 0 时只取日期 yyyy-MM-dd
        /// </summary>
        public static string GetServerDate(int iType)
        {
            // Uses the database server's clock, not the local machine's. There is no catch, so a
            // connection error throws to the caller.
            DateTime dNow = Convert.ToDateTime(new ClsSqlHelper().RunProcReturn("Select getdate() as HNow", "HNow").Tables[0].Rows[0][0]);
            // Any negative iType, such as -1, gives date and time; 0 or any positive value gives
            // the date alone.
            return dNow.ToString(iType < 0 ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd");
        }
        #endregion
    }
}
