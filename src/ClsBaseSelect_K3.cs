/*
 * Static helpers that let WinForms screens fill a TextBox, or a row of a DataGridView, from a
 * picker over reference data reached through the DAL view classes. Each method creates a new view
 * object and calls RefreshView, or RefreshViewByRelation in one case. It reads the chosen record
 * only when that call returns true, copying a name or number into Text or a cell, and the record's
 * HItemID as a string into Tag or an ID column. The single-TextBox helpers read oModel directly.
 * The grid, material and currency helpers first pass oModel.HItemID to GetInfoByID and then read
 * omodel. On a false result most helpers write empty text and an ID of "0", while the
 * single-TextBox helpers clear only Text.
 */
using System.Windows.Forms;
using DAL;
namespace BLL
{
    /// <summary>
    /// 连接金蝶返回的数据
    /// </summary>
    public class ClsBaseSelect_K3
    {
        ///<summary>
        ///弹出员工选择界面，得到数据并显示
        ///</summary>
        public static void SetTextByEmp_K3(TextBox txt)
        {
            // A new view object is created on each call, and oModel is read only after RefreshView
            // has returned true.
            ClsK3_Employee_View oView = new ClsK3_Employee_View();
            // RefreshView's boolean result is the only branch condition. True leads to copying the
            // pick; false leads to clearing the box.
            if (oView.RefreshView())
            {
                // Text shows the name, and Tag keeps HItemID as a string. For example, HItemID
                // 1024 gives Tag "1024", so code reading Tag must parse it back to a number.
                txt.Text = oView.oModel.HName;
                txt.Tag = oView.oModel.HItemID.ToString();
            }
            else
            {
                // Only Text is cleared on this path. Tag is not assigned, so it still holds
                // whatever value it had before the call, which may be an earlier pick's ID.
                txt.Text = "";
            }
        }

        ///<summary>
        ///弹出部门选择界面，得到数据并显示
        ///</summary>
        public static void SetTextByDept_K3(TextBox txt, bool BackNumber)
        {
            // This follows the employee helper's flow, with a choice of displayed field. Either
            // branch stores HItemID in Tag.
            ClsK3_Department_View oView = new ClsK3_Department_View();
            if (oView.RefreshView())
            {
                // With BackNumber false the department's HName is shown. With true its HNumber is
                // shown, for example a code rather than a title. Tag is the same in both cases.
                if (!BackNumber)
                {
                    txt.Text = oView.oModel.HName;
                    txt.Tag = oView.oModel.HItemID.ToString();
                }
                else
                {
                    txt.Text = oView.oModel.HNumber;
                    txt.Tag = oView.oModel.HItemID.ToString();
                }
            }
            else
            {
                // As in the other single-box helpers, Tag is left as it was when nothing is
                // returned.
                txt.Text = "";
            }
        }

        ///<summary>
        ///弹出仓库选择界面，得到数据并显示
        ///</summary>
        public static void SetTextByWareHouse_K3(TextBox txt)
        {
            // This overload always shows the warehouse name. The overload below lets the caller
            // choose the number instead.
            ClsK3_Warehouse_View oView = new ClsK3_Warehouse_View();
            if (oView.RefreshView())
            {
                txt.Text = oView.oModel.HName;
                txt.Tag = oView.oModel.HItemID.ToString();
            }
            else
            {
                // Tag keeps its previous value here.
                txt.Text = "";
            }
        }

        ///<summary>
        ///弹出仓库选择界面，得到数据并显示
        ///</summary>
        public static void SetTextByWareHouse_K3(TextBox txt, bool BackNumber)
        {
            // This has the same flow as the name-only warehouse overload, with a choice of
            // displayed field.
            ClsK3_Warehouse_View oView = new ClsK3_Warehouse_View();
            if (oView.RefreshView())
            {
                // BackNumber picks which field is shown, as in SetTextByDept_K3; Tag gets HItemID.
                txt.Text = BackNumber ? oView.oModel.HNumber : oView.oModel.HName;
                txt.Tag = oView.oModel.HItemID.ToString();
            }
            else
            {
                // Only Text is reset on the false path. Tag is not touched.
                txt.Text = "";
            }
        }

        ///<summary>
        ///弹出客户选择界面，得到数据并显示
        ///</summary>
        public static void SetTextByCus_K3(TextBox txt)
        {
            // This is the customer version of the same pick-then-copy pattern: name to Text,
            // HItemID string to Tag.
            ClsK3_Customer_View oView = new ClsK3_Customer_View();
            if (oView.RefreshView())
            {
                txt.Text = oView.oModel.HName;
                txt.Tag = oView.oModel.HItemID.ToString();
            }
            else
            {
                // Tag is not cleared, matching the other single-box helpers.
                txt.Text = "";
            }
        }

