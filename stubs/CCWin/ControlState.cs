// 替身：皮肤库 ControlState 枚举的替代，按本程序的调用方写成（只含用到的值）。
namespace CCWin.SkinClass
{
    /// <summary>
    /// 控件状态
    /// </summary>
    public enum ControlState
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal
    }
}
