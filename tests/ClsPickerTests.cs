/*
 * Calls the K3 selection helpers and uses ClsDialog to pick a row in the dialog each one opens.
 * The tests then check what the picked record wrote into TextBoxes or grid cells. Picking row 1
 * stores the record ID "2" as the Tag or first cell, and picking row 0 stores "1". Cancelling
 * resets the text to empty and the tags to "0". Grid pickers receive the target row followed by
 * the column indexes to fill, and the tests read those cells back in column order.
 */
using System;
using System.Windows.Forms;
using NUnit.Framework;
using BLL;

namespace Tests
{
    /// <summary>
    /// The pickers fill a TextBox or a grid row from the K3 views of stubs/k3_views.sql.
    /// </summary>
    [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
    public class ClsPickerTests
    {
        /// <summary>
        /// Each entry pairs a picker with the text expected after row 1 is picked. For departments
        /// and warehouses, false fills the name and true fills the number; the one-argument
        /// warehouse overload fills the name.
        /// </summary>
        static readonly object[] HTextPickers =
        {
            new object[] { (Action<TextBox>)ClsBaseSelect_K3.SetTextByEmp_K3, "李四" },
            new object[] { (Action<TextBox>)(t => ClsBaseSelect_K3.SetTextByDept_K3(t, false)), "仓储部" },
            new object[] { (Action<TextBox>)(t => ClsBaseSelect_K3.SetTextByDept_K3(t, true)), "D02" },
            new object[] { (Action<TextBox>)ClsBaseSelect_K3.SetTextByWareHouse_K3, "成品仓" },
            new object[] { (Action<TextBox>)(t => ClsBaseSelect_K3.SetTextByWareHouse_K3(t, false)), "成品仓" },
            new object[] { (Action<TextBox>)(t => ClsBaseSelect_K3.SetTextByWareHouse_K3(t, true)), "W02" },
            new object[] { (Action<TextBox>)ClsBaseSelect_K3.SetTextByCus_K3, "华南客户" },
            new object[] { (Action<TextBox>)ClsBaseSelect_K3.SetTextByGroup_K3, "二组" },
            new object[] { (Action<TextBox>)ClsBaseSelect_K3.SetTextByProc_K3, "焊接" },
            new object[] { (Action<TextBox>)ClsBaseSelect_K3.SetTextBySellStyle_K3, "赊销" },
            new object[] { (Action<TextBox>)ClsBaseSelect_K3.SetTextBySettleStyle_K3, "电汇" },
            new object[] { (Action<TextBox>)ClsBaseSelect_K3.SetTextBySupplier_K3, "五金供应商" },
            new object[] { (Action<TextBox>)ClsBaseSelect_K3.SetTextByUnit_K3, "千克" },
            new object[] { (Action<TextBox>)ClsBaseSelect_K3.SetTextByICMOBill_K3, "WORK000002" },
            new object[] { (Action<TextBox>)ClsBaseSelect_K3.SetTextByMateOutBill_K3, "SOUT000002" },
            new object[] { (Action<TextBox>)ClsBaseSelect_K3.SetTextByMateOutRequestBill_K3, "LLSQ000002" },
        };

        [TestCaseSource(nameof(HTextPickers))]
        public void TextPickerFillsTextAndTag(Action<TextBox> oPicker, string sText)
        {
            TextBox txt = new TextBox();
            ClsDialog.Answer(1, () => oPicker(txt));
            Assert.AreEqual(sText, txt.Text);
            // The Tag holds the picked ID as a string, not a number.
            Assert.AreEqual("2", txt.Tag);
        }

        [Test]
        public void MaterialPickerFillsFourBoxesOrResetsThemOnCancel()
        {
            TextBox txtNumber = new TextBox(), txtName = new TextBox(), txtModel = new TextBox(), txtUnit = new TextBox();
            ClsDialog.Answer(0, () => ClsBaseSelect_K3.SetTextByMater_K3(txtNumber, txtName, txtModel, txtUnit));
            // Both the number box and the unit box get a Tag: the material's ID and its unit's ID.
            Assert.AreEqual(new object[] { "M001", "1", "螺栓", "M8*20", "个", "1" },
                new object[] { txtNumber.Text, txtNumber.Tag, txtName.Text, txtModel.Text, txtUnit.Text, txtUnit.Tag });

            // Answering -1 cancels, which clears all four boxes and resets both tags to "0" even
            // though they were filled before.
            ClsDialog.Answer(-1, () => ClsBaseSelect_K3.SetTextByMater_K3(txtNumber, txtName, txtModel, txtUnit));
            Assert.AreEqual(new object[] { "", "0", "", "", "", "0" },
                new object[] { txtNumber.Text, txtNumber.Tag, txtName.Text, txtModel.Text, txtUnit.Text, txtUnit.Tag });
        }

        [Test]
        public void MaterialPickerFillsNumberBox()
        {
            TextBox txtNumber = new TextBox();
            // The single-box overload fills only the material number and ID.
            ClsDialog.Answer(1, () => ClsBaseSelect_K3.SetTextByMater_K3(txtNumber));
            Assert.AreEqual("M002", txtNumber.Text);
            Assert.AreEqual("2", txtNumber.Tag);
        }

        [Test]
        public void CurrencyPickerFillsExchangeRate()
        {
            TextBox txt = new TextBox(), txtRate = new TextBox();
            // The second box receives the exchange rate of the picked currency.
            ClsDialog.Answer(1, () => ClsBaseSelect_K3.SetTextByCur_K3(txt, txtRate));
            Assert.AreEqual(new object[] { "美元", "2", "7.1" }, new object[] { txt.Text, txt.Tag, txtRate.Text });
        }

        static DataGridView NewGrid(int iColumns)
        {
            DataGridView grd = new DataGridView();
            for (int i = 0; i < iColumns; i++)
                grd.Columns.Add("c" + i, "c" + i);
            // Two rows are added so that row index 1 exists for the pickers to fill.
            grd.Rows.Add(2);
            return grd;
        }

        /// <summary>
        /// Copies one row's cell values in column order so that a whole row can be compared in one
        /// assert.
        /// </summary>
        static object[] Cells(DataGridView grd, int iRow)
        {
            object[] oValues = new object[grd.Columns.Count];
            for (int i = 0; i < oValues.Length; i++)
                oValues[i] = grd.Rows[iRow].Cells[i].Value;
            return oValues;
        }

        static readonly object[] HGridPickers =
        {
            new object[] { (Action<DataGridView>)(g => ClsBaseSelect_K3.SetGridByWareHouse_K3(g, 1, 0, 1, 2)), "W02", "成品仓" },
            new object[] { (Action<DataGridView>)(g => ClsBaseSelect_K3.SetGridByStockPlace_K3(g, 1, 0, 1, 2)), "SP02", "B区" },
            new object[] { (Action<DataGridView>)(g => ClsBaseSelect_K3.SetGridByUnit_K3(g, 1, 0, 1, 2)), "KG", "千克" },
            new object[] { (Action<DataGridView>)(g => ClsBaseSelect_K3.SetGridByDept_K3(g, 1, 0, 1, 2)), "D02", "仓储部" },
            new object[] { (Action<DataGridView>)(g => ClsBaseSelect_K3.SetGridByEmp_K3(g, 1, 0, 1, 2)), "E002", "李四" },
            new object[] { (Action<DataGridView>)(g => ClsBaseSelect_K3.SetGridByGroup_K3(g, 1, 0, 1, 2)), "G02", "二组" },
            new object[] { (Action<DataGridView>)(g => ClsBaseSelect_K3.SetGridByMaterType_K3(g, 1, 0, 1, 2)), "T02", "半成品" },
            new object[] { (Action<DataGridView>)(g => ClsBaseSelect_K3.SetGridByProc_K3(g, 1, 0, 1, 2)), "P02", "焊接" },
            new object[] { (Action<DataGridView>)(g => ClsBaseSelect_K3.SetGridBySup_K3(g, 1, 0, 1, 2)), "V002", "五金供应商" },
        };

        [TestCaseSource(nameof(HGridPickers))]
        public void GridPickerFillsRow(Action<DataGridView> oPicker, string sNumber, string sName)
        {
            DataGridView grd = NewGrid(3);
            ClsDialog.Answer(1, () => oPicker(grd));
            Assert.AreEqual(new object[] { "2", sNumber, sName }, Cells(grd, 1));
        }

        [Test]
        public void StockPlacePickerListsOnlyPlacesOfTheMaterial()
        {
            DataGridView grd = NewGrid(3);
            // This overload takes one more integer. Picking row 0 yields SP02, which the
            // unfiltered picker lists at row 1, so the list here is narrowed.
            ClsDialog.Answer(0, () => ClsBaseSelect_K3.SetGridByStockPlace_K3(grd, 0, 1, 0, 1, 2));
            Assert.AreEqual(new object[] { "2", "SP02", "B区" }, Cells(grd, 0));
        }

        [Test]
        public void MaterialGridPickerFillsMaterialUnitAndDecimals()
        {
            DataGridView grd = NewGrid(9);
            ClsDialog.Answer(0, () => ClsBaseSelect_K3.SetGridByMater_K3(grd, 1, 0, 1, 2, 3, 4, 5, 6, 7, 8));
            // Columns 4 to 6 get the unit's ID, number and name; the last two cells hold the
            // integers 2 and 4, not strings.
            Assert.AreEqual(new object[] { "1", "M001", "螺栓", "M8*20", "1", "PCS", "个", 2, 4 }, Cells(grd, 1));
        }

        [Test]
        public void MaterialGridPickerClearsUnitWhenItsLookupFails()
        {
            DataGridView grd = NewGrid(7);
            ClsDialog.Answer(1, () => ClsBaseSelect_K3.SetGridByMater_K3(grd, 0, 0, 1, 2, 3, 4, 5, 6));
            // The unit lookup for the second material finds nothing, so the unit ID becomes "0"
            // and its number and name become empty strings.
            Assert.AreEqual(new object[] { "2", "M002", "垫片", "8mm", "0", "", "" }, Cells(grd, 0));
        }
    }
}
