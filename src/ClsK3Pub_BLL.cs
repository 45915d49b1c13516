/*
 * Reads a batch number for an ERP material from the K3 database. Fun_GetBatchNo_K3 opens its own
 * ClsCNK3 connection on each call and runs stored procedure h_p_Kf_GetBatchNo_K3 with the material
 * id. It returns the HBatchNo column of the first row, or an empty string when nothing can be
 * read.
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
    public class ClsK3Pub_BLL
    {
        /// <summary>
        /// 查询批次
        /// </summary>
        /// <param name="HMaterID">ERP材料ID</param>
        /// <param name="VNum">k3 版本号</param>
        /// <returns></returns>
        public static String Fun_GetBatchNo_K3(Int64 HMaterID, String VNum)
        {
            SQLHelper.ClsCNK3 oCN;
            DataSet oDs;
            string vBatchNo = "";
            try
            {
                //设置操作数据库对象
                oCN = new SQLHelper.ClsCNK3();

                //取值
                switch (VNum)
                {
                    // Versions 12.0 and 12.1 make the same call; for example, HMaterID 1001 sends
                    // "exec h_p_Kf_GetBatchNo_K3 1001". Any other VNum falls to default and
                    // returns an empty string.
                    case "12.0":
                        oDs = oCN.RunProcReturn("exec h_p_Kf_GetBatchNo_K3 " + HMaterID, "xt_xtgnb");
                        // A null DataSet or an empty first table yields an empty string; a DataSet
                        // without tables throws on Tables[0] and also ends as an empty string
                        // through the catch.
                        if (oDs == null || oDs.Tables[0].Rows.Count == 0)
                        {
                            return "";
                        }
                        vBatchNo = Pub_Class.ClsPub.isStrNull(oDs.Tables[0].Rows[0]["HBatchNo"]);
                        break;

                    case "12.1":
                        oDs = oCN.RunProcReturn("exec h_p_Kf_GetBatchNo_K3 " + HMaterID, "xt_xtgnb");
                        if (oDs == null || oDs.Tables[0].Rows.Count == 0)
                        {
                            return "";
                        }
                        vBatchNo = Pub_Class.ClsPub.isStrNull(oDs.Tables[0].Rows[0]["HBatchNo"]);
                        break;

                    default:
                        vBatchNo = "";
                        break;
                }

                //返回
                return vBatchNo;

            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
