// 替身：皮肤库按钮控件的替代，按本程序的调用方写成；底色、边框色用平面按钮的外观显示，背景图只保存取值。
using System.Drawing;
using System.Windows.Forms;
using CCWin.SkinClass;

namespace CCWin.SkinControl
{
    /// <summary>
    /// 皮肤按钮，支持透明背景
    /// </summary>
    public class SkinButton : Button
    {
        public SkinButton()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            FlatStyle = FlatStyle.Flat;
        }

        /// <summary>
        /// 底色
        /// </summary>
        public Color BaseColor
        {
            get { return BackColor; }
            set { BackColor = value; }
        }
        /// <summary>
        /// 边框颜色
        /// </summary>
        public Color BorderColor
        {
            get { return FlatAppearance.BorderColor; }
            set { FlatAppearance.BorderColor = value; }
        }
        /// <summary>
        /// 鼠标经过时的底色
        /// </summary>
        public Color MouseBaseColor
        {
            get { return FlatAppearance.MouseOverBackColor; }
            set { FlatAppearance.MouseOverBackColor = value; }
        }
        /// <summary>
        /// 按下时的底色
        /// </summary>
        public Color DownBaseColor
        {
            get { return FlatAppearance.MouseDownBackColor; }
            set { FlatAppearance.MouseDownBackColor = value; }
        }
        public ControlState ControlState { get; set; }
        public Image DownBack { get; set; }
        public Image MouseBack { get; set; }
        public Image NormlBack { get; set; }
    }
}
