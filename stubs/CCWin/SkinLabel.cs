// 替身：皮肤库标签控件的替代，按本程序的调用方写成；BorderColor 只保存取值。
using System.Drawing;
using System.Windows.Forms;

namespace CCWin.SkinControl
{
    /// <summary>
    /// 皮肤标签，支持透明背景
    /// </summary>
    public class SkinLabel : Label
    {
        public SkinLabel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        /// <summary>
        /// 文字描边颜色
        /// </summary>
        public Color BorderColor { get; set; }
    }
}
