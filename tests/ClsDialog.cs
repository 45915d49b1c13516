using System;
using System.Linq;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Drives the modal dialog a call opens: a timer finds it in Application.OpenForms, picks a
    /// grid row and clicks OK (row -1: Cancel); a dialog with no grid (a message box) is closed.
    /// </summary>
    static class ClsDialog
    {
        public static void Answer(int iRow, Action oCall)
        {
            using (Timer oTimer = new Timer { Interval = 50 })
            {
                oTimer.Tick += (s, e) =>
                {
                    Form frm = Application.OpenForms.Cast<Form>().LastOrDefault();
                    if (frm == null)
                        return;
                    DataGridView grd = frm.Controls.OfType<DataGridView>().FirstOrDefault();
                    if (grd == null)
                        frm.Close();
                    else if (iRow < 0)
                        ((Button)frm.CancelButton).PerformClick();
                    else if (grd.Rows.Count > iRow)
                    {
                        grd.CurrentCell = grd.Rows[iRow].Cells[0];
                        ((Button)frm.AcceptButton).PerformClick();
                    }
                };
                oTimer.Start();
                oCall();
            }
        }
    }
}
