/*
 * Fixed-size modal about box built entirely in code, with a bold title line, a short description
 * and an OK button.
 */
using System.Drawing;
using System.Windows.Forms;

namespace melnerex
{
    /// <summary>
    /// 关于
    /// </summary>
    public class FrmAbout : Form
    {
        public FrmAbout()
        {
            Label lblName = new Label();
            lblName.Text = "OKTODO 待办计划";
            lblName.Font = new Font("微软雅黑", 14F, FontStyle.Bold);
            lblName.ForeColor = Color.FromArgb(44, 71, 116);
            lblName.TextAlign = ContentAlignment.MiddleCenter;
            // Labels start at x=10 with width 340 in a 360-wide client area, which leaves 10 px on
            // each side.
            lblName.SetBounds(10, 20, 340, 36);

            Label lblDesc = new Label();
            lblDesc.Text = "记录待办、到点提醒，登录后与云端同步。";
            lblDesc.Font = new Font("微软雅黑", 9F);
            lblDesc.TextAlign = ContentAlignment.MiddleCenter;
            lblDesc.SetBounds(10, 62, 340, 44);

            Button btnOK = new Button();
            btnOK.Text = "确定";
            // With DialogResult.OK the button closes the form when it is shown through ShowDialog,
            // and AcceptButton lets Enter press it.
            btnOK.DialogResult = DialogResult.OK;
            // x=135 centres the 90-wide button: (360 − 90) / 2 = 135.
            btnOK.SetBounds(135, 118, 90, 30);

            Controls.Add(lblName);
            Controls.Add(lblDesc);
            Controls.Add(btnOK);
            Text = "关于";
            AcceptButton = btnOK;
            BackColor = Color.White;
            ClientSize = new Size(360, 164);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
