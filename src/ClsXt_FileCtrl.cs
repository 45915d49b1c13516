/*
 * Stores document attachments as binary data in SQL tables through a ClsSqlHelper connection, and
 * keeps the matching Xt_FileList rows. The first group of methods reads a disk file into bytes,
 * optionally GZips it, and replaces the row keyed by HInterID or by bill number plus module. The
 * same group also writes the first row's binary column back to disk, decompressing it first when
 * asked. The second group uses the public fields as shared state: AddBill inserts them as a new
 * list row, and ShowBill fills some of them from an existing row. Writes run inside
 * BeginTran/Commit, with RollBack when any step throws.
 */
using System;
using System.Windows.Forms;
using System.IO;//捕获文件异常引用
using System.IO.Compression;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;//引用WEB.CONFIG配置文件引用
using Pub_Class;


namespace BLL
{
   public class ClsXt_FileCtrl
    {
        /// <summary>
        /// The item key is passed to ClsPub.CreateBillID in AddBill to produce each new HInterID.
        /// </summary>
        public ClsXt_FileCtrl()
        {
            mvarItemKey = "8001";
            mvarReportTitle = "单据附件";
        }

        #region 单据主变量
        /// <summary>
        /// 自增编号
        /// </summary>
        public long HInterID;

        /// <summary>
        /// 文件大小
        /// </summary>
        public long HFileSize;

        /// <summary>
        /// 文件类型
        /// </summary>
        public string HFileType;

        /// <summary>
        /// 路径
        /// </summary>
        public string HPath;

        /// <summary>
        /// 文件名称
        /// </summary>
        public string HFileName;

        /// <summary>
        /// 制单人
        /// </summary>
        public string HMaker;

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime HMakeDate;

        /// <summary>
        /// 摘要
        /// </summary>
        public string HRemark;

        /// <summary>
        /// 单据编号ID
        /// </summary>
        public long HBillID;

        /// <summary>
        /// 单据编号
        /// </summary>
        public string HBillNo;

        /// <summary>
        /// 单据模块
        /// </summary>
        public string HBillType;

        /// <summary>
        /// 类型编号
        /// </summary>
        private string mvarItemKey;
        public string MvarItemKey
        {
            get { return mvarItemKey; }
            set { mvarItemKey = value; }
        }


        /// <summary>
        /// 报表标题头
        /// </summary>
        private string mvarReportTitle;
        public string MvarReportTitle
        {
            get { return mvarReportTitle; }
            set { mvarReportTitle = value; }
        }

        #endregion

        #region 无数据集方法
        //压缩文件
        public bool CompressFile(string sFilePath, string sTable, string sFieldName, long HInterID, ClsSqlHelper oCn)
        {
            // If the file cannot be read, FileToByteArray gives null, Compress passes the null on,
            // and SaveFile returns false. The same message therefore covers both a missing file
            // and a database failure.
            if (SaveFile(sTable, sFieldName, Compress(FileToByteArray(sFilePath)), oCn, new SqlParameter("@HInterID", HInterID)))
                return true;
            MessageBox.Show("压缩失败!");
            return false;
        }
        //压缩文件
        public bool CompressFile(string sFilePath, string sTable, string sFieldName, string HBillNo, string sType, ClsSqlHelper oCn)
        {
            // Works like the HInterID overload, but the row is keyed by bill number and module.
            if (SaveFile(sTable, sFieldName, Compress(FileToByteArray(sFilePath)), oCn, BillKey(HBillNo, sType)))
                return true;
            MessageBox.Show("压缩失败!");
            return false;
        }
        //压缩文件
        public bool CompressBackFile(string sFilePath, long HInterID, ClsSqlHelper oCn)
        {
            // Always reads the HFile column of Xt_Accessories and decompresses it. Bytes stored
            // without GZip make the decompression throw, so ReadFile returns false and this
            // message appears.
            if (ReadFile("Select HFile from Xt_Accessories Where HInterID=@HInterID", "HFile", sFilePath, true, oCn, new SqlParameter("@HInterID", HInterID)))
                return true;
            MessageBox.Show("读取数据库文件失败！");
            return false;
        }
        //压缩文件
        public bool CompressBackFile(string sFilePath, string HBillNo, string sType, ClsSqlHelper oCn)
        {
            // Unlike the HInterID overload, this one shows no message on failure.
            return ReadFile("Select HFile from Xt_Accessories Where HBillNo=@HBillNo and HBillType=@HBillType", "HFile", sFilePath, true, oCn, BillKey(HBillNo, sType));
        }
        //上传文件
        public bool LoadUpFile(string sTable, string sFieldName, string sPath, long HInterID, ClsSqlHelper oCn)
        {
            // Stores the raw bytes without compression, so read them back with WriteFile, not
            // CompressBackFile.
            return SaveFile(sTable, sFieldName, FileToByteArray(sPath), oCn, new SqlParameter("@HInterID", HInterID));
        }
        //上传文件
        public bool LoadUpFile(string sTable, string sFieldName, string sPath, string HBillNo, string sType, ClsSqlHelper oCn)
        {
            return SaveFile(sTable, sFieldName, FileToByteArray(sPath), oCn, BillKey(HBillNo, sType));
        }
        //读取文件
        public byte[] FileToByteArray(string FilePath)
        {
            try
            {
                // Any exception, such as a missing file, a bad path or a denied access, becomes
                // null. SaveFile treats null as a failure.
                return File.ReadAllBytes(FilePath);
            }
            catch (Exception)
            {
                return null;
            }
        }
        //下载文件
        public bool WriteFile(string sSQL, string sFieldName, string sFileName, long HInterID, ClsSqlHelper oCn)
        {
            // sSQL must use the @HInterID parameter. The column is written to disk exactly as
            // stored, with no decompression.
            return ReadFile(sSQL, sFieldName, sFileName, false, oCn, new SqlParameter("@HInterID", HInterID));
        }
        //下载文件
        public bool WriteFile(string sSQL, string sFieldName, string sFileName, string HBillNo, string sType, ClsSqlHelper oCn)
        {
            // sSQL must use both @HBillNo and @HBillType.
            return ReadFile(sSQL, sFieldName, sFileName, false, oCn, BillKey(HBillNo, sType));
        }