        ///<summary>
        ///弹出小组选择界面，得到数据并显示
        ///</summary>
        public static void SetTextByGroup_K3(TextBox txt)
        {
            // This is the group version of the pattern, reading oModel directly without a
            // GetInfoByID lookup.
            ClsK3_Group_View oView = new ClsK3_Group_View();
            if (oView.RefreshView())
            {
                txt.Text = oView.oModel.HName;
                txt.Tag = oView.oModel.HItemID.ToString();
            }
            else
            {
                txt.Text = "";
            }
        }

        ///<summary>
        ///弹出流程选择界面，得到数据并显示
        ///</summary>
        public static void SetTextByProc_K3(TextBox txt)
        {
            // This is the process version, shaped the same as the group helper.
            ClsK3_Process_View oView = new ClsK3_Process_View();
            if (oView.RefreshView())
            {
                txt.Text = oView.oModel.HName;
                txt.Tag = oView.oModel.HItemID.ToString();
            }
            else
            {
                txt.Text = "";
            }
        }

        ///<summary>
        ///弹出销售类型选择界面，得到数据并显示
        ///</summary>
        public static void SetTextBySellStyle_K3(TextBox txt)
        {
            // This is the sale-type version, showing HName and storing HItemID in Tag.
            ClsK3_SellStyle_View oView = new ClsK3_SellStyle_View();
            if (oView.RefreshView())
            {
                txt.Text = oView.oModel.HName;
                txt.Tag = oView.oModel.HItemID.ToString();
            }
            else
            {
                txt.Text = "";
            }
        }

        ///<summary>
        ///弹出结算方式选择界面，得到数据并显示
        ///</summary>
        public static void SetTextBySettleStyle_K3(TextBox txt)
        {
            // This is the settlement-method version, with the same two assignments and the same
            // Text-only reset.
            ClsK3_SettleStyle_View oView = new ClsK3_SettleStyle_View();
            if (oView.RefreshView())
            {
                txt.Text = oView.oModel.HName;
                txt.Tag = oView.oModel.HItemID.ToString();
            }
            else
            {
                txt.Text = "";
            }
        }

        ///<summary>
        ///弹出供应商选择界面，得到数据并显示
        ///</summary>
        public static void SetTextBySupplier_K3(TextBox txt)
        {
            // This is the supplier version for a single box. SetGridBySup_K3 further down does the
            // same for a grid row through GetInfoByID.
            ClsK3_Supplier_View oView = new ClsK3_Supplier_View();
            if (oView.RefreshView())
            {
                txt.Text = oView.oModel.HName;
                txt.Tag = oView.oModel.HItemID.ToString();
            }
            else
            {
                txt.Text = "";
            }
        }

        ///<summary>
        ///弹出计量单位选择界面，得到数据并显示
        ///</summary>
        public static void SetTextByUnit_K3(TextBox txt)
        {
            // This is the unit version for a single box, showing only the unit name.
            ClsK3_Unit_View oView = new ClsK3_Unit_View();
            if (oView.RefreshView())
            {
                txt.Text = oView.oModel.HName;
                txt.Tag = oView.oModel.HItemID.ToString();
            }
            else
            {
                txt.Text = "";
            }
        }

        ///<summary>
        ///弹出物料基础资料选择界面，得到数据并显示
        ///</summary>
        public static void SetTextByMater_K3(TextBox txtNumber, TextBox txtName, TextBox txtModel, TextBox txtUnit)
        {
            // The unit view is created before the picker runs. It is used only to turn the chosen
            // material's HUnitID into a unit name and ID.
            ClsK3_Material_View oView = new ClsK3_Material_View();
            ClsK3_Unit_View oViewU = new ClsK3_Unit_View();
            // The material picker's result decides whether any of the four boxes are filled or all
            // four are reset.
            if (oView.RefreshView())
            {
                // The picked oModel.HItemID is passed to GetInfoByID, and the fields below are
                // read from omodel, a different member. When this call returns false there is no
                // else branch, so none of the four boxes is changed.
                if (oView.GetInfoByID(oView.oModel.HItemID))
                {
                    // txtNumber carries the material ID in its Tag. txtName and txtModel get Text
                    // only.
                    txtNumber.Tag = oView.omodel.HItemID.ToString();
                    txtNumber.Text = oView.omodel.HNumber;
                    txtName.Text = oView.omodel.HName;
                    txtModel.Text = oView.omodel.HModel;
                    // This is a second lookup by the material's HUnitID. If it fails, the unit box
                    // is cleared while the material fields stay filled.
                    if (oViewU.GetInfoByID(oView.omodel.HUnitID))
                    {
                        txtUnit.Text = oViewU.omodel.HName;
                        txtUnit.Tag = oViewU.omodel.HItemID.ToString();
                    }
                    else
                    {
                        // An empty unit is marked by Text "" and Tag "0", the same marker the
                        // reset path uses.
                        txtUnit.Text = "";
                        txtUnit.Tag = "0";
                    }
                }
            }
            else
            {
                // The reset writes Tag "0" on both txtNumber and txtUnit. Tag "0" is the empty-ID
                // marker these helpers use, rather than an empty string.
                txtNumber.Tag = "0";
                txtNumber.Text = "";
                txtName.Text = "";
                txtModel.Text = "";
                txtUnit.Text = "";
                txtUnit.Tag = "0";
            }
        }

