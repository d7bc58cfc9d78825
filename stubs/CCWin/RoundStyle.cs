// 替身：皮肤库 RoundStyle 枚举的替代，按本程序的调用方写成（只含用到的值）。
namespace CCWin.SkinClass
{
    /// <summary>
    /// 圆角样式
    /// </summary>
    public enum RoundStyle
    {
        /// <summary>
        /// 四角都为圆角
        /// </summary>
        All
    }
}
