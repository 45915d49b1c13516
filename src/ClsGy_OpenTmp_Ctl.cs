/*
 * Holds the business logic for the Gy_OpenTmp print template table by building SQL text from the
 * shared oModel object and running it through one ClsCN connection. Callers fill oModel before
 * AddNew or ModifyByID, which wrap their single statement in a transaction and roll back on any
 * exception. HavParentCode and HavSameNumber check whether another row already uses a number, and
 * HavChildCodes checks for rows that point to a parent id. DeleteByID runs without a transaction.
 * Every method reports failure as false rather than throwing.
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
    public class ClsGy_OpenTmp_Ctl
    {
        /// <summary>
        /// Every method of the instance uses this connection; AddNew and ModifyByID open and close
        /// a transaction on it, while the queries and the delete run without one.
        /// </summary>
        private ClsCN oCN = new ClsCN();										 //用作连接数据库的类

        /// <summary>
        /// Callers fill HNumber, HModel and HName here before AddNew or ModifyByID; HavParentCode
        /// overwrites HItemID, HNumber and HName when it finds a match.
        /// </summary>
        public ClsGy_OpenTmp_Model oModel = new ClsGy_OpenTmp_Model();             //定义该表的一个对象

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
        public ClsGy_OpenTmp_Ctl()
        {
            MvarItemKey = "Gy_OpenTmp";
            MvarReportTitle = "打印模板设置";
        }
        public string HOldNumber;

        //SQL 字符串值转义
        private static string SqlValue(string sValue)
        {
            // Doubles each single quote so the value stays inside its quoted SQL literal, so it's
            // becomes it''s; null turns into an empty string, so an unset field is stored as ''.
            return sValue == null ? "" : sValue.Replace("'", "''");
        }

        #region 新增打印模板设置
        /// <summary>
        /// 增加打印模板设置
        /// </summary>
        /// <returns>bool</returns>
        public bool AddNew()
        {
            try
            {
                // Any exception between BeginTran and Commit goes to the catch, which rolls back
                // and returns false, so true means the insert ran and was committed.
                oCN.BeginTran();
                // 增加数据
                oCN.RunProc("Insert into Gy_OpenTmp "
                                                  + "(HNumber,HModel,HName)"
                                           + "Values('"
                                                + SqlValue(oModel.HNumber) + "','"
                                                + SqlValue(oModel.HModel) + "','"
                                                + SqlValue(oModel.HName) + "')", ref Pub_Class.ClsPub.sExeReturnInfo);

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

        #region 修改打印模板设置
        /// <summary>
        /// 修改打印模板设置
        /// </summary>
        /// <param name="sItemID">传入的主键值</param>
        /// <returns>bool</returns>
        public bool ModifyByID(Int64 sItemID)
        {
            try
            {
                // Only the row whose HItemID equals sItemID is rewritten; all three columns come
                // from oModel, so any field the caller left null is stored as an empty string.
                oCN.BeginTran();
                // 更新数据
                oCN.RunProc("Update Gy_OpenTmp set " + 
                            "  HNumber='" + SqlValue(oModel.HNumber) + "'" +
                            ",HModel='" + SqlValue(oModel.HModel) + "'" +
                            ",HName='" + SqlValue(oModel.HName) + "'" +
                            " Where HItemID=" + sItemID
                            , ref Pub_Class.ClsPub.sExeReturnInfo);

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
        #region 检查是否有下级代码
        /// <summary>
        /// 检查是否有下级代码
        /// </summary>
        /// <param name="sItemID">一级代码的Key</param>
        /// <returns>bool</returns>
        public bool HavChildCodes(Int64 sItemID)
        {
            try
            {
                // Compares HParentID with the id as a quoted literal, and any row means children
                // exist. A failed query goes to the catch and reports false, the same answer as no
                // children.
                DataSet odsCode = oCN.RunProcReturn("Select HItemID from Gy_OpenTmp Where HParentID=" + "'" + sItemID + "'", "Gy_OpenTmp", ref Pub_Class.ClsPub.sExeReturnInfo);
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
        #region 检查是否有重码
        /// <summary>
        /// 检查代码是否存在
        /// </summary>
        /// <param name="sCode">传入的Code</param>
        /// <returns>bool</returns>
        public bool HavParentCode(String sCode, Int64 sItemID)
        {
            DataSet odsCode;
            try
            {
                // Looks for another active row (HStopflag=0) with the same HNumber while leaving
                // out the record itself; passing 0 for a new record checks against every row whose
                // id isn't 0.
                odsCode = oCN.RunProcReturn("Select * from Gy_OpenTmp Where HStopflag=0 and HNumber='" + SqlValue(sCode) + "'" +
                                   " and HItemID<>'" + sItemID + "'", "Gy_OpenTmp", ref Pub_Class.ClsPub.sExeReturnInfo);

                if (odsCode.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                else
                {
                    // On a hit the first match is copied into oModel, replacing whatever HItemID,
                    // HNumber and HName the caller had set there.
                    oModel.HItemID = Convert.ToInt64(odsCode.Tables[0].Rows[0]["HItemID"]);
                    oModel.HNumber = odsCode.Tables[0].Rows[0]["HNumber"].ToString().Trim();
                    oModel.HName = odsCode.Tables[0].Rows[0]["HName"].ToString().Trim();
                    return true;
                }

            }
            catch (System.Exception)
            {
                return false;
            }
        }
        #endregion

        #region 检查调入的Number是否与已经存在的Number是否重复
        /// <summary>
        /// 检查调入的Number是否与已经存在的Number是否重复
        /// </summary>
        /// <param name="sItemID">本条记录的ID</param>
        /// <returns>bool</returns>
        public bool HavSameNumber(Int64 sItemID, String sNumber)
        {
            DataSet odsCode;
            try
            {
                // Unlike HavParentCode this ignores HStopflag, so stopped rows count as duplicates
                // too, and oModel is left untouched; a query error also returns false.
                odsCode = oCN.RunProcReturn("Select HItemID from Gy_OpenTmp Where HItemID<>" + "'" + sItemID + "'" +
                                   " and HNumber='" + SqlValue(sNumber) + "'", "Gy_OpenTmp", ref Pub_Class.ClsPub.sExeReturnInfo);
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
        #region 删除
        /// <summary>
        /// 删除该打印模板对应的记录
        /// </summary>
        /// <param name="sItemID">传入的ID</param>
        /// <returns>bool</returns>
        public bool DeleteByID(Int64 sItemID)
        {
            try
            {
                // 删除该表数据
                oCN.RunProc("Delete from Gy_OpenTmp where HItemID=" + "'" + sItemID + "'", ref Pub_Class.ClsPub.sExeReturnInfo);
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
