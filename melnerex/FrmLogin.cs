/*
 * Login dialog that checks the entered name and password and then hands them to UserBIZ to perform
 * the login. The form passes itself and the UI thread's SynchronizationContext so that UserBIZ can
 * reach it. Each public method in the callback region updates this form and forwards to
 * _FrmSetting. _FrmSetting has to be assigned before a login starts, because those callbacks
 * dereference it.
 */
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Bussiness;

namespace melnerex
{
    /// <summary>
    /// 登录：经UserBIZ在后台登录云端，UserBIZ按方法名回调本窗体
    /// </summary>
    public class FrmLogin : Form
    {
        /// <summary>
        /// 主窗体
        /// </summary>
        public FrmSetting _FrmSetting;

        private Label lblTitle = new Label();
        private TextBox txtUserName = new TextBox();
        private TextBox txtPassword = new TextBox();
        private CheckBox chkRemember = new CheckBox();
        private Button btnLogin = new Button();

        public FrmLogin()
        {
            Font = new Font("微软雅黑", 9F);
            lblTitle.Dock = DockStyle.Top;
            lblTitle.Height = 40;
            lblTitle.BackColor = Color.FromArgb(74, 163, 255);
            lblTitle.ForeColor = Color.White;
            lblTitle.Font = new Font("微软雅黑", 11F);
            lblTitle.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(lblTitle);

            // Rows sit 36 px apart; AddRow puts the caption right-aligned in x 10–84 and the field
            // at x 90, width 200.
            AddRow("用户名", txtUserName, 60);
            AddRow("密码", txtPassword, 96);
            txtPassword.UseSystemPasswordChar = true;
            chkRemember.Text = "记住我";
            chkRemember.SetBounds(90, 130, 200, 24);
            btnLogin.Text = "登录";
            btnLogin.SetBounds(90, 162, 200, 32);
            btnLogin.Click += (s, e) => Login();
            Controls.Add(chkRemember);
            Controls.Add(btnLogin);

            SetTitle("登录");
            AcceptButton = btnLogin;
            BackColor = Color.White;
            ClientSize = new Size(340, 214);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
        }

        private void AddRow(string caption, Control control, int top)
        {
            Label label = new Label();
            label.Text = caption;
            label.TextAlign = ContentAlignment.MiddleRight;
            label.SetBounds(10, top, 74, 24);
            control.SetBounds(90, top, 200, 24);
            Controls.Add(label);
            Controls.Add(control);
        }

        /// <summary>
        /// 设置标题，如“同步前请先登录”
        /// </summary>
        public void SetTitle(string title)
        {
            Text = title;
            lblTitle.Text = title;
        }

        private void Login()
        {
            string userName = txtUserName.Text.Trim();
            // The name is trimmed before the empty check, but the password is used exactly as
            // typed, so a password made only of spaces passes the check.
            if (userName.Length == 0 || txtPassword.Text.Length == 0)
            {
                Toast("请输入用户名和密码！");
                return;
            }
            UserBIZ userBIZ = new UserBIZ();
            userBIZ.UserName = userName;
            userBIZ.Password = txtPassword.Text;
            userBIZ.ISREM = chkRemember.Checked;
            userBIZ.Form = this;
            // This is read on the UI thread while the click is handled, so it is the form's own
            // WinForms context rather than null.
            userBIZ.SyncContext = SynchronizationContext.Current;
            userBIZ.StartLoginThd();
        }

        #region UserBIZ回调

        /// <summary>
        /// 设置登录按钮文字（“登录中...”/“登录”），并转给主窗体
        /// </summary>
        public void SetLoginbtnText(string text)
        {
            btnLogin.Text = text;
            // The same text is mirrored on the main window's login button.
            _FrmSetting.SetLoginbtnText(text);
        }

        /// <summary>
        /// 登录成功：关闭本窗体，主窗体显示已登录
        /// </summary>
        public void ToMain()
        {
            // The form closes first; _FrmSetting.ToMain still runs afterwards, because Close does
            // not end this method.
            Close();
            _FrmSetting.ToMain();
        }

        /// <summary>
        /// 登录成功后从云端同步到本地
        /// </summary>
        public void SyncCloudToPC()
        {
            _FrmSetting.SyncCloudToPC();
        }

        /// <summary>
        /// 在登录框上提示，如“用户名或密码错误！”
        /// </summary>
        public void Toast(string msg)
        {
            // The message box is modal and owned by this form, so the login dialog waits until the
            // message is dismissed.
            new FrmMsg(msg).ShowDialog(this);
        }

        #endregion
    }
}
