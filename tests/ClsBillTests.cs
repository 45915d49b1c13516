/*
 * Runs business-layer calls against live system and K3 databases and checks the rows and static
 * state they leave behind. The calls covered are the K3 batch lookup, account period add, modify,
 * delete, close and reopen, print template maintenance, and attachment records with their file
 * blobs. The close and reopen test reads and then checks the static ClsPub.CurYear and
 * ClsPub.CurPeriod fields, which Sub_GetCurPeriod, CloseAcc and UnCloseAcc all update. The fixture
 * runs in an STA apartment because ClsDialog answers the WinForms dialogs that some calls open.
 */
using System;
using System.IO;
using NUnit.Framework;
using BLL;
using Pub_Class;

namespace Tests
{
    /// <summary>
    /// Batch number, accounting periods, closing, print templates and attachments,
    /// against the system and K3 databases of the stand-in.
    /// </summary>
    [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
    public class ClsBillTests
    {
        /// <summary>
        /// Only versions "12.0" and "12.1" return a batch; an unknown first argument or version
        /// "11.0" yields an empty string rather than an exception.
        /// </summary>
        [Test]
        public void BatchNoIsFirstBatchInStockForKnownVersionsOnly()
        {
            Assert.AreEqual("B002", ClsK3Pub_BLL.Fun_GetBatchNo_K3(1, "12.0"));
            Assert.AreEqual("B002", ClsK3Pub_BLL.Fun_GetBatchNo_K3(1, "12.1"));
            Assert.AreEqual("", ClsK3Pub_BLL.Fun_GetBatchNo_K3(2, "12.0"));
            Assert.AreEqual("", ClsK3Pub_BLL.Fun_GetBatchNo_K3(1, "11.0"));
        }

        [Test]
        public void AccountPeriodAddModifyDelete()
        {
            // The year 2090 keeps these rows apart from the 2001 periods used by the close test.
            ClsXt_AccountPeriod oPeriod = new ClsXt_AccountPeriod { HYear = 2090, HPeriod = 1, HBeginDate = "2090-01-01", HEndDate = "2090-01-31" };
            Assert.IsTrue(oPeriod.AddNew());
            Assert.IsTrue(oPeriod.HavSameNumber(2090, 1));
            Assert.IsFalse(oPeriod.AddNew(), "a duplicate period is refused and rolled back");
            oPeriod.HPeriod = 2;
            Assert.IsTrue(oPeriod.AddNew(), "the object is usable after the failed insert");
            oPeriod.HPeriod = 3;
            // ModifyByID(2090, 2) rewrites the row keyed by year 2090, period 2 with the object's
            // current fields, so period 2 becomes period 3.
            Assert.IsTrue(oPeriod.ModifyByID(2090, 2));
            Assert.IsFalse(oPeriod.HavSameNumber(2090, 2));
            Assert.IsTrue(oPeriod.HavSameNumber(2090, 3));
            // Both rows this test created are removed; period 2 no longer exists after the modify.
            Assert.IsTrue(oPeriod.DeleteByID(2090, 3) && oPeriod.DeleteByID(2090, 1));
            Assert.IsFalse(oPeriod.HavSameNumber(2090, 1));
        }

        [Test]
        public void CloseAndReopenMoveTheCurrentPeriod()
        {
            ClsXt_AccountPeriod oPeriod = new ClsXt_AccountPeriod { HYear = 2001, HPeriod = 1, HBeginDate = "2001-01-01", HEndDate = "2001-01-31" };
            Assert.IsTrue(oPeriod.AddNew());
            oPeriod.HPeriod = 2;
            Assert.IsTrue(oPeriod.AddNew());
            // The ref arguments load the current open period into the static ClsPub fields that
            // CloseAcc and UnCloseAcc are then seen to move.
            ClsPub.Sub_GetCurPeriod(ref ClsPub.CurYear, ref ClsPub.CurPeriod);
            // Expects 2001/1 to be the current period, so this depends on the database having no
            // earlier open period.
            Assert.AreEqual(new[] { 2001, 1 }, new[] { ClsPub.CurYear, ClsPub.CurPeriod });
            Assert.IsTrue(oPeriod.CloseAcc());
            Assert.AreEqual(new[] { 2001, 2 }, new[] { ClsPub.CurYear, ClsPub.CurPeriod });
            Assert.IsTrue(oPeriod.UnCloseAcc());
            Assert.AreEqual(new[] { 2001, 1 }, new[] { ClsPub.CurYear, ClsPub.CurPeriod });
        }

        [Test]
        public void PrintTemplateRules()
        {
            ClsGy_OpenTmp_Ctl oCtl = new ClsGy_OpenTmp_Ctl();
            // The apostrophe in the number checks that the number passes through each query
            // intact.
            oCtl.oModel.HNumber = "T'01";
            oCtl.oModel.HModel = "A4";
            oCtl.oModel.HName = "出库单";
            Assert.IsTrue(oCtl.AddNew());
            // An ID of 0 matches the number against every template.
            Assert.IsTrue(oCtl.HavSameNumber(0, "T'01"));
            Assert.IsTrue(oCtl.HavParentCode("T'01", 0));
            // AddNew fills oModel.HItemID with the new row's key, which the later checks and the
            // delete use.
            long lItemID = oCtl.oModel.HItemID;
            Assert.AreEqual("出库单", oCtl.oModel.HName);
            Assert.IsFalse(oCtl.HavSameNumber(lItemID, "T'01"), "a template's own number is no duplicate");
            Assert.IsFalse(oCtl.HavChildCodes(lItemID));
            oCtl.oModel.HNumber = "T02";
            oCtl.oModel.HModel = "A5";
            Assert.IsTrue(oCtl.ModifyByID(lItemID));
            // Reads HModel straight from Gy_OpenTmp, because nothing on the control confirms that
            // the modify stored it.
            Assert.AreEqual("A5", new ClsSqlHelper().RunProcReturn("Select HModel from Gy_OpenTmp Where HItemID=@HItemID", "Gy_OpenTmp",
                new System.Data.SqlClient.SqlParameter("@HItemID", lItemID)).Tables[0].Rows[0]["HModel"], "the model is saved");
            // After the rename, the old number "T'01" no longer matches any template.
            Assert.IsFalse(oCtl.HavSameNumber(0, "T'01"));
            Assert.IsTrue(oCtl.DeleteByID(lItemID));
            Assert.IsFalse(oCtl.HavSameNumber(0, "T02"));
        }

        [Test]
        public void AttachmentRecordAddShowDelete()
        {
            ClsSqlHelper oCn = new ClsSqlHelper();
            // The static current user name is set before AddBill runs.
            ClsPub.CurUserName = "tester";
            string sReturn = "";
            ClsXt_FileCtrl oFile = new ClsXt_FileCtrl { HFileName = "a.pdf", HFileSize = 3, HBillNo = "PO-001", HBillType = "1001" };
            // sReturn is passed as the assert message, so a failed insert shows its error text.
            Assert.IsTrue(oFile.AddBill(ref sReturn, oCn), sReturn);
            long lKey = oFile.HInterID;
            Assert.IsTrue(new ClsXt_FileCtrl { HBillNo = "PO-001", HBillType = "1001" }.AddBill(ref sReturn, oCn));
            // Both AddBill calls draw keys from the same sequence. If lKey is 10, the second
            // record takes at least 11, so a fresh "8001" key must be at least 12.
            Assert.Greater(ClsPub.CreateBillID("8001", ref sReturn), lKey + 1, "every key is drawn once " + sReturn);

            ClsXt_FileCtrl oShow = new ClsXt_FileCtrl();
            Assert.IsTrue(oShow.ShowBill(lKey, ref sReturn, oCn));
            Assert.AreEqual("a.pdf", oShow.HFileName);
            // The bill number and type overload loads the newest record, which is the nameless one
            // added second.
            Assert.IsTrue(oShow.ShowBill("PO-001", "1001", ref sReturn, oCn));
            Assert.AreEqual("", oShow.HFileName, "the newest attachment of the bill wins");

            Assert.IsTrue(oShow.DeleteBill(lKey, ref sReturn, oCn));
            // Once deleted, the key is no longer found, and sReturn carries the not-found message.
            Assert.IsFalse(oShow.ShowBill(lKey, ref sReturn, oCn));
            Assert.AreEqual("附件未找到！", sReturn);
        }

        [Test]
        public void AttachmentFilesRoundTrip()
        {
            ClsSqlHelper oCn = new ClsSqlHelper();
            ClsXt_FileCtrl oFile = new ClsXt_FileCtrl();
            byte[] bData = new byte[20000];
            // A fixed seed makes the 20000 random bytes repeat on every run.
            new Random(7).NextBytes(bData);
            string sPath = Path.GetTempFileName(), sBack = sPath + ".back";
            File.WriteAllBytes(sPath, bData);

            // Stores the file in the HFile column of row 501; WriteFile then reads it back through
            // the given select into sBack.
            Assert.IsTrue(oFile.LoadUpFile("Xt_Accessories", "HFile", sPath, 501, oCn));
            Assert.IsTrue(oFile.WriteFile("Select HFile from Xt_Accessories Where HInterID=@HInterID", "HFile", sBack, 501, oCn));
            CollectionAssert.AreEqual(bData, File.ReadAllBytes(sBack));

            // Same round trip, with the row identified by bill number and type instead of the key.
            Assert.IsTrue(oFile.LoadUpFile("Xt_Accessories", "HFile", sPath, "PO-9", "1001", oCn));
            // Deleting the copy first proves that the second WriteFile writes the file rather than
            // leaving the earlier one in place.
            File.Delete(sBack);
            Assert.IsTrue(oFile.WriteFile("Select HFile from Xt_Accessories Where HBillNo=@HBillNo and HBillType=@HBillType", "HFile", sBack, "PO-9", "1001", oCn));
            CollectionAssert.AreEqual(bData, File.ReadAllBytes(sBack));

            // 30000 repeated characters give CompressFile something highly compressible.
            // CompressBackFile must restore it byte for byte.
            File.WriteAllText(sPath, new string('a', 30000));
            Assert.IsTrue(oFile.CompressFile(sPath, "Xt_Accessories", "HFile", 501, oCn));
            Assert.IsTrue(oFile.CompressBackFile(sBack, 501, oCn));
            CollectionAssert.AreEqual(File.ReadAllBytes(sPath), File.ReadAllBytes(sBack));
            Assert.IsTrue(oFile.CompressFile(sPath, "Xt_Accessories", "HFile", "PO-9", "1001", oCn));
            File.Delete(sBack);
            Assert.IsTrue(oFile.CompressBackFile(sBack, "PO-9", "1001", oCn));
            CollectionAssert.AreEqual(File.ReadAllBytes(sPath), File.ReadAllBytes(sBack));
        }

        [Test]
        public void MissingAttachmentIsReportedFalse()
        {
            ClsSqlHelper oCn = new ClsSqlHelper();
            ClsXt_FileCtrl oFile = new ClsXt_FileCtrl();
            string sBack = Path.GetTempFileName();
            // bBack starts true, so a false result proves the call ran and failed.
            bool bBack = true;
            // ClsDialog closes any dialog the failing call shows, so the test cannot hang waiting
            // on it.
            ClsDialog.Answer(0, () => bBack = oFile.CompressBackFile(sBack, 99999, oCn));
            Assert.IsFalse(bBack);
            // No row has bill number "none", so nothing is written.
            Assert.IsFalse(oFile.WriteFile("Select HFile from Xt_Accessories Where HBillNo=@HBillNo and HBillType=@HBillType", "HFile", sBack, "none", "1001", oCn));
            // The source file does not exist, so nothing is stored.
            Assert.IsFalse(oFile.LoadUpFile("Xt_Accessories", "HFile", sBack + ".missing", 502, oCn));
        }
    }
}