        //单据编号和单据模块作为键
        private static SqlParameter[] BillKey(string HBillNo, string sType)
        {
            // SaveFile turns these parameter names into column names by dropping the '@', so the
            // target table needs HBillNo and HBillType columns.
            return new SqlParameter[] { new SqlParameter("@HBillNo", HBillNo), new SqlParameter("@HBillType", sType) };
        }

        //把文件内容存入 sTable 的 sFieldName 列，替换该键原有的记录
        private static bool SaveFile(string sTable, string sFieldName, byte[] bFile, ClsSqlHelper oCn, params SqlParameter[] oKeys)
        {
            if (bFile == null)
                return false;
            // Column names come from the key parameters. With BillKey the batch becomes "Delete
            // From T Where HBillNo=@HBillNo and HBillType=@HBillType; Insert Into T
            // (HBillNo,HBillType,F) values(@HBillNo,@HBillType,@HFile)".
            string[] sKeys = oKeys.Select(p => p.ParameterName.Substring(1)).ToArray();
            try
            {
                oCn.BeginTran();
                // The delete and insert run as one batch, so earlier rows for the key are replaced
                // by the new content. The content parameter is always named @HFile, whatever
                // sFieldName is. A size of -1 maps to varbinary(max).
                oCn.RunProc("Delete From " + sTable + " Where " + string.Join(" and ", sKeys.Select(k => k + "=@" + k)) + ";" +
                            " Insert Into " + sTable + " (" + string.Join(",", sKeys) + "," + sFieldName + ")" +
                            " values(@" + string.Join(",@", sKeys) + ",@HFile)",
                            oKeys.Concat(new[] { new SqlParameter("@HFile", SqlDbType.VarBinary, -1) { Value = bFile } }).ToArray());
                oCn.Commit();
                return true;
            }
            catch (Exception)
            {
                // Rolling back keeps the delete from standing without the insert.
                oCn.RollBack();
                return false;
            }
        }

        //执行 sSQL，把首行 sFieldName 列的内容写入文件 sFileName；bCompressed 时先解压
        private static bool ReadFile(string sSQL, string sFieldName, string sFileName, bool bCompressed, ClsSqlHelper oCn, params SqlParameter[] oKeys)
        {
            try
            {
                DataSet ds = oCn.RunProcReturn(sSQL, "Xt_Accessories", oKeys);
                // With no row, or with a null or non-binary value, nothing is written to disk.
                if (ds.Tables[0].Rows.Count == 0 || !(ds.Tables[0].Rows[0][sFieldName] is byte[]))
                    return false;
                byte[] bFile = (byte[])ds.Tables[0].Rows[0][sFieldName];
                if (bCompressed)
                {
                    // The whole stream is decompressed into memory before the target file is
                    // touched.
                    using (GZipStream oZip = new GZipStream(new MemoryStream(bFile), CompressionMode.Decompress))
                    using (MemoryStream oOut = new MemoryStream())
                    {
                        oZip.CopyTo(oOut);
                        bFile = oOut.ToArray();
                    }
                }
                // Creates sFileName, or overwrites it if it already exists.
                File.WriteAllBytes(sFileName, bFile);
                return true;
            }
            catch (Exception)
            {
                // Query, decompression and file-write errors all end here as false.
                return false;
            }
        }

