namespace melnerex
{
    partial class FrmSetting
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmSetting));
            this.titleBar = new System.Windows.Forms.Panel();
            this.btnLogin = new System.Windows.Forms.PictureBox();
            this.btnAbout = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btnMin = new System.Windows.Forms.PictureBox();
            this.btnMaxOrNormal = new System.Windows.Forms.PictureBox();
            this.lblplansynctime = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.PictureBox();
            this.formtitle = new System.Windows.Forms.Label();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.cms_notifyIcon = new CCWin.SkinControl.SkinContextMenuStrip();
            this.menuMain = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuOpenLog = new System.Windows.Forms.ToolStripMenuItem();
            this.仅关闭ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menulogout = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsListViewItem = new CCWin.SkinControl.SkinContextMenuStrip();
            this.编辑ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.删除ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.上报ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.提醒ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.按状态排序ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.按优先级排序ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.按开始时间排序ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.按结束时间排序ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.按新建时间排序ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.按编辑时间排序ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.lblWKSCount = new System.Windows.Forms.Label();
            this.lblJXZCount = new System.Windows.Forms.Label();
            this.lblYWCCount = new System.Windows.Forms.Label();
            this.lblALLCount = new System.Windows.Forms.Label();
            this.skinLabel2 = new CCWin.SkinControl.SkinLabel();
            this.lblDonePer = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblTodayTodoCount = new System.Windows.Forms.Label();
            this.lblPredictedCategory = new CCWin.SkinControl.SkinLabel();
            this.txtKeyword = new CCWin.SkinControl.SkinTextBox();
            this.panelInput = new System.Windows.Forms.Panel();
            this.btnLabel = new CCWin.SkinControl.SkinButton();
            this.btnQuery = new CCWin.SkinControl.SkinButton();
            this.btnPlanSync = new CCWin.SkinControl.SkinButton();
            this.btnAdd = new CCWin.SkinControl.SkinButton();
            this.btnSend = new CCWin.SkinControl.SkinButton();
            this.container1 = new melnerex.UC.BufferedPanel();
            this.container = new melnerex.UC.BufferedPanel();
            this.titleBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnLogin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnAbout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnMin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnMaxOrNormal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            this.cms_notifyIcon.SuspendLayout();
            this.cmsListViewItem.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panelInput.SuspendLayout();
            this.container1.SuspendLayout();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(163)))), ((int)(((byte)(255)))));
            this.titleBar.Controls.Add(this.btnLogin);
            this.titleBar.Controls.Add(this.btnAbout);
            this.titleBar.Controls.Add(this.pictureBox1);
            this.titleBar.Controls.Add(this.btnMin);
            this.titleBar.Controls.Add(this.btnMaxOrNormal);
            this.titleBar.Controls.Add(this.lblplansynctime);
            this.titleBar.Controls.Add(this.btnClose);
            this.titleBar.Controls.Add(this.formtitle);
            this.titleBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.titleBar.Name = "titleBar";
            this.titleBar.Size = new System.Drawing.Size(1103, 32);
            this.titleBar.TabIndex = 137;
            this.titleBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.titleBar_MouseDown);
            this.titleBar.MouseMove += new System.Windows.Forms.MouseEventHandler(this.titleBar_MouseMove);
            this.titleBar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.titleBar_MouseUp);
            // 
            // btnLogin
            // 
            this.btnLogin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnLogin.Image = ((System.Drawing.Image)(resources.GetObject("btnLogin.Image")));
            this.btnLogin.Location = new System.Drawing.Point(830, 1);
            this.btnLogin.Margin = new System.Windows.Forms.Padding(4);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(36, 32);
            this.btnLogin.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnLogin.TabIndex = 159;
            this.btnLogin.TabStop = false;
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // btnAbout
            // 
            this.btnAbout.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAbout.Image = ((System.Drawing.Image)(resources.GetObject("btnAbout.Image")));
            this.btnAbout.Location = new System.Drawing.Point(902, 3);
            this.btnAbout.Margin = new System.Windows.Forms.Padding(4);
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.Size = new System.Drawing.Size(32, 28);
            this.btnAbout.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnAbout.TabIndex = 158;
            this.btnAbout.TabStop = false;
            this.btnAbout.Click += new System.EventHandler(this.btnAbout_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox1.Image = global::melnerex.Properties.Resources.vi32;
            this.pictureBox1.Location = new System.Drawing.Point(-1, -2);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 157;
            this.pictureBox1.TabStop = false;
            // 
            // btnMin
            // 
            this.btnMin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnMin.Image = ((System.Drawing.Image)(resources.GetObject("btnMin.Image")));
            this.btnMin.Location = new System.Drawing.Point(975, 1);
            this.btnMin.Margin = new System.Windows.Forms.Padding(4);
            this.btnMin.Name = "btnMin";
            this.btnMin.Size = new System.Drawing.Size(36, 32);
            this.btnMin.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnMin.TabIndex = 156;
            this.btnMin.TabStop = false;
            this.btnMin.Click += new System.EventHandler(this.btnMin_Click);
            // 
            // btnMaxOrNormal
            // 
            this.btnMaxOrNormal.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnMaxOrNormal.Image = ((System.Drawing.Image)(resources.GetObject("btnMaxOrNormal.Image")));
            this.btnMaxOrNormal.Location = new System.Drawing.Point(1019, 2);
            this.btnMaxOrNormal.Margin = new System.Windows.Forms.Padding(4);
            this.btnMaxOrNormal.Name = "btnMaxOrNormal";
            this.btnMaxOrNormal.Size = new System.Drawing.Size(36, 32);
            this.btnMaxOrNormal.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnMaxOrNormal.TabIndex = 155;
            this.btnMaxOrNormal.TabStop = false;
            this.btnMaxOrNormal.Click += new System.EventHandler(this.btnMaxOrNormal_Click);
            // 
            // lblplansynctime
            // 
            this.lblplansynctime.AutoSize = true;
            this.lblplansynctime.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblplansynctime.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblplansynctime.ForeColor = System.Drawing.Color.White;
            this.lblplansynctime.Location = new System.Drawing.Point(525, 7);
            this.lblplansynctime.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblplansynctime.Name = "lblplansynctime";
            this.lblplansynctime.Size = new System.Drawing.Size(253, 20);
            this.lblplansynctime.TabIndex = 153;
            this.lblplansynctime.Text = "最近同步时间:2021-03-31 10:25:00";
            this.lblplansynctime.Visible = false;
            // 
            // btnClose
            // 
            this.btnClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnClose.Image = ((System.Drawing.Image)(resources.GetObject("btnClose.Image")));
            this.btnClose.Location = new System.Drawing.Point(1063, 0);
            this.btnClose.Margin = new System.Windows.Forms.Padding(4);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(36, 32);
            this.btnClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnClose.TabIndex = 19;
            this.btnClose.TabStop = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // formtitle
            // 
            this.formtitle.AutoSize = true;
            this.formtitle.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.formtitle.ForeColor = System.Drawing.Color.White;
            this.formtitle.Location = new System.Drawing.Point(36, 6);
            this.formtitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.formtitle.Name = "formtitle";
            this.formtitle.Size = new System.Drawing.Size(75, 20);
            this.formtitle.TabIndex = 0;
            this.formtitle.Text = "OKTODO";
            this.formtitle.Click += new System.EventHandler(this.formtitle_Click);
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.cms_notifyIcon;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "OKTODO";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
            // 
            // cms_notifyIcon
            // 
            this.cms_notifyIcon.Arrow = System.Drawing.Color.Black;
            this.cms_notifyIcon.Back = System.Drawing.Color.White;
            this.cms_notifyIcon.BackRadius = 4;
            this.cms_notifyIcon.Base = System.Drawing.Color.FromArgb(((int)(((byte)(105)))), ((int)(((byte)(200)))), ((int)(((byte)(254)))));
            this.cms_notifyIcon.DropDownImageSeparator = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.cms_notifyIcon.Fore = System.Drawing.Color.Black;
            this.cms_notifyIcon.HoverFore = System.Drawing.Color.White;
            this.cms_notifyIcon.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.cms_notifyIcon.ItemAnamorphosis = true;
            this.cms_notifyIcon.ItemBorder = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.cms_notifyIcon.ItemBorderShow = true;
            this.cms_notifyIcon.ItemHover = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.cms_notifyIcon.ItemPressed = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.cms_notifyIcon.ItemRadius = 4;
            this.cms_notifyIcon.ItemRadiusStyle = CCWin.SkinClass.RoundStyle.All;
            this.cms_notifyIcon.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuMain,
            this.toolStripMenuItem1,
            this.menuOpenLog,
            this.menulogout,
            this.仅关闭ToolStripMenuItem});
            this.cms_notifyIcon.ItemSplitter = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.cms_notifyIcon.Name = "cms_notifyIcon";
            this.cms_notifyIcon.RadiusStyle = CCWin.SkinClass.RoundStyle.All;
            this.cms_notifyIcon.Size = new System.Drawing.Size(211, 152);
            this.cms_notifyIcon.SkinAllColor = true;
            this.cms_notifyIcon.TitleAnamorphosis = true;
            this.cms_notifyIcon.TitleColor = System.Drawing.Color.FromArgb(((int)(((byte)(209)))), ((int)(((byte)(228)))), ((int)(((byte)(236)))));
            this.cms_notifyIcon.TitleRadius = 4;
            this.cms_notifyIcon.TitleRadiusStyle = CCWin.SkinClass.RoundStyle.All;
            // 
            // menuMain
            // 
            this.menuMain.Name = "menuMain";
            this.menuMain.Size = new System.Drawing.Size(210, 24);
            this.menuMain.Text = "主界面";
            this.menuMain.Click += new System.EventHandler(this.menuMain_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(210, 24);
            this.toolStripMenuItem1.Text = "关于";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // menuOpenLog
            // 
            this.menuOpenLog.Name = "menuOpenLog";
            this.menuOpenLog.Size = new System.Drawing.Size(210, 24);
            this.menuOpenLog.Text = "日志";
            this.menuOpenLog.Visible = false;
            this.menuOpenLog.Click += new System.EventHandler(this.menuOpenLog_Click);
            // 
            // 仅关闭ToolStripMenuItem
            // 
            this.仅关闭ToolStripMenuItem.Name = "仅关闭ToolStripMenuItem";
            this.仅关闭ToolStripMenuItem.Size = new System.Drawing.Size(210, 24);
            this.仅关闭ToolStripMenuItem.Text = "仅关闭";
            this.仅关闭ToolStripMenuItem.Visible = false;
            this.仅关闭ToolStripMenuItem.Click += new System.EventHandler(this.仅关闭ToolStripMenuItem_Click);
            // 
            // menulogout
            // 
            this.menulogout.Name = "menulogout";
            this.menulogout.Size = new System.Drawing.Size(210, 24);
            this.menulogout.Text = "退出";
            this.menulogout.Click += new System.EventHandler(this.menulogout_Click);
            // 
            // cmsListViewItem
            // 
            this.cmsListViewItem.Arrow = System.Drawing.Color.Black;
            this.cmsListViewItem.Back = System.Drawing.Color.White;
            this.cmsListViewItem.BackRadius = 4;
            this.cmsListViewItem.Base = System.Drawing.Color.FromArgb(((int)(((byte)(105)))), ((int)(((byte)(200)))), ((int)(((byte)(254)))));
            this.cmsListViewItem.DropDownImageSeparator = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.cmsListViewItem.Fore = System.Drawing.Color.Black;
            this.cmsListViewItem.HoverFore = System.Drawing.Color.White;
            this.cmsListViewItem.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.cmsListViewItem.ItemAnamorphosis = true;
            this.cmsListViewItem.ItemBorder = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.cmsListViewItem.ItemBorderShow = true;
            this.cmsListViewItem.ItemHover = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.cmsListViewItem.ItemPressed = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.cmsListViewItem.ItemRadius = 4;
            this.cmsListViewItem.ItemRadiusStyle = CCWin.SkinClass.RoundStyle.All;
            this.cmsListViewItem.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.编辑ToolStripMenuItem,
            this.删除ToolStripMenuItem,
            this.上报ToolStripMenuItem,
            this.提醒ToolStripMenuItem,
            this.按状态排序ToolStripMenuItem,
            this.按优先级排序ToolStripMenuItem,
            this.按开始时间排序ToolStripMenuItem,
            this.按结束时间排序ToolStripMenuItem,
            this.按新建时间排序ToolStripMenuItem,
            this.按编辑时间排序ToolStripMenuItem});
            this.cmsListViewItem.ItemSplitter = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(148)))), ((int)(((byte)(212)))));
            this.cmsListViewItem.Name = "cmsListViewItem";
            this.cmsListViewItem.RadiusStyle = CCWin.SkinClass.RoundStyle.All;
            this.cmsListViewItem.Size = new System.Drawing.Size(184, 244);
            this.cmsListViewItem.SkinAllColor = true;
            this.cmsListViewItem.TitleAnamorphosis = true;
            this.cmsListViewItem.TitleColor = System.Drawing.Color.FromArgb(((int)(((byte)(209)))), ((int)(((byte)(228)))), ((int)(((byte)(236)))));
            this.cmsListViewItem.TitleRadius = 4;
            this.cmsListViewItem.TitleRadiusStyle = CCWin.SkinClass.RoundStyle.All;
            // 
            // 编辑ToolStripMenuItem
            // 
            this.编辑ToolStripMenuItem.Name = "编辑ToolStripMenuItem";
            this.编辑ToolStripMenuItem.Size = new System.Drawing.Size(183, 24);
            this.编辑ToolStripMenuItem.Text = "编辑";
            this.编辑ToolStripMenuItem.Click += new System.EventHandler(this.编辑ToolStripMenuItem_Click);
            // 
            // 删除ToolStripMenuItem
            // 
            this.删除ToolStripMenuItem.Name = "删除ToolStripMenuItem";
            this.删除ToolStripMenuItem.Size = new System.Drawing.Size(183, 24);
            this.删除ToolStripMenuItem.Text = "删除";
            this.删除ToolStripMenuItem.Click += new System.EventHandler(this.删除ToolStripMenuItem_Click);
            // 
            // 上报ToolStripMenuItem
            // 
            this.上报ToolStripMenuItem.Name = "上报ToolStripMenuItem";
            this.上报ToolStripMenuItem.Size = new System.Drawing.Size(183, 24);
            this.上报ToolStripMenuItem.Text = "上报";
            this.上报ToolStripMenuItem.Click += new System.EventHandler(this.上报ToolStripMenuItem_Click);
            // 
            // 提醒ToolStripMenuItem
            // 
            this.提醒ToolStripMenuItem.Name = "提醒ToolStripMenuItem";
            this.提醒ToolStripMenuItem.Size = new System.Drawing.Size(183, 24);
            this.提醒ToolStripMenuItem.Text = "提醒";
            this.提醒ToolStripMenuItem.Click += new System.EventHandler(this.提醒ToolStripMenuItem_Click);
            // 
            // 按状态排序ToolStripMenuItem
            // 
            this.按状态排序ToolStripMenuItem.Name = "按状态排序ToolStripMenuItem";
            this.按状态排序ToolStripMenuItem.Size = new System.Drawing.Size(183, 24);
            this.按状态排序ToolStripMenuItem.Text = "按状态排序";
            this.按状态排序ToolStripMenuItem.Click += new System.EventHandler(this.按状态排序ToolStripMenuItem_Click);
            // 
            // 按优先级排序ToolStripMenuItem
            // 
            this.按优先级排序ToolStripMenuItem.Name = "按优先级排序ToolStripMenuItem";
            this.按优先级排序ToolStripMenuItem.Size = new System.Drawing.Size(183, 24);
            this.按优先级排序ToolStripMenuItem.Text = "按优先级排序";
            this.按优先级排序ToolStripMenuItem.Click += new System.EventHandler(this.按优先级排序ToolStripMenuItem_Click);
            // 
            // 按开始时间排序ToolStripMenuItem
            // 
            this.按开始时间排序ToolStripMenuItem.Name = "按开始时间排序ToolStripMenuItem";
            this.按开始时间排序ToolStripMenuItem.Size = new System.Drawing.Size(183, 24);
            this.按开始时间排序ToolStripMenuItem.Text = "按开始时间排序";
            this.按开始时间排序ToolStripMenuItem.Click += new System.EventHandler(this.按开始时间排序ToolStripMenuItem_Click);
            // 
            // 按结束时间排序ToolStripMenuItem
            // 
            this.按结束时间排序ToolStripMenuItem.Name = "按结束时间排序ToolStripMenuItem";
            this.按结束时间排序ToolStripMenuItem.Size = new System.Drawing.Size(183, 24);
            this.按结束时间排序ToolStripMenuItem.Text = "按结束时间排序";
            this.按结束时间排序ToolStripMenuItem.Click += new System.EventHandler(this.按结束时间排序ToolStripMenuItem_Click);
            // 
            // 按新建时间排序ToolStripMenuItem
            // 
            this.按新建时间排序ToolStripMenuItem.Name = "按新建时间排序ToolStripMenuItem";
            this.按新建时间排序ToolStripMenuItem.Size = new System.Drawing.Size(183, 24);
            this.按新建时间排序ToolStripMenuItem.Text = "按新建时间排序";
            this.按新建时间排序ToolStripMenuItem.Click += new System.EventHandler(this.按新建时间排序ToolStripMenuItem_Click);
            // 
            // 按编辑时间排序ToolStripMenuItem
            // 
            this.按编辑时间排序ToolStripMenuItem.Name = "按编辑时间排序ToolStripMenuItem";
            this.按编辑时间排序ToolStripMenuItem.Size = new System.Drawing.Size(183, 24);
            this.按编辑时间排序ToolStripMenuItem.Text = "按编辑时间排序";
            this.按编辑时间排序ToolStripMenuItem.Click += new System.EventHandler(this.按编辑时间排序ToolStripMenuItem_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "syncno.png");
            this.imageList1.Images.SetKeyName(1, "syncyes.png");
            // 
            // lblWKSCount
            // 
            this.lblWKSCount.BackColor = System.Drawing.Color.LightSkyBlue;
            this.lblWKSCount.Location = new System.Drawing.Point(147, 11);
            this.lblWKSCount.Name = "lblWKSCount";
            this.lblWKSCount.Size = new System.Drawing.Size(125, 34);
            this.lblWKSCount.TabIndex = 139;
            this.lblWKSCount.Text = "未开始";
            this.lblWKSCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblWKSCount.Click += new System.EventHandler(this.lblWKSCount_Click);
            // 
            // lblJXZCount
            // 
            this.lblJXZCount.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.lblJXZCount.Location = new System.Drawing.Point(283, 11);
            this.lblJXZCount.Name = "lblJXZCount";
            this.lblJXZCount.Size = new System.Drawing.Size(125, 34);
            this.lblJXZCount.TabIndex = 140;
            this.lblJXZCount.Text = "进行中";
            this.lblJXZCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblJXZCount.Click += new System.EventHandler(this.lblJXZCount_Click);
            // 
            // lblYWCCount
            // 
            this.lblYWCCount.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(250)))), ((int)(((byte)(202)))));
            this.lblYWCCount.Location = new System.Drawing.Point(420, 11);
            this.lblYWCCount.Name = "lblYWCCount";
            this.lblYWCCount.Size = new System.Drawing.Size(125, 34);
            this.lblYWCCount.TabIndex = 141;
            this.lblYWCCount.Text = "已完成";
            this.lblYWCCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblYWCCount.Click += new System.EventHandler(this.lblYWCCount_Click);
            // 
            // lblALLCount
            // 
            this.lblALLCount.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this.lblALLCount.Font = new System.Drawing.Font("宋体", 9F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblALLCount.Location = new System.Drawing.Point(9, 11);
            this.lblALLCount.Name = "lblALLCount";
            this.lblALLCount.Size = new System.Drawing.Size(125, 34);
            this.lblALLCount.TabIndex = 146;
            this.lblALLCount.Text = "全部";
            this.lblALLCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblALLCount.Click += new System.EventHandler(this.lblALLCount_Click);
            // 
            // skinLabel2
            // 
            this.skinLabel2.AutoSize = true;
            this.skinLabel2.BackColor = System.Drawing.Color.Transparent;
            this.skinLabel2.BorderColor = System.Drawing.Color.White;
            this.skinLabel2.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.skinLabel2.ForeColor = System.Drawing.SystemColors.GrayText;
            this.skinLabel2.Location = new System.Drawing.Point(720, 16);
            this.skinLabel2.Name = "skinLabel2";
            this.skinLabel2.Size = new System.Drawing.Size(54, 20);
            this.skinLabel2.TabIndex = 153;
            this.skinLabel2.Text = "完成率";
            // 
            // lblDonePer
            // 
            this.lblDonePer.AutoSize = true;
            this.lblDonePer.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblDonePer.ForeColor = System.Drawing.Color.Black;
            this.lblDonePer.Location = new System.Drawing.Point(786, 15);
            this.lblDonePer.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDonePer.Name = "lblDonePer";
            this.lblDonePer.Size = new System.Drawing.Size(31, 20);
            this.lblDonePer.TabIndex = 154;
            this.lblDonePer.Text = "0%";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblTodayTodoCount);
            this.panel1.Controls.Add(this.skinLabel2);
            this.panel1.Controls.Add(this.lblWKSCount);
            this.panel1.Controls.Add(this.lblJXZCount);
            this.panel1.Controls.Add(this.lblYWCCount);
            this.panel1.Controls.Add(this.lblALLCount);
            this.panel1.Controls.Add(this.lblDonePer);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 32);
            this.panel1.Margin = new System.Windows.Forms.Padding(4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1103, 61);
            this.panel1.TabIndex = 165;
            // 
            // lblTodayTodoCount
            // 
            this.lblTodayTodoCount.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.lblTodayTodoCount.Location = new System.Drawing.Point(569, 11);
            this.lblTodayTodoCount.Name = "lblTodayTodoCount";
            this.lblTodayTodoCount.Size = new System.Drawing.Size(125, 34);
            this.lblTodayTodoCount.TabIndex = 155;
            this.lblTodayTodoCount.Text = "今日待办";
            this.lblTodayTodoCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblTodayTodoCount.Click += new System.EventHandler(this.lblTodayTodoCount_Click);
            // 
            // lblPredictedCategory
            // 
            this.lblPredictedCategory.AutoSize = true;
            this.lblPredictedCategory.BackColor = System.Drawing.Color.Transparent;
            this.lblPredictedCategory.BorderColor = System.Drawing.Color.White;
            this.lblPredictedCategory.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblPredictedCategory.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lblPredictedCategory.Location = new System.Drawing.Point(12, 165);
            this.lblPredictedCategory.Name = "lblPredictedCategory";
            this.lblPredictedCategory.Size = new System.Drawing.Size(37, 20);
            this.lblPredictedCategory.TabIndex = 166;
            this.lblPredictedCategory.Text = "       ";
            // 
            // txtKeyword
            // 
            this.txtKeyword.BackColor = System.Drawing.Color.Transparent;
            this.txtKeyword.DownBack = null;
            this.txtKeyword.Icon = null;
            this.txtKeyword.IconIsButton = false;
            this.txtKeyword.IconMouseState = CCWin.SkinClass.ControlState.Normal;
            this.txtKeyword.IsPasswordChat = '\0';
            this.txtKeyword.IsSystemPasswordChar = false;
            this.txtKeyword.Lines = new string[0];
            this.txtKeyword.Location = new System.Drawing.Point(12, 14);
            this.txtKeyword.Margin = new System.Windows.Forms.Padding(0);
            this.txtKeyword.MaxLength = 32767;
            this.txtKeyword.MinimumSize = new System.Drawing.Size(37, 35);
            this.txtKeyword.MouseBack = null;
            this.txtKeyword.MouseState = CCWin.SkinClass.ControlState.Normal;
            this.txtKeyword.Multiline = true;
            this.txtKeyword.Name = "txtKeyword";
            this.txtKeyword.NormlBack = null;
            this.txtKeyword.Padding = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.txtKeyword.ReadOnly = false;
            this.txtKeyword.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtKeyword.Size = new System.Drawing.Size(1082, 136);
            // 
            // 
            // 
            this.txtKeyword.SkinTxt.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtKeyword.SkinTxt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtKeyword.SkinTxt.Font = new System.Drawing.Font("微软雅黑", 9.75F);
            this.txtKeyword.SkinTxt.Location = new System.Drawing.Point(7, 6);
            this.txtKeyword.SkinTxt.Margin = new System.Windows.Forms.Padding(4);
            this.txtKeyword.SkinTxt.Multiline = true;
            this.txtKeyword.SkinTxt.Name = "BaseText";
            this.txtKeyword.SkinTxt.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtKeyword.SkinTxt.Size = new System.Drawing.Size(1068, 124);
            this.txtKeyword.SkinTxt.TabIndex = 0;
            this.txtKeyword.SkinTxt.WaterColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
            this.txtKeyword.SkinTxt.WaterText = "";
            this.txtKeyword.TabIndex = 150;
            this.txtKeyword.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.txtKeyword.WaterColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
            this.txtKeyword.WaterText = "";
            this.txtKeyword.WordWrap = true;
            // 
            // panelInput
            // 
            this.panelInput.Controls.Add(this.btnLabel);
            this.panelInput.Controls.Add(this.btnQuery);
            this.panelInput.Controls.Add(this.btnPlanSync);
            this.panelInput.Controls.Add(this.btnAdd);
            this.panelInput.Controls.Add(this.txtKeyword);
            this.panelInput.Controls.Add(this.lblPredictedCategory);
            this.panelInput.Controls.Add(this.btnSend);
            this.panelInput.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelInput.Location = new System.Drawing.Point(0, 560);
            this.panelInput.Name = "panelInput";
            this.panelInput.Size = new System.Drawing.Size(1103, 216);
            this.panelInput.TabIndex = 167;
            // 
            // btnLabel
            // 
            this.btnLabel.BackColor = System.Drawing.Color.Transparent;
            this.btnLabel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(208)))), ((int)(((byte)(240)))));
            this.btnLabel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(145)))), ((int)(((byte)(174)))), ((int)(((byte)(214)))));
            this.btnLabel.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.btnLabel.DownBack = null;
            this.btnLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(71)))), ((int)(((byte)(116)))));
            this.btnLabel.Image = global::melnerex.Properties.Resources.btnlabel;
            this.btnLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnLabel.Location = new System.Drawing.Point(388, 165);
            this.btnLabel.Margin = new System.Windows.Forms.Padding(4);
            this.btnLabel.MouseBack = null;
            this.btnLabel.Name = "btnLabel";
            this.btnLabel.NormlBack = null;
            this.btnLabel.Size = new System.Drawing.Size(89, 35);
            this.btnLabel.TabIndex = 168;
            this.btnLabel.Text = "   标签";
            this.btnLabel.UseVisualStyleBackColor = false;
            this.btnLabel.Click += new System.EventHandler(this.btnLabel_Click);
            // 
            // btnQuery
            // 
            this.btnQuery.BackColor = System.Drawing.Color.Transparent;
            this.btnQuery.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(208)))), ((int)(((byte)(240)))));
            this.btnQuery.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(145)))), ((int)(((byte)(174)))), ((int)(((byte)(214)))));
            this.btnQuery.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.btnQuery.DownBack = null;
            this.btnQuery.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(71)))), ((int)(((byte)(116)))));
            this.btnQuery.Image = global::melnerex.Properties.Resources.btnquery;
            this.btnQuery.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnQuery.Location = new System.Drawing.Point(496, 165);
            this.btnQuery.Margin = new System.Windows.Forms.Padding(4);
            this.btnQuery.MouseBack = null;
            this.btnQuery.Name = "btnQuery";
            this.btnQuery.NormlBack = null;
            this.btnQuery.Size = new System.Drawing.Size(89, 35);
            this.btnQuery.TabIndex = 167;
            this.btnQuery.Text = "   搜索";
            this.btnQuery.UseVisualStyleBackColor = false;
            this.btnQuery.Click += new System.EventHandler(this.btnQuery_Click);
            // 
            // btnPlanSync
            // 
            this.btnPlanSync.BackColor = System.Drawing.Color.Transparent;
            this.btnPlanSync.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(208)))), ((int)(((byte)(240)))));
            this.btnPlanSync.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(145)))), ((int)(((byte)(174)))), ((int)(((byte)(214)))));
            this.btnPlanSync.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.btnPlanSync.DownBack = null;
            this.btnPlanSync.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(71)))), ((int)(((byte)(116)))));
            this.btnPlanSync.Image = global::melnerex.Properties.Resources.btnsync;
            this.btnPlanSync.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPlanSync.Location = new System.Drawing.Point(605, 165);
            this.btnPlanSync.Margin = new System.Windows.Forms.Padding(4);
            this.btnPlanSync.MouseBack = null;
            this.btnPlanSync.Name = "btnPlanSync";
            this.btnPlanSync.NormlBack = null;
            this.btnPlanSync.Size = new System.Drawing.Size(89, 35);
            this.btnPlanSync.TabIndex = 130;
            this.btnPlanSync.Text = "   同步";
            this.btnPlanSync.UseVisualStyleBackColor = false;
            this.btnPlanSync.Click += new System.EventHandler(this.btnPlanSync_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.BackColor = System.Drawing.Color.Transparent;
            this.btnAdd.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(208)))), ((int)(((byte)(240)))));
            this.btnAdd.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(145)))), ((int)(((byte)(174)))), ((int)(((byte)(214)))));
            this.btnAdd.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.btnAdd.DownBack = null;
            this.btnAdd.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(71)))), ((int)(((byte)(116)))));
            this.btnAdd.Image = global::melnerex.Properties.Resources.btnadd;
            this.btnAdd.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAdd.Location = new System.Drawing.Point(713, 165);
            this.btnAdd.Margin = new System.Windows.Forms.Padding(4);
            this.btnAdd.MouseBack = null;
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.NormlBack = null;
            this.btnAdd.Size = new System.Drawing.Size(89, 35);
            this.btnAdd.TabIndex = 147;
            this.btnAdd.Text = "   新建";
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnSend
            // 
            this.btnSend.BackColor = System.Drawing.Color.Transparent;
            this.btnSend.BaseColor = System.Drawing.Color.Lime;
            this.btnSend.BorderColor = System.Drawing.Color.Green;
            this.btnSend.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.btnSend.DownBack = null;
            this.btnSend.DownBaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.btnSend.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(71)))), ((int)(((byte)(116)))));
            this.btnSend.Image = global::melnerex.Properties.Resources.btnsend;
            this.btnSend.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSend.Location = new System.Drawing.Point(821, 165);
            this.btnSend.Margin = new System.Windows.Forms.Padding(4);
            this.btnSend.MouseBack = null;
            this.btnSend.MouseBaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this.btnSend.Name = "btnSend";
            this.btnSend.NormlBack = null;
            this.btnSend.Size = new System.Drawing.Size(89, 35);
            this.btnSend.TabIndex = 157;
            this.btnSend.Text = "   发送";
            this.btnSend.UseVisualStyleBackColor = false;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // container1
            // 
            this.container1.AutoScroll = true;
            this.container1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.container1.Controls.Add(this.container);
            this.container1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.container1.Location = new System.Drawing.Point(0, 93);
            this.container1.Margin = new System.Windows.Forms.Padding(4);
            this.container1.Name = "container1";
            this.container1.Size = new System.Drawing.Size(1103, 467);
            this.container1.TabIndex = 164;
            // 
            // container
            // 
            this.container.AutoSize = true;
            this.container.Location = new System.Drawing.Point(0, 0);
            this.container.Name = "container";
            this.container.Size = new System.Drawing.Size(1103, 461);
            this.container.TabIndex = 0;
            // 
            // FrmSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1103, 776);
            this.Controls.Add(this.container1);
            this.Controls.Add(this.panelInput);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "FrmSetting";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "OKTODO";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Activated += new System.EventHandler(this.FrmSetting_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmSetting_FormClosing);
            this.Load += new System.EventHandler(this.FrmSetting_Load);
            this.SizeChanged += new System.EventHandler(this.FrmSetting_SizeChanged);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Form_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FrmSetting_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.FrmSetting_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FrmSetting_MouseUp);
            this.titleBar.ResumeLayout(false);
            this.titleBar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnLogin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnAbout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnMin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnMaxOrNormal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            this.cms_notifyIcon.ResumeLayout(false);
            this.cmsListViewItem.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panelInput.ResumeLayout(false);
            this.panelInput.PerformLayout();
            this.container1.ResumeLayout(false);
            this.container1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Panel titleBar;
        private System.Windows.Forms.PictureBox btnClose;
        private System.Windows.Forms.Label formtitle;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private CCWin.SkinControl.SkinContextMenuStrip cms_notifyIcon;
        private System.Windows.Forms.ToolStripMenuItem menuMain;
        private System.Windows.Forms.ToolStripMenuItem menuOpenLog;
        private System.Windows.Forms.ToolStripMenuItem menulogout;
        private System.Windows.Forms.Label lblWKSCount;
        private System.Windows.Forms.Label lblJXZCount;
        private System.Windows.Forms.Label lblYWCCount;
        private System.Windows.Forms.Label lblALLCount;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private CCWin.SkinControl.SkinContextMenuStrip cmsListViewItem;
        private System.Windows.Forms.ToolStripMenuItem 上报ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 编辑ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 删除ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 提醒ToolStripMenuItem;
        private CCWin.SkinControl.SkinLabel skinLabel2;
        private System.Windows.Forms.Label lblDonePer;
        private System.Windows.Forms.Label lblplansynctime;
        private UC.BufferedPanel container1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox btnMaxOrNormal;
        private System.Windows.Forms.PictureBox btnMin;
        private System.Windows.Forms.PictureBox pictureBox1;
        private UC.BufferedPanel container;
        private System.Windows.Forms.ToolStripMenuItem 按状态排序ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 按优先级排序ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 按开始时间排序ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 按结束时间排序ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 按新建时间排序ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 按编辑时间排序ToolStripMenuItem;
        private CCWin.SkinControl.SkinButton btnSend;
        private CCWin.SkinControl.SkinLabel lblPredictedCategory;
        private CCWin.SkinControl.SkinTextBox txtKeyword;
        private CCWin.SkinControl.SkinButton btnAdd;
        private CCWin.SkinControl.SkinButton btnPlanSync;
        private System.Windows.Forms.Panel panelInput;
        private CCWin.SkinControl.SkinButton btnQuery;
        private CCWin.SkinControl.SkinButton btnLabel;
        private System.Windows.Forms.ToolStripMenuItem 仅关闭ToolStripMenuItem;
        private System.Windows.Forms.Label lblTodayTodoCount;
        private System.Windows.Forms.PictureBox btnAbout;
        private System.Windows.Forms.PictureBox btnLogin;
    }
}
