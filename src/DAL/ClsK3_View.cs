/*
 * Reads one view of the K3 database, chosen by the subclass, and copies a row into a
 * ClsK3_View_Model. It gets the row either through a modal grid picker or by item ID. Both paths
 * query through ClsCNK3, so they use the K3Connection database rather than the system one, and
 * both hand the row to Fill. The picker writes into oModel and the ID lookup into omodel, so one
 * instance keeps the two results apart. Errors are caught, their message is left in the shared
 * ClsPub.sExeReturnInfo, and false is returned.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using SQLHelper;
using Pub_Class;
using Model;

namespace DAL
{
    /// <summary>
    /// 金蝶K3基础资料选择：读取 K3 数据库中的一个视图（HItemID、HNumber、HName 及模型的其余列）。
    /// RefreshView 弹出选择界面，选中行写入 oModel；GetInfoByID 按内码读取一行写入 omodel。
    /// </summary>
    public class ClsK3_View
    {
        /// <summary>
        /// Filled only by ShowPicker, and so by RefreshView and the stock place picker. It keeps
        /// its previous values when the user cancels or the query fails, so read it only after a
        /// true return.
        /// </summary>
        public ClsK3_View_Model oModel = new ClsK3_View_Model();
        /// <summary>
        /// Filled only by GetInfoByID. Its name differs from oModel only by letter case.
        /// </summary>
        public ClsK3_View_Model omodel = new ClsK3_View_Model();
        /// <summary>
        /// Set once through the protected constructor, so only subclasses choose it. It is joined
        /// into the SQL text, and also serves as the result table name and the picker's caption.
        /// </summary>
        private readonly string HViewName;

        protected ClsK3_View(string sViewName)
        {
            HViewName = sViewName;
        }

        #region 选择界面
        /// <summary>
        /// 弹出选择界面；选中并确定时返回 true
        /// </summary>
        public bool RefreshView()
        {
            // No filter is applied: every row of the view is listed.
            return ShowPicker("Select * from " + HViewName);
        }

        /// <summary>
        /// Runs sSQL on the K3 database and shows the rows in a modal dialog. When the user
        /// confirms, it fills oModel from the current row. Subclasses pass their own filtered query
        /// here, as ClsK3_StockPlace_View does.
        /// </summary>
        protected bool ShowPicker(string sSQL, params SqlParameter[] oParams)
        {
            try
            {
                // If the query throws, control goes to the catch below before any form is created.
                DataTable oTable = new ClsCNK3().RunProcReturn(sSQL, HViewName, oParams).Tables[0];
                using (Form frm = new Form())
                {
                    DataGridView grd = new DataGridView();
                    grd.Dock = DockStyle.Fill;
                    grd.ReadOnly = true;
                    grd.AllowUserToAddRows = false;
                    grd.MultiSelect = false;
                    grd.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                    grd.DataSource = oTable;
                    // A double-click on a data row closes the dialog as OK. Header double-clicks
                    // give RowIndex -1 and are ignored.
                    grd.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) frm.DialogResult = DialogResult.OK; };
                    Button btnOK = new Button();
                    btnOK.Text = "确定";
                    btnOK.DialogResult = DialogResult.OK;
                    Button btnCancel = new Button();
                    btnCancel.Text = "取消";
                    btnCancel.DialogResult = DialogResult.Cancel;
                    FlowLayoutPanel pnl = new FlowLayoutPanel();
                    pnl.Dock = DockStyle.Bottom;
                    pnl.Height = 36;
                    pnl.FlowDirection = FlowDirection.RightToLeft;
                    // With right-to-left flow, Cancel is added first and sits at the right edge,
                    // with OK to its left.
                    pnl.Controls.Add(btnCancel);
                    pnl.Controls.Add(btnOK);
                    frm.Controls.Add(grd);
                    frm.Controls.Add(pnl);
                    // These two lines make Enter act as OK and Esc as Cancel.
                    frm.AcceptButton = btnOK;
                    frm.CancelButton = btnCancel;
                    frm.Text = HViewName;
                    frm.Size = new Size(640, 420);
                    frm.StartPosition = FormStartPosition.CenterScreen;
                    // CurrentRow is null when the view returned no rows, so confirming an empty
                    // list still returns false.
                    if (frm.ShowDialog() != DialogResult.OK || grd.CurrentRow == null)
                        return false;
                    // The row is taken through DataBoundItem rather than by grid index, so the
                    // right DataRow is used even after the user sorts the grid.
                    Fill(oModel, ((DataRowView)grd.CurrentRow.DataBoundItem).Row);
                    return true;
                }
            }
            catch (Exception err)
            {
                // The message lands in a static field, so any later failure anywhere in the
                // program overwrites it.
                ClsPub.sExeReturnInfo = err.Message;
                return false;
            }
        }
        #endregion

        #region 按内码读取
        /// <summary>
        /// Looks up one row by HItemID, passed as a parameter. It returns false when nothing
        /// matches, leaving omodel unchanged.
        /// </summary>
        public bool GetInfoByID(long HItemID)
        {
            try
            {
                DataSet oDs = new ClsCNK3().RunProcReturn("Select * from " + HViewName + " Where HItemID=@HItemID", HViewName, new SqlParameter("@HItemID", HItemID));
                // If the view holds several rows for the ID, the first one returned is used.
                if (oDs.Tables[0].Rows.Count == 0)
                    return false;
                Fill(omodel, oDs.Tables[0].Rows[0]);
                return true;
            }
            catch (Exception err)
            {
                ClsPub.sExeReturnInfo = err.Message;
                return false;
            }
        }
        #endregion

        /// <summary>
        /// HItemID, HNumber and HName must exist as columns; otherwise indexing throws and the
        /// caller's catch returns false. The other columns are optional: when absent or NULL, they
        /// become "" or 0.
        /// </summary>
        private static void Fill(ClsK3_View_Model oTo, DataRow oRow)
        {
            oTo.HItemID = ClsPub.isLong(oRow["HItemID"]);
            oTo.HNumber = ClsPub.isStrNull(oRow["HNumber"]);
            oTo.HName = ClsPub.isStrNull(oRow["HName"]);
            oTo.HModel = ClsPub.isStrNull(Column(oRow, "HModel"));
            oTo.HUnitID = ClsPub.isLong(Column(oRow, "HUnitID"));
            // isLong accepts only whole numbers, so a stored "2.0" gives 0 here, the same as a
            // missing column.
            oTo.HQtyDecimal = (int)ClsPub.isLong(Column(oRow, "HQtyDecimal"));
            oTo.HPriceDecimal = (int)ClsPub.isLong(Column(oRow, "HPriceDecimal"));
            object oRate = Column(oRow, "HExRate");
            // Convert.ToDecimal keeps fractions (6.85 stays 6.85), which isLong would turn into 0.
            // NULL or a missing column gives 0, and a non-numeric value throws into the caller's
            // catch.
            oTo.HExRate = oRate == null || oRate is DBNull ? 0 : Convert.ToDecimal(oRate);
        }

        /// <summary>
        /// Returns null when the column is absent and DBNull when it exists but holds NULL. The
        /// converters in Fill treat both the same.
        /// </summary>
        private static object Column(DataRow oRow, string sName)
        {
            return oRow.Table.Columns.Contains(sName) ? oRow[sName] : null;
        }
    }
}