        ///<summary>
        ///弹出物料选择界面，得到数据并显示
        ///</summary>
        public static void SetTextByMater_K3(TextBox txtNumber)
        {
            // This overload fills only the number box: HNumber in Text and the material ID in Tag.
            ClsK3_Material_View oView = new ClsK3_Material_View();
            if (oView.RefreshView())
            {
                // The detail is loaded through GetInfoByID before omodel is read, as in the
                // four-box version.
                if (oView.GetInfoByID(oView.oModel.HItemID))
                {
                    txtNumber.Tag = oView.omodel.HItemID.ToString();
                    txtNumber.Text = oView.omodel.HNumber;
                }
                else
                {
                    // Unlike the four-box overload, a failed detail lookup also resets the box.
                    // Both false paths therefore end with Tag "0" and empty Text.
                    txtNumber.Tag = "0";
                    txtNumber.Text = "";
                }
            }
            else
            {
                txtNumber.Tag = "0";
                txtNumber.Text = "";
            }
        }

        ///<summary>
        ///弹出币别基础资料选择界面，得到数据并显示
        ///</summary>
        public static void SetTextByCur_K3(TextBox txt, TextBox txtHRate)
        {
            // This is a currency pick that also fills an exchange-rate box. The detail is loaded
            // with GetInfoByID before omodel is read.
            ClsK3_Currency_View oView = new ClsK3_Currency_View();
            if (oView.RefreshView())
            {
                if (oView.GetInfoByID(oView.oModel.HItemID))
                {
                    // The currency name goes to Text and the currency ID string goes to Tag.
                    txt.Text = oView.omodel.HName;
                    txt.Tag = oView.omodel.HItemID.ToString();
                    // HExRate is turned into text with ToString, which formats by the current
                    // culture. For example, 6.5 may appear as "6.5" or "6,5" depending on the
                    // machine's settings.
                    txtHRate.Text = oView.omodel.HExRate.ToString();

                }
                else
                {
                    // A failed detail lookup clears the currency and puts "1" in the rate box. The
                    // rate box is therefore never left empty.
                    txt.Text = "";
                    txt.Tag = "0";
                    txtHRate.Text = "1";
                }
            }
            else
            {
                // Declining the picker gives the same result: empty name, Tag "0", rate "1".
                txt.Text = "";
                txt.Tag = "0";
                txtHRate.Text = "1";
            }
        }

        ///<summary>
        ///弹出领料单选择界面，得到数据并显示
        ///</summary>
        public static void SetTextByMateOutBill_K3(TextBox txt)
        {
            // This fills the box with the record's HNumber rather than its name, keeping the ID in
            // Tag.
            ClsK3_MateOutBill_View oView = new ClsK3_MateOutBill_View();
            if (oView.RefreshView())
            {
                txt.Text = oView.oModel.HNumber;
                txt.Tag = oView.oModel.HItemID.ToString();
            }
            else
            {
                // Tag is not reset when RefreshView returns false.
                txt.Text = "";
            }
        }

        ///<summary>
        ///弹出领料申请单选择界面，得到数据并显示
        ///</summary>
        public static void SetTextByMateOutRequestBill_K3(TextBox txt)
        {
            // This uses ClsKf_MateOutRequestBill_View, with the same HNumber-to-Text and
            // HItemID-to-Tag pattern as the helper above.
            ClsKf_MateOutRequestBill_View oView = new ClsKf_MateOutRequestBill_View();
            if (oView.RefreshView())
            {
                txt.Text = oView.oModel.HNumber;
                txt.Tag = oView.oModel.HItemID.ToString();
            }
            else
            {
                txt.Text = "";
            }
        }

