/*
 * Maintains the Xt_AccountPeriod table, where each row is keyed by year and period number. Callers
 * set the public HYear, HPeriod, HBeginDate and HEndDate fields before AddNew or ModifyByID, and
 * the key-based methods take the year and period as arguments. CloseAcc and UnCloseAcc change the
 * closed state and work with the shared ClsPub.CurYear and CurPeriod through Sub_GetCurPeriod
 * before and after their statement. Failures come back as false.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Drawing.Printing;


using SQLHelper;
using Pub_Class;
using Model;
using DAL;

namespace BLL
{
    public class ClsXt_AccountPeriod
    {
        /// <summary>
        /// AddNew and ModifyByID run their statement inside a transaction on this connection; the
        /// delete, the check and the closing methods do not.
        /// </summary>
        private ClsCN oCN = new ClsCN();										 //用作连接数据库的类

        #region 类公共变量设置
        private string _mvarItemKey;        //定义功能标识
        public string MvarItemKey
        {
            get { return _mvarItemKey; }
            set { _mvarItemKey = value; }
        }

        private string _mvarReportTitle;		 //报表标题名称
        public string MvarReportTitle
        {
            get { return _mvarReportTitle; }
            set { _mvarReportTitle = value; }
        }
        #endregion
        public ClsXt_AccountPeriod()
        {
            MvarItemKey = "Xt_AccountPeriod";
            MvarReportTitle = "会计期间设置";
        }
        //传入报表的主要栏位值--分别声明
        public Int32 HYear;
        public Int32 HPeriod;
        public string HBeginDate;
        public string HEndDate;
        /// <summary>
        /// AddNew always writes 0 for HEndFlag whatever this field holds, and ModifyByID does not
        /// touch the column; CloseAcc sets it to 1 directly.
        /// </summary>
        public bool HEndFlag;

        //SQL 字符串值转义
        private static string SqlValue(string sValue)
        {
            // Doubles single quotes so the date strings stay inside their quoted literals; null
            // becomes an empty string.
            return sValue == null ? "" : sValue.Replace("'", "''");
        }

        #region 新增会计期间
        /// <summary>
        /// 增加会计期间
        /// </summary>
        /// <returns>bool</returns>
        public bool AddNew()
        {
            try
            {
                // Year and period go in unquoted as integers, and the dates go in as quoted
                // strings exactly as given. HEndFlag is fixed at 0, so a new period starts open.
                // Any exception rolls back and returns false.
                oCN.BeginTran();
                // 增加数据
                oCN.RunProc("Insert into Xt_AccountPeriod "
                                                  + "(HYear,HPeriod,HBeginDate,HEndDate,HEndFlag)"
                                           + "Values("
                                                + this.HYear + ","
                                                + this.HPeriod + ",'"
                                                + SqlValue(this.HBeginDate) + "','"
                                                + SqlValue(this.HEndDate) + "',"
                                                + "0)");

                oCN.Commit();  //如果事务操作过程中没有出现问题则提交
                return true;
            }
            catch (System.Exception)
            {
                oCN.RollBack();  //如果事务操作过程中出现问题则回滚
                return false;
            }
        }
        #endregion

        #region 修改会计期间
        /// <summary>
        /// 修改会计期间
        /// </summary>
        /// <param name="sItemID">Key</param>
        /// <returns>bool</returns>
        public bool ModifyByID(Int32 sYear, Int32 sPeriod)
        {
            try
            {
                // The WHERE clause uses sYear and sPeriod, the row's current key, while SET takes
                // the fields, so a row can move to a new key: sPeriod 3 with HPeriod 4 turns
                // period 3 into period 4. A return of true only means no exception was raised.
                oCN.BeginTran();
                // 更新数据
                oCN.RunProc("Update Xt_AccountPeriod set " +
                            "  HYear=" + this.HYear +
                            ",HPeriod=" + this.HPeriod +
                            ",HBeginDate='" + SqlValue(this.HBeginDate) + "'" +
                            ",HEndDate='" + SqlValue(this.HEndDate) + "'" +
                            " Where  HYear=" + sYear
                            + "  and  HPeriod=" + sPeriod
                            );

                oCN.Commit();  //如果事务操作过程中没有出现问题则提交
                return true;
            }
            catch (System.Exception)
            {
                oCN.RollBack();  //如果事务操作过程中出现问题则回滚
                return false;
            }
        }//ModifyByID
        #endregion
        #region 删除
        /// <summary>
        /// 删除会计期间对应的记录
        /// </summary>
        /// <param name="sItemID">传入的ID</param>
        /// <returns>bool</returns>
        public bool DeleteByID(Int32 sYear, Int32 sPeriod)
        {
            try
            {
                // 删除该表数据
                oCN.RunProc("Delete from Xt_AccountPeriod where HYear=" + sYear + "  and  HPeriod=" + sPeriod);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        #endregion
        #region 检查期间是否重复
        /// <summary>
        /// 检查期间是否存在
        /// </summary>
        /// <param name="sCode">传入的Number</param>
        /// <returns>bool</returns>
        public bool HavSameNumber(Int32 sYear, Int32 sPeriod)
        {
            DataSet odsCode;
            try
            {
                // Any row with this year and period counts as a duplicate; a query error returns
                // false, the same answer as no match.
                odsCode = oCN.RunProcReturn("Select HYear from Xt_AccountPeriod Where HYear=" + sYear + " and HPeriod=" + sPeriod, "Xt_AccountPeriod");
                if (odsCode.Tables[0].Rows.Count == 0)
                    return false;
                else
                    return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        #endregion
        #region 结帐
        public bool CloseAcc()
        {
            try
            {
                // The update below targets whatever year and period this call leaves in the shared
                // CurYear and CurPeriod.
                Pub_Class.ClsPub.Sub_GetCurPeriod(ref Pub_Class.ClsPub.CurYear, ref Pub_Class.ClsPub.CurPeriod);
                oCN.RunProc("UpDate Xt_AccountPeriod set HEndFlag=1 where HYear=" + Pub_Class.ClsPub.CurYear + " and HPeriod=" + Pub_Class.ClsPub.CurPeriod);
                // Called again after HEndFlag is set to 1, so the shared CurYear and CurPeriod are
                // taken after the change.
                Pub_Class.ClsPub.Sub_GetCurPeriod(ref Pub_Class.ClsPub.CurYear, ref Pub_Class.ClsPub.CurPeriod);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        #endregion
        #region 取消结帐
        public bool UnCloseAcc()
        {
            try
            {
                Pub_Class.ClsPub.Sub_GetCurPeriod(ref Pub_Class.ClsPub.CurYear, ref Pub_Class.ClsPub.CurPeriod);
                // The stored procedure takes no arguments and works from its own data; the
                // Sub_GetCurPeriod calls around it set the shared CurYear and CurPeriod before and
                // after it runs.
                oCN.RunProc("exec h_p_Xt_UnCloseAccount ");
                Pub_Class.ClsPub.Sub_GetCurPeriod(ref Pub_Class.ClsPub.CurYear, ref Pub_Class.ClsPub.CurPeriod);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        #endregion
    }
}
