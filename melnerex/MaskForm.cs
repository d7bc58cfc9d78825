/*
 * Borderless black window at 40% opacity, placed exactly at the given location and size to darken
 * whatever window it covers.
 */
using System.Drawing;
using System.Windows.Forms;

namespace melnerex
{
    /// <summary>
    /// 遮罩：弹出对话框时盖在主窗体上的半透明深色窗体
    /// </summary>
    public class MaskForm : Form
    {
        /// <summary>
        /// 按主窗体的位置和大小覆盖
        /// </summary>
        public MaskForm(Point location, Size size)
        {
            FormBorderStyle = FormBorderStyle.None;
            // A manual start position is needed for the given Location to be kept.
            StartPosition = FormStartPosition.Manual;
            Location = location;
            Size = size;
            BackColor = Color.Black;
            Opacity = 0.4;
            ShowInTaskbar = false;
        }
    }
}
