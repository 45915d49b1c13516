using System;
using System.Windows.Forms;
using BLL;

namespace Example
{
    /// <summary>
    /// The host program's part: double-click the box to pick an employee, double-click a grid
    /// cell to pick a material (and its unit) for that row.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Form frm = new Form { Text = "BLL example", Width = 760, Height = 320 };
            TextBox txtEmp = new TextBox { Dock = DockStyle.Top, ReadOnly = true, Text = "(double-click: employee)" };
            DataGridView grd = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true };
            foreach (string sColumn in new[] { "HMaterID", "HMaterNumber", "HMaterName", "HMaterModel", "HUnitID", "HUnitNumber", "HUnitName" })
                grd.Columns.Add(sColumn, sColumn);
            grd.Rows.Add(3);
            txtEmp.DoubleClick += (s, e) => ClsBaseSelect_K3.SetTextByEmp_K3(txtEmp);
            grd.CellDoubleClick += (s, e) =>
            {
                if (e.RowIndex >= 0)
                    ClsBaseSelect_K3.SetGridByMater_K3(grd, e.RowIndex, 0, 1, 2, 3, 4, 5, 6);
            };
            frm.Controls.Add(grd);
            frm.Controls.Add(txtEmp);
            Application.Run(frm);
        }
    }
}
