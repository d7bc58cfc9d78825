/*
 * Main to-do window. On load it prepares the local database and its backup, optionally logs in
 * automatically from config.ini, then shows plans as coloured cards, four per row, one page of
 * _pageSize at a time. Filters live in fields (_currQueryStatus, _keyword, _labelCategory,
 * _currOrderType), and every reload goes through LoadToDoList. LoadToDoList resets paging, bumps
 * _loadNo, refreshes the counts and calls Render, which builds cards on a worker task and attaches
 * them through _syncContext. Sync, login and reminders are handed to business classes that get
 * this form and a synchronization context to call back into it, while modal child forms are shown
 * between ShowMask and HideMask. Closing the window only minimizes it to the tray; the process
 * ends through Logout, Exit or the close-only menu item.
 */
using Bussiness;
using CCWin.SkinControl;
using Callano;
using melnerex.Properties;
using melnerex.UC;
using Dornelor;
using MODEL;
using Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace melnerex
{
    public partial class FrmSetting : Form
    {
        /// <summary>
        /// Builds the designer controls, limits the maximized size, prepares the card area and
        /// attaches the keyboard, text and mouse handlers to SkinTxt, the inner text box of the
        /// txtKeyword wrapper.
        /// </summary>
        public FrmSetting()
        {
            InitializeComponent();
          
            // MaximumSize also bounds the maximized state, so the borderless window is kept to the
            // working-area height and does not spread over the taskbar region; the width gets 15
            // extra pixels.
            this.MaximumSize = new Size(Screen.PrimaryScreen.WorkingArea.Width + 15, Screen.PrimaryScreen.WorkingArea.Height);
            InitializeCardListView();
            txtKeyword.SkinTxt.TextChanged += TxtKeyword_TextChanged;
            txtKeyword.SkinTxt.KeyPress += TxtKeyword_KeyPress;
            txtKeyword.SkinTxt.KeyDown += TxtKeyword_KeyDown;
            txtKeyword.SkinTxt.MouseDown += txtKeyword_MouseDown;
           
            // Captured on the thread that constructs the form, after InitializeComponent has
            // created controls. Worker tasks in Render, SyncAnim and btnSend_Click use it with
            // Send to run UI work back on this thread.
            _syncContext = SynchronizationContext.Current;
        }
        /// <summary>
        /// Overlay created by ShowMask; only the latest instance is referenced, so HideMask closes
        /// that one.
        /// </summary>
        private MaskForm _maskform;

        private void Form_Paint(object sender, PaintEventArgs e)
        {
            
        }

        /// <summary>
        /// Called from the constructor; it has no steps, and cards are built later by Render.
        /// </summary>
        private void InitializeCardListView()
        {
            
        }
        /// <summary>
        /// Shows msg in a modal FrmMsg over a mask. It blocks the caller until the dialog closes,
        /// so InitDB, for example, continues or returns only after the user dismisses it.
        /// </summary>
        public void Toast(string msg)
        {
            ShowMask();
            FrmMsg frm = new FrmMsg(msg);
            frm.ShowDialog();
            HideMask();
        }
        /// <summary>
        /// config.ini beside the executable; AutoLogin reads the AUTORUN setting from it.
        /// </summary>
        public string _INIPath = AppDomain.CurrentDomain.BaseDirectory + "config.ini";
        /// <summary>
        /// AutoLogin replaces this with an instance opened on _INIPath before any value is read.
        /// </summary>
        public FileINIHelper _FileINIHelper = new FileINIHelper();
        /// <summary>
        /// Makes sure the data and backup folders exist and seeds the database from dll\template.db
        /// when none is there. It then overwrites the backup with the current database on every
        /// start. A seeding failure shows a toast and skips the backup; a failed backup only shows
        /// a toast.
        /// </summary>
        private void InitDB()
        {
            
            // Example: running from D:\Apps\oktodo\ gives "D:" once the trailing backslash is
            // trimmed. Data then lives in D:\oktodo_data\oktodo.db and the copy in D:\oktodo_bak.
            // Under Mono on Linux the root is "/"; trimming '/' too gives "", so the paths below
            // are "\oktodo_data" and "\oktodo_bak", which MONO_IOMAP=all maps to /oktodo_data and
            // /oktodo_bak ("/" + "\x" would map to "//x", refused as a UNC path).
            string disk = Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory).TrimEnd('\\', '/');
            string DbFileDir = disk + "\\oktodo_data";
            string DbBakDir = disk + "\\oktodo_bak";
            string DbFileName = "oktodo.db";
           
            if (!Directory.Exists(DbBakDir))
            {
                Directory.CreateDirectory(DbBakDir);
            }
            if (!Directory.Exists(DbFileDir))
            {
                Directory.CreateDirectory(DbFileDir);
               
            }
         
            try
            {
                string dbPath = System.IO.Path.Combine(DbFileDir, DbFileName);
                // The template is copied only when no database file exists, and with overwrite
                // false, so this step never replaces existing data.
                if (!File.Exists(dbPath))
                {
                    File.Copy(AppDomain.CurrentDomain.BaseDirectory + "\\dll\\template.db", dbPath, false);
                }
                
            }
            catch (Exception ex)
            {
                Toast("新建初始数据文件失败\r\n"+ex.ToString());
                // Returning here skips the backup step, since there may be no database file to
                // copy.
                return;
            }

            try
            {
                // Overwrite true: the backup mirrors the database as it was at startup, because
                // FrmSetting_Load calls InitDB before AutoLogin and LoadToDoList.
                File.Copy(
                    DbFileDir + "\\" + DbFileName,
                    System.IO.Path.Combine(DbBakDir, DbFileName), true);
                Console.WriteLine("数据备份成功");

            }
            catch (Exception ex)
            {
                Toast("数据备份失败\r\n"+ ex.ToString());
            }
        }
        private List<FrmRemind> _frmRemindList = new List<FrmRemind>();
        /// <summary>
        /// Status filter of the shown list: 0 all, 1 not started, 2 in progress, 3 done, 4 today's
        /// to-dos. Render uses it to choose which count counts as the total.
        /// </summary>
        private int _currQueryStatus = 0;
        private int _currQueryToday = 0;
        /// <summary>
        /// Source list for BuildTextAuto; only plans with a PLANTYPE become training notes.
        /// </summary>
        private List<Plan> _todoAllList = new List<Plan>();
        private PlanBIZ planbiz = new PlanBIZ();
        /// <summary>
        /// Classifier state: TextTrain and BuildTextAuto fill _textProcessor's notes, turn them
        /// into _trainingDataList pairs and train _simpleNeuralNetwork on them.
        /// </summary>
        private QASystem _qaSystem = new QASystem();
        private TextProcessor _textProcessor = new TextProcessor();
        private List<TrainingData> _trainingDataList = new List<TrainingData>();
        private SimpleNeuralNetwork _simpleNeuralNetwork = new SimpleNeuralNetwork();
        /// <summary>
        /// Page most recently fetched by Render; the card-building task in Render enumerates it.
        /// </summary>
        private List<Plan> planList;
        /// <summary>
        /// Category filter shared by the counts, the page query and new inserts in btnSend_Click.
        /// CategoryLabel_Click and OnAsLabelEvent set it; OnClearLabelEvent clears it.
        /// </summary>
        private string _labelCategory;

        private void TxtKeyword_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Category names reloaded on every LoadToDoList. ShowLabelPanel lists them all, and
        /// OnLabelTxtkeywordTextChanged filters them.
        /// </summary>
        private List<string> _categoryLabelList = new List<string>();
        /// <summary>
        /// Second PlanBIZ instance: it serves the category list and InsertTODO, while planbiz
        /// serves counts and pages.
        /// </summary>
        private PlanBIZ _planBIZ = new PlanBIZ();

        private bool _IsPoundKey = false;
        /// <summary>
        /// Number of cards placed since the last LoadToDoList. The grid cell of the next card and
        /// of the 'more' tile derives from it, and it keeps growing across pages of one load.
        /// </summary>
        private int _itemIndex = 0;
        /// <summary>
        /// Zero-based page that Render fetches; moreLabel_Click advances it and LoadToDoList resets
        /// it to 0.
        /// </summary>
        private int _pageIndex = 0;
        /// <summary>
        /// Cards per page; with four columns, a full page fills five rows.
        /// </summary>
        private int _pageSize = 20;
        /// <summary>
        /// Sort code passed to FetchToDoList; kept so that further pages loaded by moreLabel_Click
        /// keep the same order.
        /// </summary>
        private int _currOrderType = 0;
        private int _loadNo = 0;//第几次加载，旧的渲染任务据此停止
        private List<string> _questionTokens = new List<string>();
        private string _curInput = string.Empty;
        private void TxtKeyword_KeyPress(object sender, KeyPressEventArgs e)
        {
           
        }
      
        /// <summary>
        /// Collapses the selection at caretPosition and assigns SelectedText, which inserts str
        /// without replacing any text and leaves the caret after the insertion.
        /// </summary>
        private void InsertChar(int caretPosition, string str)
        {
            txtKeyword.SkinTxt.SelectionStart = caretPosition; // 设置插入点为光标当前位置  
            txtKeyword.SkinTxt.SelectionLength = 0; // 设置选择长度为0，确保不删除任何内容  
            txtKeyword.SkinTxt.SelectedText = str; // 在光标位置插入字符 
        }
        /// <summary>
        /// While the category panel is visible and holds labels, Up and Down move
        /// _categoryLabelSelectIndex within 0..count-1 and highlight that label. SuppressKeyPress
        /// keeps the key from also moving the text caret. Shift combinations, Enter and Space
        /// return at once and reach the text box unchanged.
        /// </summary>
        private void TxtKeyword_KeyDown(object sender, KeyEventArgs e)
        {
            // Looked up on every key press; before ShowLabelPanel has added the panel to the form,
            // this yields a fresh, unattached instance.
            LabelPanel labelPanel = FindLabelPanel("LabelPanel");
            if (e.Shift)
            {
                return;
            }
            else
            { 
                if (e.KeyCode == Keys.Enter|| e.KeyCode == Keys.Space)
                {
                    return;
                }
                else if(e.KeyCode== Keys.Up)
                {
                    if (labelPanel.Visible && labelPanel.GetLabelCount() > 0)
                    {
                        // The index stops at the first label; Up at index 0 is still swallowed,
                        // with no change.
                        if (_categoryLabelSelectIndex > 0)
                        {
                            _categoryLabelSelectIndex--;
                            labelPanel.SetLabelBackColor(_categoryLabelSelectIndex);
                        }
                        e.SuppressKeyPress = true;
                    }
                   
                }
                else if (e.KeyCode == Keys.Down)
                {
                    if (labelPanel.Visible && labelPanel.GetLabelCount() > 0)
                    {
                        // The index stops at the last label: with 5 labels it never goes past 4.
                        if (_categoryLabelSelectIndex < labelPanel.GetLabelCount() - 1)
                        {
                            _categoryLabelSelectIndex++;
                            labelPanel.SetLabelBackColor(_categoryLabelSelectIndex);
                        }
                        e.SuppressKeyPress = true;
                    }

                }

            }
        }
        /// <summary>
        /// Estimates the caret's pixel offset inside textBox. X is the measured width of the text
        /// after the last CRLF before the caret, and Y is the measured height of all text before
        /// the caret minus one character height per scrolled-off line. Example: the caret on the
        /// third line with one line scrolled up gives about three line heights minus one.
        /// </summary>
        private Point GetCursorPositionRelativeToTextBox(TextBox textBox)
        {
            // 获取光标位置  
            int selectionStart = textBox.SelectionStart;

            // 获取TextBox的字体  
            Font font = textBox.Font;

            // 创建一个Graphics对象  
            using (Graphics g = textBox.CreateGraphics())
            {
                // 计算光标之前的文本尺寸  
                int beforeCaretLength = selectionStart;

                int relativeLeft = 0;
                int relativeTop = 0;
                string substringBeforeCaret = textBox.Text.Substring(0, beforeCaretLength);

                // 分割字符串，找到换行符  
                string[] lines = substringBeforeCaret.Split(new[] { "\r\n" }, StringSplitOptions.None);

                // 计算光标之前的文本在最后一个换行符后的尺寸  
                string substringBeforeCaretInLastLine = lines[lines.Length - 1];

                // 计算行高和字符宽度  
                SizeF textWholeSize = TextRenderer.MeasureText(g, substringBeforeCaret, font);
                // With no CRLF before the caret, the whole prefix is one line, so its width is the
                // X offset.
                if (lines.Length == 1) //第一行
                {
                    relativeLeft = (int)textWholeSize.Width;
                }
                else
                {
                    relativeLeft = (int)TextRenderer.MeasureText(g, substringBeforeCaretInLastLine, font).Width;
                }
                relativeTop = (int)textWholeSize.Height;
                SizeF charSize = TextRenderer.MeasureText(g, "1", font);
                int charHeight = (int)charSize.Height;
    
                // The vertical scroll position is taken as the count of lines scrolled off the
                // top; each one moves Y up by the height measured for "1".
                int firstVisibleLineIndex = GetVerticalScrollPosition(textBox);
                relativeTop = relativeTop - firstVisibleLineIndex* charHeight;

                return new Point(relativeLeft, relativeTop);
            }
        }
        /// <summary>
        /// Reads the Win32 scroll-box position from the text box's window handle; reading Handle
        /// creates the window if it does not exist yet.
        /// </summary>
        public static int GetHorizontalScrollPosition(TextBox textBox)
        {
            return GetScrollPos(textBox.Handle, SB_HORZ);
        }
        public static int GetVerticalScrollPosition(TextBox textBox)
        {
            return GetScrollPos(textBox.Handle, SB_VERT);
        }
        /// <summary>
        /// user32 GetScrollPos; nBar selects the bar, SB_HORZ (0) or SB_VERT (1).
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetScrollPos(IntPtr hWnd, int nBar);
        public const int SB_HORZ = 0;
        public const int SB_VERT = 1;
        /// <summary>
        /// Works out the caret's 1-based line and column: the line comes from the first character
        /// of the caret's line, and the column is the caret's offset from that character plus one.
        /// Example: a caret three characters into the second line gives row 2, column 4.
        /// </summary>
        private void GetRowColInfo(TextBox textBox)
        {
            // 获取以选择文本的第一个字符的索引  
            int firstCharIndex = textBox.GetFirstCharIndexOfCurrentLine();
            int rowIndex = textBox.GetLineFromCharIndex(firstCharIndex) + 1; // 行号从1开始  
            int colIndex = textBox.SelectionStart - firstCharIndex + 1; // 列号基于第一个字符的偏移  
        }
        /// <summary>
        /// Hover highlight for category labels in the label panel; CategoryLabel_MouseLeave puts
        /// the panel colour back.
        /// </summary>
        private void CategoryLabel_MouseEnter(object sender, EventArgs e)
        {
            Label label = (Label)sender;
            label.BackColor = Color.LightGreen;
        }
        private void CategoryLabel_MouseLeave(object sender, EventArgs e)
        {
            Label label = (Label)sender;
            // The cast expects the label's grandparent to be the LabelPanel; the colour restored
            // is that of its inner panel from GetPanel.
            label.BackColor = ((LabelPanel)label.Parent.Parent).GetPanel().BackColor;
        }
        /// <summary>
        /// Choosing a category hides the panel (the label's grandparent), makes the category the
        /// filter, shows it under the input and reloads from status 0. _keyword is kept as it is,
        /// whereas OnAsLabelEvent clears it.
        /// </summary>
        private void CategoryLabel_Click(object sender, EventArgs e)
        {
            Label label = (Label)sender;
           
            label.Parent.Parent.Visible = false;
            _labelCategory = label.Text;
            lblPredictedCategory.Text = label.Text;
            LoadToDoList(0);
        }
        /// <summary>
        /// X adds up the GDI+ MeasureString width of each character before the caret, line breaks
        /// included. Y, computed only for multiline boxes, is the height of the whole text laid out
        /// in the box's size, not of the text up to the caret. Both values go back through the ref
        /// parameters and are also printed to the console.
        /// </summary>
        private void GetCursorPixelPosition(TextBox textBox,ref int x,ref int y)
        {
            // 获取TextBox中的光标位置（字符索引）
            int cursorPosition = textBox.SelectionStart;

            // 创建一个Graphics对象来测量文本
            using (Graphics g = textBox.CreateGraphics())
            {
                // 创建一个StringFormat对象来设置文本格式
                StringFormat sf = new StringFormat(StringFormatFlags.NoClip);
                sf.Alignment = StringAlignment.Near;
                sf.LineAlignment = StringAlignment.Near;

                // 初始化累加宽度
                float accumulatedWidth = 0;

                // 遍历光标位置之前的所有字符，累加它们的宽度
                for (int i = 0; i < cursorPosition; i++)
                {
                    // 确保我们不会尝试访问超出字符串边界的字符
                    if (i < textBox.Text.Length)
                    {
                        // 注意：MeasureString方法返回的是字符串的整个宽度，
                        // 我们这里传入的是游标位置之前的具体字符。
                        accumulatedWidth += g.MeasureString(textBox.Text[i].ToString(), textBox.Font, new SizeF(1000, 1000), sf).Width;
                    }
                }
                float accumulatedHeight = 0;
                if (textBox.Multiline)
                {
                    accumulatedHeight = g.MeasureString(textBox.Text, textBox.Font, new SizeF(textBox.Width, textBox.Height), sf).Height;
                }

                Console.WriteLine(string.Format("Cursor Pixel Position: X={0}, Y={1}", accumulatedWidth, accumulatedHeight));

                // 将累加的宽度作为X坐标
                x = (int)accumulatedWidth;

                // Y坐标通常是固定的（除非你有多行文本）
                y = (int)accumulatedHeight;
            }
        }

        /// <summary>
        /// Searches only the form's direct children by name and never returns null. When no
        /// LabelPanel of that name is attached, it returns a new unattached one; ShowLabelPanel is
        /// what adds it to Controls, so before that, each call creates another instance.
        /// </summary>
        private LabelPanel FindLabelPanel(string name)
        {
            Control[] controls = this.Controls.Find(name, false);

            if (controls.Length > 0)
            {
                LabelPanel foundPanel = controls[0] as LabelPanel;
                if (foundPanel != null)
                {
                    return foundPanel;
                }
            }
            // 如果没有找到匹配的控件，则返回一个新的实例
            LabelPanel newPanel = new LabelPanel();
            newPanel.Name = name;
            return newPanel;
        }

        /// <summary>
        /// Returns the text between each non-overlapping startTag…endTag pair, taking the shortest
        /// match; Singleline lets '.' span newlines. The tags are put into the pattern as regex
        /// fragments, so characters such as '[' or '(' act as syntax. Example:
        /// 'a&lt;b&gt;x&lt;/b&gt;&lt;b&gt;y&lt;/b&gt;' with '&lt;b&gt;' and '&lt;/b&gt;' gives [x,
        /// y].
        /// </summary>
        private static List<string> ExtractTextBetweenTags(string input, string startTag, string endTag)
        {
            List<string> results = new List<string>();
            Regex regex = new Regex($@"{startTag}(.*?){endTag}", RegexOptions.Singleline);
            MatchCollection matches = regex.Matches(input);

            foreach (Match match in matches)
            {
                string extractedText = match.Groups[1].Value; // 提取第一个捕获组的内容  
                results.Add(extractedText);
            }

            return results;
        }

        /// <summary>
        /// Ignored while Global.Sync_Plan_Doing is set. Without a login it opens FrmLogin modally
        /// and returns without syncing; otherwise it pulls cloud data.
        /// </summary>
        private void btnPlanSync_Click(object sender, EventArgs e)
        {
            // SyncAnim's task sets this flag, and its blink loop keeps running until the flag
            // turns false again; this check keeps a click from starting a second pull meanwhile.
            if (Global.Sync_Plan_Doing)
            {
                return;
            }
            if (!Global.LoginSuccess)
            {
                ShowMask();
                FrmLogin frmLogin = new FrmLogin();
                frmLogin._FrmSetting = this;
                frmLogin.SetTitle("同步前请先登录");
                frmLogin.ShowDialog();
                HideMask();
                return;
            }
            SyncCloudToPC();
        }
        /// <summary>
        /// Sets the sync button caption and then refreshes the last-sync label from the user
        /// record.
        /// </summary>
        public void SetbtnplansyncText(string txt)
        {
            btnPlanSync.Text = txt;
            ShowPlanSyncTime();

        }
        /// <summary>
        /// Formats Global.user.PlanSyncMaxTime for the title bar. A null time returns early and
        /// leaves the label as it was. A value that converts to 1900-01-01 00:00:00 counts as never
        /// synced, so the label is made visible but empty.
        /// </summary>
        public void ShowPlanSyncTime()
        {
            if (Global.user.PlanSyncMaxTime == null)
            {
                return;
            }
            string planSyncTime = Dornelor.ConvertExt.ToDateTime(Global.user.PlanSyncMaxTime).ToString("yyyy-MM-dd HH:mm:ss");
            if (planSyncTime == "1900-01-01 00:00:00")
            {
                planSyncTime = "";
            }
            else
            {
                planSyncTime = "最近同步时间:" + planSyncTime;
            }
            lblplansynctime.Text = planSyncTime;
            lblplansynctime.Visible = true;
        }

        /// <summary>
        /// Sets Global.Sync_Plan_Doing, then on a pool thread swaps the sync button between two red
        /// images every 300 ms until the flag is cleared, and finally restores the resting image
        /// and caption colour. Each call starts its own loop.
        /// </summary>
        private void SyncAnim()
        {
            Task.Factory.StartNew(() =>
            {
                Global.Sync_Plan_Doing = true;
                int i = 1;
                while (true)
                {
                    if (!Global.Sync_Plan_Doing)
                    {
                        SetSyncBtn(0);
                        return;
                    }
                    if (i == 1)
                    {
                        SetSyncBtn(1);
                    }
                    else
                    {
                        SetSyncBtn(-1);
                    }
                    // i alternates 1, -1, 1, … so the two blink images change on every tick.
                    i = i * -1;
                    Thread.Sleep(300);
                }
            });
        }

        /// <summary>
        /// blinkState -1 and 1 select the two blink images, and 0 restores the resting image and
        /// caption colour; other values do nothing. Each change runs on the UI thread through
        /// _syncContext.Send, which blocks the animation thread until it is applied.
        /// </summary>
        private void SetSyncBtn(int blinkState)
        {
            if (blinkState == -1)
            {
                _syncContext.Send(p =>
                {
                    this.btnPlanSync.Image = Resources.btnsyncred;
                }, string.Empty);
            }
            else if (blinkState == 0)
            {
                _syncContext.Send(p =>
                {
                    this.btnPlanSync.ForeColor = Color.FromArgb(44, 71, 116);
                    this.btnPlanSync.Image = Resources.btnsync;
                }, string.Empty);
            }
            else if (blinkState == 1)
            {
                _syncContext.Send(p =>
                {
                    this.btnPlanSync.Image = Resources.btnsyncred2;
                }, string.Empty);
            }
        }

        /// <summary>
        /// Starts the blink, then hands the pull to PlanBIZ with this form and the caller's
        /// SynchronizationContext.Current. That context is the UI one only when this is called on
        /// the UI thread, as btnPlanSync_Click does.
        /// </summary>
        public void SyncCloudToPC()//从服务端拉取到本地库存
        {
            SyncAnim();
            PlanBIZ planBIZ = new PlanBIZ();
            planBIZ.Form = this;
            planBIZ.SyncContext = SynchronizationContext.Current;
            planBIZ.StartSyncCloudToPCTHD();
        }

        /// <summary>
        /// Pushes local changes for planID, which is passed through unchanged, including the
        /// default 0. It gives PlanBIZ the stored _syncContext rather than Current, since
        /// btnSend_Click calls it from a worker task where Current is not the UI context.
        /// </summary>
        public void StartSyncPCToCloudTHD(int planID = 0)
        {
            PlanBIZ planBIZ = new PlanBIZ();
            planBIZ.Form = this;
            planBIZ.SyncContext = _syncContext;
            planBIZ.StartSyncPCToCloudTHD(planID);
        }
        /// <summary>
        /// Hands url and the global token to UserBIZ along with this form and the current context;
        /// formtitle_Click uses it for the site's /sso page.
        /// </summary>
        public void HttpLogin(string url)
        {
            UserBIZ userBIZ = new UserBIZ();
            userBIZ.TOKEN = Global.TOKEN;
            userBIZ.Form = this;
            userBIZ.SyncContext = SynchronizationContext.Current;
            userBIZ.NavigateURL = url;
            userBIZ.StartHttpLoginThd();
        }
        /// <summary>
        /// Opens a non-modal FrmRemind named after the plan ID and gives it this form; repeated
        /// calls open separate windows.
        /// </summary>
        public void ShowRemindPlan(Plan plan)
        {
            FrmRemind frmRemind = new FrmRemind(plan);
            frmRemind.Name = plan.ID.ToString();
            frmRemind._frmMain = this;
            frmRemind.Show();
        }
        SynchronizationContext _syncContext;
        /// <summary>
        /// The order matters: the database folder and file are prepared before AutoLogin and
        /// LoadToDoList run, and the reminder service starts after the first list. _statusLblFont
        /// is captured only at the end, so it is still null during this first LoadToDoList.
        /// </summary>
        private void FrmSetting_Load(object sender, EventArgs e)
        {
            InitDB();
            AutoLogin();
            LoadToDoList(0);
            RemindBIZ remindBIZ = new RemindBIZ();
            remindBIZ.Form = this;
            remindBIZ.SyncContext = SynchronizationContext.Current;
            remindBIZ.Start();
            _statusLblFont = lblWKSCount.Font;
        }

        /// <summary>
        /// Starts a background login only when config.ini's [服务参数] AUTORUN is "1" and the stored
        /// current user has ISREM set to Yes and a non-empty BAK1. In that case it sets Global.user
        /// and uses BAK1 as the token. In every other case it does nothing, and the user logs in by
        /// hand.
        /// </summary>
        private void AutoLogin()
        {
            UserBIZ userBIZ = new UserBIZ();
            userBIZ.Form = this;
            userBIZ.SyncContext = SynchronizationContext.Current;

            //自动登录  
            _FileINIHelper = new FileINIHelper(_INIPath);
            string APP_AUTO_RUN = "0";
            // The value starts at "0", so the check below fails unless a value is read into the
            // ref.
            _FileINIHelper.IniReadValue("服务参数", "AUTORUN", ref APP_AUTO_RUN);
            bool autologin = false;
            if (APP_AUTO_RUN.Equals("1"))
            {

                User user = userBIZ.FetchCurrUser();
                if (user != null && user.ISREM == (int)YesOrNoEnum.Yes && !String.IsNullOrEmpty(user.BAK1))
                {
                    autologin = true;
                    Global.user = user;
                    userBIZ.UserName = user.NAME;
                    userBIZ.TOKEN = user.BAK1;
                    userBIZ.APP_AUTO_LOGIN = true;
                    userBIZ.ISREM = true;
                    userBIZ.StartLoginThd();
                }
            }
        }

       

        public void SetLoginbtnText(string text)
        {
        }
        /// <summary>
        /// Switches the window to the logged-in state: the user's display name as title, login
        /// button hidden, last sync time shown and the close-only tray item revealed.
        /// </summary>
        public void ToMain()
        {
            formtitle.Text = Global.user.CNNAME;
            btnLogin.Visible = false;
            ShowPlanSyncTime();
            仅关闭ToolStripMenuItem.Visible = true;
        }

        /// <summary>
        /// Runs TextAuto on a pool thread, so the caller is not blocked.
        /// </summary>
        public void StartTextAuto()
        {
            Task.Factory.StartNew(() => TextAuto());
        }
        private void TextAuto()
        {
            BuildQANotes();
        }

        private void BuildQANotes()
        {
        }

        /// <summary>
        /// Rebuilds the category classifier from scratch. Each plan in _todoAllList that has a
        /// PLANTYPE becomes a note of 'name content type'. Vocabulary and categories are built from
        /// all notes, and each note becomes an input/output vector pair. A two-layer network is
        /// then trained on these pairs for 1000 epochs at rate 0.1. With no typed plans nothing is
        /// trained.
        /// </summary>
        private void BuildTextAuto()
        {
            _textProcessor = new TextProcessor();
            _trainingDataList = new List<TrainingData>();
            _simpleNeuralNetwork = new SimpleNeuralNetwork();
            foreach (var item in _todoAllList)
            {
                if (String.IsNullOrEmpty(item.PLANTYPE))
                {
                    continue;
                }
                Note note = new Note();
                note.Content = item.PLANNAME + " " + item.CONTENT + " " + item.PLANTYPE;
                note.Category = item.PLANTYPE;
                _textProcessor.NoteList.Add(note);
            }
            _textProcessor.BuildVocabulary(_textProcessor.NoteList.Select(n => n.Content));
            _textProcessor.BuildCategories(_textProcessor.NoteList.Select(n => n.Category));

            foreach (var note in _textProcessor.NoteList)
            {
                var inputVector = _textProcessor.TextToVector(note.Content);
                var outputVector = _textProcessor.LabelToVector(note.Category);
                TrainingData trainingData = new TrainingData();
                trainingData.Input = inputVector;
                trainingData.Output = outputVector;

                _trainingDataList.Add(trainingData);
            }

            // Layer sizes come from the vocabulary and category counts, which are empty without
            // notes, so the network is only built when there is at least one.
            if (_textProcessor.NoteList.Count > 0)
            {
                int vocabularyCount = _textProcessor.GetVocabularyCount();
                int categoryCount = _textProcessor.GetCategoryCount();
                // The first layer takes vocabularyCount inputs into 100 neurons and the second
                // takes those 100 into categoryCount outputs, matching how TextTrain later resizes
                // InputCount and NeuronCount.
                _simpleNeuralNetwork.AddLayer(new NeuralLayer(100, vocabularyCount));
                _simpleNeuralNetwork.AddLayer(new NeuralLayer(categoryCount, 100));

                double learningRate = 0.1;
                int numEpochs = 1000;

                Console.WriteLine("开始训练神经网络...");
                for (int epoch = 0; epoch < numEpochs; epoch++)
                {
                    double totalError = 0;
                    // Locked because TextTrain rebuilds this list under the same lock on another
                    // task.
                    lock (_trainingDataList)
                    {
                        foreach (var data in _trainingDataList)
                        {
                            _simpleNeuralNetwork.Train(data.Input, data.Output, learningRate);
                            double[] predictedOutput = _simpleNeuralNetwork.Predict(data.Input);
                            // 计算误差（这里只是简单地求和，实际上可能需要更复杂的损失函数）  
                            totalError += _simpleNeuralNetwork.CalculateError(predictedOutput, data.Output);
                        }
                    }
                    
                    // Epochs 0, 100, …, 900 print the mean error per training pair.
                    if (epoch % 100 == 0) // 每100个epoch打印一次平均误差  
                    {
                        Console.WriteLine($"Epoch {epoch}, Error: {totalError / _trainingDataList.Count}");
                    }
                }
                Console.WriteLine("训练完成!");
            }
        }
        /// <summary>
        /// 查询待办
        /// </summary>
        /// <param name="status">状态 1-未开始；2-进行中；3-已完成</param>
        public void LoadToDoList(int status,int orderType=0)
        {
            // Every reload starts again from page 0 and the first grid cell, with the requested
            // sort order.
            _itemIndex = 0;
            _pageIndex = 0;
            _currOrderType = orderType;
            _loadNo++;
            // The rest runs through _syncContext.Send, so callers on a worker thread are
            // marshalled to the UI thread; on the UI thread, Send runs the callback inline.
            _syncContext.Send(o =>
            {
                _currQueryStatus = status;
                // Only status 0 restores the bold "all" label here, because the status-label click
                // handlers set the fonts themselves before calling in. The sort menu items also
                // pass 0, so they switch the filter back to all.
                if (status == 0)
                {
                    lblALLCount.Font = new System.Drawing.Font("宋体", 9F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline)), System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                    lblWKSCount.Font = _statusLblFont;
                    lblJXZCount.Font = _statusLblFont;
                    lblYWCCount.Font = _statusLblFont;
                    lblTodayTodoCount.Font = _statusLblFont;
                }
                // The categories are refreshed first, then the counts, then the old cards are
                // cleared and the first page is rendered. Render reads _planCount for its total,
                // so FetchCount has to come before it.
                _categoryLabelList = _planBIZ.FetchLabelCategoryList();


                FetchCount();
                container.Controls.Clear();
                Render(orderType);
            }, string.Empty);
        }
        /// <summary>
        /// Latest counts from FetchCount; Render takes its total from here.
        /// </summary>
        PlanCount _planCount = null;
        /// <summary>
        /// Counts use the same keyword and category as the list but not the status, so each status
        /// label shows its own number. The completion rate is done/all as a whole percent: 7 done
        /// of 9 gives 77.77…, shown as "78%". With no records it shows 0% instead of dividing by
        /// zero.
        /// </summary>
        private void FetchCount()
        {
            _planCount = planbiz.FetchCount(_keyword, _labelCategory);
            lblALLCount.Text = "全部(" + _planCount.RecordCount + ")";
            lblWKSCount.Text = "未开始(" + _planCount.NoStartCount + ")";
            lblJXZCount.Text = "进行中(" + _planCount.GoingCount + ")";
            lblYWCCount.Text = "已完成(" + _planCount.DoneCount + ")";
            lblTodayTodoCount.Text = "今日待办(" + _planCount.TodayTodoCount + ")";
            if (_planCount.RecordCount > 0)
            {
                decimal r = (decimal)_planCount.DoneCount / _planCount.RecordCount * 100;
                lblDonePer.Text = r.ToString("F0") + "%";
            }
            else
            {
                lblDonePer.Text = "0%";
            }

        }
        /// <summary>
        /// btnQuery_Click checks and sets this flag, and Render's task clears it after its last
        /// Send; other reloads neither check nor set it.
        /// </summary>
        private bool _isRendering = false;//是否正在运行，用于防重复点击
        
        private bool _isToFind = false;
        
        private Task _toFindTask = null;
        private Task _delayTask = null;
        /// <summary>
        /// Fetches one page for the current filters and order and works out 'shown/total', where
        /// the total is the count that matches _currQueryStatus. For each plan it builds five
        /// hidden labels: content, category, priority, time and remaining time. Each plan gets a
        /// cell in a four-column grid. At the end the cards are revealed, and the 'more' tile is
        /// added or moved when more records remain.
        /// </summary>
        private void Render(int orderType = 0)
        {
            planList = planbiz.FetchToDoList(_keyword, _labelCategory, _pageIndex, _pageSize, _currQueryStatus,orderType);
            // Example: page index 1 with 20 per page and 13 rows returned gives 20 + 13 = 33
            // shown.
            int startIndex = _pageIndex * _pageSize;//开始索引
            int showedCount = startIndex + planList.Count;
            int total = _planCount.RecordCount;
            // Status 0, and any value not listed, keeps RecordCount as the total.
            switch (_currQueryStatus)
            {
                case 1:
                    total = _planCount.NoStartCount;
                    break;
                case 2:
                    total = _planCount.GoingCount;
                    break;
                case 3:
                    total = _planCount.DoneCount;
                    break;
                case 4:
                    total = _planCount.TodayTodoCount;
                    break;
            }
            string moreText = showedCount + "/" + total;
            // Four columns share the container width minus 70 pixels, with 10-pixel gaps. Example:
            // a 1103-pixel container gives (1103 − 70) / 4 = 258 pixels per card.
            int labelWidth = (container1.Width - 50 - 20)/4;
            int rowIndex = 0;
            int rowCount = 0;
            int colIndex = 0;

            // Card controls are built on a worker thread. Each card is attached through
            // _syncContext.Send, which runs on the UI thread and waits for it before the next card
            // is built. Once LoadToDoList has started another load, this task attaches nothing more.
            int loadNo = _loadNo;
            Task.Factory.StartNew(() =>
            {
                foreach (Plan item in planList)
                {
                    MarkLabel label = new MarkLabel();
                    label.Name = "contentLabel" + item.ID;

                    MarkLabel lblLabelCategory = new MarkLabel();
                    lblLabelCategory.Name = "categoryLabel" + item.ID;

                    MarkLabel lblPriority = new MarkLabel();
                    lblPriority.Name = "priorityLabel" + item.ID;

                    MarkLabel lblTimeCategory = new MarkLabel();
                    lblTimeCategory.Name = "timeLabel" + item.ID;
                    
                    MarkLabel lblRemainingTime = new MarkLabel();
                    lblRemainingTime.Name = "remainingTimeLabel" + item.ID;

                    // With a search keyword, the content label is given that keyword through
                    // ResetKeyWord.
                    if (!string.IsNullOrEmpty(_keyword))
                    {
                        label.ResetKeyWord(_keyword);
                    }
                    label.AutoSize = false;
                    label.Size = new Size(labelWidth, 100);
                    // About 12 pixels per character is assumed: a 258-pixel card gives 21, so the
                    // title is cut to 21 characters and the content is wrapped every 21.
                    int linewordCnt = labelWidth / 12;
                    // The substring length is the smaller of the name length and linewordCnt, so
                    // short names stay whole.
                    string contentLabelTitle = item.PLANNAME.Substring(0, item.PLANNAME.Length < linewordCnt ? item.PLANNAME.Length : linewordCnt);
                    string newtxt = StringHelper.AddNewLineEveryNChars(item.CONTENT, linewordCnt);
                    label.Text = contentLabelTitle + "\r\n\r\n" + newtxt;
                    label.Tag = item.ID;
                    label.MouseDown += markLabel_Click;
                    // Hidden until ShowContainerAllLabel runs after the whole page is attached, so
                    // the page appears at once.
                    label.Visible = false;

                    lblLabelCategory.AutoSize = false;
                    lblLabelCategory.Size = new Size(labelWidth, 22);
                    lblLabelCategory.Text = item.PLANTYPE;
                    lblLabelCategory.Tag = item.ID;
                    lblLabelCategory.ImageToDraw = Resources.label;
                    lblLabelCategory.MouseDown += markLabel_Click;
                    lblLabelCategory.Visible = false;

                    lblPriority.AutoSize = true;
                    // Priority codes above 0 show as "P" plus the code (2 gives "P2"), and code 1
                    // is drawn red; 0 or less shows nothing.
                    lblPriority.Text = item.PRIORIRY_CODE > 0 ? "P" + ConvertExt.ToInt(item.PRIORIRY_CODE) : string.Empty;
                    if (item.PRIORIRY_CODE == 1)
                    {
                        lblPriority.ForeColor = Color.Red;
                    }
                    lblPriority.Tag = item.ID;
                    lblPriority.MouseDown += markLabel_Click;
                    lblPriority.Visible = false;


                    lblTimeCategory.AutoSize = false;
                    lblTimeCategory.Size = new Size(labelWidth, 22);
                    lblTimeCategory.Text = GetSimpleTime(ConvertExt.ToDateTime(item.ADDTIME));
                    lblTimeCategory.Tag = item.ID;
                    lblTimeCategory.ImageToDraw = Resources.time;
                    lblTimeCategory.MouseDown += markLabel_Click;
                    lblTimeCategory.Visible = false;


                    lblRemainingTime.AutoSize = true;
                    // Done plans show no remaining time; others show GetRemainingTime, and any
                    // overdue text turns red.
                    lblRemainingTime.Text = item.PLANSTATUS != Plan.Status.Over.ToInt() ? GetRemainingTime(item.ENDTIME) : string.Empty;
                    if (lblRemainingTime.Text.Contains("超期"))
                    {
                        lblRemainingTime.ForeColor = Color.Red;
                    }
                    lblRemainingTime.Tag = item.ID;
                    lblRemainingTime.MouseDown += markLabel_Click;
                    lblRemainingTime.Visible = false;


                    // The background follows the status; unknown statuses use the not-started
                    // blue.
                    switch (item.PLANSTATUS)
                    {
                        case (int)Plan.Status.NotStart:
                            label.BackColor = Color.LightSkyBlue;
                            lblLabelCategory.BackColor = Color.LightSkyBlue;
                            lblTimeCategory.BackColor = Color.LightSkyBlue;
                            lblRemainingTime.BackColor = Color.LightSkyBlue;
                            lblPriority.BackColor = Color.LightSkyBlue;
                            break;
                        case (int)Plan.Status.Doing:
                            label.BackColor = Color.FromArgb(255, 255, 192);
                            lblLabelCategory.BackColor = Color.FromArgb(255, 255, 192);
                            lblTimeCategory.BackColor = Color.FromArgb(255, 255, 192);
                            lblRemainingTime.BackColor = Color.FromArgb(255, 255, 192);
                            lblPriority.BackColor = Color.FromArgb(255, 255, 192);
                            break;
                        case (int)Plan.Status.Over:
                            label.BackColor = Color.FromArgb(208, 250, 202);
                            lblLabelCategory.BackColor = Color.FromArgb(208, 250, 202);
                            lblTimeCategory.BackColor = Color.FromArgb(208, 250, 202);
                            lblRemainingTime.BackColor = Color.FromArgb(208, 250, 202);
                            lblPriority.BackColor = Color.FromArgb(208, 250, 202);
                            break;
                        default:
                            label.BackColor = Color.LightSkyBlue;
                            lblLabelCategory.BackColor = Color.LightSkyBlue;
                            lblTimeCategory.BackColor = Color.LightSkyBlue;
                            lblRemainingTime.BackColor = Color.LightSkyBlue;
                            lblPriority.BackColor = Color.LightSkyBlue;
                            break;
                    }
                    // The grid cell comes from the 1-based position n = _itemIndex + 1: column
                    // (n−1) mod 4 and row (n−1) div 4. Example: _itemIndex 3 gives n = 4, n % 4 =
                    // 0, so column 3 and row 4/4 − 1 = 0; _itemIndex 4 gives n = 5, so column 0
                    // and row 1.
                    rowCount = (_itemIndex + 1) / 4;
                    if (rowCount == 0)
                    {
                        rowIndex = 0;
                    }
                    colIndex = (_itemIndex + 1) % 4;
                    if (colIndex == 0)
                    {
                        colIndex = 3; //列
                        rowIndex = rowCount - 1;//行
                    }
                    else
                    {
                        rowIndex = rowCount;
                        colIndex = colIndex - 1;
                    }
                    // rowIndex, colIndex and _itemIndex are shared between the worker and this
                    // callback. That is consistent only because Send waits for the callback to
                    // finish before the loop computes the next cell.
                    _syncContext.Send(p => {
                        if (loadNo != _loadNo)
                        {
                            return;
                        }
                        // Rows are 154 pixels apart: 100 for the content label, 22 each for the
                        // category and time strips, and 10 of spacing.
                        label.Location = new Point(colIndex * (labelWidth + 10) + 10, rowIndex * 154 + 10);
                        container.Controls.Add(label);

                        lblLabelCategory.Location = new Point(colIndex * (labelWidth + 10) + 10, rowIndex * 154 + 100 + 10);
                        container.Controls.Add(lblLabelCategory);
                        container.Controls.Add(lblPriority);
                        // The priority tag is right-aligned inside the category strip, 2 pixels
                        // from its edge, and brought to the front so the strip does not cover it.
                        lblPriority.Location = new Point(lblLabelCategory.Location.X + lblLabelCategory.Width - lblPriority.Width - 2, lblLabelCategory.Location.Y);
                        lblPriority.BringToFront();


                        lblTimeCategory.Location = new Point(colIndex * (labelWidth + 10) + 10, rowIndex * 154 + 100 + 22 + 10);
                        container.Controls.Add(lblTimeCategory);
                        container.Controls.Add(lblRemainingTime);
                        // The remaining-time tag is placed the same way, right-aligned on the time
                        // strip.
                        lblRemainingTime.Location = new Point(lblTimeCategory.Location.X + lblTimeCategory.Width - lblRemainingTime.Width - 2, lblTimeCategory.Location.Y);
                        lblRemainingTime.BringToFront();

                        _itemIndex++;
                    }, string.Empty);
                }
                // After the page is attached, every hidden card is revealed and, when records
                // remain unshown, the 'more' tile is placed in the next free cell.
                _syncContext.Send(p => {
                    if (loadNo != _loadNo)
                    {
                        return;
                    }
                    ShowContainerAllLabel();
                    // Example: 20 shown of 33 adds the tile; 33 of 33, or an empty page with 0
                    // shown, adds none.
                    if (showedCount > 0 && showedCount < total)
                    {
                        rowCount = (_itemIndex + 1) / 4;
                        if (rowCount == 0)
                        {
                            rowIndex = 0;
                        }
                        colIndex = (_itemIndex + 1) % 4;
                        if (colIndex == 0)
                        {
                            colIndex = 3; //列
                            rowIndex = rowCount - 1;//行
                        }
                        else
                        {
                            rowIndex = rowCount;
                            colIndex = colIndex - 1;
                        }
                        // FindMarkLabel returns the existing tile or a new one. Tag "1" marks a
                        // tile already in the container with its click handler attached, so later
                        // pages only move and show it. LoadToDoList's Clear removes it, so each
                        // load starts with a fresh tile.
                        MarkLabel label = FindMarkLabel("moreLabel");
                        label.Text = moreText;
                        label.Location = new Point(colIndex * (labelWidth + 10) + 10, rowIndex * 154 + 10);
                        if (label.Tag != null && label.Tag.ToString().Equals("1"))
                        {
                            label.Visible = true;
                        }
                        else
                        {
                            label.Tag = 1;
                            label.Size = new Size(labelWidth, 64);
                            label.ImageToDraw = Resources.more;
                            label.Click += moreLabel_Click;
                            container.Controls.Add(label);
                        }
                    }

                }, string.Empty);
                // Cleared at the end of the task even when the load was superseded, so the search
                // button works again.
                _isRendering = false;
            });
        }
        /// <summary>
        /// Today gives "今天HH:mm", yesterday "昨天HH:mm", other days of this year "MM-dd HH:mm", and
        /// any other year the full date. Calendar fields are compared, so 23:59 yesterday and 00:01
        /// today land in different groups.
        /// </summary>
        private string GetSimpleTime(DateTime time)
        {
            DateTime now = DateTime.Now;

            if (time.Year == now.Year && time.Month == now.Month && time.Day == now.Day)
            {
                return "今天" + time.ToString("HH:mm");
            }
            else if (time.Year == DateTime.Now.AddDays(-1).Year && time.Month == DateTime.Now.AddDays(-1).Month && time.Day == DateTime.Now.AddDays(-1).Day)
            {
                return "昨天" + time.ToString("HH:mm");
            }
            else if (time.Year == now.Year)
            {
                return time.ToString("MM-dd HH:mm");
            }
            else
            {
                return time.ToString("yyyy-MM-dd HH:mm");
            }
        }
        /// <summary>
        /// Shows every card label in the container; the 'more' tile is skipped because Render sets
        /// its visibility itself. Every child must be a Label, since the cast result is used
        /// directly.
        /// </summary>
        private void ShowContainerAllLabel()
        {
            foreach (var control in container.Controls)
            {
                var label = control as Label;
                if (!"moreLabel".Equals(label.Name))
                {
                    label.Visible = true;
                }
            }
        }
        /// <summary>
        /// Compares the due time with now, cut to the minute, and reports the largest nonzero unit:
        /// days, then hours, then minutes. Examples: due in 2 days 5 hours gives "剩余2天", 3 hours
        /// late gives "超期3小时", and due this minute gives "到期". Null or DateTime.MinValue gives an
        /// empty string.
        /// </summary>
        private string GetRemainingTime(DateTime? time)
        {
            if (time == null || time == DateTime.MinValue)
            {
                return string.Empty;
            }
            DateTime finish_time = ConvertExt.ToDateTime(time);
            // Dropping the seconds means a due time at hh:mm:00 of the current minute gives a zero
            // span.
            DateTime now = ConvertExt.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd HH:mm") + ":00");
            TimeSpan ts = finish_time.Subtract(now);

            int dd = ts.Days;
            int hh = ts.Hours;
            int mm = ts.Minutes;
            int ss = ts.Seconds;
            if (dd > 0)
            {
                return "剩余" + dd + "天";
            }
            else if (dd < 0)
            {
                dd = dd * -1;
                return "超期" + dd + "天";
            }
            else
            {
                // TimeSpan parts share the sign of the whole span, so 30 minutes late has Hours 0
                // and Minutes −30 and gives "超期30分钟".
                if (hh != 0)
                {
                    if (hh < 0)
                    {
                        hh = hh * -1;
                        return "超期" + hh + "小时";
                    }
                    else
                    {
                        return "剩余" + hh + "小时";
                    }
                }
                else
                {
                    if (mm > 0)
                    {
                        return "剩余" + mm + "分钟";
                    }
                    else if (mm == 0)
                    {
                        return "到期";
                    }
                    else
                    {
                        mm = mm * -1;
                        return "超期" + mm + "分钟";
                    }
                }
            }
               

           
        }
        /// <summary>
        /// ID of the card last right-clicked; the edit, delete, report and remind menu items act on
        /// it.
        /// </summary>
        private int _currDataID = 0;
        /// <summary>
        /// Search text used by the counts and the page query. btnQuery_Click sets it, and the label
        /// panel's clear and apply events empty it.
        /// </summary>
        private string _keyword = string.Empty;
        /// <summary>
        /// All five labels of a card share this MouseDown handler and carry the plan ID in Tag. The
        /// right button records the ID and attaches the item menu to the label, which WinForms then
        /// opens as its context menu. The left button opens FrmPlanAdd for that ID between ShowMask
        /// and HideMask.
        /// </summary>
        private void markLabel_Click(object sender, MouseEventArgs e)
        {
            Label label = sender as Label;
            if (e.Button == MouseButtons.Right)
            {
                _currDataID = ConvertExt.ToInt(label.Tag);
                label.ContextMenuStrip = cmsListViewItem;
            }
            else if (e.Button == MouseButtons.Left)
            {
                ShowMask();
                FrmPlanAdd frm = new FrmPlanAdd();
                frm._FrmSetting = this;
                frm._ID = ConvertExt.ToInt(label.Tag);
                frm.ShowDialog();
                HideMask();
                this.Focus();
            }
        }
        /// <summary>
        /// Hides the tile, advances one page and renders it in the same order. Existing cards stay,
        /// _itemIndex continues so the new cards follow them, and the counts from the last
        /// LoadToDoList give the total.
        /// </summary>
        private void moreLabel_Click(object sender, EventArgs e)
        {
            MarkLabel label = sender as MarkLabel;
            label.Visible = false;
            _pageIndex++;
            Render(_currOrderType);
        }

        /// <summary>
        /// 添加数据到待办列表中
        /// </summary>
        /// <param name="plan"></param>
        public void AddPlanTOList(Plan plan)
        {
            // Reloads the current status filter from the first page, so the new plan appears
            // wherever the query places it.
            LoadToDoList(_currQueryStatus);
        }
        /// <summary>
        /// 更新待办列表中的数据
        /// </summary>
        /// <param name="plan"></param>
        public void UpdatePlanOFList(Plan plan)
        {
            // Updates one plan's cards in place without refetching the page, then refreshes the
            // counts. The colours follow Render's status mapping.
            Color bgColor;
            switch (plan.PLANSTATUS)
            {
                case (int)Plan.Status.NotStart:
                    bgColor = Color.LightSkyBlue;
                    break;
                case (int)Plan.Status.Doing:
                    bgColor = Color.FromArgb(255, 255, 192);
                    break;
                case (int)Plan.Status.Over:
                    bgColor = Color.FromArgb(208, 250, 202);
                    break;
                default:
                    bgColor = Color.LightSkyBlue;
                    break;
            }

            // When the plan's card is not on screen, FindMarkLabel gives a detached label, so
            // edits written to it change nothing visible.
            MarkLabel label = FindMarkLabel("contentLabel" + plan.ID);
            if (!string.IsNullOrEmpty(label.Name))
            {
                int labelWidth = (container1.Width - 50 - 20) / 4;

                int linewordCnt = labelWidth / 12;
                // Text is wrapped for the current width of container1, so after a resize it wraps
                // for the new width while the card keeps its old size.
                string contentLabelTitle = plan.PLANNAME.Substring(0, plan.PLANNAME.Length < linewordCnt ? plan.PLANNAME.Length : linewordCnt);
                string newtxt = StringHelper.AddNewLineEveryNChars(plan.CONTENT, linewordCnt);
                label.Text = contentLabelTitle + "\r\n\r\n" + newtxt;
                label.BackColor = bgColor;
            }
            MarkLabel lblLabelCategory = FindMarkLabel("categoryLabel" + plan.ID);

            if (!string.IsNullOrEmpty(lblLabelCategory.Name))
            {
                lblLabelCategory.Text = plan.PLANTYPE;
                lblLabelCategory.BackColor = bgColor;
            }

            MarkLabel lblPriority = FindMarkLabel("priorityLabel" + plan.ID);
            if (!string.IsNullOrEmpty(lblPriority.Name))
            {
                lblPriority.Text = plan.PRIORIRY_CODE > 0 ? "P" + ConvertExt.ToInt(plan.PRIORIRY_CODE) : string.Empty;
                lblPriority.BackColor = bgColor;
                // Priority 1 turns red; the else branch resets the colour, so a tag that was red
                // goes back to normal when the priority changes.
                if(plan.PRIORIRY_CODE == 1)
                {
                    lblPriority.ForeColor = Color.Red;
                }
                else
                {
                    lblPriority.ResetForeColor();
                }
            }
           

            // Only the colour of the time strip changes; its text stays as Render set it.
            MarkLabel lblTimeCategory = FindMarkLabel("timeLabel" + plan.ID);
            lblTimeCategory.BackColor = bgColor;
            MarkLabel lblRemainingTime = FindMarkLabel("remainingTimeLabel" + plan.ID);
            if (!string.IsNullOrEmpty(lblRemainingTime.Name))
            {
                lblRemainingTime.Text = plan.PLANSTATUS != Plan.Status.Over.ToInt() ? GetRemainingTime(plan.ENDTIME) : string.Empty;
                lblRemainingTime.BackColor = bgColor;
                if (lblRemainingTime.Text.Contains("超期"))
                {
                    lblRemainingTime.ForeColor = Color.Red;
                }
                else
                {
                    lblRemainingTime.ResetForeColor();
                }

                // Re-anchored because the new text can change the AutoSize width.
                lblRemainingTime.Location = new Point(lblTimeCategory.Location.X + lblTimeCategory.Width - lblRemainingTime.Width - 2, lblTimeCategory.Location.Y);
            }

            // A status change moves a plan between counts and changes the completion rate.
            FetchCount();
        }
        /// <summary>
        /// Searches only the direct children of container and never returns null: when nothing
        /// matches, it returns a new unattached label with the searched name.
        /// </summary>
        private MarkLabel FindMarkLabel(string name)
        {
            Control[] controls = container.Controls.Find(name, false);

            if (controls.Length > 0)
            {
                MarkLabel foundLabel = controls[0] as MarkLabel;
                if (foundLabel != null)
                {
                    return foundLabel;
                }
            }
            // 如果没有找到匹配的控件，则返回一个新的实例
            MarkLabel newLabel = new MarkLabel();
            newLabel.Name = name;
            return newLabel;
              
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        /// <param name="planID"></param>
        public void DeletePlanFromList(int planID)
        {
            // Reloads the current status filter from the first page.
            LoadToDoList(_currQueryStatus);
        }
        private void btnClose_Click(object sender, EventArgs e)
        {
            // Close passes through FrmSetting_FormClosing, which cancels it and hides the window
            // to the tray.
            Close();
        }

        /// <summary>
        /// Lays the borderless window out for its new size. The title buttons are placed right to
        /// left from the close button with 10- or 20-pixel gaps, the sync-time label sits left of
        /// the login button, and the five input buttons are centred. When minimized, it only makes
        /// sure the tray icon is visible.
        /// </summary>
        private void FrmSetting_SizeChanged(object sender, EventArgs e)
        {
            txtKeyword.Width = panelInput.Width - 40;
            if (this.WindowState == FormWindowState.Minimized)
            {
                notifyIcon1.Visible = true;
            }
            else if(this.WindowState == FormWindowState.Normal|| this.WindowState == FormWindowState.Maximized)
            {
                this.btnMaxOrNormal.Image = this.WindowState == FormWindowState.Normal? Resources.max : Resources.normal;
                btnClose.Location = new Point(this.Width - btnClose.Width - 2, btnClose.Location.Y);
                btnMaxOrNormal.Location = new Point(btnClose.Location.X - btnMaxOrNormal.Width - 10, btnMaxOrNormal.Location.Y);
                btnMin.Location = new Point(btnMaxOrNormal.Location.X - btnMin.Width - 10, btnMin.Location.Y);
                btnAbout.Location = new Point(btnMin.Location.X - btnAbout.Width - 20, btnAbout.Location.Y);
                btnLogin.Location = new Point(btnAbout.Location.X - btnLogin.Width - 20, btnLogin.Location.Y);
                lblplansynctime.Location = new Point(btnLogin.Location.X - lblplansynctime.Width - 20, lblplansynctime.Location.Y);

                //居中
                int w = (this.Width - 550) / 2;
                // The buttons sit 10 pixels below the text box.
                int h = txtKeyword.Location.Y + txtKeyword.Height +10;
                btnLabel.Location = new Point(w,h);
                w += 109;
                btnQuery.Location = new Point(w, h);
                w += 109;
                btnPlanSync.Location = new Point(w, h);
                w += 109;
                btnAdd.Location = new Point(w, h);
                w += 109;
                btnSend.Location = new Point(w, h);
            }
        }
        /// <summary>
        /// Undoes FrmSetting_FormClosing's hiding: the window goes back to the taskbar, maximized
        /// and activated.
        /// </summary>
        public void ShowMainFrm()
        {
            this.ShowInTaskbar = true;
            this.WindowState = FormWindowState.Maximized;
            this.Activate();
        }
        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ShowMainFrm();
        }

        private void menuMain_Click(object sender, EventArgs e)
        {
            ShowMainFrm();
        }

        private void menuOpenLog_Click(object sender, EventArgs e)
        {
            // The log folder under the base directory is opened with Process.Start; the menu item
            // is hidden by the designer.
            System.Diagnostics.Process.Start(AppDomain.CurrentDomain.BaseDirectory + "\\log");
        }

        private void menulogout_Click(object sender, EventArgs e)
        {
            
            Logout();
        }
        /// <summary>
        /// Asks for confirmation first; Cancel changes nothing. When logged in, it logs out through
        /// UserBIZ and stops with a toast if that fails. Then it disposes the form and ends the
        /// process with exit code 0.
        /// </summary>
        public void Logout()
        {
            if (MessageBox.Show(Global.LoginSuccess ? "退出当前登录吗？退出后将不能再进行同步！" : "确认退出吗？", "退出", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                if (Global.LoginSuccess)
                {
                    UserBIZ userBIZ = new UserBIZ();
                    ExecuteResult result = userBIZ.Logout();
                    if (!result.Success)
                    {
                        Toast("退出失败！" + result.ResultString);
                        return;
                    }
                }

                this.Dispose();
                this.Close();
                // Environment.Exit ends the process whatever the close handler does; on its own
                // that handler cancels every close.
                Environment.Exit(0);
            }
        }

        private void menuExit_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The same shutdown as Logout, with its own confirmation and no server logout.
        /// </summary>
        public void Exit()
        {
            if (MessageBox.Show("是否确认退出程序？退出后，将不再提醒待办。", "退出", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                this.Dispose();
                this.Close();
                Environment.Exit(0);
            }
        }

        public void Navigate(string url)
        {
            // Under Mono on Linux, Process.Start(url) finds xdg-open but never runs it and throws
            // "Cannot find the specified file", so the page is handed to xdg-open directly there.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                // The URL is wrapped in quotes so that it reaches xdg-open as one argument.
                System.Diagnostics.Process.Start("xdg-open", "\"" + url + "\"");
            }
            else
            {
                System.Diagnostics.Process.Start(url);
            }
        }

        
        #region UI



        /// <summary>
        /// Shared by the form and title-bar drag handlers. A left press stores the cursor offset
        /// inside the control, negated; each move then places the form so that this offset stays
        /// under the cursor.
        /// </summary>
        private bool isDragging;
        private Point mouseLocation;

        private void FrmSetting_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Example: pressing at (40, 10) stores (−40, −10); with the cursor at screen (500,
                // 300) the form moves to (460, 290).
                mouseLocation = new Point(-e.X, -e.Y);
                isDragging = true;
            }
        }

        private void FrmSetting_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDragging)
            {
                Point currentLocation = Control.MousePosition;
                currentLocation.Offset(mouseLocation.X, mouseLocation.Y);
                this.Location = currentLocation;
            }
        }

        private void FrmSetting_MouseUp(object sender, MouseEventArgs e)
        {
            if (isDragging)
            {
                isDragging = false;
            }
        }
        /// <summary>
        /// Same logic as the form's drag handlers. e is relative to titleBar, which is docked at
        /// the top-left of a borderless form, so its offsets match the form's.
        /// </summary>
        private void titleBar_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                mouseLocation = new Point(-e.X, -e.Y);
                isDragging = true;
            }
        }

        private void titleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDragging)
            {
                Point currentLocation = Control.MousePosition;
                currentLocation.Offset(mouseLocation.X, mouseLocation.Y);
                this.Location = currentLocation;
            }
        }

        private void titleBar_MouseUp(object sender, MouseEventArgs e)
        {
            if (isDragging)
            {
                isDragging = false;
            }
        }



        /// <summary>
        /// Each status-label click makes its own label bold and underlined, puts the saved font
        /// back on the others and reloads with its status: 0 all, 1 not started, 2 in progress, 3
        /// done, 4 today.
        /// </summary>
        private void lblALLCount_Click(object sender, EventArgs e)
        {
            lblALLCount.Font = new System.Drawing.Font("宋体", 9F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline)), System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            lblWKSCount.Font = _statusLblFont;
            lblJXZCount.Font = _statusLblFont;
            lblYWCCount.Font = _statusLblFont;
            lblTodayTodoCount.Font = _statusLblFont;
            _currQueryStatus = 0;
            _currQueryToday = 0;
            LoadToDoList(0);
        }

        private void lblWKSCount_Click(object sender, EventArgs e)
        {
            lblALLCount.Font = _statusLblFont;
            lblWKSCount.Font = new System.Drawing.Font("宋体", 9F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline)), System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            lblJXZCount.Font = _statusLblFont;
            lblYWCCount.Font = _statusLblFont;
            lblTodayTodoCount.Font = _statusLblFont;
            LoadToDoList(1); 
        }
        /// <summary>
        /// The status labels' designer font, captured at the end of FrmSetting_Load and put back on
        /// the labels that are not selected.
        /// </summary>
        Font _statusLblFont;
        private void lblJXZCount_Click(object sender, EventArgs e)
        {
            lblALLCount.Font = _statusLblFont;
            lblWKSCount.Font = _statusLblFont;
            lblJXZCount.Font = new System.Drawing.Font("宋体", 9F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline)), System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            
            lblYWCCount.Font = _statusLblFont;
            lblTodayTodoCount.Font = _statusLblFont;
            LoadToDoList(2);
        }

        private void lblYWCCount_Click(object sender, EventArgs e)
        {
            lblALLCount.Font = _statusLblFont;
            lblWKSCount.Font = _statusLblFont;
            lblJXZCount.Font = _statusLblFont;
            lblYWCCount.Font = new System.Drawing.Font("宋体", 9F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline)), System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            lblTodayTodoCount.Font = _statusLblFont;
            LoadToDoList(3);
        }

        /// <summary>
        /// Opens FrmPlanAdd without setting _ID, unlike the edit paths, which pass the plan's ID.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            ShowMask();
            FrmPlanAdd frm = new FrmPlanAdd();
            frm._FrmSetting = this;
            frm.ShowDialog();
            HideMask();
            this.Focus();
        }

        private void todolist_MouseDoubleClick(object sender, MouseEventArgs e)
        {

        }



        

        /// <summary>
        /// Restores the window first, so the mask and the About dialog open over a visible form.
        /// </summary>
        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            ShowMainFrm();
            ShowMask();
            FrmAbout frm = new FrmAbout();

            frm.ShowDialog();
            HideMask();
            this.Focus();
        }

        private void lblAbout_Click(object sender, EventArgs e)
        {

        }

        private void lblExit_Click(object sender, EventArgs e)
        {
            Logout();
        }
        /// <summary>
        /// After confirmation, deletes _currDataID locally, reloads the list and, when logged in,
        /// pushes the change for that ID. On failure it shows the reason and leaves the list as it
        /// is.
        /// </summary>
        private void 删除ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("确认删除吗？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                PlanBIZ biz = new PlanBIZ();
                ExecuteResult result = biz.Delete(_currDataID);
                if (result.Success)
                {
                    DeletePlanFromList(_currDataID);
                    if (Global.LoginSuccess)
                    {
                        StartSyncPCToCloudTHD(_currDataID);
                    }
                }

                else
                {
                    MessageBox.Show("删除失败。详情：" + result.ResultString);
                    
                }
               
                this.Focus();
            }
        }
        
        /// <summary>
        /// Opens the editor for the card last right-clicked, using _currDataID.
        /// </summary>
        private void 编辑ToolStripMenuItem_Click(object sender, EventArgs e)
        {
           
            ShowMask();
            FrmPlanAdd frm = new FrmPlanAdd();
            frm._ID = _currDataID;
            frm._FrmSetting = this;
            frm.ShowDialog();
            HideMask();
            this.Focus();
        }
        /// <summary>
        /// Without a login, asks the user to log in first and uploads nothing.
        /// </summary>
        private void 上报ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!Global.LoginSuccess)
            {
                ShowMask();
                FrmLogin frmLogin = new FrmLogin();
                frmLogin._FrmSetting = this;
                frmLogin.SetTitle("上报前请先登录");
                frmLogin.ShowDialog();
                HideMask();
                this.Focus();
                return;
            }
            // Uploads the plan whose card was right-clicked (markLabel_Click keeps its ID).
            StartSyncPCToCloudTHD(_currDataID);
        }

        /// <summary>
        /// For a ListView sender: right-clicking an item stores its Tag on the item menu and opens
        /// the menu at the cursor; clicks on empty space open nothing.
        /// </summary>
        private void todolist_MouseDown(object sender, MouseEventArgs e)
        {
            ListView lv = (ListView)sender;
            // 判断是否点击了列表中的项  
            ListViewItem item = lv.GetItemAt(e.X, e.Y);

            if (item != null && e.Button == MouseButtons.Right)
            {
                cmsListViewItem.Tag = item.Tag;
                cmsListViewItem.Show(lv, e.X, e.Y);
            }
        }

        /// <summary>
        /// Loads the plan by _currDataID directly from the data context and, if found, opens a
        /// reminder window for it.
        /// </summary>
        private void 提醒ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PlanBIZ dataService = new PlanBIZ();
            Plan plan = dataService.Callano_DbContext.Plan.Fetch(_currDataID);
            if (plan != null)
            {
                ShowRemindPlan(plan);
            }
        }

        /// <summary>
        /// Hover highlight for a ListView. The item under the cursor gets #E5F3FF on all its
        /// subitems and is kept in lv.Tag, and the previously kept item gets the list colour back
        /// when the cursor reaches another item. Over empty space, only the kept item's own
        /// BackColor is reset.
        /// </summary>
        private void todolist_MouseMove(object sender, MouseEventArgs e)
        {
            ListView lv = (ListView)sender;
            ListViewItem lastItem = null;
            if (lv.Tag != null)
                lastItem = (ListViewItem)lv.Tag;
            ListViewItem currItem = lv.GetItemAt(e.X, e.Y);
            if (currItem != null)
            {
                if (lastItem != null && !lastItem.Equals(currItem))
                {
                    foreach (ListViewItem.ListViewSubItem item in lastItem.SubItems)
                    {
                        item.BackColor = lv.BackColor;
                    }
                }
                foreach (ListViewItem.ListViewSubItem item in currItem.SubItems)
                {
                    item.BackColor = ColorTranslator.FromHtml("#E5F3FF");
                }
                lv.Tag = currItem;
            }
            else
            {
                if (lastItem != null && !lastItem.BackColor.Equals(lv.BackColor))
                    lastItem.BackColor = lv.BackColor;
            }
        }




        #endregion

        /// <summary>
        /// Opens a new MaskForm over the window's current location and size and replaces the stored
        /// reference.
        /// </summary>
        private void ShowMask()
        {
            _maskform = new MaskForm(Location, Size);
            _maskform.Show();
        }
        /// <summary>
        /// Closes the latest mask; before the first ShowMask there is none, and nothing happens.
        /// </summary>
        private void HideMask()
        {
            if(_maskform!= null)
            {
                _maskform.Close();
            }
        }

        /// <summary>
        /// Needs non-empty trimmed input; the insert runs on a pool thread with the current
        /// category. On failure a message box is shown through the UI context and nothing else
        /// happens. On success, when logged in, the blink starts and the new record er.ID is
        /// uploaded. Then the box is cleared and the list reloaded from status 0 on the UI thread.
        /// </summary>
        private void btnSend_Click(object sender, EventArgs e)
        {
            string content = txtKeyword.SkinTxt.Text.Trim();
            if(string.IsNullOrEmpty(content))
            {
                return;
            }
  
            Task.Factory.StartNew(() => {
                ExecuteResult er = _planBIZ.InsertTODO(content, _labelCategory);
                if(!er.Success)
                {
                    _syncContext.Send(p =>{
                        MessageBox.Show("发送失败！" + er.ResultString);
                    }, "发送失败！" + er.ResultString);
                    return;
                }
                if (Global.LoginSuccess)
                {
                    SyncAnim();
                    StartSyncPCToCloudTHD(er.ID);
                }
                _syncContext.Send(p =>
                {
                    txtKeyword.SkinTxt.Text = string.Empty;
                    LoadToDoList(0);
                }, string.Empty);
               
            });
        }
       
        /// <summary>
        /// On a pool thread, adds the note to the QA index; notes without a category go no further.
        /// Otherwise it appends the note to the classifier notes, extends the vocabulary and
        /// categories, and rebuilds every training pair under the lock. It then creates or resizes
        /// the network and trains it for 1000 epochs.
        /// </summary>
        private void TextTrain(Note note)
        {
            Task.Factory.StartNew(() => {

                _qaSystem.Build(_qaSystem.AddNote(ConvertExt.ToInt(note.Id), note.Title, note.Content, 1, 0, note.Category, ConvertExt.ToDateString(DateTime.Now,"yyyy-MM-dd HH:mm")));
                if (!string.IsNullOrEmpty(note.Category))
                {
                    // Content becomes 'title content category', the same shape BuildTextAuto
                    // builds.
                    note.Content = note.Title + " " + note.Content + " " + note.Category;
                    _textProcessor.NoteList.Add(note);
                    _textProcessor.BuildVocabulary(note.Content);
                    _textProcessor.BuildCategories(note.Category);
                    // The same lock as the training loops, so the list is not rebuilt in the
                    // middle of an epoch.
                    lock (_trainingDataList)
                    {
                        _trainingDataList.Clear();
                        foreach (var item in _textProcessor.NoteList)
                        {
                            TrainingData trainingData = new TrainingData();
                            trainingData.Input = _textProcessor.TextToVector(item.Content);
                            trainingData.Output = _textProcessor.LabelToVector(item.Category);
                            _trainingDataList.Add(trainingData);
                        }
                    }

                    int vocabularyCount = _textProcessor.GetVocabularyCount();//总词库数量
                    int categoryCount = _textProcessor.GetCategoryCount();
                    // The first categorized note creates the two layers. Later notes set the new
                    // vocabulary size as layer 0's input count and the new category count as layer
                    // 1's neuron count, then call Init on both.
                    if (_textProcessor.NoteList.Count == 1)//第一条添加的数据
                    {
                        _simpleNeuralNetwork.AddLayer(new NeuralLayer(100, vocabularyCount));
                        _simpleNeuralNetwork.AddLayer(new NeuralLayer(categoryCount, 100));
                    }
                    else
                    {
                        if (_simpleNeuralNetwork.GetLayerCount() == 2)
                        {
                            NeuralLayer layer0 = _simpleNeuralNetwork.GetNeuralLayer(0);
                            NeuralLayer layer1 = _simpleNeuralNetwork.GetNeuralLayer(1);
                            layer0.InputCount = vocabularyCount;
                            layer0.Init();

                            layer1.NeuronCount = categoryCount;
                            layer1.Init();
                        }
                    }


                    double learningRate = 0.1;
                    int numEpochs = 1000;
                    for (int epoch = 0; epoch < numEpochs; epoch++)
                    {
                        double totalError = 0;
                        lock (_trainingDataList)
                        {
                            foreach (var data in _trainingDataList)
                            {
                                _simpleNeuralNetwork.Train(data.Input, data.Output, learningRate);
                                double[] predictedOutput = _simpleNeuralNetwork.Predict(data.Input);
                                // 计算误差（这里只是简单地求和，实际上可能需要更复杂的损失函数）  
                                totalError += _simpleNeuralNetwork.CalculateError(predictedOutput, data.Output);
                            }
                        }
                       
                    }
                }
            });
        }

        private void FrmSetting_Activated(object sender, EventArgs e)
        {
            this.Focus();
        }

        private void btnMin_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// The image set here is overwritten by FrmSetting_SizeChanged, which runs when the state
        /// changes and picks the final image.
        /// </summary>
        private void btnMaxOrNormal_Click(object sender, EventArgs e)
        {
            if (this.WindowState == FormWindowState.Maximized)
            {
                this.btnMaxOrNormal.Image = Resources.normal;
                this.WindowState = FormWindowState.Normal;
            }
            else
            {
                this.btnMaxOrNormal.Image = Resources.max;
                this.WindowState = FormWindowState.Maximized;
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                // Starts from the style the base form computes and adds a bit to it, so the form's
                // other style settings are kept.
                CreateParams Result = base.CreateParams;
                Result.Style |= 0x20000;
                return Result;
            }
        }

        /// <summary>
        /// The sort items reload all statuses with order codes 1 to 5; sorting by creation time
        /// uses the default 0.
        /// </summary>
        private void 按状态排序ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LoadToDoList(0,1);
        }

        private void 按优先级排序ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LoadToDoList(0, 2);
        }

        private void 按开始时间排序ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LoadToDoList(0, 3);
        }

        private void 按结束时间排序ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LoadToDoList(0, 4);
        }

        private void 按新建时间排序ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LoadToDoList(0);
        }

        private void 按编辑时间排序ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LoadToDoList(0, 5);
        }

        /// <summary>
        /// Ignored while a search render is running. It takes the wrapper's Text, trimmed, as the
        /// new keyword and reloads all statuses.
        /// </summary>
        private void btnQuery_Click(object sender, EventArgs e)
        {
            if (_isRendering)
            {
                return;
            }
            _isRendering = true;
            _keyword = txtKeyword.Text.Trim();
            LoadToDoList(0);
        }

        /// <summary>
        /// Clicking the input hides the category panel, or a fresh detached panel if none has been
        /// added yet.
        /// </summary>
        private void txtKeyword_MouseDown(object sender, MouseEventArgs e)
        {
            LabelPanel labelPanel = FindLabelPanel("LabelPanel");
            labelPanel.Visible = false;
        }

       
        private string _categoryLabelKeyWord = string.Empty;
        /// <summary>
        /// Index of the highlighted label in the category panel; Up and Down move it, and
        /// ShowLabelPanel resets it to 0 when it refills the panel.
        /// </summary>
        private int _categoryLabelSelectIndex = 0;
        /// <summary>
        /// Every close request, including the title-bar close button, is cancelled: the window is
        /// minimized and removed from the taskbar while the tray icon stays. The program ends only
        /// through Environment.Exit in Logout, Exit or the close-only item.
        /// </summary>
        private void FrmSetting_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = true;
            this.WindowState = FormWindowState.Minimized;
            this.ShowInTaskbar = false;
        }

        /// <summary>
        /// When logged in, clicking the title opens the site's /sso page through HttpLogin.
        /// </summary>
        private void formtitle_Click(object sender, EventArgs e)
        {
            if (Global.LoginSuccess)
            {
                HttpLogin(Global.website + "/sso");
            }
        }

        private void lblLogin_Click(object sender, EventArgs e)
        {
        }

        private void btnLabel_Click(object sender, EventArgs e)
        {
            ShowLabelPanel();
        }
        /// <summary>
        /// Places the panel above the label button, its inner panel height plus 70 pixels higher,
        /// shows it and refills it with one 15-pixel label per category at 20-pixel steps. A null
        /// or empty Tag means the panel is not yet on the form, so the first call wires its events
        /// and adds it. Tag is then set, so later calls reuse the panel without wiring the events
        /// twice.
        /// </summary>
        private void ShowLabelPanel()
        {
            LabelPanel labelPanel = FindLabelPanel("LabelPanel");
            labelPanel.Location = new Point(panelInput.Location.X + this.btnLabel.Location.X, panelInput.Location.Y + this.btnLabel.Location.Y - labelPanel.GetPanel().Height - 70);
            labelPanel.Visible = true;
            if (labelPanel.Tag == null || string.IsNullOrEmpty(labelPanel.Tag.ToString()))
            {
                labelPanel.TxtkeywordTextChangedEvent += OnLabelTxtkeywordTextChanged;
                labelPanel.ClearLabelEvent += OnClearLabelEvent;
                labelPanel.AsLabelEvent += str => OnAsLabelEvent(str);
                this.Controls.Add(labelPanel);
            }
            labelPanel.Tag = 1;
            labelPanel.ClearTxtkeyword();
            labelPanel.GetPanel().Controls.Clear();
            int row = 0;
            _categoryLabelSelectIndex = 0;
            foreach (var item in _categoryLabelList)
            {
                Label label = new Label();
                label.AutoSize = false;
                label.Width = labelPanel.Width - 30;
                label.Height = 15;
                label.Text = item;
                label.Location = new Point(0, row * (20));
                label.Click += CategoryLabel_Click;
                if (row == 0)
                {
                    _categoryLabelSelectIndex = 0;
                }
                label.MouseEnter += CategoryLabel_MouseEnter;
                label.MouseLeave += CategoryLabel_MouseLeave;
                labelPanel.AddLable(label);
                row++;
            }
            labelPanel.BringToFront();
        }

        /// <summary>
        /// Refills the panel with the categories that contain the typed text, ignoring case; an
        /// empty box matches every category.
        /// </summary>
        private void OnLabelTxtkeywordTextChanged(object sender, EventArgs e)
        {
            SkinWaterTextBox keywordTextbox = (SkinWaterTextBox)sender;
            if(string.IsNullOrEmpty(keywordTextbox.Text.Trim()))
            {
                _categoryLabelKeyWord = string.Empty;
            }
            LabelPanel labelPanel = FindLabelPanel("LabelPanel");
            labelPanel.GetPanel().Controls.Clear();
            int row = 0;
            List<string> list = _categoryLabelList.Where(p => p.ToLower().Contains(keywordTextbox.Text.Trim().ToLower())).ToList();
            foreach (var item in list)
            {
                Label label = new Label();
                label.AutoSize = false;
                label.Width = labelPanel.Width - 30;
                label.Height = 15;
                label.Text = item;
                label.Location = new Point(0, row * (20));
                label.Click += CategoryLabel_Click;
                label.MouseEnter += CategoryLabel_MouseEnter;
                label.MouseLeave += CategoryLabel_MouseLeave;
                labelPanel.AddLable(label);
                row++;
            }
        }

        /// <summary>
        /// Drops both the category and keyword filters, hides the panel and reloads every status.
        /// </summary>
        private void OnClearLabelEvent(object sender, EventArgs e)
        {
            lblPredictedCategory.Text = string.Empty;
            _keyword = string.Empty;
            _labelCategory = string.Empty;
            LabelPanel labelPanel = FindLabelPanel("LabelPanel");
            labelPanel.Visible = false;
            LoadToDoList(0);
        }
        /// <summary>
        /// Makes str the category filter, clears the keyword, hides the panel and reloads every
        /// status.
        /// </summary>
        private void OnAsLabelEvent(string str)
        {
            lblPredictedCategory.Text = str;
            _keyword = string.Empty;
            _labelCategory = str;
            LabelPanel labelPanel = FindLabelPanel("LabelPanel");
            labelPanel.Visible = false;
            LoadToDoList(0);
        }

        /// <summary>
        /// Ends the process at once, with no confirmation or server logout; in this code only
        /// ToMain makes the item visible.
        /// </summary>
        private void 仅关闭ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Dispose();
            this.Close();
            Environment.Exit(0);
        }

        private void lblTodayTodoCount_Click(object sender, EventArgs e)
        {
            lblALLCount.Font = _statusLblFont;
            lblWKSCount.Font = _statusLblFont;
            lblJXZCount.Font = _statusLblFont;
            lblYWCCount.Font = _statusLblFont;
            lblTodayTodoCount.Font = new System.Drawing.Font("宋体", 9F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline)), System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            LoadToDoList(4);
        }

        private void btnAbout_Click(object sender, EventArgs e)
        {
            ShowMask();
            FrmAbout frm = new FrmAbout();

            frm.ShowDialog();
            HideMask();
            this.Focus();
        }

        /// <summary>
        /// Opens FrmLogin over a mask without a custom title; it gets this form so it can call back
        /// into it.
        /// </summary>
        private void btnLogin_Click(object sender, EventArgs e)
        {
            ShowMask();
            FrmLogin frmLogin = new FrmLogin();
            frmLogin._FrmSetting = this;
            frmLogin.ShowDialog();
            HideMask();
        }
    }
}