        ///<summary>
        ///弹出物料选择界面，得到数据并显示
        ///</summary>
        public static void SetGridByMater_K3(DataGridView grdMain, int i, int HMaterIDCol, int HMaterNumberCol, int HMaterNameCol, int HMaterModelCol, int HUnitIDCol, int HUnitNumberCol, int HUnitNameCol)
        {
            // Here i is a row index and each *Col argument is a column index in grdMain. An
            // out-of-range value makes the DataGridView indexers throw
            // ArgumentOutOfRangeException.
            ClsK3_Material_View oView = new ClsK3_Material_View();
            ClsK3_Unit_View oViewU = new ClsK3_Unit_View();
            if (oView.RefreshView())
            {
                // The row is filled only when GetInfoByID finds the picked HItemID. Otherwise all
                // seven cells are reset.
                if (oView.GetInfoByID(oView.oModel.HItemID))
                {
                    // The ID cell gets the string form of HItemID, the same convention as the
                    // TextBox Tag values.
                    grdMain.Rows[i].Cells[HMaterIDCol].Value = oView.omodel.HItemID.ToString();
                    grdMain.Rows[i].Cells[HMaterNumberCol].Value = oView.omodel.HNumber;
                    grdMain.Rows[i].Cells[HMaterNameCol].Value = oView.omodel.HName;
                    grdMain.Rows[i].Cells[HMaterModelCol].Value = oView.omodel.HModel;
                    // The unit lookup fills number, name and ID for the row, while the four-box
                    // TextBox version writes only name and ID.
                    if (oViewU.GetInfoByID(oView.omodel.HUnitID))
                    {
                        grdMain.Rows[i].Cells[HUnitNumberCol].Value = oViewU.omodel.HNumber;
                        grdMain.Rows[i].Cells[HUnitNameCol].Value = oViewU.omodel.HName;
                        grdMain.Rows[i].Cells[HUnitIDCol].Value = oViewU.omodel.HItemID.ToString();
                    }
                    else
                    {
                        // A missing unit leaves the material cells filled and blanks just the
                        // three unit cells, with the unit ID "0".
                        grdMain.Rows[i].Cells[HUnitNumberCol].Value = "";
                        grdMain.Rows[i].Cells[HUnitNameCol].Value = "";
                        grdMain.Rows[i].Cells[HUnitIDCol].Value = "0";
                    }
                }
                else
                {
                    // Every path writes all seven cells, so the row never keeps part of an earlier
                    // material.
                    grdMain.Rows[i].Cells[HMaterIDCol].Value = "0";
                    grdMain.Rows[i].Cells[HMaterNumberCol].Value = "";
                    grdMain.Rows[i].Cells[HMaterNameCol].Value = "";
                    grdMain.Rows[i].Cells[HMaterModelCol].Value = "";
                    grdMain.Rows[i].Cells[HUnitNumberCol].Value = "";
                    grdMain.Rows[i].Cells[HUnitNameCol].Value = "";
                    grdMain.Rows[i].Cells[HUnitIDCol].Value = "0";
                }
            }
            else
            {
                // Declining the picker gives the same seven-cell reset as a failed detail lookup.
                grdMain.Rows[i].Cells[HMaterIDCol].Value = "0";
                grdMain.Rows[i].Cells[HMaterNumberCol].Value = "";
                grdMain.Rows[i].Cells[HMaterNameCol].Value = "";
                grdMain.Rows[i].Cells[HMaterModelCol].Value = "";
                grdMain.Rows[i].Cells[HUnitNumberCol].Value = "";
                grdMain.Rows[i].Cells[HUnitNameCol].Value = "";
                grdMain.Rows[i].Cells[HUnitIDCol].Value = "0";

            }
        }

        ///<summary>
        ///弹出仓库基础资料选择界面，得到数据并显示
        ///</summary>
        public static void SetGridByWareHouse_K3(DataGridView grdMain, int i, int HWhIDCol, int HWhNumberCol, int HWhNameCol)
        {
            // This is the warehouse grid helper. Each of its three paths writes the ID, number and
            // name cells together.
            ClsK3_Warehouse_View oView = new ClsK3_Warehouse_View();
            if (oView.RefreshView())
            {
                if (oView.GetInfoByID(oView.oModel.HItemID))
                {
                    grdMain.Rows[i].Cells[HWhIDCol].Value = oView.omodel.HItemID.ToString();
                    grdMain.Rows[i].Cells[HWhNumberCol].Value = oView.omodel.HNumber;
                    grdMain.Rows[i].Cells[HWhNameCol].Value = oView.omodel.HName;
                }
                else
                {
                    // The ID cell gets "0" and the text cells get "" when the detail lookup fails.
                    grdMain.Rows[i].Cells[HWhIDCol].Value = "0";
                    grdMain.Rows[i].Cells[HWhNumberCol].Value = "";
                    grdMain.Rows[i].Cells[HWhNameCol].Value = "";
                }
            }
            else
            {
                grdMain.Rows[i].Cells[HWhIDCol].Value = "0";
                grdMain.Rows[i].Cells[HWhNumberCol].Value = "";
                grdMain.Rows[i].Cells[HWhNameCol].Value = "";
            }
        }

