/*
 * Carries one view row as filled by ClsK3_View.Fill; fields the view lacks stay "" or 0.
 */
namespace Model
{
    /// <summary>
    /// 金蝶K3基础资料视图的一行；物料、币别视图另有规格、单位、精度、汇率
    /// </summary>
    public class ClsK3_View_Model
    {
        public long HItemID;
        public string HNumber;
        public string HName;
        public string HModel;
        public long HUnitID;
        public int HQtyDecimal;
        public int HPriceDecimal;
        public decimal HExRate;
    }
}
