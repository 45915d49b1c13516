/*
 * Plain field holder for one Gy_OpenTmp record: ID, number, model and name.
 */
namespace Model
{
    /// <summary>
    /// 打印模板设置（Gy_OpenTmp）
    /// </summary>
    public class ClsGy_OpenTmp_Model
    {
        public long HItemID;
        public string HNumber;
        public string HModel;
        public string HName;
    }
}