        ///<summary>
        ///弹出物料选择界面，得到数据并显示
        ///</summary>
        public static void SetGridByMater_K3(DataGridView grdMain, int i, int HMaterIDCol, int HMaterNumberCol, int HMaterNameCol, int HMaterModelCol, int HUnitIDCol, int HUnitNumberCol, int HUnitNameCol,int HQtyDecimalCol,int HPriceDecimalCol)
        {
            // This overload adds two columns, for the material's HQtyDecimal and HPriceDecimal,
            // alongside the seven cells of the shorter overload.
            ClsK3_Material_View oView = new ClsK3_Material_View();
            ClsK3_Unit_View oViewU = new ClsK3_Unit_View();
            if (oView.RefreshView())
            {
                if (oView.GetInfoByID(oView.oModel.HItemID))
                {
                    grdMain.Rows[i].Cells[HMaterIDCol].Value = oView.omodel.HItemID.ToString();
                    grdMain.Rows[i].Cells[HMaterNumberCol].Value = oView.omodel.HNumber;
                    grdMain.Rows[i].Cells[HMaterNameCol].Value = oView.omodel.HName;
                    grdMain.Rows[i].Cells[HMaterModelCol].Value = oView.omodel.HModel;
                    // These two cells receive the model's values as they are, without ToString,
                    // while the reset paths write the string "0". The Value type in these cells
                    // therefore depends on the path taken, and code reading them should convert
                    // rather than cast.
                    grdMain.Rows[i].Cells[HQtyDecimalCol].Value = oView.omodel.HQtyDecimal;
                    grdMain.Rows[i].Cells[HPriceDecimalCol].Value = oView.omodel.HPriceDecimal;
                    // The unit is resolved the same way as in the shorter overload, by the
                    // material's HUnitID.
                    if (oViewU.GetInfoByID(oView.omodel.HUnitID))
                    {
                        grdMain.Rows[i].Cells[HUnitNumberCol].Value = oViewU.omodel.HNumber;
                        grdMain.Rows[i].Cells[HUnitNameCol].Value = oViewU.omodel.HName;
                        grdMain.Rows[i].Cells[HUnitIDCol].Value = oViewU.omodel.HItemID.ToString();
                    }
                    else
                    {
                        grdMain.Rows[i].Cells[HUnitNumberCol].Value = "";
                        grdMain.Rows[i].Cells[HUnitNameCol].Value = "";
                        grdMain.Rows[i].Cells[HUnitIDCol].Value = "0";
                    }
                }
                else
                {
                    // The reset covers all nine cells, including "0" for both decimal columns.
                    grdMain.Rows[i].Cells[HMaterIDCol].Value = "0";
                    grdMain.Rows[i].Cells[HMaterNumberCol].Value = "";
                    grdMain.Rows[i].Cells[HMaterNameCol].Value = "";
                    grdMain.Rows[i].Cells[HMaterModelCol].Value = "";
                    grdMain.Rows[i].Cells[HQtyDecimalCol].Value = "0";
                    grdMain.Rows[i].Cells[HPriceDecimalCol].Value = "0";
                    grdMain.Rows[i].Cells[HUnitNumberCol].Value = "";
                    grdMain.Rows[i].Cells[HUnitNameCol].Value = "";
                    grdMain.Rows[i].Cells[HUnitIDCol].Value = "0";
                }
            }
            else
            {
                // Declining the picker resets the same nine cells.
                grdMain.Rows[i].Cells[HMaterIDCol].Value = "0";
                grdMain.Rows[i].Cells[HMaterNumberCol].Value = "";
                grdMain.Rows[i].Cells[HMaterNameCol].Value = "";
                grdMain.Rows[i].Cells[HMaterModelCol].Value = "";
                grdMain.Rows[i].Cells[HQtyDecimalCol].Value = "0";
                grdMain.Rows[i].Cells[HPriceDecimalCol].Value = "0";
                grdMain.Rows[i].Cells[HUnitNumberCol].Value = "";
                grdMain.Rows[i].Cells[HUnitNameCol].Value = "";
                grdMain.Rows[i].Cells[HUnitIDCol].Value = "0";
            }
        }

