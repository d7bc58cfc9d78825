/*
 * Reminder pop-up that lists one plan's name, content, start, end and status as label pairs. It
 * places itself at the bottom-right corner of the primary screen's working area.
 */
using System.Drawing;
using System.Windows.Forms;
using Model;

namespace melnerex
{
    /// <summary>
    /// 计划提醒：在屏幕右下角显示到点的计划
    /// </summary>
    public class FrmRemind : Form
    {
        /// <summary>
        /// 主窗体
        /// </summary>
        public FrmSetting _frmMain;

        public FrmRemind(Plan plan)
        {
            Font font = new Font("微软雅黑", 9F);
            // names, values and heights are parallel arrays that the loop indexes together, so
            // adding a row means extending all three.
            string[] names = { "名称：", "内容：", "开始：", "结束：", "状态：" };
            string[] values =
            {
                plan.PLANNAME,
                plan.CONTENT,
                plan.STARTTIME?.ToString("yyyy-MM-dd HH:mm"),
                plan.ENDTIME?.ToString("yyyy-MM-dd HH:mm"),
                StatusText(plan.PLANSTATUS)
            };
            // The heights sum to 156, so the loop ends with top = 12 + 156 = 168. The button then
            // sits at y 174 and the client area is 168 + 48 = 216 high.
            int[] heights = { 24, 60, 24, 24, 24 };
            int top = 12;
            for (int i = 0; i < names.Length; i++)
            {
                Label lblName = new Label();
                lblName.Text = names[i];
                lblName.Font = font;
                lblName.ForeColor = Color.Gray;
                lblName.Location = new Point(12, top);
                lblName.Size = new Size(50, 24);
                Label lblValue = new Label();
                lblValue.Text = values[i];
                lblValue.Font = font;
                // Text longer than the fixed box is cut off with an ellipsis. A missing start or
                // end time yields null text, which shows as an empty label.
                lblValue.AutoEllipsis = true;
                lblValue.Location = new Point(62, top);
                lblValue.Size = new Size(250, heights[i]);
                Controls.Add(lblName);
                Controls.Add(lblValue);
                top += heights[i];
            }

            Button btnClose = new Button();
            btnClose.Text = "关闭";
            btnClose.Size = new Size(90, 30);
            // x 222 plus width 90 ends at 312, level with the right edge of the value labels (62 +
            // 250).
            btnClose.Location = new Point(222, top + 6);
            btnClose.Click += (s, e) => Close();
            Controls.Add(btnClose);

            Text = "计划提醒";
            BackColor = Color.FromArgb(255, 255, 192);
            ClientSize = new Size(324, top + 48);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            TopMost = true;
            // 放在工作区右下角
            StartPosition = FormStartPosition.Manual;
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            // Width and Height are the outer size after ClientSize has been set, so the whole
            // window, border included, ends 10 px from the right and bottom edges of the working
            // area, which excludes the taskbar.
            Location = new Point(area.Right - Width - 10, area.Bottom - Height - 10);
        }

        /// <summary>
        /// 状态文字：1 未开始，2 进行中，3 已完成
        /// </summary>
        private static string StatusText(int? status)
        {
            // A null or unknown code gives an empty string.
            switch (status)
            {
                case (int)Plan.Status.NotStart: return "未开始";
                case (int)Plan.Status.Doing: return "进行中";
                case (int)Plan.Status.Over: return "已完成";
                default: return string.Empty;
            }
        }
    }
}
