/*
 * Names the control's numeric return codes: 0 means success, and 1 to 9 are the failure causes.
 */
namespace DALMELIO.Security.MidaDor
{
    /// <summary>
    /// 瑞术CA控件返回码
    /// </summary>
    public enum CodeEnum
    {
        成功 = 0,
        设备未找到 = 1,
        PIN码错误 = 2,
        未登录 = 3,
        解密失败 = 4,
        证书解析失败 = 5,
        验签失败 = 6,
        用户取消 = 7,
        未授权 = 8,
        参数错误 = 9
    }
}
