/*
 * Lists the CA choices for a session. 未初始化 has value 0, so it is the default value of any CASort
 * field.
 */
namespace DALMELIO.Security.GarteTec
{
    /// <summary>
    /// 本次会话选用的CA
    /// </summary>
    public enum CASort
    {
        未初始化,
        瑞术CA,
        瑞术移动CA,
        E签宝CA,
        E签宝移动CA,
        新疆CA,
        辽宁网联CA,
        广联达移动CA,
        一键解密,
        投标人解密
    }
}