        ///<summary>
        ///弹出库位选择界面，得到数据并显示
        ///</summary>
        public static void SetGridByStockPlace_K3(DataGridView grdMain, int i, int HSPIDCol, int HSPNumberCol, int HSPNameCol)
        {
            // This is the stock-place grid helper, with the ID, number and name cells written
            // together on every path.
            ClsK3_StockPlace_View oView = new ClsK3_StockPlace_View();
            if (oView.RefreshView())
            {
                if (oView.GetInfoByID(oView.oModel.HItemID))
                {
                    grdMain.Rows[i].Cells[HSPIDCol].Value = oView.omodel.HItemID.ToString();
                    grdMain.Rows[i].Cells[HSPNumberCol].Value = oView.omodel.HNumber;
                    grdMain.Rows[i].Cells[HSPNameCol].Value = oView.omodel.HName;
                }
                else
                {
                    grdMain.Rows[i].Cells[HSPIDCol].Value = "0";
                    grdMain.Rows[i].Cells[HSPNumberCol].Value = "";
                    grdMain.Rows[i].Cells[HSPNameCol].Value = "";
                }
            }
            else
            {
                grdMain.Rows[i].Cells[HSPIDCol].Value = "0";
                grdMain.Rows[i].Cells[HSPNumberCol].Value = "";
                grdMain.Rows[i].Cells[HSPNameCol].Value = "";
            }
        }

        ///<summary>
        ///弹出库位选择界面，得到数据并显示
        ///</summary>
        public static void SetGridByStockPlace_K3(DataGridView grdMain, int i, long HMaterID, int HSPIDCol, int HSPNumberCol, int HSPNameCol)
        {
            // This overload calls RefreshViewByRelation with the given HMaterID (a long) in place
            // of RefreshView. Everything after that matches the overload above.
            ClsK3_StockPlace_View oView = new ClsK3_StockPlace_View();
            // A false result here leads to the same three-cell reset as a declined pick.
            if (oView.RefreshViewByRelation(HMaterID))
            {
                if (oView.GetInfoByID(oView.oModel.HItemID))
                {
                    grdMain.Rows[i].Cells[HSPIDCol].Value = oView.omodel.HItemID.ToString();
                    grdMain.Rows[i].Cells[HSPNumberCol].Value = oView.omodel.HNumber;
                    grdMain.Rows[i].Cells[HSPNameCol].Value = oView.omodel.HName;
                }
                else
                {
                    grdMain.Rows[i].Cells[HSPIDCol].Value = "0";
                    grdMain.Rows[i].Cells[HSPNumberCol].Value = "";
                    grdMain.Rows[i].Cells[HSPNameCol].Value = "";
                }
            }
            else
            {
                grdMain.Rows[i].Cells[HSPIDCol].Value = "0";
                grdMain.Rows[i].Cells[HSPNumberCol].Value = "";
                grdMain.Rows[i].Cells[HSPNameCol].Value = "";
            }
        }

        ///<summary>
        ///弹出计量单位选择界面，得到数据并显示
        ///</summary>
        public static void SetGridByUnit_K3(DataGridView grdMain, int i, int HUnitIDCol, int HUnitNumberCol, int HUnitNameCol)
        {
            // This is the unit grid helper. It writes the unit ID, number and name, unlike
            // SetTextByUnit_K3, which shows only the name.
            ClsK3_Unit_View oView = new ClsK3_Unit_View();
            if (oView.RefreshView())
            {
                if (oView.GetInfoByID(oView.oModel.HItemID))
                {
                    grdMain.Rows[i].Cells[HUnitIDCol].Value = oView.omodel.HItemID.ToString();
                    grdMain.Rows[i].Cells[HUnitNumberCol].Value = oView.omodel.HNumber;
                    grdMain.Rows[i].Cells[HUnitNameCol].Value = oView.omodel.HName;
                }
                else
                {
                    grdMain.Rows[i].Cells[HUnitIDCol].Value = "0";
                    grdMain.Rows[i].Cells[HUnitNumberCol].Value = "";
                    grdMain.Rows[i].Cells[HUnitNameCol].Value = "";
                }
            }
            else
            {
                grdMain.Rows[i].Cells[HUnitIDCol].Value = "0";
                grdMain.Rows[i].Cells[HUnitNumberCol].Value = "";
                grdMain.Rows[i].Cells[HUnitNameCol].Value = "";
            }
        }

