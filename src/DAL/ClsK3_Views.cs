/*
 * Binds each K3 base-data view to its own ClsK3_View subclass. Each class passes a fixed view name
 * to the protected base constructor and inherits RefreshView and GetInfoByID unchanged.
 * ClsK3_StockPlace_View is the only one that adds a method: a picker limited to the stock places
 * linked to one material. Which optional model fields Fill sets depends on the columns each view
 * returns.
 */
using System.Data.SqlClient;

namespace DAL
{
    /// <summary>
    /// 员工（h_v_K3_Employee）
    /// </summary>
    public class ClsK3_Employee_View : ClsK3_View
    {
        public ClsK3_Employee_View() : base("h_v_K3_Employee") { }
    }

    /// <summary>
    /// 部门（h_v_K3_Department）
    /// </summary>
    public class ClsK3_Department_View : ClsK3_View
    {
        public ClsK3_Department_View() : base("h_v_K3_Department") { }
    }

    /// <summary>
    /// 仓库（h_v_K3_Warehouse）
    /// </summary>
    public class ClsK3_Warehouse_View : ClsK3_View
    {
        public ClsK3_Warehouse_View() : base("h_v_K3_Warehouse") { }
    }

    /// <summary>
    /// 客户（h_v_K3_Customer）
    /// </summary>
    public class ClsK3_Customer_View : ClsK3_View
    {
        public ClsK3_Customer_View() : base("h_v_K3_Customer") { }
    }

    /// <summary>
    /// 小组（h_v_K3_Group）
    /// </summary>
    public class ClsK3_Group_View : ClsK3_View
    {
        public ClsK3_Group_View() : base("h_v_K3_Group") { }
    }

    /// <summary>
    /// 流程（h_v_K3_Process）
    /// </summary>
    public class ClsK3_Process_View : ClsK3_View
    {
        public ClsK3_Process_View() : base("h_v_K3_Process") { }
    }

    /// <summary>
    /// 销售类型（h_v_K3_SellStyle）
    /// </summary>
    public class ClsK3_SellStyle_View : ClsK3_View
    {
        public ClsK3_SellStyle_View() : base("h_v_K3_SellStyle") { }
    }

    /// <summary>
    /// 结算方式（h_v_K3_SettleStyle）
    /// </summary>
    public class ClsK3_SettleStyle_View : ClsK3_View
    {
        public ClsK3_SettleStyle_View() : base("h_v_K3_SettleStyle") { }
    }

    /// <summary>
    /// 供应商（h_v_K3_Supplier）
    /// </summary>
    public class ClsK3_Supplier_View : ClsK3_View
    {
        public ClsK3_Supplier_View() : base("h_v_K3_Supplier") { }
    }

    /// <summary>
    /// 计量单位（h_v_K3_Unit）
    /// </summary>
    public class ClsK3_Unit_View : ClsK3_View
    {
        public ClsK3_Unit_View() : base("h_v_K3_Unit") { }
    }

    /// <summary>
    /// 物料（h_v_K3_Material）
    /// </summary>
    public class ClsK3_Material_View : ClsK3_View
    {
        public ClsK3_Material_View() : base("h_v_K3_Material") { }
    }

    /// <summary>
    /// 币别（h_v_K3_Currency）
    /// </summary>
    public class ClsK3_Currency_View : ClsK3_View
    {
        public ClsK3_Currency_View() : base("h_v_K3_Currency") { }
    }

    /// <summary>
    /// 物料类别（h_v_K3_MaterType）
    /// </summary>
    public class ClsK3_MaterType_View : ClsK3_View
    {
        public ClsK3_MaterType_View() : base("h_v_K3_MaterType") { }
    }

    /// <summary>
    /// 生产订单（h_v_K3_ICMOBill）
    /// </summary>
    public class ClsK3_ICMOBill_View : ClsK3_View
    {
        public ClsK3_ICMOBill_View() : base("h_v_K3_ICMOBill") { }
    }

    /// <summary>
    /// 领料单（h_v_K3_MateOutBill）
    /// </summary>
    public class ClsK3_MateOutBill_View : ClsK3_View
    {
        public ClsK3_MateOutBill_View() : base("h_v_K3_MateOutBill") { }
    }

    /// <summary>
    /// 领料申请单（h_v_Kf_MateOutRequestBill）
    /// </summary>
    public class ClsKf_MateOutRequestBill_View : ClsK3_View
    {
        /// <summary>
        /// Despite its Kf prefix, this view is read through the same K3Connection database as the
        /// others.
        /// </summary>
        public ClsKf_MateOutRequestBill_View() : base("h_v_Kf_MateOutRequestBill") { }
    }

    /// <summary>
    /// 库位（h_v_K3_StockPlace）；库位与物料的对应在 h_v_K3_StockPlaceRelation
    /// </summary>
    public class ClsK3_StockPlace_View : ClsK3_View
    {
        public ClsK3_StockPlace_View() : base("h_v_K3_StockPlace") { }

        /// <summary>
        /// 弹出选择界面，只列出与物料 HMaterID 对应的库位
        /// </summary>
        public bool RefreshViewByRelation(long HMaterID)
        {
            // The subquery keeps only stock places whose HItemID appears as HSPID in the relation
            // view for this material; HMaterID goes in as a parameter. The view name is written
            // out in full because HViewName is private to the base class. A material with no
            // relation rows gives an empty list, which returns false even if confirmed. As with
            // RefreshView, the picked row lands in oModel.
            return ShowPicker("Select * from h_v_K3_StockPlace Where HItemID in (Select HSPID from h_v_K3_StockPlaceRelation Where HMaterID=@HMaterID)", new SqlParameter("@HMaterID", HMaterID));
        }
    }
}
