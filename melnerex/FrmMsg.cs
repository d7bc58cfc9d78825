/*
 * Modal message box whose height follows the length of its message, with the OK button centred
 * below the text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace melnerex
{
    /// <summary>
    /// 提示框：显示一条消息，点“确定”关闭
    /// </summary>
    public class FrmMsg : Form
    {
        public FrmMsg(string msg)
        {
            Label lblMsg = new Label();
            lblMsg.Font = new Font("微软雅黑", 10.5F);
            lblMsg.Text = msg;
            // 按360宽折行量出消息高度
            Size textSize = TextRenderer.MeasureText(msg, lblMsg.Font, new Size(360, 0), TextFormatFlags.WordBreak);
            lblMsg.SetBounds(20, 24, 360, textSize.Height + 4);
            Controls.Add(lblMsg);

            Button btnOK = new Button();
            btnOK.Text = "确定";
            btnOK.Size = new Size(90, 30);
            btnOK.DialogResult = DialogResult.OK;
            Controls.Add(btnOK);

            // 窗体高度随消息行数变化，按钮放在消息下方居中
            ClientSize = new Size(400, System.Math.Max(130, lblMsg.Height + 90));
            // Worked example: a message measuring 60 px gives a 64 px label and a client height of
            // max(130, 64 + 90) = 154. The button then sits at x (400 − 90) / 2 = 155 and y 154 −
            // 48 = 106. Short messages keep the 130 px minimum.
            btnOK.Location = new Point((ClientSize.Width - btnOK.Width) / 2, ClientSize.Height - 48);

            Text = "提示";
            AcceptButton = btnOK;
            BackColor = Color.White;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            // TopMost keeps the message above other top-level windows.
            TopMost = true;
        }
    }
}