        ///<summary>
        ///弹出部门基础资料选择界面，得到数据并显示
        ///</summary>
        public static void SetGridByDept_K3(DataGridView grdMain, int i, int HDeptIDCol, int HDeptNumberCol, int HDeptNameCol)
        {
            // This is the department grid helper. It always writes the number and the name into
            // separate cells, so it needs no BackNumber switch.
            ClsK3_Department_View oView = new ClsK3_Department_View();
            if (oView.RefreshView())
            {
                if (oView.GetInfoByID(oView.oModel.HItemID))
                {
                    grdMain.Rows[i].Cells[HDeptIDCol].Value = oView.omodel.HItemID.ToString();
                    grdMain.Rows[i].Cells[HDeptNumberCol].Value = oView.omodel.HNumber;
                    grdMain.Rows[i].Cells[HDeptNameCol].Value = oView.omodel.HName;
                }
                else
                {
                    grdMain.Rows[i].Cells[HDeptIDCol].Value = "0";
                    grdMain.Rows[i].Cells[HDeptNumberCol].Value = "";
                    grdMain.Rows[i].Cells[HDeptNameCol].Value = "";
                }
            }
            else
            {
                grdMain.Rows[i].Cells[HDeptIDCol].Value = "0";
                grdMain.Rows[i].Cells[HDeptNumberCol].Value = "";
                grdMain.Rows[i].Cells[HDeptNameCol].Value = "";
            }
        }

        ///<summary>
        ///弹出员工基础资料选择界面，得到数据并显示
        ///</summary>
        public static void SetGridByEmp_K3(DataGridView grdMain, int i, int HEmpIDCol, int HEmpNumberCol, int HEmpNameCol)
        {
            // This is the employee grid helper, reading omodel after GetInfoByID and resetting to
            // "0", "" and "" on either false result.
            ClsK3_Employee_View oView = new ClsK3_Employee_View();
            if (oView.RefreshView())
            {
                if (oView.GetInfoByID(oView.oModel.HItemID))
                {
                    grdMain.Rows[i].Cells[HEmpIDCol].Value = oView.omodel.HItemID.ToString();
                    grdMain.Rows[i].Cells[HEmpNumberCol].Value = oView.omodel.HNumber;
                    grdMain.Rows[i].Cells[HEmpNameCol].Value = oView.omodel.HName;
                }
                else
                {
                    grdMain.Rows[i].Cells[HEmpIDCol].Value = "0";
                    grdMain.Rows[i].Cells[HEmpNumberCol].Value = "";
                    grdMain.Rows[i].Cells[HEmpNameCol].Value = "";
                }
            }
            else
            {
                grdMain.Rows[i].Cells[HEmpIDCol].Value = "0";
                grdMain.Rows[i].Cells[HEmpNumberCol].Value = "";
                grdMain.Rows[i].Cells[HEmpNameCol].Value = "";
            }
        }

        ///<summary>
        ///弹出小组基础资料选择界面，得到数据并显示
        ///</summary>
        public static void SetGridByGroup_K3(DataGridView grdMain, int i, int HGroupIDCol, int HGroupNumberCol, int HGroupNameCol)
        {
            // This is the group grid helper, with the same three-cell pattern.
            ClsK3_Group_View oView = new ClsK3_Group_View();
            if (oView.RefreshView())
            {
                if (oView.GetInfoByID(oView.oModel.HItemID))
                {
                    grdMain.Rows[i].Cells[HGroupIDCol].Value = oView.omodel.HItemID.ToString();
                    grdMain.Rows[i].Cells[HGroupNumberCol].Value = oView.omodel.HNumber;
                    grdMain.Rows[i].Cells[HGroupNameCol].Value = oView.omodel.HName;
                }
                else
                {
                    grdMain.Rows[i].Cells[HGroupIDCol].Value = "0";
                    grdMain.Rows[i].Cells[HGroupNumberCol].Value = "";
                    grdMain.Rows[i].Cells[HGroupNameCol].Value = "";
                }
            }
            else
            {
                grdMain.Rows[i].Cells[HGroupIDCol].Value = "0";
                grdMain.Rows[i].Cells[HGroupNumberCol].Value = "";
                grdMain.Rows[i].Cells[HGroupNameCol].Value = "";
            }
        }