        //GZip 压缩
        private static byte[] Compress(byte[] bFile)
        {
            // Null passes through so that SaveFile can report the failed read.
            if (bFile == null)
                return null;
            using (MemoryStream oOut = new MemoryStream())
            {
                // The GZipStream must be disposed before ToArray so that its final block and
                // footer are flushed into oOut. Reading the array earlier would give a truncated
                // archive.
                using (GZipStream oZip = new GZipStream(oOut, CompressionMode.Compress))
                    oZip.Write(bFile, 0, bFile.Length);
                return oOut.ToArray();
            }
        }
        #endregion

        #region 有数据集方法

        //SQL字符串转义
        private static string SqlText(string s)
        {
            // Doubles each single quote, so O'Neil becomes O''Neil and the value stays inside its
            // quoted literal. A null becomes empty text when concatenated.
            return s == null ? null : s.Replace("'", "''");
        }

        //删除单据附件
        public bool DeleteBill(long lngBillKey, ref string sReturn, ClsSqlHelper oCn)
        {
            try
            {
                oCn.BeginTran();

                // The content row and the list row share the same HInterID and are removed in one
                // transaction.
                oCn.RunProc("Delete From Xt_Accessories where HInterID=" + lngBillKey.ToString());
                oCn.RunProc("Delete From Xt_FileList where HInterID=" + lngBillKey.ToString());
                sReturn = "删除附件成功！";
                oCn.Commit();
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                oCn.RollBack();
                return false;

            }
        }



        //添加单据附件
        public bool AddBill(ref string sReturn, ClsSqlHelper oCn)
        {
            try
            {


                // The new ID is taken before the transaction opens and kept in HInterID, so the
                // caller can read it after saving.
                HInterID = ClsPub.CreateBillID(MvarItemKey, ref ClsPub.sExeReturnInfo);
                oCn.BeginTran();
                // The maker column takes ClsPub.CurUserName instead of the HMaker field. The date
                // comes from ClsPub.GetServerDate(-1) instead of HMakeDate.
                oCn.RunProc("Insert Into Xt_FileList" +
                "   (HInterID,HFileSize,HFileType,HPath,HFileName,HMaker,HMakeDate,HRemark,HBillNo,HBillType) " +
                " values(" + HInterID.ToString() +
                "," + HFileSize.ToString() +
                ",'" + SqlText(HFileType) + "'" +
                ",'" + SqlText(HPath) + "'" +
                ",'" + SqlText(HFileName) + "'" +
                ",'" + SqlText(ClsPub.CurUserName) + "'" +
                ",'" + ClsPub.GetServerDate(-1) + "'" +
                ",'" + SqlText(HRemark) + "'" +
                ",'" + SqlText(HBillNo) + "'" +
                ",'" + SqlText(HBillType) + "') ");
                sReturn = "保存附件成功！";
                oCn.Commit();
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                oCn.RollBack();
                return false;
            }
        }

        //显示单据附件
        public bool ShowBill(long lngBillKey, ref string sReturn, ClsSqlHelper oCn)
        {
            DataSet ds;

            try
            {
                // Only HInterID and HFileName are loaded from the found row. The other fields keep
                // their earlier values.
                ds = oCn.RunProcReturn("Select * from Xt_FileList Where HInterID=" + lngBillKey.ToString() + "", "Xt_FileList");
                if (ds.Tables[0].Rows.Count == 0)
                {
                    sReturn = "附件未找到！";
                    return false;
                }

                HInterID = ClsPub.isLong(ds.Tables[0].Rows[0]["HInterID"].ToString());
                HFileName = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HFileName"].ToString());
                sReturn = "显示附件成功！";
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                return false;

            }
        }
        //显示单据附件
        public bool ShowBill(string sBillNo, string sType, ref string sReturn, ClsSqlHelper oCn)
        {
            DataSet ds;

            try
            {
                // When a bill has several list rows, the one with the highest HItemID is chosen.
                // Only HBillNo and HFileName are loaded from it.
                ds = oCn.RunProcReturn("Select top 1 * from Xt_FileList Where HBillNo='" + SqlText(sBillNo) + "'  and HBillType='" + SqlText(sType) + "'  order by HItemID desc", "Xt_FileList");
                if (ds.Tables[0].Rows.Count == 0)
                {
                    sReturn = "附件未找到！";
                    return false;
                }

                HBillNo = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HBillNo"].ToString());
                HFileName = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HFileName"].ToString());
                sReturn = "显示附件成功！";
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                return false;

            }
        }
        #endregion
    }
}
