/*
 * A Panel that turns on double buffering when built, so repaints draw off-screen first.
 */
using System.Windows.Forms;

namespace melnerex.UC
{
    /// <summary>
    /// 双缓冲面板，卡片多时滚动、重绘不闪烁
    /// </summary>
    public class BufferedPanel : Panel
    {
        public BufferedPanel()
        {
            DoubleBuffered = true;
        }
    }
}