        ///<summary>
        ///弹出物料类别基础资料选择界面，得到数据并显示
        ///</summary>
        public static void SetGridByMaterType_K3(DataGridView grdMain, int i, int HMaterTypeIDCol, int HMaterTypeNumberCol, int HMaterTypeNameCol)
        {
            // This is the material-type grid helper, built on ClsK3_MaterType_View with the same
            // three-cell pattern.
            ClsK3_MaterType_View oView = new ClsK3_MaterType_View();
            if (oView.RefreshView())
            {
                if (oView.GetInfoByID(oView.oModel.HItemID))
                {
                    grdMain.Rows[i].Cells[HMaterTypeIDCol].Value = oView.omodel.HItemID.ToString();
                    grdMain.Rows[i].Cells[HMaterTypeNumberCol].Value = oView.omodel.HNumber;
                    grdMain.Rows[i].Cells[HMaterTypeNameCol].Value = oView.omodel.HName;
                }
                else
                {
                    grdMain.Rows[i].Cells[HMaterTypeIDCol].Value = "0";
                    grdMain.Rows[i].Cells[HMaterTypeNumberCol].Value = "";
                    grdMain.Rows[i].Cells[HMaterTypeNameCol].Value = "";
                }
            }
            else
            {
                grdMain.Rows[i].Cells[HMaterTypeIDCol].Value = "0";
                grdMain.Rows[i].Cells[HMaterTypeNumberCol].Value = "";
                grdMain.Rows[i].Cells[HMaterTypeNameCol].Value = "";
            }
        }

        ///<summary>
        ///弹出流程基础资料选择界面，得到数据并显示
        ///</summary>
        public static void SetGridByProc_K3(DataGridView grdMain, int i, int HProcIDCol, int HProcNumberCol, int HProcNameCol)
        {
            // This is the process grid helper. Both false paths write ID "0" and blank text.
            ClsK3_Process_View oView = new ClsK3_Process_View();
            if (oView.RefreshView())
            {
                if (oView.GetInfoByID(oView.oModel.HItemID))
                {
                    grdMain.Rows[i].Cells[HProcIDCol].Value = oView.omodel.HItemID.ToString();
                    grdMain.Rows[i].Cells[HProcNumberCol].Value = oView.omodel.HNumber;
                    grdMain.Rows[i].Cells[HProcNameCol].Value = oView.omodel.HName;
                }
                else
                {
                    grdMain.Rows[i].Cells[HProcIDCol].Value = "0";
                    grdMain.Rows[i].Cells[HProcNumberCol].Value = "";
                    grdMain.Rows[i].Cells[HProcNameCol].Value = "";
                }
            }
            else
            {
                grdMain.Rows[i].Cells[HProcIDCol].Value = "0";
                grdMain.Rows[i].Cells[HProcNumberCol].Value = "";
                grdMain.Rows[i].Cells[HProcNameCol].Value = "";
            }
        }

        ///<summary>
        ///弹出生产订单选择界面，得到数据并显示
        ///</summary>
        public static void SetTextByICMOBill_K3(TextBox txt)
        {
            // This shows the picked record's HNumber and keeps HItemID in Tag. On a false result
            // only Text is cleared.
            ClsK3_ICMOBill_View oView = new ClsK3_ICMOBill_View();
            if (oView.RefreshView())
            {
                txt.Text = oView.oModel.HNumber;
                txt.Tag = oView.oModel.HItemID.ToString();
            }
            else
            {
                txt.Text = "";
            }
        }

        ///<summary>
        ///弹出供应商基础资料选择界面，得到数据并显示
        ///</summary>
        public static void SetGridBySup_K3(DataGridView grdMain, int i, int HSupIDCol, int HSupNumberCol, int HSupNameCol)
        {
            // This is the supplier grid helper, with the same ID, number and name cells and the
            // same "0" and "" reset as the other grid helpers.
            ClsK3_Supplier_View oView = new ClsK3_Supplier_View();
            if (oView.RefreshView())
            {
                if (oView.GetInfoByID(oView.oModel.HItemID))
                {
                    grdMain.Rows[i].Cells[HSupIDCol].Value = oView.omodel.HItemID.ToString();
                    grdMain.Rows[i].Cells[HSupNumberCol].Value = oView.omodel.HNumber;
                    grdMain.Rows[i].Cells[HSupNameCol].Value = oView.omodel.HName;
                }
                else
                {
                    grdMain.Rows[i].Cells[HSupIDCol].Value = "0";
                    grdMain.Rows[i].Cells[HSupNumberCol].Value = "";
                    grdMain.Rows[i].Cells[HSupNameCol].Value = "";
                }
            }
            else
            {
                grdMain.Rows[i].Cells[HSupIDCol].Value = "0";
                grdMain.Rows[i].Cells[HSupNumberCol].Value = "";
                grdMain.Rows[i].Cells[HSupNameCol].Value = "";
            }
        }
    }
}
